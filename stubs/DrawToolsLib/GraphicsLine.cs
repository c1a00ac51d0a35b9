// Stand-in for the outside DrawToolsLib drawing library: a straight line area.
using System;
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    /// <summary>
    /// Segment from Start to End; Contains finds the nearest point by projecting onto the segment
    /// and clamping to its ends, so a zero-length line measures from Start.
    /// </summary>
    public class GraphicsLine : GraphicsBase
    {
        public GraphicsLine(Point start, Point end, double lineWidth, Color objectColor, double actualScale)
            : base(lineWidth, objectColor, actualScale)
        {
            Start = start;
            End = end;
            RefreshDrawing();
        }

        public Point Start { get; private set; }

        public Point End { get; private set; }

        internal override Rect Bounds
        {
            get { return new Rect(Start, End); }
        }

        public override GraphicsTypes GetGraphicsType()
        {
            return GraphicsTypes.myLine;
        }

        // Points within half the pen width of the segment, and at least 2 units, are on the line.
        public override bool Contains(Point point)
        {
            Vector segment = End - Start;
            double t = segment.LengthSquared > 0 ? ((point - Start) * segment) / segment.LengthSquared : 0;
            t = Math.Max(0, Math.Min(1, t));
            Point nearest = Start + segment * t;
            return (point - nearest).Length <= Math.Max(lineWidth / actualScale / 2, 2.0);
        }

        internal override void Move(double dx, double dy)
        {
            Vector offset = new Vector(dx, dy);
            Start += offset;
            End += offset;
            RefreshDrawing();
        }

        protected override void Draw(DrawingContext dc)
        {
            dc.DrawLine(CreatePen(lineWidth), Start, End);
        }
    }
}
