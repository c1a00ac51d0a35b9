// Stand-in for the outside DrawToolsLib drawing library: a text label with a leader line to its marker point.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace DrawToolsLib
{
    public class GraphicsTextBlock : GraphicsRectangleBase
    {
        private string text;
        private readonly double textFontSize;
        private readonly Typeface typeface;

        public GraphicsTextBlock(string text, double left, double top, double right, double bottom,
            double markerPosX, double markerPosY, Color textColor, double textFontSize,
            string fontFamilyName, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch,
            double actualScale)
            : base(left, top, right, bottom, 1.0, textColor, actualScale)
        {
            this.text = text;
            this.textFontSize = textFontSize;
            typeface = new Typeface(new FontFamily(fontFamilyName ?? "Tahoma"), fontStyle, fontWeight, fontStretch);
            MarkerPosX = markerPosX;
            MarkerPosY = markerPosY;
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                RefreshDrawing();
            }
        }

        // Id of the graphic this label belongs to.
        public int RelateId { get; set; }

        public override GraphicsTypes GetGraphicsType()
        {
            return GraphicsTypes.Text;
        }

        protected override void Draw(DrawingContext dc)
        {
            Rect box = Bounds;
            Brush brush = new SolidColorBrush(objectColor);
            Point marker = new Point(MarkerPosX, MarkerPosY);
            if (!box.Contains(marker))
            {
                Point nearest = new Point(Math.Max(box.Left, Math.Min(box.Right, marker.X)),
                    Math.Max(box.Top, Math.Min(box.Bottom, marker.Y)));
                dc.DrawLine(CreatePen(lineWidth), nearest, marker);
            }
            FormattedText formatted = new FormattedText(text ?? string.Empty, CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight, typeface, textFontSize, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(formatted, box.TopLeft);
        }
    }
}
