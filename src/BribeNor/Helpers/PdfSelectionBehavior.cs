/*
 * Turns a left-button drag on a PDF viewer into a rectangle drawn over its page panel and, on
 * release, into an event carrying two document positions. A press finds the panel, places the
 * adorner and captures the mouse. Each move resizes the adorner. The release removes it, releases
 * capture, and converts both points from panel to viewer coordinates before the viewer maps them
 * to document positions. The adorner field also serves as the drag-in-progress flag, so moves and
 * releases with no successful press before them do nothing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.PdfViewer;

namespace BribeNor.Helpers
{
    /// <summary>
    /// While attached, a drag on the viewer draws a SelectionAdorner over the page panel; releasing
    /// the button raises PdfSelectionChanged with the document positions where the drag started and
    /// ended.
    /// </summary>
    public class PdfSelectionBehavior : Behavior<PdfViewerControl>
    {
        /// <summary>
        /// Looked up again on every press; the move and release handlers measure their points
        /// against it.
        /// </summary>
        private DocumentViewerPanel panel;
        private SelectionAdorner selectionAdorner;
        private Point startPoint;

        public event PdfSelectionChangedEventHandler PdfSelectionChanged;

        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove += AssociatedObject_PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp += AssociatedObject_PreviewMouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            RemoveAdorner();
            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove -= AssociatedObject_PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp -= AssociatedObject_PreviewMouseLeftButtonUp;
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            panel = AssociatedObject.GetVisualChildren().OfType<DocumentViewerPanel>().FirstOrDefault();
            // With no DocumentViewerPanel in the viewer's visual tree, the press is left to the
            // viewer and no drag starts.
            if (panel == null)
            {
                return;
            }
            startPoint = e.GetPosition(panel);
            selectionAdorner = new SelectionAdorner(panel) { Location = startPoint };
            AdornerLayer.GetAdornerLayer(panel)?.Add(selectionAdorner);
            // Capture keeps move and release events coming to the viewer even after the pointer
            // leaves it, so the drag always gets its release.
            AssociatedObject.CaptureMouse();
            // Marking the press handled keeps the viewer's own handling away from a press that
            // starts a drag.
            e.Handled = true;
        }

        private void AssociatedObject_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (selectionAdorner == null)
            {
                return;
            }
            var currentPoint = e.GetPosition(panel);
            // Offset holds the size of the rectangle, measured from Location.
            selectionAdorner.Offset = new Point(currentPoint.X - startPoint.X, currentPoint.Y - startPoint.Y);
            selectionAdorner.InvalidateVisual();
        }

        private void AssociatedObject_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (selectionAdorner == null)
            {
                return;
            }
            var endPoint = e.GetPosition(panel);
            RemoveAdorner();
            AssociatedObject.ReleaseMouseCapture();
            e.Handled = true;

            // The stored points are in panel coordinates; TranslatePoint moves them into the
            // viewer's space, which is the space they are given to ConvertPixelToDocumentPosition
            // in.
            var startPosition = AssociatedObject.ConvertPixelToDocumentPosition(panel.TranslatePoint(startPoint, AssociatedObject));
            var endPosition = AssociatedObject.ConvertPixelToDocumentPosition(panel.TranslatePoint(endPoint, AssociatedObject));
            PdfSelectionChanged?.Invoke(this, new PdfSelectionChangedEventArgs(startPosition, endPosition));
        }

        private void RemoveAdorner()
        {
            if (selectionAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(panel)?.Remove(selectionAdorner);
                selectionAdorner = null;
            }
        }
    }
}
