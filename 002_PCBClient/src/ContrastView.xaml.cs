/*
 * Code-behind for a view that pairs a sample photo and a real-time photo, each with its own
 * drawing canvas, and two text boxes that bound a temperature range checked against the SLA_V
 * slider. Saving and the detail dialog go through AnalysisVM on the MainViewModel taken from
 * DataContext, and they do nothing when DataContext is any other type. Drawing-tool changes arrive
 * as a string message and are applied to both canvases. Releasing a click on one photo resets the
 * other canvas to the pointer tool. The temperature boxes filter keystrokes, undo typed edits that
 * fail to parse or pass their bound, and clamp values that arrive through binding.
 */
namespace PCB_Client
{
    using DoubleThumbSlider;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// ContrastMinMax.xaml 的交互逻辑
    /// </summary>
    public partial class ContrastView : UserControl
    {
        public ContrastView()
        {
            InitializeComponent();

            this.buttonToolSaveBtn.Click += new RoutedEventHandler(buttonToolSaveBtn_Click);
            this.buttonToolSaveAreaBtn.Click += new RoutedEventHandler(buttonToolSaveAreaBtn_Click);

            // Each photo's mouse-up resets the other photo's canvas to Pointer, so only the photo
            // just used keeps a drawing tool.
            this.samplePhotoView.MouseLeftButtonUp += new MouseButtonEventHandler(samplePhotoView_MouseLeftButtonUp);
            this.realTimePhotoView.MouseLeftButtonUp += new MouseButtonEventHandler(realTimePhotoView_MouseLeftButtonUp);

            // 设置最低温度只能输入数字
            this.lowerText.KeyDown += new KeyEventHandler(lowerText_KeyDown);
            this.lowerText.TextChanged += new TextChangedEventHandler(lowerText_TextChanged);

            // 设置最高温度只能输入数字
            this.upperText.KeyDown += new KeyEventHandler(upperText_KeyDown);
            this.upperText.TextChanged += new TextChangedEventHandler(upperText_TextChanged);

            // The payload must be a ToolType member name, because OnDrawToolTypeEvent converts it
            // with Enum.Parse, which throws on a name it does not know.
            Messenger.Default.Register<string>(this, NotificationMsg.DrawToolTypeEvent, OnDrawToolTypeEvent);
        }

        // 保存按钮
        private void buttonToolSaveBtn_Click(object sender, RoutedEventArgs e)
        {
            MainViewModel dataVM = this.DataContext as MainViewModel;

            if (dataVM == null)
            {
                return;
            }
            // The whole-image save goes through the view model with the sample photo's imageGrid,
            // while the area save below is done by the real-time photo view itself.
            dataVM.AnalysisVM.SaveExtImage(this.samplePhotoView.imageGrid);
        }

        // 局部保存
        private void buttonToolSaveAreaBtn_Click(object sender, RoutedEventArgs e)
        {
            MainViewModel dataVM = this.DataContext as MainViewModel;
            if (dataVM == null)
            {
                return;
            }
            // Here the view-model lookup acts only as a guard; the save runs in the real-time
            // photo view.
            this.realTimePhotoView.SavePhoto();
        }

        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainViewModel dataVM = this.DataContext as MainViewModel;
            if (dataVM == null)
            {
                return;
            }
            if (dataVM.AnalysisVM.IsLoadPic)    // 当前正在读取图片
            {
                return;
            }

            // The modal dialog receives the same AnalysisVM instance as its DataContext, so it
            // works on the state this view shows rather than on a copy.
            SamplePhotoDetailedWindow detailedWin = new SamplePhotoDetailedWindow();
            detailedWin.DataContext = dataVM.AnalysisVM;
            detailedWin.Owner = Application.Current.MainWindow;
            detailedWin.ShowDialog();
        }

        /// <summary>
        /// 样本照片弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void samplePhotoView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The payload is null, so the message name alone carries the signal to listeners of
            // DrawToolToggleButton.
            Messenger.Default.Send<object>(null, NotificationMsg.DrawToolToggleButton);
            this.realTimePhotoView.drawingCanvas.Tool = DrawToolsLib.ToolType.Pointer;
        }

        /// <summary>
        /// 实时照片弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void realTimePhotoView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Messenger.Default.Send<object>(null, NotificationMsg.DrawToolToggleButton);
            this.samplePhotoView.drawingCanvas.Tool = DrawToolsLib.ToolType.Pointer;
        }

        private void OnDrawToolTypeEvent(string tooltype)
        {
            // The same tool is set on both canvases. Enum.Parse here is case-sensitive, so
            // "Pointer" maps to ToolType.Pointer, but "pointer" throws.
            this.samplePhotoView.drawingCanvas.Tool = (DrawToolsLib.ToolType)Enum.Parse(typeof(DrawToolsLib.ToolType), tooltype);
            this.realTimePhotoView.drawingCanvas.Tool = (DrawToolsLib.ToolType)Enum.Parse(typeof(DrawToolsLib.ToolType), tooltype);
        }


        #region 最低温度设置

        /// <summary>
        /// 设置最低温度只能输入数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lowerText_KeyDown(object sender, KeyEventArgs e)
        {
            // Numpad digits, OemPeriod and OemMinus always pass. Top-row digits and the Decimal
            // and Subtract keys pass unless the modifiers are exactly Shift, which blocks
            // combinations such as Shift+8. Every other key is marked handled.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.OemPeriod || e.Key == Key.OemMinus)
            {
                e.Handled = false;
            }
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

        /// <summary>
        /// 温度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lowerText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            TextChange[] tcs = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(tcs, 0);

            // Only the first change in the batch is inspected, and its Offset and AddedLength
            // define the span that the rollbacks below remove.
            int offset = tcs[0].Offset;
            if (tcs[0].AddedLength > 0)
            {
                float temperature = 0;
                // 是符号不作判定
                if (textBox.Text.IndexOf('-') != 0 || (textBox.Text.IndexOf('-') == 0 && textBox.Text.Length > 1))
                {
                    if (!float.TryParse(textBox.Text, out temperature))
                    {
                        // 只能输入实数
                        textBox.Text = textBox.Text.Remove(offset, tcs[0].AddedLength);
                        // Example: the text "12" becomes "12a" with Offset 2 and AddedLength 1.
                        // Parsing fails, so "a" is removed and the caret goes back to position 2.
                        textBox.Select(offset, 0);
                    }
                    else
                    {
                        // 输入温度必须小于等于最高温-间隔值
                        if (temperature > this.SLA_V.Maximum - this.SLA_V.IntervalValue)
                        {
                            // The lower value must leave room for IntervalValue below Maximum.
                            // With Maximum 100 and IntervalValue 5, an edit that gives 96 is
                            // undone, while 95 stays.
                            textBox.Text = textBox.Text.Remove(offset, tcs[0].AddedLength);
                            textBox.Select(offset, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 数据更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lowerText_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            float temperature = 0;
            // This runs when a binding pushes a value into the box. Unlike typing, an out-of-range
            // value is replaced by the nearest bound instead of being undone, and text that does
            // not parse is left as it is.
            if (float.TryParse(textBox.Text, out temperature))
            {
                // 温度改变，判断是否在max~min之间
                if (temperature < this.SLA_V.Minimum)
                {
                    // Example: a bound value of -50 with Minimum -20 becomes "-20".
                    textBox.Text = string.Format("{0}", this.SLA_V.Minimum);
                }
                else if (temperature > this.SLA_V.Maximum - this.SLA_V.IntervalValue)
                {
                    Console.WriteLine(string.Format("{0}", this.SLA_V.Maximum - this.SLA_V.IntervalValue));
                    textBox.Text = string.Format("{0}", this.SLA_V.Maximum - this.SLA_V.IntervalValue);
                }
            }
        }



        #endregion 最低温度设置


        #region 最高温度设置

        /// <summary>
        /// 设置最高温度只能输入数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upperText_KeyDown(object sender, KeyEventArgs e)
        {
            // Uses the same key filter as lowerText_KeyDown: numpad digits, OemPeriod and OemMinus
            // always pass, and top-row digits, Decimal and Subtract pass unless the modifiers are
            // exactly Shift.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.OemPeriod || e.Key == Key.OemMinus)
            {
                e.Handled = false;
            }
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

        /// <summary>
        /// 温度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upperText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            TextChange[] tcs = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(tcs, 0);

            int offset = tcs[0].Offset;
            if (tcs[0].AddedLength > 0)
            {
                float temperature = 0;
                //只允许输入数字和“-”
                if (textBox.Text.IndexOf('-') != 0 || (textBox.Text.IndexOf('-') == 0 && textBox.Text.Length > 1))
                {
                    if (!float.TryParse(textBox.Text, out temperature))
                    {
                        textBox.Text = textBox.Text.Remove(offset, tcs[0].AddedLength);
                        textBox.Select(offset, 0);
                    }
                    else
                    {
                        // 输入温度必须小于等于最高温
                        if (temperature > this.SLA_V.Maximum)
                        {
                            textBox.Text = textBox.Text.Remove(offset, tcs[0].AddedLength);
                            textBox.Select(offset, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 温度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upperText_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            float temperature = 0;
            if (float.TryParse(textBox.Text, out temperature))
            {
                // 温度改变，判断是否在max~min之间
                if (temperature > this.SLA_V.Maximum)
                {
                    // Example: with Maximum 100, a bound value of 120 is rewritten to "100".
                    textBox.Text = string.Format("{0}", this.SLA_V.Maximum);
                }
                else if (temperature < this.SLA_V.Minimum + this.SLA_V.IntervalValue)
                {
                    // Example: Minimum 0 and IntervalValue 5 give a floor of 5, so a bound value
                    // of 3 is rewritten to "5".
                    textBox.Text = string.Format("{0}", this.SLA_V.Minimum + this.SLA_V.IntervalValue);
                }
            }
        }
        #endregion 最高温度设置
    }
}
