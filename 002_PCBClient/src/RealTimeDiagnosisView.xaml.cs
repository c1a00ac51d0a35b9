/*
 * Code-behind for a user control that shows infrared frames with a temperature label that follows
 * the mouse, checks two temperature limit boxes against the ranges of SLA_V, and pans and zooms
 * the visible-light view. Frames arrive through the messenger and are put on screen by the
 * dispatcher. The visible-light view lives in a Windows Forms control, so its mouse positions are
 * converted into VisibleLightGrid coordinates. The resulting window is written into zoomrect and
 * sent to DeviceVM.SetZoomRect. The load handler, selecting tab 1 and a right click all reset to
 * the full view before any pan or zoom. Wheel and slider changes then zoom about mouseX and
 * mouseY, and a left drag pans only while zoomed, with all of these reading and updating
 * lastZoomParam.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Diagnostics;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Data;

namespace PCB_Client
{
    public partial class RealTimeDiagnosisView : UserControl
    {
        /// <summary>
        /// Wires all handlers in code rather than in XAML, including the Windows Forms mouse events
        /// of VisibleLightWnd, and subscribes to image messages.
        /// </summary>
        public RealTimeDiagnosisView()
        {
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(this.RealTimeDiagnosisView_Loaded);
            this.tabcontrol1.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.tabcontrol1_SelectionChanged);
            this.InfraredGrid.MouseEnter += new System.Windows.Input.MouseEventHandler(this.imageGrid_MouseEnter);
            this.InfraredGrid.MouseMove += new System.Windows.Input.MouseEventHandler(this.imageGrid_MouseMove);
            this.InfraredGrid.MouseLeave += new System.Windows.Input.MouseEventHandler(this.imageGrid_MouseLeave);
            this.restoreBtn.Click += new System.Windows.RoutedEventHandler(this.restoreBtn_Click);
            this.lowerText.KeyDown += new System.Windows.Input.KeyEventHandler(this.lowerText_KeyDown);
            this.lowerText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.lowerText_TextChanged);
            this.lowerText.TargetUpdated += new EventHandler<System.Windows.Data.DataTransferEventArgs>(this.lowerText_TargetUpdated);
            this.upperText.KeyDown += new System.Windows.Input.KeyEventHandler(this.upperText_KeyDown);
            this.upperText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.upperText_TextChanged);
            this.upperText.TargetUpdated += new EventHandler<System.Windows.Data.DataTransferEventArgs>(this.upperText_TargetUpdated);
            // Only ImageSource messages sent with the NotificationMsg.ImageSourceEvent token reach
            // OnImageSourceEvent; messages of the same type without that token are not delivered
            // to this recipient.
            Messenger.Default.Register<ImageSource>(this, NotificationMsg.ImageSourceEvent, new Action<ImageSource>(this.OnImageSourceEvent));
            // VisibleLightWnd raises Windows Forms events, so these handlers get positions in its
            // own client pixels and must convert them into VisibleLightGrid units before any zoom
            // math.
            this.VisibleLightWnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.VisibleLightWnd_MouseDown);
            this.VisibleLightWnd.MouseMove += new System.Windows.Forms.MouseEventHandler(this.VisibleLightWnd_MouseMove);
            this.VisibleLightWnd.MouseUp += new System.Windows.Forms.MouseEventHandler(this.VisibleLightWnd_MouseUp);
            this.VisibleLightWnd.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.VisibleLightWnd_MouseWheel);
            this.VisibleLightWnd.MouseEnter += new System.EventHandler(this.VisibleLightWnd_MouseEnter);
            this.VisibleLightWnd.MouseHover += new System.EventHandler(this.VisibleLightWnd_MouseHover);
            this.VisibleLightWnd.MouseLeave += new System.EventHandler(this.VisibleLightWnd_MouseLeave);
            this.zoomSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.zoomSlider_ValueChanged);
        }

        #region RealTimeDiagnosticView
        /// <summary>
        /// Current visible-light window in VisibleLightGrid units as left, top, right and bottom
        /// edges. Panning and SetVisibleLightZoom rewrite it and send it with true, while the reset
        /// paths send it unchanged together with false.
        /// </summary>
        VSNETRECT zoomrect = new VSNETRECT();

        private void tabcontrol1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl controlSender = sender as TabControl;
            // Index 1 is the tab that holds the visible-light view. Selecting it runs the same
            // reset as RealTimeDiagnosisView_Loaded, so the two blocks must be changed together.
            if (controlSender.SelectedIndex == 1)
            {
                // The zoom anchor starts at the grid centre, so a slider change before any mouse
                // action zooms about the middle.
                mouseX = this.VisibleLightGrid.Width / 2.0;
                mouseY = this.VisibleLightGrid.Height / 2.0;

                MainViewModel datacontext = this.DataContext as MainViewModel;
                if (datacontext == null)
                {
                    return;
                }
                // The native handle is handed over only once, and later visits keep the first
                // handle.
                if (datacontext.DeviceVM.VisibleLightWndHandle == IntPtr.Zero)
                {
                    datacontext.DeviceVM.VisibleLightWndHandle = VisibleLightWnd.Handle;
                }
                // ZoomValue goes to 0 and lastZoomParam to the grid centre at ratio 1.0, the value
                // GetZoom(0) also returns, so the next SetVisibleLightZoom starts from a
                // full-frame window.
                datacontext.DeviceVM.SetZoomRect(zoomrect, false);
                datacontext.DeviceVM.Device.ZoomValue = 0;

                lastZoomParam.CenterX = this.VisibleLightGrid.Width / 2.0;
                lastZoomParam.CenterY = this.VisibleLightGrid.Height / 2.0;
                lastZoomParam.Zoom = 1.0;
            }
        }

        /// <summary>
        /// Describes the window now on screen: its centre in VisibleLightGrid units and its ratio
        /// as returned by GetZoom. Panning and SetVisibleLightZoom read it as the previous window
        /// and write the new one back.
        /// </summary>
        ZoomParam lastZoomParam = new ZoomParam();

        /// <summary>
        /// If DataContext is not yet a MainViewModel, only the mouse anchor is set and the device
        /// is left untouched.
        /// </summary>
        private void RealTimeDiagnosisView_Loaded(object sender, System.Windows.RoutedEventArgs e)
            {
                mouseX = this.VisibleLightGrid.Width / 2.0;
                mouseY = this.VisibleLightGrid.Height / 2.0;

                MainViewModel datacontext = this.DataContext as MainViewModel;
                if (datacontext == null)
                {
                    return;
                }
                if (datacontext.DeviceVM.VisibleLightWndHandle == IntPtr.Zero)
                {
                    datacontext.DeviceVM.VisibleLightWndHandle = VisibleLightWnd.Handle;
                }
                datacontext.DeviceVM.SetZoomRect(zoomrect, false);
                datacontext.DeviceVM.Device.ZoomValue = 0;
                lastZoomParam.CenterX = this.VisibleLightGrid.Width / 2.0;
                lastZoomParam.CenterY = this.VisibleLightGrid.Height /2.0;
                lastZoomParam.Zoom = 1.0;
        }

        private void OnImageSourceEvent(ImageSource img)
        {
            // The message may arrive off the UI thread. BeginInvoke posts it without blocking the
            // sender, so a Stop on the UI thread cannot deadlock with the live thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.imageBackground.Source = img;
            }));
        }
        /// <summary>
        /// 鼠标进入图片区域事件，显示标示框
        /// </summary>
        private void imageGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            MainViewModel datacontext = this.DataContext as MainViewModel;
            if (datacontext == null)
            {
                return;
            }
            pointlabel.Visibility = Visibility.Visible;
            double pointX;
            double pointY;
            pointX = e.GetPosition(this.InfraredGrid).X;
            pointY = e.GetPosition(this.InfraredGrid).Y;

            // Positions past the infrared image size from DeviceVM get no temperature lookup, and
            // the label, already made visible above, keeps its old place.
            if (pointX > datacontext.DeviceVM.IrImgWidth - 1 || pointY > datacontext.DeviceVM.IrImgHeight - 1)
            {
                return;
            }
            // Point2Temperature receives the raw grid position before it is shifted to place the
            // label.
            datacontext.DeviceVM.Point2Temperature(pointX, pointY);
            // The label goes to the left of the cursor near the right edge and above it when there
            // is room. Example: with grid width 640 and label width 100, a pointer at x 600 is
            // past 540, so the label's left edge becomes 600 - 101 = 499.
            if (pointX > InfraredGrid.ActualWidth - pointlabel.ActualWidth)
            {
                pointX = pointX - (pointlabel.ActualWidth + 1);
            }
            else
            {
                pointX = pointX + 1;
            }
            if (pointY > pointlabel.ActualHeight)
            {
                pointY = pointY - (pointlabel.ActualHeight + 1);
            }
            else
            {
                pointY = pointY + 1;
            }
            pointlabel.Margin = new Thickness(pointX, pointY, 0, 0);
        }
        /// <summary>
        /// 鼠标在图片区域移动事件，显示标示框
        /// </summary>
        private void imageGrid_MouseMove(object sender, MouseEventArgs e)
        {
            MainViewModel datacontext = this.DataContext as MainViewModel;
            if (datacontext == null)
            {
                return;
            }
            double pointX;
            double pointY;
            pointX = e.GetPosition(this.InfraredGrid).X;
            pointY = e.GetPosition(this.InfraredGrid).Y;

            if (pointX > datacontext.DeviceVM.IrImgWidth - 1 || pointY > datacontext.DeviceVM.IrImgHeight - 1)
            {
                return;
            }
            // Unlike MouseEnter, the label is shown only after the bounds check passes.
            if (pointlabel.Visibility != Visibility.Visible)
            {
                pointlabel.Visibility = Visibility.Visible;
            }
            datacontext.DeviceVM.Point2Temperature(pointX, pointY);
            if (pointX > InfraredGrid.ActualWidth - pointlabel.ActualWidth)
            {
                pointX = pointX - (pointlabel.ActualWidth + 1);
            }
            else
            {
                pointX = pointX + 1;
                // When the label sits to the right, its left edge is pulled back so it ends at the
                // grid's right edge. Example: width 640, label 100 and x 539 give 540, and 540 +
                // 100 ≥ 640, so x becomes 540.
                if (pointX + pointlabel.ActualWidth >= InfraredGrid.ActualWidth)
                {
                    pointX = InfraredGrid.ActualWidth - pointlabel.ActualWidth;
                }

            }
            if (pointY > pointlabel.ActualHeight)
            {
                pointY = pointY - (pointlabel.ActualHeight + 1);
                // When the label is placed above, its top is clamped at 0 so it never rises past
                // the grid.
                if (pointY < 0)
                {
                    pointY = 0;
                }
            }
            else
            {
                pointY = pointY + 1;
            }
            pointlabel.Margin = new Thickness(pointX, pointY, 0, 0);
        }
        /// <summary>
        /// 鼠标离开图片区域事件，隐藏标示框
        /// </summary>
        private void imageGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            MainViewModel datacontext = this.DataContext as MainViewModel;
            if (datacontext == null)
            {
                return;
            }

            pointlabel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 红外设置还原方法
        /// </summary>
        private void restoreBtn_Click(object sender, RoutedEventArgs e)
        {
            MainViewModel datacontext = this.DataContext as MainViewModel;
            if (datacontext == null)
            {
                return;
            }
            // Restores fixed defaults: a strength of 50 and zero X and Y offsets.
            datacontext.IrParamModel.StrengthValue = 50;
            datacontext.DeviceVM.Device.XDistance = 0;
            datacontext.DeviceVM.Device.YDistance = 0;
        }

        /// <summary>
        /// Filters keys before they change the text. Main-row digits, period and minus pass with
        /// any modifier, and keypad digits, decimal and subtract pass unless the modifiers are
        /// exactly Shift. Every other key is marked handled.
        /// </summary>
        private void lowerText_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod ||
                e.Key == Key.OemMinus)
            {
                e.Handled = false;
            }
            else if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal || e.Key == Key.Subtract)
            {
                if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        private void lowerText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox senderTextBox = sender as TextBox;
            TextChange[] myChange = new TextChange[e.Changes.Count];
            //注意此处转换
            e.Changes.CopyTo(myChange, 0);
            // Only the first change in the batch is checked. A typed character gives one change
            // whose offset is where the insertion starts.
            int textChangeOffset = myChange[0].Offset;
            if (myChange[0].AddedLength > 0)
            {
                float temperatureValue = 0;
                // A text that is only a leading minus is let through unparsed, so a negative
                // number can be typed one character at a time. Any other text must parse as a
                // float.
                if (senderTextBox.Text.IndexOf('-') != 0 || senderTextBox.Text.IndexOf('-') == 0 && senderTextBox.Text.Length > 1)
                {
                    // On failure the inserted characters are cut out and the caret is put back at
                    // the insertion point. Example: typing 'a' into '12' at offset 2 restores '12'
                    // with the caret at 2.
                    if (!float.TryParse(senderTextBox.Text, out temperatureValue))
                    {
                        //删除最近一次的输入  
                        senderTextBox.Text = senderTextBox.Text.Remove(textChangeOffset, myChange[0].AddedLength);
                        senderTextBox.Select(textChangeOffset, 0);
                    }
                    else
                    {
                        // The lower limit may not pass Maximum - IntervalValue. With Maximum 100
                        // and IntervalValue 5, typing '6' after '9' gives 96 and the '6' is
                        // removed. Values under Minimum are not rejected here;
                        // lowerText_TargetUpdated clamps them.
                        if (temperatureValue > SLA_V.Maximum - SLA_V.IntervalValue)
                        {
                            //删除最近一次的输入  
                            senderTextBox.Text = senderTextBox.Text.Remove(textChangeOffset, myChange[0].AddedLength);
                            senderTextBox.Select(textChangeOffset, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a binding writes into the box and rewrites an out-of-range value to the
        /// nearest bound. Example: with Minimum 0, Maximum 100 and IntervalValue 5, 120 becomes 95
        /// and -3 becomes 0. Text that does not parse is left as it is.
        /// </summary>
        private void lowerText_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            TextBox senderTextBox = sender as TextBox;
            float temperatureValue = 0;
            if (float.TryParse(senderTextBox.Text, out temperatureValue))
            {
                if (temperatureValue < SLA_V.Minimum)
                {
                    senderTextBox.Text = string.Format("{0}", SLA_V.Minimum);
                }else if (temperatureValue > (SLA_V.Maximum - SLA_V.IntervalValue))
                {
                    senderTextBox.Text = string.Format("{0}", (SLA_V.Maximum - SLA_V.IntervalValue));
                }
            }
        }

        /// <summary>
        /// Same key filter as lowerText_KeyDown; the two must stay identical.
        /// </summary>
        private void upperText_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod ||
                e.Key == Key.OemMinus)
            {
                e.Handled = false;
            }
            else if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal || e.Key == Key.Subtract)
            {
                if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same rules as lowerText_TextChanged, except that the cap is Maximum itself, so 101 is
        /// rejected when Maximum is 100.
        /// </summary>
        private void upperText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox senderTextBox = sender as TextBox;
            TextChange[] myChange = new TextChange[e.Changes.Count];
            //注意此处转换
            e.Changes.CopyTo(myChange, 0);
            int textChangeOffset = myChange[0].Offset;
            if (myChange[0].AddedLength > 0)
            {
                float temperatureValue = 0;
                if (senderTextBox.Text.IndexOf('-') != 0 || senderTextBox.Text.IndexOf('-') == 0 && senderTextBox.Text.Length > 1)
                {
                    if (!float.TryParse(senderTextBox.Text, out temperatureValue))
                    {
                        //删除最近一次的输入  
                        senderTextBox.Text = senderTextBox.Text.Remove(textChangeOffset, myChange[0].AddedLength);
                        senderTextBox.Select(textChangeOffset, 0);
                    }
                    else
                    {
                        if (temperatureValue > SLA_V.Maximum)
                        {
                            //删除最近一次的输入  
                            senderTextBox.Text = senderTextBox.Text.Remove(textChangeOffset, myChange[0].AddedLength);
                            senderTextBox.Select(textChangeOffset, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clamps to the range Minimum + IntervalValue to Maximum, mirroring the lower box.
        /// Example: with Minimum 0, Maximum 100 and IntervalValue 5, a bound value of 2 becomes 5
        /// and 150 becomes 100.
        /// </summary>
        private void upperText_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            TextBox senderTextBox = sender as TextBox;
            float temperatureValue = 0;
            if (float.TryParse(senderTextBox.Text, out temperatureValue))
            {
                if (temperatureValue > SLA_V.Maximum)
                {
                    senderTextBox.Text = string.Format("{0}", SLA_V.Maximum);
                }
                else if (temperatureValue < (SLA_V.Minimum + SLA_V.IntervalValue))
                {
                    senderTextBox.Text = string.Format("{0}", (SLA_V.Minimum + SLA_V.IntervalValue));
                }
            }
        }

        /// <summary>
        /// Last pointer position over the visible-light view in VisibleLightGrid units. It is the
        /// point SetVisibleLightZoom keeps fixed and the start point of each pan step.
        /// </summary>
        double mouseX;
        double mouseY;
        /// <summary>
        /// Set by a left press on a zoomed image and cleared by the release or by leaving the
        /// window; MouseMove pans only while it is set.
        /// </summary>
        bool isDragging;
        // The drag (cur133) and zoomed (cur132) cursors, made once and reused.
        System.Windows.Forms.Cursor dragCursor;
        System.Windows.Forms.Cursor zoomCursor;

        private void VisibleLightWnd_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MainViewModel datacontext = this.DataContext as MainViewModel;
            if (datacontext == null)
            {
                return;
            }
            // A right click resets to the unzoomed full view, as the load handler does, and
            // restores the default cursor.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                VisibleLightWnd.Cursor = null;
                datacontext.DeviceVM.SetZoomRect(zoomrect, false);
                datacontext.DeviceVM.Device.ZoomValue = 0;
                mouseX = VisibleLightGrid.Width / 2.0;
                mouseY = VisibleLightGrid.Height / 2.0;
                lastZoomParam.CenterX = mouseX;
                lastZoomParam.CenterY = mouseY;
                lastZoomParam.Zoom = 1.0;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Left && datacontext.DeviceVM.Device.ZoomValue != 0)
            {
                // A left press starts panning only when zoomed. The press point is converted from
                // client pixels to screen and then to VisibleLightGrid units, and it becomes the
                // drag's start point.
                VisibleLightWnd.Focus();
                using (var stream = new MemoryStream(PCB_Client.Properties.Resources.cur133))
                {
                    VisibleLightWnd.Cursor = dragCursor ??= new System.Windows.Forms.Cursor(stream);
                }
                try
                {
                    System.Drawing.Point screenPt = VisibleLightWnd.PointToScreen(e.Location);
                    Point targetPoint = VisibleLightGrid.PointFromScreen(new Point(screenPt.X, screenPt.Y));
                    mouseX = targetPoint.X;
                    mouseY = targetPoint.Y;
                    // If coordinate conversion fails, isDragging stays false and no pan starts.
                    isDragging = true;
                }
                catch (Exception)
                {
                }
            }
        }

        private void VisibleLightWnd_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MainViewModel datacontext = this.DataContext as MainViewModel;
            if (datacontext == null)
            {
                return;
            }
            if (isDragging)
            {
                VisibleLightWnd.Focus();
                try
                {
                     System.Drawing.Point screenPt = VisibleLightWnd.PointToScreen(e.Location);
                    Point targetPoint = VisibleLightGrid.PointFromScreen(new Point(screenPt.X, screenPt.Y));
                    Trace.WriteLine(string.Format("鼠标移动，mouseX：{0}， mouseY：{1}", mouseX, mouseY));
                    Trace.WriteLine(string.Format("鼠标移动，targetPointX：{0}， targetPointY：{1}", targetPoint.X, targetPoint.Y));
                    // Pointer travel is divided by the ratio to turn view units into grid units,
                    // and the sign makes the content follow the pointer. Example: moving left by
                    // 200 at ratio 2 gives a delta of +100, which moves the centre right.
                    double deltaMouseX = (mouseX - targetPoint.X) / lastZoomParam.Zoom;
                    double deltaMouseY = (mouseY - targetPoint.Y) / lastZoomParam.Zoom;

                    // The window is the grid divided by the ratio, for example 400 wide for an
                    // 800-wide grid at ratio 2.
                    double arcZoomWidth = this.VisibleLightGrid.Width / lastZoomParam.Zoom;
                    double arcZoomHeight = this.VisibleLightGrid.Height / lastZoomParam.Zoom;

                    // Each axis clamps the centre so the window stays inside the grid. Example:
                    // with width 800 and a 400-wide window the centre stays between 200 and 600,
                    // so a centre of 550 plus a delta of 100 becomes 600.
                    if (lastZoomParam.CenterX + deltaMouseX + arcZoomWidth / 2 > this.VisibleLightGrid.Width)
                    {
                        lastZoomParam.CenterX = this.VisibleLightGrid.Width - arcZoomWidth / 2;
                    }
                    else if (lastZoomParam.CenterX + deltaMouseX - arcZoomWidth / 2 < 0)
                    {
                        lastZoomParam.CenterX = arcZoomWidth / 2;
                    }
                    else
                    {
                        lastZoomParam.CenterX = lastZoomParam.CenterX + deltaMouseX;
                    }
                    if (lastZoomParam.CenterY + deltaMouseY + arcZoomHeight / 2 > this.VisibleLightGrid.Height)
                    {
                        lastZoomParam.CenterY = this.VisibleLightGrid.Height - arcZoomHeight / 2;
                    }
                    else if (lastZoomParam.CenterY + deltaMouseY - arcZoomHeight / 2 < 0)
                    {
                        lastZoomParam.CenterY = arcZoomHeight / 2;
                    }
                    else
                    {
                        lastZoomParam.CenterY = lastZoomParam.CenterY + deltaMouseY;
                    }
                    //以(CenterX,CenterY)为中心，向左右上下各扩展arcWidth,arcHeight/2得到有效成像区域
                    zoomrect.left = (int)(lastZoomParam.CenterX - arcZoomWidth / 2);
                    zoomrect.right = (int)(lastZoomParam.CenterX + arcZoomWidth / 2);
                    zoomrect.top = (int)(lastZoomParam.CenterY - arcZoomHeight / 2);
                    zoomrect.bottom = (int)(lastZoomParam.CenterY + arcZoomHeight / 2);
                    // Edges are truncated to int before the window is sent with true, the same
                    // flag SetVisibleLightZoom uses.
                    datacontext.DeviceVM.SetZoomRect(zoomrect, true);
                    // The anchor moves to the current point, so the next move event applies only
                    // the new travel and not the total since the press.
                    mouseX = targetPoint.X;
                    mouseY = targetPoint.Y;
                }
                catch (Exception)
                {
                }
            }
        }

        private void VisibleLightWnd_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MainViewModel datacontext = this.DataContext as MainViewModel;
            if (datacontext == null)
            {
                return;
            }

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (isDragging)
                {
                    isDragging = false;
                }
                // The zoom cursor is shown only for a positive ZoomValue; a step of zero or below
                // gets the default cursor.
                if (datacontext.DeviceVM.Device.ZoomValue > 0)    //放大状态下才需要拖动鼠标移动成二次放大图像
                {
                    using (var stream = new MemoryStream(PCB_Client.Properties.Resources.cur132))
                    {
                        VisibleLightWnd.Cursor = zoomCursor ??= new System.Windows.Forms.Cursor(stream);
                    }
                }
                else
                {
                    VisibleLightWnd.Cursor = null;
                }
                VisibleLightWnd.Focus();
            }
        }
        /// <summary>
        /// 鼠标滚轮滚动，图像进行放大或缩小
        /// </summary>
        private void VisibleLightWnd_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MainViewModel datacontext = this.DataContext as MainViewModel;
            if (datacontext == null)
            {
                return;
            }
            // The wheel position becomes the anchor that SetVisibleLightZoom keeps under the
            // pointer.
            System.Drawing.Point screenPt = VisibleLightWnd.PointToScreen(e.Location);
            Point targetPoint = VisibleLightGrid.PointFromScreen(new Point(screenPt.X, screenPt.Y));
            mouseX = targetPoint.X;
            mouseY = targetPoint.Y;

            // Each wheel event moves ZoomValue one step within ZoomMinimum and ZoomMaximum,
            // whatever the size of Delta, and a Delta of 0 changes nothing. The window itself is
            // recomputed in SetVisibleLightZoom, which this handler does not call.
            if (e.Delta > 0)
            {
                if (datacontext.DeviceVM.Device.ZoomValue < datacontext.DeviceVM.Device.ZoomMaximum)
                {
                    datacontext.DeviceVM.Device.ZoomValue += 1;
                }
            }
            else if(e.Delta <0)
            {
                if (datacontext.DeviceVM.Device.ZoomValue > datacontext.DeviceVM.Device.ZoomMinimum)
                {
                    datacontext.DeviceVM.Device.ZoomValue -= 1;
                }
            }
            // Step 0 is the unzoomed view and gets the default cursor; any other step shows the
            // zoom cursor.
            if (datacontext.DeviceVM.Device.ZoomValue == 0)
            {
                VisibleLightWnd.Cursor = null;
            }
            else
            {
                using (var stream = new MemoryStream(PCB_Client.Properties.Resources.cur132))
                {
                    VisibleLightWnd.Cursor = zoomCursor ??= new System.Windows.Forms.Cursor(stream);
                }
            }
        }

        /// <summary>
        /// Focus moves to the Windows Forms control on enter and hover because Windows Forms
        /// delivers wheel messages to the focused control.
        /// </summary>
        private void VisibleLightWnd_MouseEnter(object sender, EventArgs e)
        {
            VisibleLightWnd.Focus();
        }

        private void VisibleLightWnd_MouseHover(object sender, EventArgs e)
        {
            VisibleLightWnd.Focus();
        }

        private void VisibleLightWnd_MouseLeave(object sender, EventArgs e)
        {
            // Focus returns to this control and any pan ends, so a button released outside the
            // window cannot leave isDragging set.
            this.Focus();
            VisibleLightWnd.Cursor = null;
            isDragging = false;
        }

        private void zoomSlider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // Every slider change recomputes the window. A null DataContext passes through and is
            // stopped by the guard in SetVisibleLightZoom.
            SetVisibleLightZoom((MainViewModel)this.DataContext);
        }
        /// <summary>
        /// 根据放大倍数，计算绑定到控件上的可是光图像坐标，并刷新视频
        /// </summary>
        public void SetVisibleLightZoom(MainViewModel datacontext)
        {
            if (datacontext == null)
            {
                return;
            }

            // Negative steps are ignored and leave the window unchanged.
            if (datacontext.DeviceVM.Device.ZoomValue < 0)
            {
                return;
            }
            //根据放大倍数，计算各方向放大边长
            double arcZoomWidth = this.VisibleLightGrid.Width /GetZoom(datacontext.DeviceVM.Device.ZoomValue);
            double arcZoomHeight = this.VisibleLightGrid.Height / GetZoom(datacontext.DeviceVM.Device.ZoomValue);
            //计算放大倍数后图像中心点
            double mouseXDelta;
            double mouseYDelta;
            double centerX;
            double centerY;
            double arcCenterX;
            double arcCenterY;
            // The zoom-out branch keeps the grid point under the anchor fixed. Example: grid width
            // 800, old ratio 2, old centre 300, mouseX 200 and new ratio 1.25 give mouseXDelta 325
            // and centreX 360. The window then spans 40 to 680, and point 200 stays under the
            // pointer.
            if (lastZoomParam.Zoom > GetZoom(datacontext.DeviceVM.Device.ZoomValue))    //缩小
            {
                mouseXDelta = mouseX * (1.0 - GetZoom(datacontext.DeviceVM.Device.ZoomValue) / lastZoomParam.Zoom) + (this.VisibleLightGrid.Width / 2.0) * GetZoom(datacontext.DeviceVM.Device.ZoomValue) / lastZoomParam.Zoom;
                mouseYDelta = mouseY * (1.0 - GetZoom(datacontext.DeviceVM.Device.ZoomValue) / lastZoomParam.Zoom) + (this.VisibleLightGrid.Height / 2.0) * GetZoom(datacontext.DeviceVM.Device.ZoomValue) / lastZoomParam.Zoom;
                centerX = (-mouseXDelta + this.VisibleLightGrid.Width / 2) / GetZoom(datacontext.DeviceVM.Device.ZoomValue) + lastZoomParam.CenterX;
                centerY = (-mouseYDelta + this.VisibleLightGrid.Height / 2) / GetZoom(datacontext.DeviceVM.Device.ZoomValue) + lastZoomParam.CenterY;
                // The larger window can overrun the grid, so the centre is clamped. At ratio 1.0
                // the window fills the grid and the centre always becomes half the width.
                if (centerX + arcZoomWidth / 2 > this.VisibleLightGrid.Width)
                {
                    arcCenterX = this.VisibleLightGrid.Width - arcZoomWidth / 2;
                }
                else if (centerX - arcZoomWidth / 2 < 0)
                {
                    arcCenterX = arcZoomWidth / 2;
                }
                else
                {
                    arcCenterX = centerX;
                }
                if (centerY + arcZoomHeight / 2 > this.VisibleLightGrid.Height)
                {
                    arcCenterY = this.VisibleLightGrid.Height - arcZoomHeight / 2;
                }
                else if (centerY - arcZoomHeight / 2 < 0)
                {
                    arcCenterY = arcZoomHeight / 2;
                }
                else
                {
                    arcCenterY = centerY;
                }
            }
            else        //放大
            {
                // Zooming in scales from the real previous ratio, lastZoomParam.Zoom, so a jump of
                // several steps also keeps the point under the cursor. Example: going from 1.5 to
                // 2.0 gives the factor 1 - 1.5/2.0 = 0.25.
                mouseXDelta = mouseX * (1.0 - 1.0 / GetZoom(datacontext.DeviceVM.Device.ZoomValue) * lastZoomParam.Zoom) + (this.VisibleLightGrid.Width / GetZoom(datacontext.DeviceVM.Device.ZoomValue) / 2) * lastZoomParam.Zoom;
                // Example: grid width 800, old ratio 1, old centre 400, mouseX 200 and new ratio 2
                // give mouseXDelta 300 and centre 300. That is a 400-wide window from 100 to 500
                // that keeps grid point 200 under the pointer. An unchanged ratio also lands here
                // and leaves the centre where it was.
                mouseYDelta = mouseY * (1.0 - 1.0 / GetZoom(datacontext.DeviceVM.Device.ZoomValue) * lastZoomParam.Zoom) + (this.VisibleLightGrid.Height / GetZoom(datacontext.DeviceVM.Device.ZoomValue) / 2) * lastZoomParam.Zoom;
                // In this branch the centre is not clamped: the smaller window stays inside the
                // old one.
                arcCenterX = (mouseXDelta - VisibleLightGrid.Width / 2) / lastZoomParam.Zoom + lastZoomParam.CenterX;
                arcCenterY = (mouseYDelta - VisibleLightGrid.Height / 2) / lastZoomParam.Zoom + lastZoomParam.CenterY;
            }
            //以(CenterX,CenterY)为中心，向左右上下各扩展arcWidth,arcHeight/2得到有效成像区域
            zoomrect.left = (int)(arcCenterX - arcZoomWidth / 2);
            // The int casts truncate each edge toward zero, so the rectangle's width can differ
            // from the computed window by up to one unit.
            zoomrect.right = (int)(arcCenterX + arcZoomWidth / 2);
            zoomrect.top = (int)(arcCenterY - arcZoomHeight / 2);
            zoomrect.bottom = (int)(arcCenterY + arcZoomHeight / 2);
            datacontext.DeviceVM.SetZoomRect(zoomrect, true);
            //设置缩放倍数
            lastZoomParam.CenterX = arcCenterX;
            lastZoomParam.CenterY = arcCenterY;
            lastZoomParam.Zoom = GetZoom(datacontext.DeviceVM.Device.ZoomValue);
        }
        //根据放大倍数滑动条的指数确定真实放大倍数
        public double GetZoom(double zoom)
        {
            // The step is truncated before the switch, so 2.7 maps like 2 to 1.5. Steps outside 0
            // to 5 fall back to 1.0, the unzoomed ratio.
            switch ((int)zoom)
            {
                case 0:
                    return 1.0;
                case 1:
                    return 1.25;
                case 2:
                    return 1.5;
                case 3:
                    return 2.0;
                case 4:
                    return 4.0;
                case 5:
                    return 8.0;
                default:
                    return 1.0;
            }
        }
        #endregion
    }
}
