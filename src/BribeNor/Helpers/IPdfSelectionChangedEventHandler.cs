/*
 * Declares the delegate type for PDF selection-change handlers, which receive the sender and a
 * PdfSelectionChangedEventArgs.
 */
namespace BribeNor.Helpers
{
    public delegate void PdfSelectionChangedEventHandler(object sender, PdfSelectionChangedEventArgs args);
}
