/*
 * Holds copied PDF pages in a second processor that writes to one in-memory stream, and pastes
 * them into another document. CopyToClipboard rebuilds that buffer from the chosen pages, updates
 * the paste label and enabled state, and passes both to the main window service.
 * PastePagesFromClipboard then appends or inserts the buffered pages, and does nothing until a
 * first copy has created the buffer.
 */
using BribeNor.Services;
using DevExpress.Pdf;
using System.Collections.Generic;
using System.IO;

namespace BribeNor.Helpers
{
    public class ClipboardHelper : IClipboardHelper
    {
        /// <summary>
        /// Created by the first copy and reused after that; it stays null until then, which is what
        /// the paste method checks.
        /// </summary>
        private PdfDocumentProcessor? clipboardDocumentProcessor;
        private IMainWindowsService mainWindowsService;
        private MemoryStream memoryStream;
        public ClipboardHelper(IMainWindowsService mainWindowsService)
        {
            this.mainWindowsService = mainWindowsService;
            CommandPasteLabel = "Paste From Clipboard";
            memoryStream = new MemoryStream();
        }

        /// <summary>
        /// Action of command Copy or Cut
        /// pdfDocumentProcessor : PDF Document to work
        /// pageNumberToCopyList : Page numbers to Copy / Cut
        /// </summary>
        public void CopyToClipboard(PdfDocumentProcessor pdfDocumentProcessor, List<int> pageNumberToCopyList)
        {
            if (clipboardDocumentProcessor == null)
            {
                clipboardDocumentProcessor = new PdfDocumentProcessor();
            }
            // Starting a new empty document on the same stream drops the pages of an earlier copy,
            // so the buffer holds only the latest selection.
            clipboardDocumentProcessor.CreateEmptyDocument(memoryStream);
            foreach ( var pageNumberToCopy in pageNumberToCopyList)
            {
                // Page numbers are 1-based, hence the minus one.
                clipboardDocumentProcessor.Document.Pages.Add(pdfDocumentProcessor.Document.Pages[pageNumberToCopy - 1]);
            }
            var commandPasteLabel = "Paste From Clipboard: ";
            // Example: three pages give "Paste From Clipboard: 3 Pages".
            if (pageNumberToCopyList.Count == 1)
            {
                commandPasteLabel += "1 Page";
            }
            else
            {
               commandPasteLabel += $"{pageNumberToCopyList.Count} Pages";
            }
            CommandPasteLabel = commandPasteLabel;
            CommandPasteState = true;
            mainWindowsService.SetClipboardStateAndLabelForAllPages(CommandPasteState, CommandPasteLabel);
        }
        public string CommandPasteLabel { get; set; }
        public bool CommandPasteState { get; set; }
        /// <summary>
        /// Action of the command Paste 
        /// pdfDocumentProcessor : PDF Document to work
        /// destinationPage : target page number pasted
        /// </summary>
        public void PastePagesFromClipboard(PdfDocumentProcessor pdfDocumentProcessor, int destinationPage = -1)
        {
            if (clipboardDocumentProcessor == null)
            {
                return;
            }
            foreach (var page in clipboardDocumentProcessor.Document.Pages)
            {
                // A negative destination appends at the end. Otherwise pages are inserted from
                // that index, which advances after each one to keep their order: index 2 with
                // three pages fills 2, 3 and 4.
                if (destinationPage < 0)
                {
                    pdfDocumentProcessor.Document.Pages.Add(page);
                }
                else
                {
                    pdfDocumentProcessor.Document.Pages.Insert(destinationPage, page);
                    destinationPage++;
                }
            }
        }
    }
}
