// Stand-in for the outside DrawToolsLib drawing library: a cross marking one point.
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    /// <summary>
    /// Draws two crossing arms of length size through Center; picking and the selection frame use
    /// the size-square around it, and Move shifts Center.
    /// </summary>
    public class GraphicsCross : GraphicsBase
    {
        private readonly double size;

        public GraphicsCross(Point center, double size, double lineWidth, Color objectColor, double actualScale)
            : base(lineWidth, objectColor, actualScale)
        {
            Center = center;
            this.size = size;
            RefreshDrawing();
        }

        public Point Center { get; private set; }

        internal override Rect Bounds
        {
            get { return new Rect(Center.X - size / 2, Center.Y - size / 2, size, size); }
        }

        public override GraphicsTypes GetGraphicsType()
        {
            return GraphicsTypes.myCrossMarker;
        }

        // The whole square spanned by the arms counts, so the cross is easy to pick.
        public override bool Contains(Point point)
        {
            return Bounds.Contains(point);
        }

        internal override void Move(double dx, double dy)
        {
            Center = new Point(Center.X + dx, Center.Y + dy);
            RefreshDrawing();
        }

        protected override void Draw(DrawingContext dc)
        {
            Pen pen = CreatePen(lineWidth);
            dc.DrawLine(pen, new Point(Center.X - size / 2, Center.Y), new Point(Center.X + size / 2, Center.Y));
            dc.DrawLine(pen, new Point(Center.X, Center.Y - size / 2), new Point(Center.X, Center.Y + size / 2));
        }
    }
}
