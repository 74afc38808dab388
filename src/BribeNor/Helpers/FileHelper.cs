/*
 * Shows the file dialogs for opening PDFs, importing other supported files and choosing save
 * paths. Each dialog starts in the folder returned by the recent-folder helper when that call
 * succeeds. The open methods return usedDialog true with the selected paths only when the user
 * confirms, and otherwise (false, null). The save methods return an empty string on cancel.
 */
using BribeNor.Helpers;
using DevExpress.Xpf.Core;
using Microsoft.Win32;

namespace BribeNor.Helpers
{
    public class FileHelper : IFileHelper
    {
        private IRecentFolderFilesHelper recentFolderFilesHelper;
        private IFileExtensionHelper fileExtensionHelper;
        private IMessageHelper messageHelper;

        public FileHelper(IRecentFolderFilesHelper recentFolderFilesHelper, 
            IFileExtensionHelper fileExtensionHelper, IMessageHelper messageHelper)
        {
            this.recentFolderFilesHelper = recentFolderFilesHelper;
            this.fileExtensionHelper = fileExtensionHelper;
            this.messageHelper = messageHelper;
        }

        /// <summary>
        /// Get pdf file paths with open file dialog
        /// </summary>
        public (bool usedDialog, string[] newFilePaths) OpenPdfFileWithDialog()
        {
            (bool usedDialog, string[] newFilePaths) returnTuple = (false, null);

            // Several PDFs may be picked at once, and all of them are returned in FileNames.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "PDF files (*.pdf)|*.pdf";
            openFileDialog.Multiselect = true;

            (bool success, string dirPath) = recentFolderFilesHelper.GetRecentFolder();
            if(success)
            {
                openFileDialog.InitialDirectory = dirPath;
            }

            if (openFileDialog.ShowDialog() == true)
            {
                returnTuple.usedDialog = true;
                returnTuple.newFilePaths = openFileDialog.FileNames;
            }

            return returnTuple;
        }

        /// <summary>
        /// Uses the combined filter from the extension helper, whose first entry accepts every
        /// supported format, and lets the user pick several files.
        /// </summary>
        public (bool usedDialog, string[] newFilePaths) OpenFileToImportWithDialog() 
        {
            (bool usedDialog, string[] newFilePaths) returnTuple = (false, null);

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = fileExtensionHelper.GetAllFiltersString();

            openFileDialog.Multiselect = true;

            (bool success, string dirPath) = recentFolderFilesHelper.GetRecentFolder();
            if (success)
            {
                openFileDialog.InitialDirectory = dirPath;
            }

            if (openFileDialog.ShowDialog() == true)
            {
                returnTuple.usedDialog = true;
                returnTuple.newFilePaths = openFileDialog.FileNames;
            }

            return returnTuple;
        }

        /// <summary>
        /// A non-empty defaultFileName is suggested with ".pdf" appended, so callers should pass it
        /// without an extension. The path is returned as confirmed by the dialog, or empty on
        /// cancel.
        /// </summary>
        public string ShowSaveAsDialog(string defaultFileName = "")
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            (bool success, string dirPath) = recentFolderFilesHelper.GetRecentFolder();

            string newFilePath = "";

            if (!string.IsNullOrEmpty(defaultFileName))
            {
                saveFileDialog.FileName = defaultFileName + ".pdf";
            }

            saveFileDialog.Filter = "PDF Files (*.pdf)|*.pdf";

            if (success)
            {
                saveFileDialog.InitialDirectory = dirPath;
            }

            saveFileDialog.DefaultExt = ".pdf";

            if (saveFileDialog.ShowDialog() == true)
            {
                newFilePath = saveFileDialog.FileName;
            }

            return newFilePath;
        }

        /// <summary>
        /// Sets no filter and no default extension, so the returned path is exactly what the user
        /// typed, and a file that does not exist yet is accepted.
        /// </summary>
        public string ShowSaveDialogForExport()
        {
            string newFilePath = "";
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "";


            (bool success, string dirPath) = recentFolderFilesHelper.GetRecentFolder();
            if (success)
            {
                saveFileDialog.InitialDirectory = dirPath;
            }

            saveFileDialog.DefaultExt = "";
            saveFileDialog.CheckFileExists = false;

            if (saveFileDialog.ShowDialog() == true)
            {
                newFilePath = saveFileDialog.FileName;
            }

            return newFilePath;
        }
    }
}
