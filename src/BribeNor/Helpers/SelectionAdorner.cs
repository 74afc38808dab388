using DevExpress.Xpf.DocumentViewer;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace BribeNor.Helpers
{
    /// <summary>
    /// Draws a translucent green rectangle with a navy border over the viewer panel to show the
    /// area being selected.
    /// </summary>
    public class SelectionAdorner : Adorner
    {
        private Point location;
        private Point offset;

        public Point Location { get { return location; } set { location = value; } }
        public Point OffSet { get { return offset; } set { offset = value; } }
        public SelectionAdorner(DocumentViewerPanel adornedElement) : base(adornedElement)
        {
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            var brush = new SolidColorBrush(Colors.Green);
            brush.Opacity = 0.2;
            var gPen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);
            // OffSet is used as the rectangle's size measured from Location. Nothing is drawn
            // while both components are zero.
            if (OffSet.X != 0 | OffSet.Y != 0)
                drawingContext.DrawRectangle(brush, gPen, new Rect(Location, Point.Subtract(OffSet, new Point())));
        }
    }
}
