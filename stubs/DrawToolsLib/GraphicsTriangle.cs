// Stand-in for the outside DrawToolsLib drawing library: a triangle that belongs to another graphic.
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    public class GraphicsTriangle : GraphicsPolyLine
    {
        public GraphicsTriangle(Point first, Point second, Point third, double lineWidth, Color objectColor, double actualScale)
            : base(new[] { first, second, third }, lineWidth, objectColor, actualScale)
        {
        }

        // Id of the graphic this triangle belongs to.
        public int RelateId { get; set; }

        public override GraphicsTypes GetGraphicsType()
        {
            return GraphicsTypes.Triangle;
        }
    }
}
