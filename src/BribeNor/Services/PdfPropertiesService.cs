/*
 * Copies the six editable information fields (title, author, subject, keywords, creator and
 * producer) from a processor's document into a PdfPropertiesForDataLayout and back. Reading also
 * fills in the file name and the two dates supplied by the caller. Writing copies only the six
 * fields.
 */
using System;
using System.IO;
using DevExpress.Pdf;

namespace BribeNor.Services
{
    /// <summary>
    /// Copies document information between a document processor and the properties edited in
    /// PdfPropertiesView.
    /// </summary>
    public class PdfPropertiesService : IPdfPropertiesService
    {
        public PdfPropertiesForDataLayout GetPdfPropertiesForDataLayout(PdfDocumentProcessor pdfDocumentProcessor, string filePath, DateTime? created, DateTime? modified)
        {
            var document = pdfDocumentProcessor.Document;
            // A null or empty path gives an empty file name rather than passing it to
            // Path.GetFileName.
            return new PdfPropertiesForDataLayout
            {
                FileName = string.IsNullOrEmpty(filePath) ? "" : Path.GetFileName(filePath),
                Title = document.Title,
                Author = document.Author,
                Subject = document.Subject,
                Keywords = document.Keywords,
                Creator = document.Creator,
                Producer = document.Producer,
                Created = created,
                Modified = modified
            };
        }

        public void SetPdfProperties(PdfDocumentProcessor pdfDocumentProcessor, PdfPropertiesForDataLayout sourcePropertiesForDataLayout)
        {
            var document = pdfDocumentProcessor.Document;
            // Every value, null included, overwrites the document's field. Nothing is saved here;
            // the change reaches a file only when the processor is saved.
            document.Title = sourcePropertiesForDataLayout.Title;
            document.Author = sourcePropertiesForDataLayout.Author;
            document.Subject = sourcePropertiesForDataLayout.Subject;
            document.Keywords = sourcePropertiesForDataLayout.Keywords;
            document.Creator = sourcePropertiesForDataLayout.Creator;
            document.Producer = sourcePropertiesForDataLayout.Producer;
        }
    }
}
