// Stand-in for the outside DoubleThumbSlider control: a range slider with a lower and an upper thumb
// that stay at least IntervalValue apart.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DoubleThumbSlider
{
    /// <summary>
    /// Lays two WPF Sliders in one grid, the upper one 20 units lower. Minimum and Maximum are
    /// copied to both in the constructor, because default values raise no change callback, and
    /// again on each later change. A dragged thumb writes LowerValue or UpperValue, kept
    /// IntervalValue away from the other. Each value change moves both thumbs back under the
    /// _syncing flag and raises ValueChanged. For example, with an upper value of 100 and an
    /// interval of 1, dragging the lower thumb to 120 stores 99.
    /// </summary>
    public class DoubleSliderControl : Grid
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(DoubleSliderControl), new PropertyMetadata(-20.0, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(DoubleSliderControl), new PropertyMetadata(150.0, OnRangeChanged));

        public static readonly DependencyProperty IntervalValueProperty = DependencyProperty.Register(
            "IntervalValue", typeof(double), typeof(DoubleSliderControl), new PropertyMetadata(1.0));

        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(
            "LowerValue", typeof(double), typeof(DoubleSliderControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register(
            "UpperValue", typeof(double), typeof(DoubleSliderControl),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DoubleSliderControl));

        readonly Slider _lowerSlider = new Slider();
        readonly Slider _upperSlider = new Slider();
        // Set while the thumbs follow the values, so a thumb clamped to the range does not write
        // the clamped number back.
        bool _syncing;

        public DoubleSliderControl()
        {
            _upperSlider.Margin = new Thickness(0, 20, 0, 0);
            Children.Add(_lowerSlider);
            Children.Add(_upperSlider);
            OnRangeChanged(this, new DependencyPropertyChangedEventArgs());
            _lowerSlider.ValueChanged += (s, e) =>
            {
                if (!_syncing)
                {
                    LowerValue = Math.Min(e.NewValue, UpperValue - IntervalValue);
                }
            };
            _upperSlider.ValueChanged += (s, e) =>
            {
                if (!_syncing)
                {
                    UpperValue = Math.Max(e.NewValue, LowerValue + IntervalValue);
                }
            };
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double IntervalValue
        {
            get { return (double)GetValue(IntervalValueProperty); }
            set { SetValue(IntervalValueProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        /// <summary>
        /// Raised whenever the lower or the upper value changes, dragged or set through a binding.
        /// </summary>
        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DoubleSliderControl control = (DoubleSliderControl)d;
            control._syncing = true;
            foreach (RangeBase slider in new RangeBase[] { control._lowerSlider, control._upperSlider })
            {
                slider.Minimum = control.Minimum;
                slider.Maximum = control.Maximum;
            }
            control.SyncThumbs();
        }

        void SyncThumbs()
        {
            _syncing = true;
            _lowerSlider.Value = LowerValue;
            _upperSlider.Value = UpperValue;
            _syncing = false;
        }

        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DoubleSliderControl control = (DoubleSliderControl)d;
            control.SyncThumbs();
            control.RaiseEvent(new RoutedEventArgs(ValueChangedEvent, control));
        }
    }
}
