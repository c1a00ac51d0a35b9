/*
 * Hosts the Windows Forms control VisibleLightWnd inside a WPF grid, hands its window handle to
 * DeviceVM, and turns mouse input on it into a zoom rectangle passed to DeviceVM.SetZoomRect. The
 * wheel steps Device.ZoomValue within ZoomMinimum..ZoomMaximum and records the pointer, and a
 * slider change calls SetVisibleLightZoom to recompute the rectangle around that pointer. A
 * left-button drag while zoomed pans the view, and a right click resets it to no zoom. The shared
 * state is lastZoomParam, mouseX/mouseY and the reused zoomrect; each stored pointer position is
 * converted from control pixels through screen coordinates into VisibleLightGrid units.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace PCB_Client
{
    public partial class VisibleLightView : UserControl
    {
        /// <summary>
        /// Reused for every SetZoomRect call; its edges are in VisibleLightGrid units, truncated to
        /// int.
        /// </summary>
        private VSNETRECT zoomrect = new VSNETRECT();

        /// <summary>
        /// Center and factor of the view last applied; SetVisibleLightZoom and dragging both
        /// compute the next view from it and write the result back.
        /// </summary>
        private ZoomParam lastZoomParam = new ZoomParam();

        /// <summary>
        /// Last pointer position in grid units: the anchor that zooming keeps fixed and the
        /// reference from which drag deltas are measured.
        /// </summary>
        private double mouseX;

        private double mouseY;

        /// <summary>
        /// True from a left press while zoomed until the left release or the pointer leaving the
        /// control.
        /// </summary>
        private bool isDragging;

        /// <summary>
        /// The drag (cur133) and zoomed (cur132) cursors, made once and reused.
        /// </summary>
        private System.Windows.Forms.Cursor dragCursor;
        private System.Windows.Forms.Cursor zoomCursor;

        public VisibleLightView()
        {
            InitializeComponent();
            this.Loaded += VisibleLightView_Loaded;
            this.VisibleLightWnd.MouseDown += new System.Windows.Forms.MouseEventHandler(VisibleLightWnd_MouseDown);
            this.VisibleLightWnd.MouseMove += new System.Windows.Forms.MouseEventHandler(VisibleLightWnd_MouseMove);
            this.VisibleLightWnd.MouseUp += new System.Windows.Forms.MouseEventHandler(VisibleLightWnd_MouseUp);
            this.VisibleLightWnd.MouseWheel += new System.Windows.Forms.MouseEventHandler(VisibleLightWnd_MouseWheel);

            this.VisibleLightWnd.MouseEnter += new EventHandler(VisibleLightWnd_MouseEnter);
            this.VisibleLightWnd.MouseHover += new EventHandler(VisibleLightWnd_MouseHover);
            this.VisibleLightWnd.MouseLeave += new EventHandler(VisibleLightWnd_MouseLeave);
            this.zoomSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(zoomSlider_ValueChanged);
        }

        private void VisibleLightView_Loaded(object sender, RoutedEventArgs e)
        {
            // Until a pointer position is recorded, zooming anchors on the grid center.
            this.mouseX = this.VisibleLightGrid.Width / 2;
            this.mouseY = this.VisibleLightGrid.Height / 2;
            MainViewModel vm = this.DataContext as MainViewModel;
            if (vm == null)
            {
                return;
            }
            // A handle already set on DeviceVM is left in place.
            if (vm.DeviceVM.VisibleLightWndHandle == IntPtr.Zero)
            {
                vm.DeviceVM.VisibleLightWndHandle = this.VisibleLightWnd.Handle;
            }
            vm.DeviceVM.SetZoomRect(zoomrect, false);
            // Starts unzoomed: level 0 is factor 1 in GetZoom, and the stored center is the grid
            // center.
            vm.DeviceVM.Device.ZoomValue = 0;
            lastZoomParam.CenterX = this.VisibleLightGrid.Width / 2;
            lastZoomParam.CenterY = this.VisibleLightGrid.Height / 2;
            lastZoomParam.Zoom = 1;
        }

        private void VisibleLightWnd_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MainViewModel vm = this.DataContext as MainViewModel;
            if (vm == null)
            {
                return;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {

                // Right click resets the same state as Loaded and restores the default cursor.
                this.VisibleLightWnd.Cursor = null;

                vm.DeviceVM.SetZoomRect(zoomrect, false);
                vm.DeviceVM.Device.ZoomValue = 0;
                mouseX = this.VisibleLightGrid.Width / 2;
                mouseY = this.VisibleLightGrid.Height / 2;
                lastZoomParam.CenterX = mouseX;
                lastZoomParam.CenterY = mouseY;
                lastZoomParam.Zoom = 1;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Left && vm.DeviceVM.Device.ZoomValue != 0)
            {
                // Dragging starts only when zoomed, since at factor 1 the window already covers
                // the whole grid.
                VisibleLightWnd.Focus();
                using (MemoryStream ms = new MemoryStream(PCB_Client.Properties.Resources.cur133))
                {
                    // The cursor is built from the resource on first use and reused after that.
                    VisibleLightWnd.Cursor = dragCursor ??= new System.Windows.Forms.Cursor(ms);
                }

                // The press point becomes the drag reference; if the conversion throws, for
                // example PointFromScreen when the grid is not in a shown window, no drag starts.
                try
                {
                    System.Drawing.Point pointToScreen = VisibleLightWnd.PointToScreen(e.Location);
                    Point mousePoint = VisibleLightGrid.PointFromScreen(new Point(pointToScreen.X, pointToScreen.Y));
                    mouseX = mousePoint.X;
                    mouseY = mousePoint.Y;
                    isDragging = true;
                }
                catch (Exception)
                {
                    return;
                }

            }
        }

        private void VisibleLightWnd_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MainViewModel vm = this.DataContext as MainViewModel;
            if (vm == null)
            {
                return;
            }
            if (isDragging)
            {
                VisibleLightWnd.Focus();
                try
                {
                    System.Drawing.Point pointToScreen = VisibleLightWnd.PointToScreen(e.Location);
                    Point mousePoint = VisibleLightGrid.PointFromScreen(new Point(pointToScreen.X, pointToScreen.Y));
                    Trace.WriteLine(string.Format("鼠标移动，mouseX：{0}， mouseY：{1}", mouseX, mouseY));
                    Trace.WriteLine(string.Format("鼠标移动，targetPointX：{0}， targetPointY：{1}", mousePoint.X, mousePoint.Y));
                    // Deltas are divided by the factor because one screen unit covers 1/Zoom grid
                    // units in the zoomed view; moving the pointer right gives a negative delta,
                    // so the center moves left and the image follows the pointer.
                    double pointerSubX = (mouseX - (mousePoint.X)) / lastZoomParam.Zoom;
                    double pointerSubY = (mouseY - (mousePoint.Y)) / lastZoomParam.Zoom;
                    double imgWidth = VisibleLightGrid.Width / lastZoomParam.Zoom;
                    double imgHeight = VisibleLightGrid.Height / lastZoomParam.Zoom;

                    // Keeps the imgWidth window inside 0..Width. Example: Width 800, Zoom 2,
                    // imgWidth 400, CenterX 650; moving the pointer 100 left gives pointerSubX 50,
                    // and 650+50+200 = 900 > 800, so CenterX becomes 600 and the rect spans
                    // 400..800.
                    if (lastZoomParam.CenterX + pointerSubX + imgWidth / 2 > VisibleLightGrid.Width)
                    {
                        lastZoomParam.CenterX = VisibleLightGrid.Width - imgWidth / 2;
                    }
                    else if (lastZoomParam.CenterX + pointerSubX - imgWidth / 2 < 0)
                    {
                        lastZoomParam.CenterX = imgWidth / 2;
                    }
                    else
                    {
                        lastZoomParam.CenterX = lastZoomParam.CenterX + pointerSubX;
                    }
                    if (lastZoomParam.CenterY + pointerSubY + imgHeight / 2 > VisibleLightGrid.Height)
                    {
                        lastZoomParam.CenterY = VisibleLightGrid.Height - imgHeight / 2;
                    }
                    else if (lastZoomParam.CenterY + pointerSubY - imgHeight / 2 < 0)
                    {
                        lastZoomParam.CenterY = imgHeight / 2;
                    }
                    else
                    {
                        lastZoomParam.CenterY = lastZoomParam.CenterY + pointerSubY;
                    }
                    zoomrect.left = (int)(lastZoomParam.CenterX - imgWidth / 2);
                    zoomrect.right = (int)(lastZoomParam.CenterX + imgWidth / 2);
                    zoomrect.top = (int)(lastZoomParam.CenterY - imgHeight / 2);
                    zoomrect.bottom = (int)(lastZoomParam.CenterY + imgHeight / 2);
                    vm.DeviceVM.SetZoomRect(zoomrect, true);
                    // Storing the new pointer makes the next delta incremental rather than
                    // measured from the press point.
                    this.mouseX = mousePoint.X;
                    this.mouseY = mousePoint.Y;
                }
                catch (Exception)
                {
                    return; ;
                }

            }
        }

        private void VisibleLightWnd_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MainViewModel vm = this.DataContext as MainViewModel;
            if (vm == null)
            {
                return;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (isDragging)
                {
                    isDragging = false;
                }
                // The cursor follows the current level: the zoom cursor while zoomed in, the
                // default at level 0 or below.
                if (vm.DeviceVM.Device.ZoomValue > 0)
                {
                    using (MemoryStream ms = new MemoryStream(PCB_Client.Properties.Resources.cur132))
                    {
                        VisibleLightWnd.Cursor = zoomCursor ??= new System.Windows.Forms.Cursor(ms);
                    }
                }
                else
                {
                    VisibleLightWnd.Cursor = null;
                }
                VisibleLightWnd.Focus();
            }

        }

        private void VisibleLightWnd_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MainViewModel vm = this.DataContext as MainViewModel;
            if (vm == null)
            {
                return;
            }
            // The pointer is stored before the level changes, as the anchor SetVisibleLightZoom
            // keeps fixed.
            System.Drawing.Point ponintToScreen = VisibleLightWnd.PointToScreen(e.Location);
            Point mousePoint = VisibleLightGrid.PointFromScreen(new Point(ponintToScreen.X, ponintToScreen.Y));
            this.mouseX = mousePoint.X;
            this.mouseY = mousePoint.Y;
            // One event moves one level whatever the Delta size; a Delta of 0 changes nothing, and
            // the level is not stepped past ZoomMinimum or ZoomMaximum.
            if (e.Delta > 0)
            {
                if (vm.DeviceVM.Device.ZoomValue < vm.DeviceVM.Device.ZoomMaximum)
                {
                    vm.DeviceVM.Device.ZoomValue += 1;
                }
            }
            else if (e.Delta < 0)
            {

                if (vm.DeviceVM.Device.ZoomValue > vm.DeviceVM.Device.ZoomMinimum)
                {
                    vm.DeviceVM.Device.ZoomValue -= 1;
                }
            }

            if (vm.DeviceVM.Device.ZoomValue == 0)
            {
                VisibleLightWnd.Cursor = null;
                return;
            }
            using (MemoryStream ms = new MemoryStream(PCB_Client.Properties.Resources.cur132))
            {
                VisibleLightWnd.Cursor = zoomCursor ??= new System.Windows.Forms.Cursor(ms);
            }
        }

        private void VisibleLightWnd_MouseEnter(object sender, EventArgs e)
        {
            // Focus is taken on enter and hover because Windows Forms sends MouseWheel to the
            // focused control.
            VisibleLightWnd.Focus();
        }

        private void VisibleLightWnd_MouseHover(object sender, EventArgs e)
        {
            VisibleLightWnd.Focus();
        }

        private void VisibleLightWnd_MouseLeave(object sender, EventArgs e)
        {
            // Focus goes back to this view, and dragging ends so a button released outside the
            // control cannot leave a drag running.
            this.Focus();
            VisibleLightWnd.Cursor = null;
            isDragging = false;
        }

        /// <summary>
        /// 缩放滑块值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SetVisibleLightZoom((MainViewModel)this.DataContext);
        }

        /// <summary>
        /// 设置放大缩小
        /// </summary>
        /// <param name="datacontext"></param>
        public void SetVisibleLightZoom(MainViewModel datacontext)
        {
            if (datacontext == null)
            {
                return;
            }
            if (datacontext.DeviceVM.Device.ZoomValue < 0)
            {
                return;
            }
            // The visible window shrinks by the factor: at level 3 (factor 2) an 800×600 grid
            // shows 400×300.
            double zoomWidth = VisibleLightGrid.Width / GetZoom(datacontext.DeviceVM.Device.ZoomValue);
            double zoomHeight = VisibleLightGrid.Height / GetZoom(datacontext.DeviceVM.Device.ZoomValue);
            double zoomCenterX;
            double zoomCenterY;
            double moveX;
            double moveY;
            double centerX;
            double centerY;
            // Zooming out keeps the content point under the pointer fixed: new center = last
            // center + (Width/2 − mouseX)(1/new − 1/last). The larger window may cross an edge and
            // is clamped back. An equal factor takes the other branch, where the same formula
            // leaves the center unchanged.
            if (lastZoomParam.Zoom > GetZoom(datacontext.DeviceVM.Device.ZoomValue))
            {
                moveX = mouseX * (1 - (GetZoom(datacontext.DeviceVM.Device.ZoomValue) / lastZoomParam.Zoom)) +
                    VisibleLightGrid.Width / 2 * GetZoom(datacontext.DeviceVM.Device.ZoomValue) / lastZoomParam.Zoom;
                moveY = mouseY * (1 - (GetZoom(datacontext.DeviceVM.Device.ZoomValue) / lastZoomParam.Zoom)) +
                    VisibleLightGrid.Height / 2 * GetZoom(datacontext.DeviceVM.Device.ZoomValue) / lastZoomParam.Zoom;
                // Example: Width 800, last factor 2 at center 400, new factor 1.5, mouseX 600:
                // moveX = 150 + 300 = 450, centerX = (400 − 450) / 1.5 + 400 ≈ 366.7, a window
                // about 533 wide spanning about 100..633, so no clamp applies.
                centerX = (-moveX + VisibleLightGrid.Width / 2) / GetZoom(datacontext.DeviceVM.Device.ZoomValue) + lastZoomParam.CenterX;
                centerY = (-moveY + VisibleLightGrid.Height / 2) / GetZoom(datacontext.DeviceVM.Device.ZoomValue) + lastZoomParam.CenterY;

                // Moves the center only as far as needed to keep the whole zoomWidth window inside
                // 0..Width.
                if (centerX + zoomWidth / 2 > VisibleLightGrid.Width)
                {
                    zoomCenterX = VisibleLightGrid.Width - zoomWidth / 2;
                }
                else if (centerX - zoomWidth / 2 < 0)
                {
                    zoomCenterX = zoomWidth / 2;
                }
                else
                {
                    zoomCenterX = centerX;
                }
                if (centerY + zoomHeight / 2 > VisibleLightGrid.Height)
                {
                    zoomCenterY = VisibleLightGrid.Height - zoomHeight / 2;
                }
                else if (centerY - zoomHeight / 2 < 0)
                {
                    zoomCenterY = zoomHeight / 2;
                }
                else
                {
                    zoomCenterY = centerY;
                }

            }
            else
            {
                // Zooming in scales from the real previous factor, lastZoomParam.Zoom, so a
                // slider jump of several steps also keeps the point under the mouse. No clamp is
                // needed because the smaller window stays inside the old one.
                moveX = mouseX * (1 - (1 / GetZoom(datacontext.DeviceVM.Device.ZoomValue) * lastZoomParam.Zoom)) +
                    VisibleLightGrid.Width / GetZoom(datacontext.DeviceVM.Device.ZoomValue) / 2 * lastZoomParam.Zoom;
                moveY = mouseY * (1 - (1 / GetZoom(datacontext.DeviceVM.Device.ZoomValue) * lastZoomParam.Zoom)) +
                    VisibleLightGrid.Height / GetZoom(datacontext.DeviceVM.Device.ZoomValue) / 2 * lastZoomParam.Zoom;
                // Same formula as the zoom-out branch. Example: Width 800, last factor 1 at center
                // 400, new factor 2, mouseX 600: moveX = 300 + 200 = 500, so zoomCenterX is 500
                // and the window spans 300..700, with grid point 600 still under the pointer.
                zoomCenterX = (moveX - VisibleLightGrid.Width / 2) / lastZoomParam.Zoom + lastZoomParam.CenterX;
                zoomCenterY = (moveY - VisibleLightGrid.Height / 2) / lastZoomParam.Zoom + lastZoomParam.CenterY;
            }
            // Each edge is truncated to int on its own, so the rectangle can differ from zoomWidth
            // by a unit.
            zoomrect.left = (int)(zoomCenterX - zoomWidth / 2);
            zoomrect.right = (int)(zoomCenterX + zoomWidth / 2);
            zoomrect.top = (int)(zoomCenterY - zoomHeight / 2);
            zoomrect.bottom = (int)(zoomCenterY + zoomHeight / 2);
            datacontext.DeviceVM.SetZoomRect(zoomrect, true);
            // Recording the applied center and factor makes the next call scale from this view
            // rather than from the unzoomed grid.
            this.lastZoomParam.CenterX = zoomCenterX;
            this.lastZoomParam.CenterY = zoomCenterY;
            this.lastZoomParam.Zoom = GetZoom(datacontext.DeviceVM.Device.ZoomValue);
        }


        /// <summary>
        /// 获取放大倍数
        /// </summary>
        /// <param name="zoom">缩放刻度盘刻度</param>
        public double GetZoom(double zoom)
        {
            // Levels 0 to 5 map to factors 1, 1.25, 1.5, 2, 4 and 8; the cast truncates fractions
            // (2.7 gives level 2, factor 1.5) and any other level gives 1.
            switch ((int)zoom)
            {
                case 0:
                    return 1;
                case 1:
                    return 1.25;
                case 2:
                    return 1.5;
                case 3:
                    return 2;
                case 4:
                    return 4;
                case 5:
                    return 8;
                default:
                    return 1.0;
            }
        }
    }

    /// <summary>
    /// Center of the visible window in VisibleLightGrid units and its magnification factor, where 1
    /// shows the whole grid.
    /// </summary>
    public class ZoomParam
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double Zoom { get; set; }
    }
}
