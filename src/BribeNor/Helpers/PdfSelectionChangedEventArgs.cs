/*
 * Event data carrying the start and end document positions of a PDF selection, set once in the
 * constructor and read-only afterward.
 */
using DevExpress.Pdf;
using System;

namespace BribeNor.Helpers
{
    public class PdfSelectionChangedEventArgs : EventArgs
    {
        public PdfDocumentPosition StartPosition { get; private set; }
        public PdfDocumentPosition EndPosition { get; private set; }
        public PdfSelectionChangedEventArgs(PdfDocumentPosition startPosition, PdfDocumentPosition endPosition)
        {
            StartPosition = startPosition;
            EndPosition = endPosition;
        }
    }
}
