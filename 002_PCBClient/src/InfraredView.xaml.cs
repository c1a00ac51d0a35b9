/*
 * Shows an infrared image that arrives as messenger notifications and lets the user read
 * temperatures by pointing at it. Mouse handlers on InfraredGrid pass pointer coordinates to
 * DeviceVM.Point2Temperature and move the floating pointlabel so it stays near the pointer and
 * inside the grid. Two bound text boxes hold a lower and an upper bound: KeyDown filters keys,
 * TextChanged undoes insertions that break the range, and TargetUpdated clamps whatever value a
 * binding writes in. The lower box is kept within SLA_V.Minimum to Maximum − IntervalValue, and
 * the upper box within Minimum + IntervalValue to Maximum. The mouse and restore handlers do
 * nothing unless DataContext is a MainViewModel.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace PCB_Client
{
    /// <summary>
    /// InfraredView.xaml 的交互逻辑
    /// </summary>
    public partial class InfraredView : UserControl
    {
        public InfraredView()
        {
            InitializeComponent();

            this.Loaded += InfraredView_Loaded;
            // All three mouse handlers measure positions against InfraredGrid, so the label
            // margins they compute are in that grid's coordinate space.
            this.InfraredGrid.MouseEnter += new MouseEventHandler(imageGrid_MouseEnter);
            this.InfraredGrid.MouseMove += new MouseEventHandler(imageGrid_MouseMove);
            this.InfraredGrid.MouseLeave += new MouseEventHandler(imageGrid_MouseLeave);

            this.restoreBtn.Click += new RoutedEventHandler(restoreBtn_Click);

            this.lowerText.KeyDown += new KeyEventHandler(lowerText_KeyDown);
            this.lowerText.TextChanged += new TextChangedEventHandler(lowerText_TextChanged);
            // TargetUpdated is raised when a binding writes a value into the box, which runs the
            // clamping in lowerText_TargetUpdated on text that never went through the keystroke
            // checks.
            this.lowerText.TargetUpdated += new EventHandler<DataTransferEventArgs>(lowerText_TargetUpdated);

            this.upperText.KeyDown += new KeyEventHandler(upperText_KeyDown);
            this.upperText.TextChanged += new TextChangedEventHandler(upperText_TextChanged);
            this.upperText.TargetUpdated += new EventHandler<DataTransferEventArgs>(upperText_TargetUpdated);

            // Only ImageSource messages sent with the ImageSourceEvent token reach this view, and
            // they are registered against this instance as recipient.
            Messenger.Default.Register<ImageSource>(this, NotificationMsg.ImageSourceEvent, OnImageSourceEvent);
        }

        void InfraredView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as MainViewModel;
            if (vm == null) return;
        }

        //更改图片方法
        private void OnImageSourceEvent(ImageSource img)
        {
            //控件的更新实际上是在UI线程，而收到消息时也在另一个线程，因此切换到UI线程中更新
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Posted, not waited for, so a Stop on the UI thread cannot deadlock with the
                // sending live thread.
                imageBackground.Source = img;
            }));
        }

        /// <summary>
        /// Entering shows the label first, so it stays visible even when the pointer is outside the
        /// image bounds and the rest is skipped.
        /// </summary>
        private void imageGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            MainViewModel mainViewModel = this.DataContext as MainViewModel;
            if (mainViewModel == null) return;

            pointlabel.Visibility = Visibility.Visible;

            double x, y;

            x = e.GetPosition(InfraredGrid).X;
            y = e.GetPosition(InfraredGrid).Y;

            // Points past the last image column or row are ignored, so Point2Temperature only gets
            // x up to IrImgWidth − 1 and y up to IrImgHeight − 1; negative values are not checked.
            if (x > mainViewModel.DeviceVM.IrImgWidth - 1 || y > mainViewModel.DeviceVM.IrImgHeight - 1)
            {
                return;
            }

            // The grid coordinates are passed unscaled, so the grid is expected to match the image
            // size.
            mainViewModel.DeviceVM.Point2Temperature(x, y);

            // 鼠标指针附近的小文本框鼠标动态跟踪
            // 判断是否超出界限
            if (x > this.InfraredGrid.ActualWidth - pointlabel.ActualWidth)
            {
                x = x - (pointlabel.ActualWidth + 1.0);
            }
            else
            {
                x++;
            }

            // When there is room above the pointer the label goes above it: label 20 high and y 50
            // gives 29; otherwise it sits one unit below.
            if (y > pointlabel.ActualHeight)
            {
                y = y - (pointlabel.ActualHeight + 1.0);
            }
            else
            {
                y++;
            }

            // The label is placed through its left and top margin only.
            pointlabel.Margin = new Thickness(x, y, 0d, 0d);
        }

        /// <summary>
        /// Same placement as imageGrid_MouseEnter, plus clamping so the label cannot cross the
        /// right or top edge.
        /// </summary>
        private void imageGrid_MouseMove(object sender, MouseEventArgs e)
        {
            MainViewModel mainViewModel = this.DataContext as MainViewModel;
            if (mainViewModel == null) return;

            double x, y;

            x = e.GetPosition(InfraredGrid).X;
            y = e.GetPosition(InfraredGrid).Y;

            if (x > mainViewModel.DeviceVM.IrImgWidth - 1 || y > mainViewModel.DeviceVM.IrImgHeight - 1)
            {
                return;
            }

            // Shows the label again if it is hidden, for example when the pointer moves back into
            // the grid without a fresh MouseEnter.
            if (pointlabel.Visibility != Visibility.Visible)
            {
                pointlabel.Visibility = Visibility.Visible;
            }

            mainViewModel.DeviceVM.Point2Temperature(x, y);

            // 判断是否超出界限
            if (x > this.InfraredGrid.ActualWidth - pointlabel.ActualWidth)
            {
                x = x - (pointlabel.ActualWidth + 1.0);
            }
            else
            {
                x++;
                // Keeps the label inside the right edge: grid 640, label 80 and x 560 give 561 +
                // 80 = 641, so x is set back to 560.
                if (x + pointlabel.ActualWidth >= this.InfraredGrid.ActualWidth)
                {
                    x = this.InfraredGrid.ActualWidth - pointlabel.ActualWidth;
                }
            }

            if (y > pointlabel.ActualHeight)
            {
                y = y - (pointlabel.ActualHeight + 1.0);
                // A pointer just below the label height can push it above the grid: y 20.5 with a
                // label 20 high gives −0.5, which becomes 0.
                if (y < 0.0)
                {
                    y = 0.0;
                }
            }
            else
            {
                y++;
            }

            pointlabel.Margin = new Thickness(x, y, 0d, 0d);
        }

        private void imageGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            MainViewModel mainViewModel = this.DataContext as MainViewModel;
            if (mainViewModel == null) return;

            // The label is collapsed rather than hidden, so it takes no layout space until the
            // pointer returns.
            pointlabel.Visibility = Visibility.Collapsed;
        }

        private void restoreBtn_Click(object sender, EventArgs e)
        {
            MainViewModel mainViewModel = this.DataContext as MainViewModel;
            if (mainViewModel == null) return;

            // Restores StrengthValue to 30 and sets both distance values back to zero.
            mainViewModel.IrParamModel.StrengthValue = 30.0;

            //调距的数值皆设为0
            mainViewModel.DeviceVM.Device.XDistance = 0;
            mainViewModel.DeviceVM.Device.YDistance = 0;
        }

        /// <summary>
        /// Number-pad digits, OemPeriod and OemMinus always pass; top-row digits, Decimal and
        /// Subtract pass only when the modifier state is not exactly Shift; any other key is marked
        /// handled.
        /// </summary>
        private void lowerText_KeyDown(object sender, KeyEventArgs e)
        {
            //允许输数字键盘0~9、小数点"."、减号"-"，禁用Shift键
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.OemPeriod || e.Key == Key.OemMinus)
            {
                e.Handled = false;
            }
                //允许输入0~9、减号"-"，禁用Shift键
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.Decimal || e.Key == Key.Subtract)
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

        //限制输入框小于全局温度的下限
        private void lowerText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox senderTextBox = sender as TextBox;

            // Only the first recorded change is examined, through its offset and the number of
            // characters it inserted.
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);

            int offset = changes[0].Offset;

            // Deletions are never checked here; only text that was added can be undone.
            if (changes[0].AddedLength > 0)
            {
                float value = 0;
                // A lone leading "-" is let through so a negative number can be started; any other
                // content must parse as a float.
                if (senderTextBox.Text.IndexOf('-') != 0 || (senderTextBox.Text.IndexOf('-') == 0 && senderTextBox.Text.Length > 1))
                {
                    if (!float.TryParse(senderTextBox.Text, out value))
                    {
                        // Removing exactly the inserted characters puts back the previous text,
                        // and the caret returns to where the typing happened.
                        senderTextBox.Text = senderTextBox.Text.Remove(offset, changes[0].AddedLength);
                        senderTextBox.Select(offset, 0);
                        return;
                    }
                    else
                    {
                        //全局温度的上下边界进行判断
                        // A positive number below the bound may still grow as digits follow, so only
                        // a negative one is undone here; the TargetUpdated handlers clamp the rest.
                        if (value < SLA_V.Minimum && value < 0)
                        {
                            senderTextBox.Text = senderTextBox.Text.Remove(offset, changes[0].AddedLength);
                            senderTextBox.Select(offset, 0);
                            return;
                        }
                        else if (value > SLA_V.Maximum - SLA_V.IntervalValue)
                        {
                            senderTextBox.Text = senderTextBox.Text.Remove(offset, changes[0].AddedLength);
                            senderTextBox.Select(offset, 0);
                            return;
                        }
                    }
                }
            }
        }

        //焦点离开时更新目标文本并进行限制
        private void lowerText_TargetUpdated(object sender, EventArgs e)
        {
            TextBox senderTextBox = sender as TextBox;
            float value = 0;
            // Text that does not parse is left unchanged; only a parsed value outside the range is
            // replaced.
            if (float.TryParse(senderTextBox.Text, out value))
            {
                //全局温度的上下边界进行判断
                if (value < SLA_V.Minimum)
                {
                    // With 0, 100 and 5, a value of −3 becomes "0" and 97 becomes "95";
                    // string.Format uses the current culture for the decimal separator.
                    senderTextBox.Text = string.Format("{0}", SLA_V.Minimum);
                }
                else if (value > SLA_V.Maximum - SLA_V.IntervalValue)
                {
                    senderTextBox.Text = string.Format("{0}", SLA_V.Maximum - SLA_V.IntervalValue);
                }
            }
        }

        private void upperText_KeyDown(object sender, KeyEventArgs e)
        {
            //允许输数字键盘0~9、小数点"."、减号"-"，禁用Shift键
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.OemPeriod || e.Key == Key.OemMinus)
            {
                e.Handled = false;
            }
                //允许输入0~9、减号"-"，禁用Shift键
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.Decimal || e.Key == Key.Subtract)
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

        //限制输入框小于全局温度的上限
        private void upperText_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Same checks as lowerText_TextChanged over Minimum + IntervalValue to Maximum; with
            // 0, 100 and 5 that is 5 to 100, and a first "1" stays so that "10" can be typed.
            TextBox senderTextBox = sender as TextBox;

            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);

            int offset = changes[0].Offset;

            if (changes[0].AddedLength > 0)
            {
                float value = 0;
                if (senderTextBox.Text.IndexOf('-') != 0 || (senderTextBox.Text.IndexOf('-') == 0 && senderTextBox.Text.Length > 1))
                {
                    if (!float.TryParse(senderTextBox.Text, out value))
                    {
                        senderTextBox.Text = senderTextBox.Text.Remove(offset, changes[0].AddedLength);
                        senderTextBox.Select(offset, 0);
                        return;
                    }
                    else
                    {
                        //全局温度的上下边界进行判断
                        if (value > SLA_V.Maximum)
                        {
                            senderTextBox.Text = senderTextBox.Text.Remove(offset, changes[0].AddedLength);
                            senderTextBox.Select(offset, 0);
                            return;
                        }
                        else if (value < SLA_V.Minimum + SLA_V.IntervalValue && value < 0)
                        {
                            senderTextBox.Text = senderTextBox.Text.Remove(offset, changes[0].AddedLength);
                            senderTextBox.Select(offset, 0);
                            return;
                        }
                    }
                }
            }
        }

        //焦点离开时更新目标文本并进行限制
        private void upperText_TargetUpdated(object sender, EventArgs e)
        {
            TextBox senderTextBox = sender as TextBox;
            float value = 0;
            if (float.TryParse(senderTextBox.Text, out value))
            {
                //全局温度的上下边界进行判断
                if (value > SLA_V.Maximum)
                {
                    senderTextBox.Text = string.Format("{0}", SLA_V.Maximum);
                }
                else if (value < SLA_V.Minimum + SLA_V.IntervalValue)
                {
                    // With 0, 100 and 5, a value of 3 becomes "5" and 120 becomes "100".
                    senderTextBox.Text = string.Format("{0}", SLA_V.Minimum + SLA_V.IntervalValue);
                }
            }
        }
    }
}
