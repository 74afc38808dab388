/*
 * Contract for reading a PDF's document properties into a data-layout model and writing such a
 * model back into a processor.
 */
using System;
using DevExpress.Pdf;

namespace BribeNor.Services
{
    public interface IPdfPropertiesService
    {
        /// <summary>
        /// Both dates are nullable, so callers may leave either unset.
        /// </summary>
        public PdfPropertiesForDataLayout GetPdfPropertiesForDataLayout(PdfDocumentProcessor pdfDocumentProcessor, string filePath, DateTime? created, DateTime? modified);

        void SetPdfProperties(PdfDocumentProcessor pdfDocumentProcessor, PdfPropertiesForDataLayout sourcePropertiesForDataLayout);
    }
}
