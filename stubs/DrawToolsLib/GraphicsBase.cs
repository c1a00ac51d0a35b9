// Stand-in for the outside DrawToolsLib drawing library: the base class of every graphic on a DrawingCanvas.
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    public abstract class GraphicsBase : DrawingVisual
    {
        public enum GraphicsTypes
        {
            Text,
            myArrow,
            Triangle,
            myCrossMarker,
            myLine,
            myRectangle,
            myEllipse,
            myPolyLine
        }

        private static int nextId;
        private bool isSelected;
        private double markerPosX;
        private double markerPosY;
        protected readonly double lineWidth;
        protected readonly Color objectColor;
        protected readonly double actualScale;

        protected GraphicsBase(double lineWidth, Color objectColor, double actualScale)
        {
            Id = ++nextId;
            this.lineWidth = lineWidth;
            this.objectColor = objectColor;
            this.actualScale = actualScale > 0 ? actualScale : 1.0;
        }

        // Unique for the life of the process.
        public int Id { get; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    RefreshDrawing();
                }
            }
        }

        // Anchor point of the graphic's label (for a text block: the point its leader line goes to).
        public double MarkerPosX
        {
            get { return markerPosX; }
            set
            {
                markerPosX = value;
                RefreshDrawing();
            }
        }

        public double MarkerPosY
        {
            get { return markerPosY; }
            set
            {
                markerPosY = value;
                RefreshDrawing();
            }
        }

        public abstract GraphicsTypes GetGraphicsType();

        public abstract bool Contains(Point point);

        // Bounding box, framed when the graphic is selected.
        internal abstract Rect Bounds { get; }

        internal abstract void Move(double dx, double dy);

        protected abstract void Draw(DrawingContext dc);

        // Pen of the outline; the width is divided by the scale so it stays the same on screen.
        protected Pen CreatePen(double width)
        {
            return new Pen(new SolidColorBrush(objectColor), width / actualScale);
        }

        internal void RefreshDrawing()
        {
            using (DrawingContext dc = RenderOpen())
            {
                Draw(dc);
                if (isSelected)
                {
                    Pen framePen = CreatePen(1.0);
                    framePen.DashStyle = DashStyles.Dash;
                    Rect frame = Bounds;
                    frame.Inflate(3.0 / actualScale, 3.0 / actualScale);
                    dc.DrawRectangle(null, framePen, frame);
                }
            }
        }
    }
}
