/*
 * Writes the content of an open PDF out to other files: plain text, one PNG per page, a single
 * TIFF, or a series of smaller PDFs with a fixed page count. Each public export first asks for a
 * target path through ShowSaveDialogForExport. That dialog proposes the current file's folder and
 * name, or else the recent folder, and the export does nothing when it returns an empty path.
 * Image and split exports show a wait indicator only when none is already active, and close all
 * splash screens when done. Split reuses one helper processor across all parts, so
 * SavePartPdfToFile only works inside Split.
 */
using BribeNor.Enums;
using DevExpress.Pdf;
using System.Drawing;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Linq;
using Microsoft.Win32;
using System.IO;
using System;

namespace BribeNor.Helpers
{
    public class ExportHelper : IExportHelper
    {
        private IRecentFolderFilesHelper recentFolderFilesHelper;
        private IMessageHelper messageHelper;
        /// <summary>
        /// Holds the document for one split part at a time; it is created just before the split
        /// loop and disposed right after it.
        /// </summary>
        private PdfDocumentProcessor helpPdfDocumentProcessor;

        public ExportHelper(IRecentFolderFilesHelper recentFolderFilesHelper, IMessageHelper messageHelper)
        {
            this.recentFolderFilesHelper = recentFolderFilesHelper;
            this.messageHelper = messageHelper;
        }

        /// <summary>
        /// A null pageNumbers exports the whole document's text; otherwise the texts of the listed
        /// pages are joined in the given order with no separator. The dialog is shown only after
        /// the text is collected, so an unreadable document ends with a message before any dialog
        /// appears.
        /// </summary>
        public void ExportText(PdfDocumentProcessor pdfDocumentProcessor, string currentFilePath, int[] pageNumbers)
        {
            string pdfText = "";

            if (pageNumbers == null)
            {
                // Reading the whole text may throw for some files; the exception is swallowed, and
                // the empty result then leads to the message below.
                try
                {
                    pdfText = pdfDocumentProcessor.Text;
                }
                catch
                {
                }

                if (string.IsNullOrEmpty(pdfText))
                {
                    messageHelper.ShowMessage("Text export is not available for this file!");
                    return;
                }
            }
            else
            {
                foreach (int pageNumber in pageNumbers)
                {
                    pdfText += pdfDocumentProcessor.GetPageText(pageNumber);
                }
            }

            var filePath = ShowSaveDialogForExport(ExportType.Text, currentFilePath);

            if (!string.IsNullOrEmpty(filePath))
            {
                System.IO.File.WriteAllText(filePath, pdfText);
            }
        }

        /// <summary>
        /// Each page becomes its own file named after the chosen path, so the extension the user
        /// typed is replaced. With a null pageNumbers, every page from 1 to the page count is
        /// written.
        /// </summary>
        public void ExportPng(PdfDocumentProcessor pdfDocumentProcessor, string currentFilePath, int[] pageNumbers)
        {
            string filePath = ShowSaveDialogForExport(ExportType.Png, currentFilePath);

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // An already active splash screen is reused rather than stacking a second wait
            // indicator on top of it.
            if (!SplashScreenManager.ActiveSplashScreens.Any())
            {
                SplashScreenManager.CreateWaitIndicator().Show(startupLocation: WindowStartupLocation.CenterOwner,
                    minDelay: 700);
            }

            string dirPath = Path.GetDirectoryName(filePath);
            string onlyFileName = Path.GetFileNameWithoutExtension(filePath);
            // This is the number of digits in the page count, used to zero-pad page numbers so the
            // files sort in page order. For 120 pages it is floor(2.08 + 1) = 3, so page 7 of
            // report.png is written as report_Page_007.png.
            int numDigits = (int)Math.Floor(Math.Log10(pdfDocumentProcessor.Document.Pages.Count) + 1);
            string newFilePath = "";
            string newNumber = "";

            if (pageNumbers != null)
            {
                foreach (int pageNumber in pageNumbers)
                {
                    newNumber = pageNumber.ToString().PadLeft(numDigits, '0');
                    newFilePath = $"{dirPath}{Path.DirectorySeparatorChar}{onlyFileName}_Page_{newNumber}.png";

                    SavePngToFile(pdfDocumentProcessor, pageNumber, newFilePath);
                }
            }
            else
            {
                for (int i = 1; i <= pdfDocumentProcessor.Document.Pages.Count; i++)
                {
                    newNumber = i.ToString().PadLeft(numDigits, '0');
                    newFilePath = $"{dirPath}{Path.DirectorySeparatorChar}{onlyFileName}_Page_{newNumber}.png";

                    SavePngToFile(pdfDocumentProcessor, i, newFilePath);
                }
            }

            // Closes every splash screen, including one that was already active before this export
            // started.
            SplashScreenManager.CloseAll();
        }

        private void SavePngToFile(PdfDocumentProcessor pdfDocumentProcessor, int pageNumber, string filePath)
        {
            // The longer side of the bitmap in pixels. The same value is used for TIFF export.
            int largestEdgeLength = 1000;
            using Image image = pdfDocumentProcessor.CreateBitmap(pageNumber, largestEdgeLength);
            image.Save(filePath);
        }

        /// <summary>
        /// The whole selection goes into the single chosen TIFF file, with the same longest-edge
        /// size used for PNG pages.
        /// </summary>
        public void ExportTiff(PdfDocumentProcessor pdfDocumentProcessor, string currentFilePath, int[] pageNumbers)
        {
            string filePath = ShowSaveDialogForExport(ExportType.Tiff, currentFilePath);

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            if (!SplashScreenManager.ActiveSplashScreens.Any())
            {
                SplashScreenManager.CreateWaitIndicator().Show(startupLocation: WindowStartupLocation.CenterOwner,
                    minDelay: 700);
            }

            int largestEdgeLength = 1000;

            if (pageNumbers == null)
            {
                pdfDocumentProcessor.CreateTiff(filePath, largestEdgeLength);
            }
            else
            {
                pdfDocumentProcessor.CreateTiff(filePath, largestEdgeLength, pageNumbers);
            }

            SplashScreenManager.CloseAll();
        }

        /// <summary>
        /// Cuts the document into consecutive parts of byPages pages each; the last part holds any
        /// remainder.
        /// </summary>
        public void Split(PdfDocumentProcessor pdfDocumentProcessor, string currentFilePath, int byPages)
        {
            string filePath = ShowSaveDialogForExport(ExportType.Split, currentFilePath);

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            if (!SplashScreenManager.ActiveSplashScreens.Any())
            {
                SplashScreenManager.CreateWaitIndicator().Show(startupLocation: WindowStartupLocation.CenterOwner,
                    minDelay: 700);
            }

            string dirPath = Path.GetDirectoryName(filePath);
            string onlyFileName = Path.GetFileNameWithoutExtension(filePath);

            int pagesCount = pdfDocumentProcessor.Document.Pages.Count;

            // Ceiling division: 10 pages split by 3 gives 3 full parts plus 1 for the remaining
            // page, so 4 files.
            int numberOfNewFiles = pagesCount / byPages;
            if (pagesCount % byPages > 0)
            {
                numberOfNewFiles++;
            }

            // Zero-padding width for part numbers: 4 parts give 1 digit (Part_4), while 12 parts
            // give 2 digits (Part_01 to Part_12).
            int numDigits = (int)Math.Floor(Math.Log10(numberOfNewFiles) + 1);
            string newFilePath = "";
            string newNumber = "";
            bool stopSplitting = false;

            helpPdfDocumentProcessor = new PdfDocumentProcessor();

            for (int i = 1; i <= numberOfNewFiles; i++)
            {
                newNumber = i.ToString().PadLeft(numDigits, '0');
                // The dialog suggests the current name with a trailing underscore, so report.pdf
                // yields report_Part_1.pdf unless the user edits the name.
                newFilePath = $"{dirPath}{Path.DirectorySeparatorChar}{onlyFileName}Part_{newNumber}.pdf";

                // A true result, from Cancel or a failed save, ends the loop and leaves parts
                // already written in place.
                stopSplitting = SavePartPdfToFile(pdfDocumentProcessor, newFilePath, i, byPages);

                if (stopSplitting)
                {
                    break;
                }
            }

            helpPdfDocumentProcessor.Dispose();
            SplashScreenManager.CloseAll();
        }

        /// <summary>
        /// Returns true when splitting must stop. Cancel on the overwrite prompt stops everything,
        /// No skips only this part and keeps the old file, and Yes deletes the old file before this
        /// part is written.
        /// </summary>
        private bool SavePartPdfToFile(PdfDocumentProcessor pdfDocumentProcessor, string filePath, int newFileNumber, int byPages)
        {
            bool stopSplitting = false;

            if (File.Exists(filePath))
            {
                string onlyFileName = Path.GetFileName(filePath);

                MessageBoxResult result = messageHelper.ShowYesNoCancelMessage($"File: {onlyFileName}"
                    + " already exists! Overwrite?");

                if (result == MessageBoxResult.Cancel)
                {
                    return true;
                }
                else if (result == MessageBoxResult.No)
                {
                    return false;
                }

                File.Delete(filePath);
            }

            // Clears the pages left over from the previous part, since the same processor is
            // reused for every part.
            helpPdfDocumentProcessor.CreateEmptyDocument();

            int pagesCount = pdfDocumentProcessor.Document.Pages.Count;
            int pageNumber = 0;

            for (int i = 0; i < byPages; i++)
            {
                // Page indexes start at zero here. With byPages 3, part 4 starts at index 9, and
                // the loop stops early once the index passes the last page.
                pageNumber = (newFileNumber - 1) * byPages + i;
                if (pageNumber >= pagesCount)
                {
                    break;
                }

                var page = pdfDocumentProcessor.Document.Pages[pageNumber];

                helpPdfDocumentProcessor.Document.Pages.Add(page);
            }

            try
            {
                // A save error is shown to the user and stops any further parts.
                helpPdfDocumentProcessor.SaveDocument(filePath);
            }
            catch (Exception ex)
            {
                messageHelper.ShowMessage(ex.Message);
                stopSplitting = true;
            }

            return stopSplitting;
        }

        /// <summary>
        /// Returns the chosen full path, or an empty string when the dialog is cancelled. The
        /// filter and default extension follow exportType, and a Split adds an underscore to the
        /// suggested name so the part numbers stand apart from it.
        /// </summary>
        public string ShowSaveDialogForExport(ExportType exportType, string currentFileName)
        {
            string dirPath = "";
            string onlyFileName = "";

            if(!string.IsNullOrEmpty(currentFileName))
            {
                dirPath = System.IO.Path.GetDirectoryName(currentFileName);
                onlyFileName = System.IO.Path.GetFileNameWithoutExtension(currentFileName);
            }

            string newFilePath = "";
            // Stays .txt for any export type not matched below.
            string extension = ".txt";
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            if (exportType == ExportType.Text)
            {
                saveFileDialog.Filter = "Text (*.txt)|*.txt";
                extension = ".txt";
                saveFileDialog.DefaultExt = extension;
                saveFileDialog.CheckFileExists = false;
            }

            if (exportType == ExportType.Png)
            {
                saveFileDialog.Filter = "PNG (*.png)|*.png";
                extension = ".png";
                saveFileDialog.DefaultExt = extension;
                saveFileDialog.CheckFileExists = false;
            }

            if (exportType == ExportType.Tiff)
            {
                saveFileDialog.Filter = "TIFF (*.tif;*.tiff)|*.tif;*.tiff";
                extension = ".tif";
                saveFileDialog.DefaultExt = extension;
                saveFileDialog.CheckFileExists = false;
            }

            if (exportType == ExportType.Split)
            {
                saveFileDialog.Filter = "PDF (*.pdf)|*.pdf";
                extension = ".pdf";
                saveFileDialog.DefaultExt = extension;
                saveFileDialog.CheckFileExists = false;
                onlyFileName += "_";
            }

            // With no current file, the recent folder is used only if the helper reports success;
            // otherwise the dialog picks its own start folder and no name is suggested.
            if (string.IsNullOrEmpty(currentFileName))
            {
                (bool isSuccess, string returnedDirPath) = recentFolderFilesHelper.GetRecentFolder();
                if (isSuccess)
                {
                    saveFileDialog.InitialDirectory = returnedDirPath;
                }
            }
            else if (!string.IsNullOrEmpty(currentFileName))
            {
                saveFileDialog.InitialDirectory = dirPath;
                saveFileDialog.FileName = onlyFileName + extension;
            }

            if (saveFileDialog.ShowDialog() == true)
            {
                newFilePath = saveFileDialog.FileName;
            }

            return newFilePath;
        }
    }
}
