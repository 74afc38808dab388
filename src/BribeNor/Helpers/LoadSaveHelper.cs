/*
 * Saves the PDF shown in a viewer control, or held in a document processor, to disk and returns
 * the path plus a read-only stream opened on the written file. Saving from the viewer first copies
 * its document, unsaved edits included, into memory and loads that copy into a processor. It then
 * detaches the viewer and closes the old file stream so the file can be overwritten, writes the
 * file, reopens it and restores page, layout, zoom and scroll. Every write goes through one
 * private routine that applies pending tab properties, sets the creator field, encrypts when the
 * tab has a password and records the file as recent. The save-as methods ask for a path and then
 * reuse the same-location methods.
 */
using BribeNor.Services;
using DevExpress.Mvvm.UI;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.PdfViewer;
using System.Net;
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace BribeNor.Helpers
{
    public class LoadSaveHelper : ILoadSaveHelper
    {
        private IGeneralContainer generalContainer;
        private IMyPdfStreamHelper pdfStreamHelper;
        private IPdfPropertiesService pdfPropertiesService;
        private IMessageHelper messageHelper;
        private IFileHelper fileHelper;
        private IRecentFolderFilesHelper recentFolderFilesHelper;

        public LoadSaveHelper(IMyPdfStreamHelper pdfStreamHelper, IPdfPropertiesService pdfPropertiesService, IMessageHelper messageHelper, IFileHelper fileHelper, IRecentFolderFilesHelper recentFolderFilesHelper, IGeneralContainer generalContainer)
        {
            this.generalContainer = generalContainer;
            this.pdfStreamHelper = pdfStreamHelper;
            this.pdfPropertiesService = pdfPropertiesService;
            this.messageHelper = messageHelper;
            this.fileHelper = fileHelper;
            this.recentFolderFilesHelper = recentFolderFilesHelper;
        }

        /// <summary>
        /// A read-only file on disk returns the marker path "saveas" with the caller's stream left
        /// open. An empty path opens a save dialog, and cancelling it returns (false, "", null)
        /// before anything is detached. On success the viewer shows the returned stream, and the
        /// stream passed in has been disposed.
        /// </summary>
        public (bool Success, string NewFilePath, FileStream NewFileStream) SaveToTheSameLocation(ICurrentTabService currentTabService, PdfViewerControl pdfViewerControl, string filePath, FileStream fileStream)
        {
            // Declared outside the try so the catch block can put the reader back on the same
            // page.
            int savedPageNumber = 0;
            // Taken before the document source is cleared, so the same view can be set again after
            // the saved file is reloaded.
            var savedPageLayout = pdfViewerControl.PageLayout;
            var savedZoomMode = pdfViewerControl.ZoomMode;
            var savedZoomFactor = pdfViewerControl.ZoomFactor;

            // The scroll offsets come from the viewer's inner scroll viewer, looked up by its
            // template part name, and are reapplied once the reloaded document is laid out.
            var scrollViewer = pdfViewerControl.GetVisualChildren().OfType<DXScrollViewer>().FirstOrDefault(x => x.Name == "PART_ScrollViewer");
            var currentVerticalOffset = scrollViewer.VerticalOffset;
            var currentHorizontalOffset = scrollViewer.HorizontalOffset;

            bool isSuccess = false;
            // Kept outside the try so the catch block can show this in-memory copy again if the
            // write fails.
            MemoryStream documentStream = null;
            // Closes any wait indicator so the message box or save dialog below is not hidden
            // behind it.
            SplashScreenManager.CloseAll();

            // Only the file's read-only attribute is checked, before any state is changed.
            if (IsFileReadOnly(filePath))
            {
                SplashScreenManager.CloseAll();
                messageHelper.ShowMessage("The file may be a read only, or another user has it open. Please save the document with a different name or in a different location.");
                return (false, "saveas", fileStream);
            }

            try
            {
                using (var pdfDocumentProcessor = new PdfDocumentProcessor())
                {
                    documentStream = pdfStreamHelper.GetNewMemoryStream(pdfViewerControl);
                    pdfDocumentProcessor.LoadDocument(documentStream);

                    // Asked before the viewer's source is cleared, so a cancelled dialog leaves the
                    // document shown.
                    if (String.IsNullOrEmpty(filePath))
                    {
                        filePath = fileHelper.ShowSaveAsDialog();
                        if (String.IsNullOrEmpty(filePath)) 
                        { 
                            return (false, "", null); 
                        }
                        currentTabService.SetFilePath(filePath);
                    }

                    // Read before the source is cleared.
                    savedPageNumber = pdfViewerControl.CurrentPageNumber;
                    // The viewer is detached and the old stream disposed here, after the document
                    // was copied, so the file on disk is no longer held open when it is
                    // overwritten.
                    pdfViewerControl.DocumentSource = null;
                    if (fileStream != null)
                    {
                        fileStream.Dispose();
                    }
                    fileStream = null;
                    // Runs inside the using block, because the processor is disposed at its end.
                    SaveDocumentWithPropertiesPasswordForPdfProcessor(pdfDocumentProcessor, filePath, currentTabService);
                }
                // The file is reopened for reading only after the processor is gone, and the
                // viewer then shows the saved file rather than the memory copy.
                fileStream = GetFileStream(filePath);
                pdfViewerControl.DocumentSource = fileStream;
                pdfViewerControl.CurrentPageNumber = savedPageNumber;
                pdfViewerControl.PageLayout = savedPageLayout;
                pdfViewerControl.ZoomMode = savedZoomMode;
                pdfViewerControl.ZoomFactor = savedZoomFactor;
                // Queued at Background priority so the offsets are applied after the viewer has
                // laid out the reloaded document; set at once, they could act on a document not
                // yet laid out.
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() => {
                        pdfViewerControl.ScrollToVerticalOffset(currentVerticalOffset);
                        pdfViewerControl.ScrollToHorizontalOffset(currentHorizontalOffset);
                    }),
                    System.Windows.Threading.DispatcherPriority.Background);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                // An error after the old stream was disposed returns a null stream. The viewer
                // shows again the copy taken before the save, so the unsaved changes are kept.
                SplashScreenManager.CloseAll();
                messageHelper.ShowMessage(ex.Message);
                if (pdfViewerControl.DocumentSource == null && documentStream != null)
                {
                    pdfViewerControl.DocumentSource = documentStream;
                    pdfViewerControl.CurrentPageNumber = savedPageNumber;
                }
                isSuccess = false;
            }

            SplashScreenManager.CloseAll();
            return (isSuccess, filePath, fileStream);
        }

        /// <summary>
        /// A path with no file yet counts as writable, so a new target is saved normally; a file
        /// locked by another process but without the attribute returns false.
        /// </summary>
        public static bool IsFileReadOnly(string fileName)
        {
            if (!File.Exists(fileName)) return false;
            var fileInfo = new FileInfo(fileName);
            return fileInfo.IsReadOnly;
        }

        /// <summary>
        /// Null is passed as the stream so the inner save leaves the current one open, unless the
        /// chosen path is the current file, whose stream must be closed before it is overwritten.
        /// The current stream is disposed only after success. The chosen path is returned even on
        /// failure.
        /// </summary>
        public (bool Success, string NewFilePath, FileStream NewFileStream) SaveToOtherLocation(ICurrentTabService currentTabService, PdfViewerControl pdfViewerControl, string filePath, FileStream fileStream)
        {
            // Only the file name is passed to the dialog, as the suggested name.
            var currentFileName = "";
            if (!String.IsNullOrEmpty(filePath))
            {
                currentFileName = Path.GetFileName(filePath);
            }
            var newFilePath = fileHelper.ShowSaveAsDialog(currentFileName);
            if (String.IsNullOrEmpty(newFilePath))
            {
                return (false, "", null);
            }
            // The match ignores case, so a current file "Doc.pdf" chosen again as "doc.pdf" counts
            // as the same file and its stream is handed in to be closed.
            var result = SaveToTheSameLocation(currentTabService, pdfViewerControl, newFilePath,
                String.Equals(newFilePath, filePath, StringComparison.OrdinalIgnoreCase) ? fileStream : null);
            if (result.Success && fileStream != null)
            {
                fileStream.Dispose();
            }
            // A read-only target makes the inner call return the marker path "saveas", but this
            // method returns the chosen path in its place.
            return (result.Success, newFilePath, result.NewFileStream);
        }


        /// <summary>
        /// Variant for a document already held in a processor, with no viewer state to keep. The
        /// stream passed in is disposed first, so on a cancelled dialog or a failed save the old
        /// stream is already closed when the method returns.
        /// </summary>
        public (bool Success, string NewFilePath, FileStream NewFileStream) SaveToTheSameLocation(ICurrentTabService currentTabService, PdfDocumentProcessor pdfDocumentProcessor, string filePath, FileStream fileStream)
        {
            bool isSuccess = false;
            // A wait indicator is shown only when none is active yet, so callers that already show
            // one do not get a second.
            if (!SplashScreenManager.ActiveSplashScreens.Any())
            {
                SplashScreenManager.CreateWaitIndicator().Show();
            }
            try
            {
                // The stream is closed before writing in case it is open on the target file.
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
                fileStream = null;

                if (String.IsNullOrEmpty(filePath))
                {
                    filePath = fileHelper.ShowSaveAsDialog();
                    if (String.IsNullOrEmpty(filePath))
                    {
                        SplashScreenManager.CloseAll();
                        return (false, "", null);
                    }
                }

                SaveDocumentWithPropertiesPasswordForPdfProcessor(pdfDocumentProcessor, filePath, currentTabService);
                fileStream = GetFileStream(filePath);

                isSuccess = true;
            }
            catch (Exception ex)
            {
                messageHelper.ShowMessage(ex.Message);
                if (fileStream != null)
                {
                    fileStream.Dispose();
                    fileStream = null;
                }
                isSuccess = false;
            }

            SplashScreenManager.CloseAll();
            return (isSuccess, filePath, fileStream);
        }

        public (bool Success, string NewFilePath, FileStream NewFileStream) SaveNewFileToOtherLocation(ICurrentTabService currentTabService, PdfDocumentProcessor pdfDocumentProcessor)
        {
            // The suggested name joins a fixed prefix and the tab counter: with a counter of 3 it
            // is "new file 3".
            var currentFileName = "new file " + CurrentTabService.PdfWithoutPathNumber.ToString();
            var newFilePath = fileHelper.ShowSaveAsDialog(currentFileName);
            if (String.IsNullOrEmpty(newFilePath))
            {
                return (false, "", null);
            }
            // A new document has no open file, so no stream is passed to be disposed.
            var result = SaveToTheSameLocation(currentTabService, pdfDocumentProcessor, newFilePath, null);
            return (result.Success, newFilePath, result.NewFileStream);
        }

        /// <summary>
        /// If SaveDocument throws, the exception goes to the caller and the file is not recorded as
        /// recent. The pending properties, however, have by then already been cleared from the tab.
        /// </summary>
        private void SaveDocumentWithPropertiesPasswordForPdfProcessor(PdfDocumentProcessor pdfDocumentProcessor, string filePath, ICurrentTabService currentTabService)
        {
            var pdfProperties = currentTabService.GetPdfProperties();
            if (pdfProperties != null)
            {
                pdfPropertiesService.SetPdfProperties(pdfDocumentProcessor, pdfProperties);
                // Clearing the pending properties means the next save does not apply them again.
                currentTabService.SetPdfProperties(null);
            }

            // The creator field is overwritten on every save, whatever the source document held.
            pdfDocumentProcessor.Document.Creator = "Flexible PDF";

            SecureString passwordSecureString = currentTabService.GetPdfPassword();
            if (passwordSecureString != null)
            {
                PdfEncryptionOptions options = GetPdfEncryptionOptions(passwordSecureString);
                pdfDocumentProcessor.SaveDocument(filePath, new PdfSaveOptions()
                {
                    //All permisions should be specified, otherwise full permissions 
                    //are granted also for function that is omitted.
                    EncryptionOptions = options
                });
            }
            else
            {
                pdfDocumentProcessor.SaveDocument(filePath);
            }

            recentFolderFilesHelper.SetRecentDirectoryAndFile(filePath);
        }

        /// <summary>
        /// FileMode.Open throws if the file is missing, and the stream is opened for reading only;
        /// it is the stream the viewer shows after a save.
        /// </summary>
        public FileStream GetFileStream(string filePath)
        {
            return File.Open(filePath, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Only a user password is set, so the password is needed to open the file; the
        /// SecureString is turned into a plain string through NetworkCredential, and AES-256 is
        /// used.
        /// </summary>
        PdfEncryptionOptions GetPdfEncryptionOptions(SecureString passwordSecureString)
        {
            PdfEncryptionOptions options = new PdfEncryptionOptions()
            {
                PrintingPermissions = PdfDocumentPrintingPermissions.Allowed,
                DataExtractionPermissions = PdfDocumentDataExtractionPermissions.Allowed,
                ModificationPermissions = PdfDocumentModificationPermissions.Allowed,
                InteractivityPermissions = PdfDocumentInteractivityPermissions.Allowed,
                UserPasswordString = new NetworkCredential(string.Empty, passwordSecureString).Password,
                Algorithm = PdfEncryptionAlgorithm.AES256
            };

            return options;
        }
    }
}
