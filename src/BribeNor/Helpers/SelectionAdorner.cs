/*
 * Draws a translucent green rectangle with a navy border over a document viewer panel, spanning
 * from Location by Offset.
 */
using DevExpress.Xpf.DocumentViewer;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace BribeNor.Helpers
{
    public class SelectionAdorner : Adorner
    {
        private Point location;
        private Point offset;

        public Point Location { get { return location; } set { location = value; } }
        public Point Offset { get { return offset; } set { offset = value; } }
        public SelectionAdorner(DocumentViewerPanel adornedElement) : base(adornedElement)
        {
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            var brush = new SolidColorBrush(Colors.Green);
            brush.Opacity = 0.2;
            var pen = new Pen(new SolidColorBrush(Colors.Navy), 1.5);
            // Offset is used as the rectangle's size measured from Location. Nothing is drawn
            // while both components are zero.
            if (Offset.X != 0 | Offset.Y != 0)
                drawingContext.DrawRectangle(brush, pen, new Rect(Location, Point.Subtract(Offset, new Point())));
        }
    }
}
