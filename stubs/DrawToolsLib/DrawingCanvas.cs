// Stand-in for the outside DrawToolsLib drawing library: the canvas that hosts, draws and edits the graphics.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DrawToolsLib
{
    public class DrawingCanvas : Canvas
    {
        public delegate void ObjectDeletedEventHandler(int id);

        // Raised after the Delete key removed a graphic, with that graphic's Id.
        public event ObjectDeletedEventHandler ObjectDeleted;

        // Graphic added by the current mouse gesture, and graphic moved by it.
        private GraphicsBase created;
        private GraphicsBase dragged;
        private Point lastPoint;

        public DrawingCanvas()
        {
            graphicsList = new VisualCollection(this);
            // A background makes the whole canvas, not only its graphics, receive the mouse.
            Background = Brushes.Transparent;
            Focusable = true;
            FocusVisualStyle = null;
            Tool = ToolType.Pointer;
            LineWidth = 2.0;
            ObjectColor = Colors.Red;
            ActualScale = 1.0;
            TextFontFamilyName = "Tahoma";
            TextFontStyle = FontStyles.Normal;
            TextFontWeight = FontWeights.Normal;
            TextFontStretch = FontStretches.Normal;
        }

        // The graphics, drawn above the canvas's own children; the last one is on top.
        public VisualCollection graphicsList { get; }

        public ToolType Tool { get; set; }

        public double LineWidth { get; set; }

        public Color ObjectColor { get; set; }

        // Scale of the canvas on screen; pen widths are divided by it.
        public double ActualScale { get; set; }

        public string TextFontFamilyName { get; set; }

        public FontStyle TextFontStyle { get; set; }

        public FontWeight TextFontWeight { get; set; }

        public FontStretch TextFontStretch { get; set; }

        // Clips the graphics to the canvas bounds.
        public void RefreshClip()
        {
            Clip = new RectangleGeometry(new Rect(0, 0, ActualWidth, ActualHeight));
        }

        protected override int VisualChildrenCount
        {
            get { return base.VisualChildrenCount + (graphicsList == null ? 0 : graphicsList.Count); }
        }

        protected override Visual GetVisualChild(int index)
        {
            int count = base.VisualChildrenCount;
            return index < count ? base.GetVisualChild(index) : graphicsList[index - count];
        }

        // The mouse handlers leave the events unhandled, so handlers attached to the canvas run
        // afterwards and, on button up, find a newly drawn graphic last in graphicsList.
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            lastPoint = ClampToCanvas(e.GetPosition(this));
            created = null;
            dragged = null;
            if (Tool == ToolType.Cross)
            {
                created = new GraphicsCross(lastPoint, 20.0, LineWidth, ObjectColor, ActualScale);
                dragged = created;
                graphicsList.Add(created);
            }
            else if (Tool == ToolType.Rectangle)
            {
                created = new GraphicsRectangle(lastPoint.X, lastPoint.Y, lastPoint.X, lastPoint.Y,
                    LineWidth, ObjectColor, ActualScale);
                graphicsList.Add(created);
            }
            else
            {
                for (int i = graphicsList.Count - 1; i >= 0 && dragged == null; i--)
                {
                    GraphicsBase graphics = (GraphicsBase)graphicsList[i];
                    if (graphics.Contains(lastPoint))
                    {
                        dragged = graphics;
                    }
                }
                foreach (GraphicsBase graphics in graphicsList)
                {
                    graphics.IsSelected = graphics == dragged;
                }
            }
            if (created != null || dragged != null)
            {
                CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (created == null && dragged == null)
            {
                return;
            }
            Point point = ClampToCanvas(e.GetPosition(this));
            GraphicsRectangle rectangle = created as GraphicsRectangle;
            if (rectangle != null)
            {
                rectangle.SetCorner(point);
            }
            else if (dragged != null)
            {
                dragged.Move(point.X - lastPoint.X, point.Y - lastPoint.Y);
            }
            lastPoint = point;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // A rectangle too thin to see is dropped rather than left as a new area.
            GraphicsRectangle rectangle = created as GraphicsRectangle;
            if (rectangle != null && (Math.Abs(rectangle.Right - rectangle.Left) < 2 || Math.Abs(rectangle.Bottom - rectangle.Top) < 2))
            {
                graphicsList.Remove(rectangle);
            }
            // A finished shape returns the canvas to the pointer, as the views reset the toolbar
            // on button up; it waits until the button-up handlers have seen the drawing tool.
            if (created != null)
            {
                Dispatcher.BeginInvoke(new Action(() => Tool = ToolType.Pointer));
            }
            created = null;
            dragged = null;
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
        }

        // Capture lost before the button went up (e.g. another window took focus): the gesture is
        // cancelled and a graphic it was creating is removed.
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            if (created != null)
            {
                graphicsList.Remove(created);
            }
            created = null;
            dragged = null;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key != Key.Delete)
            {
                return;
            }
            List<GraphicsBase> selected = new List<GraphicsBase>();
            foreach (GraphicsBase graphics in graphicsList)
            {
                if (graphics.IsSelected)
                {
                    selected.Add(graphics);
                }
            }
            foreach (GraphicsBase graphics in selected)
            {
                // An ObjectDeleted handler may already have removed it together with its owner.
                if (graphicsList.Contains(graphics))
                {
                    graphicsList.Remove(graphics);
                    if (ObjectDeleted != null)
                    {
                        ObjectDeleted(graphics.Id);
                    }
                }
            }
            e.Handled = selected.Count > 0;
        }

        private Point ClampToCanvas(Point point)
        {
            return new Point(Math.Max(0, Math.Min(ActualWidth, point.X)), Math.Max(0, Math.Min(ActualHeight, point.Y)));
        }
    }
}
