// Stand-in for the outside DrawToolsLib drawing library: a closed polygon area.
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    /// <summary>
    /// Closed polygon over a private copy of the vertices, which GetPoints copies again on the way
    /// out. With no vertices, Bounds is a zero Rect at the origin, Contains is false and Draw draws
    /// nothing; Move offsets each vertex in place.
    /// </summary>
    public class GraphicsPolyLine : GraphicsBase
    {
        private readonly Point[] points;

        public GraphicsPolyLine(Point[] points, double lineWidth, Color objectColor, double actualScale)
            : base(lineWidth, objectColor, actualScale)
        {
            this.points = (Point[])points.Clone();
            RefreshDrawing();
        }

        // A copy of the vertices.
        public Point[] GetPoints()
        {
            return (Point[])points.Clone();
        }

        internal override Rect Bounds
        {
            get
            {
                Rect bounds = Rect.Empty;
                foreach (Point point in points)
                {
                    bounds.Union(point);
                }
                return bounds.IsEmpty ? new Rect() : bounds;
            }
        }

        public override GraphicsTypes GetGraphicsType()
        {
            return GraphicsTypes.myPolyLine;
        }

        // Even-odd rule: a ray from the point crosses the outline an odd number of times.
        public override bool Contains(Point point)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                if ((points[i].Y > point.Y) != (points[j].Y > point.Y)
                    && point.X < (points[j].X - points[i].X) * (point.Y - points[i].Y) / (points[j].Y - points[i].Y) + points[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        internal override void Move(double dx, double dy)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i].Offset(dx, dy);
            }
            RefreshDrawing();
        }

        protected override void Draw(DrawingContext dc)
        {
            if (points.Length == 0)
            {
                return;
            }
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(points[0], false, true);
                context.PolyLineTo(points.Skip(1).ToList(), true, false);
            }
            dc.DrawGeometry(null, CreatePen(lineWidth), geometry);
        }
    }
}
