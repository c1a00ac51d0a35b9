// Stand-in for the outside DrawToolsLib drawing library: a rectangle area.
using System.Windows.Media;

namespace DrawToolsLib
{
    /// <summary>
    /// Draws the outline of its box; picking, moving and corners come from GraphicsRectangleBase.
    /// </summary>
    public class GraphicsRectangle : GraphicsRectangleBase
    {
        public GraphicsRectangle(double left, double top, double right, double bottom,
            double lineWidth, Color objectColor, double actualScale)
            : base(left, top, right, bottom, lineWidth, objectColor, actualScale)
        {
            RefreshDrawing();
        }

        public override GraphicsTypes GetGraphicsType()
        {
            return GraphicsTypes.myRectangle;
        }

        protected override void Draw(DrawingContext dc)
        {
            dc.DrawRectangle(null, CreatePen(lineWidth), Bounds);
        }
    }
}
