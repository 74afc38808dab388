/*
 * Declares open and import dialogs that return a used-dialog flag with the chosen paths, and save
 * dialogs that return one path.
 */
namespace BribeNor.Helpers
{
    public interface IFileHelper
    {
        (bool usedDialog, string[] newFilePaths) OpenPdfFileWithDialog();
        (bool usedDialog, string[] newFilePaths) OpenFileToImportWithDialog();

        string ShowSaveDialogForExport();
        string ShowSaveAsDialog(string defaultFileName = "");
    }
}
