/*
 * Moves PDF content between a DevExpress viewer control and a document processor by way of a
 * MemoryStream.
 */
using System.IO;
using DevExpress.Pdf;
using DevExpress.Xpf.PdfViewer;

namespace BribeNor.Helpers
{
    public interface IMyPdfStreamHelper
    {
        MemoryStream GetNewMemoryStream(PdfViewerControl pdfViewerControl);

        PdfDocumentProcessor GetNewPdfDocumentProcessor(MemoryStream memoryStream);

        /// <summary>
        /// keepPageNumber is passed through to the implementation as the caller's choice about the
        /// viewer's current page.
        /// </summary>
        void SetPdfViewerControlFromPdfDocumentProcessor(PdfViewerControl pdfViewerControl,
            PdfDocumentProcessor pdfDocumentProcessor, bool keepPageNumber);
    }
}
