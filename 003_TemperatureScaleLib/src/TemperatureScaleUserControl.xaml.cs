/*
 * Draws a vertical temperature scale with up to two pairs of movable markers, a minimum and a
 * maximum on each side, placed on a Canvas against a background rectangle. Each marker value is
 * clamped into [Minimum, Maximum] and mapped linearly to a vertical offset, with Minimum at the
 * bottom of the rectangle and Maximum at its top. The marker Grid is then shifted up by half its
 * own height so that it is centred on that offset. The mapping is recomputed from the Loaded
 * handler, the SizeChanged handler and the change callbacks of every range and marker property.
 * Loaded and SizeChanged keep the rectangle's top and height in two instance fields, while the
 * callbacks read the rectangle's Canvas.Top and Height directly. Only LeftMinimum raises a routed
 * event, and the two multi-value converters do the same centring and height arithmetic that
 * SizeChanged does in code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace TemperatureScaleLib
{
    /// <summary>
    /// TemperatureScaleUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TemperatureScaleUserControl : UserControl
    {
        #region 属性和依赖属性

        /// <summary>
        /// Default for BgRectFill: an opaque grey built once and shared by every instance that does
        /// not set its own fill.
        /// </summary>
        private static Brush _brush = new SolidColorBrush(Color.FromArgb(255, 158, 156, 156));
        
        /// <summary>
        /// Top edge of the background rectangle in Canvas coordinates. Loaded and SizeChanged write
        /// it, and PostionToValue and ValueToPostion read it. It stays zero until one of those
        /// handlers runs.
        /// </summary>
        private double bgTop;
        /// <summary>
        /// Drawable height of the scale. SizeChanged derives it from the control height, so it can
        /// differ from bgRect.Height, which the callbacks and conversion methods use instead.
        /// </summary>
        private double bgHeight;

        /// <summary>
        /// Lower end of the scale. Its callback re-places all four markers because every marker
        /// position depends on the range. The metadata gives no default, so it starts at 0.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(TemperatureScaleUserControl), new PropertyMetadata(OnMinimumPropertyChangedCallback));

        /// <summary>
        /// Upper end of the scale. Its callback re-places all four markers against the new range.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(TemperatureScaleUserControl), new PropertyMetadata(OnMaximumPropertyChangedCallback));

        /// <summary>
        /// When false, the left pair of marker Grids is collapsed. The default is false, and the
        /// callback runs only when the value changes, so the Loaded handler applies the initial
        /// hidden state itself.
        /// </summary>
        public static readonly DependencyProperty LeftVisibilityProperty =
            DependencyProperty.Register("LeftVisibility", typeof(bool), typeof(TemperatureScaleUserControl), new PropertyMetadata(OnLeftVisibilityPropertyChangedCallback));

        public static readonly DependencyProperty RightVisibilityProperty =
            DependencyProperty.Register("RightVisibility", typeof(bool), typeof(TemperatureScaleUserControl), new PropertyMetadata(OnRightVisibilityPropertyChangedCallback));

        /// <summary>
        /// Marker values. Each callback clamps the incoming value into [Minimum, Maximum] only for
        /// drawing; the stored property keeps whatever was set.
        /// </summary>
        public static readonly DependencyProperty LeftMinimumProperty =
            DependencyProperty.Register("LeftMinimum", typeof(double), typeof(TemperatureScaleUserControl), new PropertyMetadata(OnLeftMinimumPropertyChangedCallback));

        public static readonly DependencyProperty LeftMaximumProperty =
            DependencyProperty.Register("LeftMaximum", typeof(double), typeof(TemperatureScaleUserControl), new PropertyMetadata(OnLeftMaximumPropertyChangedCallback));

        public static readonly DependencyProperty RightMinimumProperty =
            DependencyProperty.Register("RightMinimum", typeof(double), typeof(TemperatureScaleUserControl), new PropertyMetadata(OnRightMinimumPropertyChangedCallback));

        public static readonly DependencyProperty RightMaximumProperty =
            DependencyProperty.Register("RightMaximum", typeof(double), typeof(TemperatureScaleUserControl), new PropertyMetadata(OnRightMaximumPropertyChangedCallback));

        /// <summary>
        /// Fill for the background rectangle. No change callback is registered, so the value
        /// reaches bgRect only when the Loaded handler copies it.
        /// </summary>
        public static readonly DependencyProperty BgRectFillProperty =
            DependencyProperty.Register("BgRectFill", typeof(Brush), typeof(TemperatureScaleUserControl), new PropertyMetadata(_brush));

        public double Minimum
        {
            get { return (double)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }

        public bool LeftVisibility
        {
            get { return (bool)this.GetValue(LeftVisibilityProperty); }
            set { this.SetValue(LeftVisibilityProperty, value); }
        }

        public bool RightVisibility
        {
            get { return (bool)this.GetValue(RightVisibilityProperty); }
            set { this.SetValue(RightVisibilityProperty, value); }
        }

        public double LeftMinimum
        {
            get { return (double)this.GetValue(LeftMinimumProperty); }
            set { this.SetValue(LeftMinimumProperty, value); }
        }

        public double LeftMaximum
        {
            get { return (double)this.GetValue(LeftMaximumProperty); }
            set { this.SetValue(LeftMaximumProperty, value); }
        }

        public double RightMinimum
        {
            get { return (double)this.GetValue(RightMinimumProperty); }
            set { this.SetValue(RightMinimumProperty, value); }
        }

        public double RightMaximum
        {
            get { return (double)this.GetValue(RightMaximumProperty); }
            set { this.SetValue(RightMaximumProperty, value); }
        }

        public Brush BgRectFill
        {
            get { return (Brush)this.GetValue(BgRectFillProperty); }
            set { this.SetValue(BgRectFillProperty, value); }
        }

        #endregion

        #region 事件

        /// <summary>
        /// Bubbling routed event raised after LeftMinimum changes. It carries the unclamped old and
        /// new property values.
        /// </summary>
        public static readonly RoutedEvent LeftMinimumChangedEvent =
            EventManager.RegisterRoutedEvent("LeftMinimumChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(TemperatureScaleUserControl));

        /// <summary>
        /// Forwards subscription to the routed event system, so ancestors can also attach handlers
        /// through AddHandler.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> LeftMinimumChanged
        {
            add
            {
                this.AddHandler(LeftMinimumChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(LeftMinimumChangedEvent, value);
            }
        }

        #endregion

        #region 构造方法及控件加载和大小变化事件处理

        public TemperatureScaleUserControl()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Positions everything on load. It caches the rectangle geometry, collapses any marker
        /// pair whose visibility flag is false, re-places the four markers and then applies the
        /// background fill.
        /// </summary>
        private void UC_Scale_Loaded(object sender, RoutedEventArgs e)
        {
            //获取Rectangle对象的上边界位置和高度
            bgTop = Canvas.GetTop(this.bgRect);
            // bgRect.Height here is the element's set height, not the height that SizeChanged
            // derives from the control size.
            bgHeight = bgRect.Height;
            // Any exception in the layout work is swallowed. The fill assignment is the last step,
            // so an exception before it leaves bgRect with its XAML fill.
            try
            {
                //修改数值前先设置可见性
                if (!LeftVisibility)
                {
                    LeftMaxGrid.Visibility = System.Windows.Visibility.Collapsed;
                    LeftMinGrid.Visibility = System.Windows.Visibility.Collapsed;
                }
                if (!RightVisibility)
                {
                    RightMaxGrid.Visibility = System.Windows.Visibility.Collapsed;
                    RightMinGrid.Visibility = System.Windows.Visibility.Collapsed;
                }

                //根据温度量程、上下界、刻度可见标识来计算刻度标签的位置
                double dRange = this.Maximum - this.Minimum;

                //计算更改后的刻度标签位置
                double dPostion = 0;
                // Clamp into [Minimum, Maximum]. With a range of 0 to 100, a LeftMinimum of -20 is
                // drawn at 0 and one of 130 at 100.
                double dMin = this.LeftMinimum;
                if (dMin < this.Minimum)//处理超出量程的情况
                {
                    dMin = this.Minimum;
                }
                else if (dMin > this.Maximum)//脚标不能超过最高温度
                {
                    dMin = this.Maximum;
                }

                // Linear map with Minimum at the bottom and Maximum at the top. With Minimum 0,
                // Maximum 100, bgHeight 280 and bgTop 10, a value of 25 gives (1 - 0.25) * 280 +
                // 10 = 220. If Maximum equals Minimum, dRange is zero and the double division
                // yields NaN rather than throwing.
                dPostion = (1 - (dMin - this.Minimum) / dRange) * bgHeight + bgTop;

                // Canvas.Top is the Grid's upper edge, so half its height is subtracted to centre
                // the label on the computed point. For example, 220 with a 20-pixel Grid gives a
                // top of 210.
                Canvas.SetTop(LeftMinGrid, dPostion - LeftMinGrid.Height / 2);

                //根据新计算的刻度位置设置各个Grid所在的位置
                double dMax = this.LeftMaximum;
                // The maximum markers use the same clamping with the two tests in the opposite
                // order. The result is the same whenever Minimum is not above Maximum.
                if (dMax > this.Maximum)
                {
                    dMax = this.Maximum;
                }
                else if (dMax < this.Minimum)
                {
                    dMax = this.Minimum;
                }

                dPostion = (1 - (dMax - this.Minimum) / dRange) * bgHeight + bgTop;

                Canvas.SetTop(LeftMaxGrid, dPostion - LeftMaxGrid.Height / 2);

                // The right-side pair repeats the left-side steps with its own values.
                double dMinRight = this.RightMinimum;
                if (dMinRight < this.Minimum)
                {
                    dMinRight = this.Minimum;
                }
                else if (dMinRight > this.Maximum)
                {
                    dMinRight = this.Maximum;
                }

                dPostion = (1 - (dMinRight - this.Minimum) / dRange) * bgHeight + bgTop;

                Canvas.SetTop(RightMinGrid, dPostion - RightMinGrid.Height / 2);

                double dMaxRight = this.RightMaximum;
                if (dMaxRight > this.Maximum)
                {
                    dMaxRight = this.Maximum;
                }
                else if(dMaxRight < this.Minimum)
                {
                    dMaxRight = this.Minimum;
                }

                dPostion = (1 - (dMaxRight - this.Minimum) / dRange) * bgHeight + bgTop;

                Canvas.SetTop(RightMaxGrid, dPostion - RightMaxGrid.Height / 2);

                // Runs only when Loaded fires, so a later change to BgRectFill does not repaint
                // the rectangle.
                bgRect.Fill = BgRectFill;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Recomputes the scale geometry from the new control size and re-places the four markers.
        /// It uses the same clamp-and-map steps as Loaded, but without the visibility handling and
        /// without a try block.
        /// </summary>
        private void UC_Scale_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The rectangle width is taken off the height and the remainder is centred, so bgTop
            // ends up at half the width. For a control 300 high with a rectangle 20 wide, bgHeight
            // is 280 and bgTop is 10.
            bgHeight = e.NewSize.Height - bgRect.Width;
            bgTop = (e.NewSize.Height - bgHeight) / 2;

            // Same range, clamping and mapping as in Loaded; the worked example there applies here
            // with the new bgHeight and bgTop.
            double dRange = this.Maximum - this.Minimum;

            double dPostion = 0;

            double dMin = this.LeftMinimum;
            if (dMin < this.Minimum)
            {
                dMin = this.Minimum;
            }
            else if (dMin > this.Maximum)
            {
                dMin = this.Maximum;
            }
            dPostion = (1 - (dMin - this.Minimum) / dRange) * bgHeight + bgTop;
            Canvas.SetTop(LeftMinGrid, dPostion - LeftMinGrid.Height / 2);

            double dMax = this.LeftMaximum;
            if (dMax > this.Maximum)
            {
                dMax = this.Maximum;
            }
            else if (dMax < this.Minimum)
            {
                dMax = this.Minimum;
            }
            dPostion = (1 - (dMax - this.Minimum) / dRange) * bgHeight + bgTop;
            Canvas.SetTop(LeftMaxGrid, dPostion - LeftMaxGrid.Height / 2);

            double dMinRight = this.RightMinimum;
            if (dMinRight < this.Minimum)
            {
                dMinRight = this.Minimum;
            }
            else if (dMinRight > this.Maximum)
            {
                dMinRight = this.Maximum;
            }
            dPostion = (1 - (dMinRight - this.Minimum) / dRange) * bgHeight + bgTop;
            Canvas.SetTop(RightMinGrid, dPostion - RightMinGrid.Height / 2);

            double dMaxRight = this.RightMaximum;
            if (dMaxRight > this.Maximum)
            {
                dMaxRight = this.Maximum;
            }
            else if (dMaxRight < this.Minimum)
            {
                dMaxRight = this.Minimum;
            }
            dPostion = (1 - (dMaxRight - this.Minimum) / dRange) * bgHeight + bgTop;
            Canvas.SetTop(RightMaxGrid, dPostion - RightMaxGrid.Height / 2);
        }

        #endregion

        #region 改变标签Grid位置的方法

        /// <summary>
        /// Helpers that centre the given marker Grid vertically on a Canvas y coordinate, using the
        /// same half-height offset as the layout code.
        /// </summary>
        private void SetLeftMinToPostion(double postion)
        {
            Canvas.SetTop(LeftMinGrid, postion - LeftMinGrid.Height / 2);
        }

        private void SetLeftMaxToPostion(double postion)
        {
            Canvas.SetTop(LeftMaxGrid, postion - LeftMaxGrid.Height / 2);
        }

        private void SetRightMinToPostion(double postion)
        {
            Canvas.SetTop(RightMinGrid, postion - RightMinGrid.Height / 2);
        }

        private void SetRightMaxToPostion(double postion)
        {
            Canvas.SetTop(RightMaxGrid, postion - RightMaxGrid.Height / 2);
        }

        #endregion

        #region 坐标转换方法

        //将Canvas位置值换算成温度值
        private double PostionToValue(double position)
        {
            //根据标尺上下限计算量程
            double dRange = this.Maximum - this.Minimum;

            // Inverse of ValueToPostion, using bgTop and bgRect.Height. With bgTop 10, height 280
            // and range 0 to 100, position 220 gives (1 - 210 / 280) * 100 + 0 = 25. There is no
            // clamping, so positions outside the rectangle give values outside the range.
            return (1 - (position - bgTop) / bgRect.Height) * dRange + this.Minimum;
        }

        //将温度值换算成Canvas位置值
        private double ValueToPostion(double value)
        {
            double dRange = this.Maximum - this.Minimum;
            // Same mapping as the layout code but without clamping. It pairs the bgTop field with
            // bgRect.Height, so it agrees with the positions set in SizeChanged only while
            // bgRect.Height equals the height derived there.
            return (1 - (value - this.Minimum) / dRange) * bgRect.Height + bgTop;
        }

        #endregion

        #region 属性依赖值回调函数

        /// <summary>
        /// Re-places all four markers against the new lower bound. The incoming value is used for
        /// both the clamp and the range. The rectangle geometry is read from bgRect itself rather
        /// than from the cached fields, so this does not depend on Loaded having run.
        /// </summary>
        private static void OnMinimumPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            double dMin = Convert.ToDouble(e.NewValue);
            TemperatureScaleUserControl temperatureScaleObject = dependencyObject as TemperatureScaleUserControl;
            // Range between the current Maximum and the incoming minimum.
            double dRange = temperatureScaleObject.Maximum - dMin;

            double dPostion = 0;

            //以下四个Grid有些关联对象，因此要根据属性调整上下限范围
            double dMinLeft = temperatureScaleObject.LeftMinimum;
            // A marker below the new minimum is drawn at it. The stored marker property is left
            // unchanged, so widening the range again moves the marker back to its own value.
            if (dMinLeft < dMin)
            {
                dMinLeft = dMin;
            }
            else if (dMinLeft > temperatureScaleObject.Maximum)
            {
                dMinLeft = temperatureScaleObject.Maximum;
            }
            // bgRect's Canvas.Top is read on each call, so this uses the rectangle's actual
            // placement even where SizeChanged has computed a different bgTop.
            dPostion = (1 - (dMinLeft - dMin) / dRange) * temperatureScaleObject.bgRect.Height + Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.LeftMinGrid, dPostion - temperatureScaleObject.LeftMinGrid.Height / 2);

            double dMaxLeft = temperatureScaleObject.LeftMaximum;
            if (dMaxLeft > temperatureScaleObject.Maximum)
            {
                dMaxLeft = temperatureScaleObject.Maximum;
            }
            else if (dMaxLeft < dMin)
            {
                dMaxLeft = dMin;
            }
            dPostion = (1 - (dMaxLeft - dMin) / dRange) * temperatureScaleObject.bgRect.Height + Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.LeftMaxGrid, dPostion - temperatureScaleObject.LeftMaxGrid.Height / 2);

            double dMinRight = temperatureScaleObject.RightMinimum;
            if (dMinRight < dMin)
            {
                dMinRight = dMin;
            }
            else if (dMinRight > temperatureScaleObject.Maximum)
            {
                dMinRight = temperatureScaleObject.Maximum;
            }
            dPostion = (1 - (dMinRight - dMin) / dRange) * temperatureScaleObject.bgRect.Height + Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.RightMinGrid, dPostion - temperatureScaleObject.RightMinGrid.Height / 2);

            double dMaxRight = temperatureScaleObject.RightMaximum;
            if (dMaxRight > temperatureScaleObject.Maximum)
            {
                dMaxRight = temperatureScaleObject.Maximum;
            }
            else if (dMaxRight < dMin)
            {
                dMaxRight = dMin;
            }
            dPostion = (1 - (dMaxRight - dMin) / dRange) * temperatureScaleObject.bgRect.Height + Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.RightMaxGrid, dPostion - temperatureScaleObject.RightMaxGrid.Height / 2);
        }

        /// <summary>
        /// Mirror of the Minimum callback: the incoming upper bound is used for clamping and for
        /// the range, and Minimum is read from the property.
        /// </summary>
        private static void OnMaximumPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            double dMax = Convert.ToDouble(e.NewValue);
            TemperatureScaleUserControl temperatureScaleObject = dependencyObject as TemperatureScaleUserControl;
            // Range between the current Minimum and the incoming maximum.
            double dRange = dMax - temperatureScaleObject.Minimum;

            double dPostion = 0;

            //以下四个Grid有些关联对象，因此要根据属性调整上下限范围
            double dMinLeft = temperatureScaleObject.LeftMinimum;
            if (dMinLeft < temperatureScaleObject.Minimum)
            {
                dMinLeft = temperatureScaleObject.Minimum;
            }
            else if (dMinLeft > dMax)
            {
                dMinLeft = dMax;
            }
            dPostion = (1 - (dMinLeft - temperatureScaleObject.Minimum) / dRange) * temperatureScaleObject.bgRect.Height + Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.LeftMinGrid, dPostion - temperatureScaleObject.LeftMinGrid.Height / 2);

            double dMaxLeft = temperatureScaleObject.LeftMaximum;
            if (dMaxLeft > dMax)
            {
                dMaxLeft = dMax;
            }
            else if (dMaxLeft < temperatureScaleObject.Minimum)
            {
                dMaxLeft = temperatureScaleObject.Minimum;
            }
            dPostion = (1 - (dMaxLeft - temperatureScaleObject.Minimum) / dRange) * temperatureScaleObject.bgRect.Height + Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.LeftMaxGrid, dPostion - temperatureScaleObject.LeftMaxGrid.Height / 2);

            double dMinRight = temperatureScaleObject.RightMinimum;
            if (dMinRight < temperatureScaleObject.Minimum)
            {
                dMinRight = temperatureScaleObject.Minimum;
            }
            else if (dMinRight > dMax)
            {
                dMinRight = dMax;
            }
            dPostion = (1 - (dMinRight - temperatureScaleObject.Minimum) / dRange) * temperatureScaleObject.bgRect.Height + Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.RightMinGrid, dPostion - temperatureScaleObject.RightMinGrid.Height / 2);

            double dMaxRight = temperatureScaleObject.RightMaximum;
            if (dMaxRight > dMax)
            {
                dMaxRight = dMax;
            }
            else if (dMaxRight < temperatureScaleObject.Minimum)
            {
                dMaxRight = temperatureScaleObject.Minimum;
            }
            dPostion = (1 - (dMaxRight - temperatureScaleObject.Minimum) / dRange) * temperatureScaleObject.bgRect.Height + Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.RightMaxGrid, dPostion - temperatureScaleObject.RightMaxGrid.Height / 2);
        }

        /// <summary>
        /// Shows or collapses both Grids of the left pair together. Collapsed is used rather than
        /// Hidden, so the Grids take no layout space.
        /// </summary>
        private static void OnLeftVisibilityPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            bool LVisibility = Convert.ToBoolean(e.NewValue);
            TemperatureScaleUserControl temperatureScaleObject = dependencyObject as TemperatureScaleUserControl;
            if (LVisibility)
            {
                temperatureScaleObject.LeftMaxGrid.Visibility = System.Windows.Visibility.Visible;
                temperatureScaleObject.LeftMinGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                temperatureScaleObject.LeftMaxGrid.Visibility = System.Windows.Visibility.Collapsed;
                temperatureScaleObject.LeftMinGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same as the left-side handler, for the right pair.
        /// </summary>
        private static void OnRightVisibilityPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            bool RVisibility = Convert.ToBoolean(e.NewValue);
            TemperatureScaleUserControl temperatureScaleObject = dependencyObject as TemperatureScaleUserControl;
            if (RVisibility)
            {
                temperatureScaleObject.RightMaxGrid.Visibility = System.Windows.Visibility.Visible;
                temperatureScaleObject.RightMinGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                temperatureScaleObject.RightMaxGrid.Visibility = System.Windows.Visibility.Collapsed;
                temperatureScaleObject.RightMinGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Re-places only the left minimum marker, then raises LeftMinimumChanged.
        /// </summary>
        private static void OnLeftMinimumPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            double dLMin = Convert.ToDouble(e.NewValue);
            TemperatureScaleUserControl temperatureScaleObject = dependencyObject as TemperatureScaleUserControl;
            //需要对取值范围进行判断
            if (dLMin < temperatureScaleObject.Minimum)
            {
                dLMin = temperatureScaleObject.Minimum;
            }
            else if (dLMin > temperatureScaleObject.Maximum)
            {
                dLMin = temperatureScaleObject.Maximum;
            }

            double dRange = temperatureScaleObject.Maximum - temperatureScaleObject.Minimum;

            double dPostion = (1 - (dLMin - temperatureScaleObject.Minimum) / dRange) * temperatureScaleObject.bgRect.Height +
                Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.LeftMinGrid, dPostion - temperatureScaleObject.LeftMinGrid.Height / 2);

            // The event receives e.OldValue and e.NewValue as set on the property, not the clamped
            // dLMin, so handlers see the raw values.
            temperatureScaleObject.OnLeftMinimumChanged(Convert.ToDouble(e.OldValue), Convert.ToDouble(e.NewValue));
        }

        /// <summary>
        /// The routed args name LeftMinimumChangedEvent, so RaiseEvent routes them as that bubbling
        /// event. Because the method is protected virtual, a derived control can override it to
        /// change or suppress the event.
        /// </summary>
        protected virtual void OnLeftMinimumChanged(double OldValue, double NewValue)
        {
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(OldValue, NewValue, TemperatureScaleUserControl.LeftMinimumChangedEvent);
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Re-places only the left maximum marker. Unlike the left minimum, it raises no event.
        /// </summary>
        private static void OnLeftMaximumPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            double dLMax = Convert.ToDouble(e.NewValue);
            TemperatureScaleUserControl temperatureScaleObject = dependencyObject as TemperatureScaleUserControl;
            if (dLMax > temperatureScaleObject.Maximum)
            {
                dLMax = temperatureScaleObject.Maximum;
            }
            else if (dLMax < temperatureScaleObject.Minimum)
            {
                dLMax = temperatureScaleObject.Minimum;
            }

            double dRange = temperatureScaleObject.Maximum - temperatureScaleObject.Minimum;

            double dPostion = (1 - (dLMax - temperatureScaleObject.Minimum) / dRange) * temperatureScaleObject.bgRect.Height +
                Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.LeftMaxGrid, dPostion - temperatureScaleObject.LeftMaxGrid.Height / 2);
        }

        /// <summary>
        /// Re-places only the right minimum marker with the same clamp-and-map steps; no event is
        /// raised.
        /// </summary>
        private static void OnRightMinimumPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            double dRMin = Convert.ToDouble(e.NewValue);
            TemperatureScaleUserControl temperatureScaleObject = dependencyObject as TemperatureScaleUserControl;
            //需要对取值范围进行判断
            if (dRMin < temperatureScaleObject.Minimum)
            {
                dRMin = temperatureScaleObject.Minimum;
            }
            else if (dRMin > temperatureScaleObject.Maximum)
            {
                dRMin = temperatureScaleObject.Maximum;
            }

            double dRange = temperatureScaleObject.Maximum - temperatureScaleObject.Minimum;

            double dPostion = (1 - (dRMin - temperatureScaleObject.Minimum) / dRange) * temperatureScaleObject.bgRect.Height +
                Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.RightMinGrid, dPostion - temperatureScaleObject.RightMinGrid.Height / 2);
        }

        /// <summary>
        /// Re-places only the right maximum marker; no event is raised.
        /// </summary>
        private static void OnRightMaximumPropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            double dRMax = Convert.ToDouble(e.NewValue);
            TemperatureScaleUserControl temperatureScaleObject = dependencyObject as TemperatureScaleUserControl;
            //需要对取值范围进行判断
            if (dRMax > temperatureScaleObject.Maximum)
            {
                dRMax = temperatureScaleObject.Maximum;
            }
            else if (dRMax < temperatureScaleObject.Minimum)
            {
                dRMax = temperatureScaleObject.Minimum;
            }

            double dRange = temperatureScaleObject.Maximum - temperatureScaleObject.Minimum;

            double dPostion = (1 - (dRMax - temperatureScaleObject.Minimum) / dRange) * temperatureScaleObject.bgRect.Height +
                Canvas.GetTop(temperatureScaleObject.bgRect);
            Canvas.SetTop(temperatureScaleObject.RightMaxGrid, dPostion - temperatureScaleObject.RightMaxGrid.Height / 2);
        }

        #endregion
    }

    #region 转换类

    /// <summary>
    /// Multi-binding converter that expects two numbers, a container height and then a child
    /// height, and returns the top offset that centres the child. A container of 300 and a child of
    /// 280 give 10.
    /// </summary>
    public class CanvasLeftTopConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // System.Convert is written in full because, inside this class, the name Convert would
            // resolve to this method rather than the System.Convert class.
            double containerHeight = System.Convert.ToDouble(values[0]);
            double childHeight = System.Convert.ToDouble(values[1]);

            return (containerHeight - childHeight) / 2;
        }

        /// <summary>
        /// Returns null and computes nothing in this direction.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Multi-binding converter that subtracts the second value, a width, from the first, a height.
    /// Inputs of 300 and 20 give 280, the same figure SizeChanged stores in bgHeight.
    /// </summary>
    public class bgRectHeightToConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double ControlHeight = System.Convert.ToDouble(values[0]);
            double bgWidth = System.Convert.ToDouble(values[1]);
            return ControlHeight - bgWidth;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    #endregion
}
