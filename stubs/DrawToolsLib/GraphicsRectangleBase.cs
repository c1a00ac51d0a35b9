// Stand-in for the outside DrawToolsLib drawing library: common base of the graphics given by a box.
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    public abstract class GraphicsRectangleBase : GraphicsBase
    {
        // The corners are kept as given, so Left may be greater than Right and Top greater than Bottom.
        protected GraphicsRectangleBase(double left, double top, double right, double bottom,
            double lineWidth, Color objectColor, double actualScale)
            : base(lineWidth, objectColor, actualScale)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; private set; }

        public double Top { get; private set; }

        public double Right { get; private set; }

        public double Bottom { get; private set; }

        internal override Rect Bounds
        {
            get { return new Rect(new Point(Left, Top), new Point(Right, Bottom)); }
        }

        public override bool Contains(Point point)
        {
            return Bounds.Contains(point);
        }

        // Moves the (Right, Bottom) corner; used while the box is being drawn.
        internal void SetCorner(Point point)
        {
            Right = point.X;
            Bottom = point.Y;
            RefreshDrawing();
        }

        internal override void Move(double dx, double dy)
        {
            Left += dx;
            Top += dy;
            Right += dx;
            Bottom += dy;
            RefreshDrawing();
        }
    }
}
