/*
 * Backs the viewer tab's commands: saving, editing document information, changing the password,
 * starting clear-region and exporting. Services come from App.DependencyContainer in the
 * constructor, while the tab's state (file path, pending properties and password, save flag) lives
 * in the CurrentTabService passed in. Properties and password edits are only stored on that
 * service, to be written by a later save. Reads of the document go through
 * GetViewerDocumentProcessor, which builds a fresh processor from the viewer's current content for
 * each use, and each caller disposes it.
 */
using System;
using System.IO;
using System.Security;
using BribeNor.Enums;
using BribeNor.Helpers;
using DevExpress.Mvvm;
using DevExpress.Pdf;
using Microsoft.Extensions.DependencyInjection;
using MyPdfEditor.Views;

namespace BribeNor.Services
{
    /// <summary>
    /// View model for the viewer: save, properties, password, clear region and export of the whole
    /// document.
    /// </summary>
    public class MyTabViewViewerViewModel : ViewModelBase, IMyTabViewViewerViewModel
    {
        public DelegateCommand PropertiesCommand { get; private set; }
        public DelegateCommand PasswordCommand { get; private set; }
        public DelegateCommand ClearRegionCommand { get; private set; }
        public DelegateCommand ExportToTextCommand { get; private set; }
        public DelegateCommand ExportToPngCommand { get; private set; }
        public DelegateCommand ExportToTiffCommand { get; private set; }

        private CurrentTabService currentTabService;
        private IGeneralContainer generalContainer;
        private IMyPdfStreamHelper myPdfStreamHelper;
        private IPdfPropertiesService pdfPropertiesService;
        private IClearRegionService clearRegionService;
        private IExportHelper exportHelper;

        public MyTabViewViewerViewModel(CurrentTabService currentTabService)
        {
            this.currentTabService = currentTabService;
            // GetService returns null for a service that is not registered, so a missing
            // registration shows up only when a command first uses that service.
            generalContainer = App.DependencyContainer.GetService<IGeneralContainer>();
            myPdfStreamHelper = App.DependencyContainer.GetService<IMyPdfStreamHelper>();
            pdfPropertiesService = App.DependencyContainer.GetService<IPdfPropertiesService>();
            clearRegionService = App.DependencyContainer.GetService<IClearRegionService>();
            exportHelper = App.DependencyContainer.GetService<IExportHelper>();

            PropertiesCommand = new DelegateCommand(ShowProperties);
            PasswordCommand = new DelegateCommand(ChangePassword);
            ClearRegionCommand = new DelegateCommand(StartClearRegion);
            ExportToTextCommand = new DelegateCommand(() => Export(ExportType.Text));
            ExportToPngCommand = new DelegateCommand(() => Export(ExportType.Png));
            ExportToTiffCommand = new DelegateCommand(() => Export(ExportType.Tiff));
        }

        /// <summary>
        /// Changed only through SetToSaveStatus; this is the view model's own bindable copy and is
        /// separate from currentTabService.ToSave, which SetToSaveInCurrentTabService sets.
        /// </summary>
        public bool ToSave
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool AnnotationHasFocus
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public void Save()
        {
            currentTabService.SaveFile(MyTabCurrentView.Viewer);
        }

        public void SaveAs()
        {
            currentTabService.SaveAsFile(MyTabCurrentView.Viewer);
        }

        public void SetToSaveStatus(bool toSave)
        {
            ToSave = toSave;
        }

        public void SetToSaveInCurrentTabService(bool toSave)
        {
            currentTabService.ToSave = toSave;
        }

        public void SetAnnotationFocus(bool hasFocus)
        {
            AnnotationHasFocus = hasFocus;
        }

        /// <summary>
        /// Edits the properties kept for the next save, or, when there are none, the document's own
        /// information read from the viewer.
        /// </summary>
        private void ShowProperties()
        {
            var properties = currentTabService.GetPdfProperties();
            // Null until properties have been accepted once; after that, a new edit starts from
            // the pending values rather than from the document.
            if (properties == null)
            {
                using var processor = GetViewerDocumentProcessor();
                string filePath = currentTabService.GetFilePath();
                // File.Exists is false for a null or empty path as well, so a document with no
                // file gets no modified date instead of what GetLastWriteTime reports for a
                // missing file.
                DateTime? modified = File.Exists(filePath) ? File.GetLastWriteTime(filePath) : null;
                properties = pdfPropertiesService.GetPdfPropertiesForDataLayout(processor, filePath, currentTabService.Created, modified);
            }

            var pdfPropertiesView = new PdfPropertiesView();
            pdfPropertiesView.Owner = generalContainer.GetMainWindow();
            pdfPropertiesView.Init(properties);
            if (pdfPropertiesView.ShowDialog() == true)
            {
                // Only an accepted dialog stores the properties on the tab, where they wait for
                // the next save.
                currentTabService.SetPdfProperties(properties);
            }
        }

        /// <summary>
        /// An accepted dialog sets the new password, or null to remove it; it is written on the next
        /// save.
        /// </summary>
        private void ChangePassword()
        {
            var passwordView = new MyPasswordView();
            passwordView.Owner = generalContainer.GetMainWindow();
            // With no pending password, the dialog starts from an empty SecureString.
            passwordView.Init(currentTabService.GetPdfPassword() ?? new SecureString());
            if (passwordView.ShowDialog() == true)
            {
                currentTabService.SetPdfPassword(passwordView.NewPassword);
            }
        }

        private void StartClearRegion()
        {
            clearRegionService.AttachClearBehaviour();
            // Checking the bar item keeps the toolbar toggle in step with the clear behaviour that
            // was just attached.
            currentTabService.GetCurrentMyTabView().ClearRegionBarSplitCheckItem.IsChecked = true;
        }

        private void Export(ExportType exportType)
        {
            // One processor serves whichever branch matches, and it is disposed when Export
            // returns.
            using var processor = GetViewerDocumentProcessor();
            if (exportType == ExportType.Text)
            {
                exportHelper.ExportText(processor, currentTabService.GetFilePath(), null);
            }
            if (exportType == ExportType.Png)
            {
                exportHelper.ExportPng(processor, currentTabService.GetFilePath(), null);
            }
            if (exportType == ExportType.Tiff)
            {
                exportHelper.ExportTiff(processor, currentTabService.GetFilePath(), null);
            }
        }

        private PdfDocumentProcessor GetViewerDocumentProcessor()
        {
            // Each call builds a new stream and processor from the viewer's current state, so the
            // caller owns the processor and must dispose it, as both callers do with using.
            var memoryStream = myPdfStreamHelper.GetNewMemoryStream(currentTabService.GetPdfViewerControl());
            return myPdfStreamHelper.GetNewPdfDocumentProcessor(memoryStream);
        }
    }
}
