/*
 * Moves PDF data between a viewer control, memory streams and document processors. The viewer's
 * document is saved into memory with the current page kept. A processor's document is shown in the
 * viewer through a fresh memory stream, with the page kept only when asked.
 */
using DevExpress.Pdf;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.PdfViewer;

namespace BribeNor.Helpers;

public class MyPdfStreamHelper : IMyPdfStreamHelper
{

    public MemoryStream GetNewMemoryStream(PdfViewerControl pdfViewerControl)
    {
        MemoryStream ms = new MemoryStream();
        int currentPageNumber = pdfViewerControl.CurrentPageNumber;
        // The page number read before the save is set again afterwards, so the reader stays on the
        // same page.
        pdfViewerControl.SaveDocument(ms);
        pdfViewerControl.CurrentPageNumber = currentPageNumber;
        return ms;
    }

    public PdfDocumentProcessor GetNewPdfDocumentProcessor(MemoryStream memoryStream)
    {
        PdfDocumentProcessor pdfDocumentProcessor = new PdfDocumentProcessor();
        pdfDocumentProcessor.LoadDocument(memoryStream);
        return pdfDocumentProcessor;
    }

    public void SetPdfViewerControlFromPdfDocumentProcessor(PdfViewerControl pdfViewerControl, PdfDocumentProcessor pdfDocumentProcessor, bool keepPageNumber)
    {
        int currentPageNumber = 0;
        MemoryStream ms = new MemoryStream();
        pdfDocumentProcessor.SaveDocument(ms, true);
        // When the flag is false, the old page is not read and the control keeps the page it opens
        // on.
        if (keepPageNumber)
        {
            currentPageNumber = pdfViewerControl.CurrentPageNumber;
        }
        pdfViewerControl.DocumentSource = ms;

        // The old (1-based) page is restored only while the new document still has it. Otherwise
        // the control keeps the page it chose.
        if (keepPageNumber && currentPageNumber <= pdfViewerControl.PageCount)
        {
            pdfViewerControl.CurrentPageNumber = currentPageNumber;
        }
    }
}
