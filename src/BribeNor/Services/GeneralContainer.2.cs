using BribeNor.Enums;
using DevExpress.Utils.CommonDialogs;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.PdfViewer;
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;

namespace BribeNor.Services
{
    /// <summary>
    /// Shared app state: main window access, default folders, dialogs, and the licence flags
    /// written by TrialHelper.
    /// </summary>
    public interface IGeneralContainer
    {
        MainWindow GetMainWindow();
        string GetAppName();
        string GetDefaultSaveLocation();
        string GetRecentFolderDefaultValue();
        DialogService GetDialogService();
        Type GetDocumentDialogClass();

        // //trial
        bool TrialExpired { get; set; }
        bool FullLicense { get; set; }
        bool ShowMessageAfterAppCenter { get; set; }

        IFileExtensionService GetFileExtensionService();
    }

    /// <summary>
    /// Lets the setup code supply the main window later, because the window may not exist when this
    /// container is built.
    /// </summary>
    public interface IGeneralContainer2 : IGeneralContainer
    {
        void SetMainWindowGetter(Func<MainWindow> mainWindowGetter);
    }

    public class GeneralContainer : IGeneralContainer2
    {
        public bool TrialExpired { get; set; }
        public bool FullLicense { get; set; }
        public bool ShowMessageAfterAppCenter { get; set; }


        IFileExtensionService fileExtensionService;
        Func<MainWindow> _mainWindowGetter;
        public void SetMainWindowGetter(Func<MainWindow> mainWindowGetter)
        {
            _mainWindowGetter = mainWindowGetter;
        }

        public MainWindow GetMainWindow()
        {
            // Any call before SetMainWindowGetter throws, and that includes GetDialogService.
            if (_mainWindowGetter == null)
                throw new InvalidOperationException("Main window getter must be set");
            return _mainWindowGetter();
        }

        public string GetAppName()
        {
            // nameof gives the namespace name, which is also used as the window title prefix.
            return nameof(BribeNor);
        }

        public string GetDefaultSaveLocation()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public string GetRecentFolderDefaultValue()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public DialogService GetDialogService()
        {
            return GetMainWindow().GetDialogService();
        }

        public IFileExtensionService GetFileExtensionService()
        {
            // Every call returns a new instance, and the field keeps only the latest one.
            fileExtensionService = new FileExtensionService();
            return fileExtensionService;
        }
        public Type GetDocumentDialogClass()
        {
            // This comparison of a type with itself is always true, so the open-file dialog type
            // is always returned.
            if (typeof(OpenFileDialog) == typeof(OpenFileDialog))
                return typeof(DocumentDialog<DocumentDialogOpenFileViewModel>);
            else if (typeof(OpenFileDialog) == typeof(OpenFolderDialog))
                throw new ArgumentException("type not found");
            else if (typeof(OpenFileDialog) == typeof(SaveFileDialog))
                return typeof(DocumentDialog<DocumentDialogSaveFileViewModel>);
            else
                throw new ArgumentException("type not found");
        }
    }
}
