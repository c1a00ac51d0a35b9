// Stand-in for the outside DrawToolsLib drawing library: an ellipse area inside its box.
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    /// <summary>
    /// Draws the ellipse inscribed in its box; a point is inside when normalised offsets give x*x +
    /// y*y &lt;= 1, and a flat box contains nothing.
    /// </summary>
    public class GraphicsEllipse : GraphicsRectangleBase
    {
        public GraphicsEllipse(double left, double top, double right, double bottom,
            double lineWidth, Color objectColor, double actualScale)
            : base(left, top, right, bottom, lineWidth, objectColor, actualScale)
        {
            RefreshDrawing();
        }

        public override GraphicsTypes GetGraphicsType()
        {
            return GraphicsTypes.myEllipse;
        }

        public override bool Contains(Point point)
        {
            Rect box = Bounds;
            if (box.Width <= 0 || box.Height <= 0)
            {
                return false;
            }
            double x = (point.X - (box.Left + box.Right) / 2) / (box.Width / 2);
            double y = (point.Y - (box.Top + box.Bottom) / 2) / (box.Height / 2);
            return x * x + y * y <= 1.0;
        }

        protected override void Draw(DrawingContext dc)
        {
            Rect box = Bounds;
            Point center = new Point((box.Left + box.Right) / 2, (box.Top + box.Bottom) / 2);
            dc.DrawEllipse(null, CreatePen(lineWidth), center, box.Width / 2, box.Height / 2);
        }
    }
}
