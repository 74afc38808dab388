/*
 * Contract for the state and operations of one open PDF tab: view models, save flag, header,
 * creation date, file path, password and document properties. It also covers switching between the
 * PDF viewer and the page-organize view, which exposes its card view and main
 * PdfDocumentProcessor.
 */
using DevExpress.Pdf;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.PdfViewer;
using MyPdfEditor.Views;
using System;
using System.Security;
using BribeNor.Enums;

namespace BribeNor.Services
{
    public interface ICurrentTabService
    {
        MyTabViewViewerViewModel MyTabViewViewerViewModel { get; set; }

        MyTabCurrentView MyTabCurrentView { get; set; }

        bool ToSave { get; set; }

        string Header { get; }

        /// <summary>
        /// Nullable, so a tab may have no creation date.
        /// </summary>
        DateTime? Created { get; set; }

        /// <summary>
        /// The interface does not inherit IDisposable, so a using statement cannot be applied to it
        /// and Dispose must be called explicitly.
        /// </summary>
        void Dispose();

        void ShowPdfViewer(string filePath);

        void ShowViewerFromOrganize(bool applyChanges);
        string GetCurrentPath();

        /// <summary>
        /// Both save methods take the tab view as an argument instead of reading the
        /// MyTabCurrentView property.
        /// </summary>
        void SaveFile(MyTabCurrentView tabCurrentView);
        void SaveAsFile(MyTabCurrentView tabCurrentView);
        PdfViewerControl GetPdfViewerControl();
        string GetFilePath();

        void SetFilePath(string filePath);

        void SetPdfProperties(PdfPropertiesForDataLayout properties);
        PdfPropertiesForDataLayout GetPdfProperties();

        /// <summary>
        /// The password is held as a SecureString, not a plain string.
        /// </summary>
        SecureString GetPdfPassword();

        void SetPdfPassword(SecureString userPassword);

        void ShowOrganizeView();

        CardView GetMyCardView();
        PdfDocumentProcessor GetOrganizeViewMainPdfProcessor();

        MyOrganizePageView GetMyOrganizePageView();

        void SetMainPdfDocumentProcessor(PdfDocumentProcessor newPdfDocumentProcessor);

        MyTabView GetCurrentMyTabView();
    }
}
