/*
 * Declares copying listed pages from a PDF processor to the clipboard, pasting them into a
 * processor, and the paste command's label and state.
 */
using DevExpress.Pdf;
using System.Collections.Generic;

namespace BribeNor.Helpers
{
    public interface IClipboardHelper
    {
        void CopyToClipboard(PdfDocumentProcessor pdfDocumentProcessor, List<int> pageNumberToCopyList);
        void PastePagesFromClipboard(PdfDocumentProcessor pdfDocumentProcessor, int destinationPage = -1);

        string CommandPasteLabel { get; set; }
        bool CommandPasteState { get; set; }
    }
}
