/*
 * Declares exporting given page numbers of a PDF processor, with its current file path, as text,
 * PNG or TIFF, and splitting it by a page count.
 */
using DevExpress.Pdf;

namespace BribeNor.Helpers
{
    public interface IExportHelper
    {
        void ExportText(PdfDocumentProcessor pdfDocumentProcessor, string currentFilePath, int[] pageNumbers);
        void ExportPng(PdfDocumentProcessor pdfDocumentProcessor, string currentFilePath, int[] pageNumbers);
        void ExportTiff(PdfDocumentProcessor pdfDocumentProcessor, string currentFilePath, int[] pageNumbers);
        void Split(PdfDocumentProcessor pdfDocumentProcessor, string currentFilePath, int byPages);
    }
}
