/*
 * Contract for turning files at the given paths into pages of a DevExpress PdfDocumentProcessor,
 * which it returns.
 */
using DevExpress.Pdf;

namespace BribeNor.Helpers
{
    public interface IMyPdfConverter
    {
        PdfDocumentProcessor ConvertFromFilesToPdf(string[] filePaths, PdfDocumentProcessor pdfDocumentProcessor, int insertPagePosition = -1);
    }
}
