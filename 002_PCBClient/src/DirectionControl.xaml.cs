/*
 * Turns the six buttons declared in its XAML, four directions plus increase and reduce, into
 * events of the control itself, so a host subscribes to the control and not to its parts. For each
 * button it exposes a Click relay and a press and release pair taken from the button's preview
 * mouse events. Every relay raises a new bubbling routed event from this control, so handlers see
 * the control as the source and get none of the original mouse arguments. The constructor attaches
 * all eighteen relays, and the events are registered statically for the type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace PCB_Client
{
    public partial class DirectionControl : UserControl
    {
        /// <summary>
        /// The buttons are named elements created by InitializeComponent, so the subscriptions must
        /// come after that call; before it the fields are null.
        /// </summary>
        public DirectionControl()
        {
            InitializeComponent();
            // Click also fires for keyboard activation with Space or Enter, so the Click relays
            // cover cases that the mouse press and release relays below do not.
            UpBtn.Click += UpBtn_Click;
            DownBtn.Click += DownBtn_Click;
            LeftBtn.Click += LeftBtn_Click;
            RightBtn.Click += RightBtn_Click;
            IncreaseBtn.Click += IncreaseBtn_Click;
            ReduceBtn.Click += ReduceBtn_Click;

            // Preview handlers are used because a Button marks the bubbling MouseLeftButtonDown
            // and MouseLeftButtonUp as handled, so plain handlers for those would not run. The
            // tunneling preview events reach these handlers before the button does, and since they
            // are not marked handled the button still presses and clicks as usual.
            UpBtn.PreviewMouseLeftButtonDown += UpBtn_PreviewMouseLeftButtonDown;
            UpBtn.PreviewMouseLeftButtonUp += UpBtn_PreviewMouseLeftButtonUp;
            DownBtn.PreviewMouseLeftButtonDown += DownBtn_PreviewMouseLeftButtonDown;
            DownBtn.PreviewMouseLeftButtonUp += DownBtn_PreviewMouseLeftButtonUp;
            LeftBtn.PreviewMouseLeftButtonDown += LeftBtn_PreviewMouseLeftButtonDown;
            LeftBtn.PreviewMouseLeftButtonUp += LeftBtn_PreviewMouseLeftButtonUp;
            RightBtn.PreviewMouseLeftButtonDown += RightBtn_PreviewMouseLeftButtonDown;
            RightBtn.PreviewMouseLeftButtonUp += RightBtn_PreviewMouseLeftButtonUp;
            IncreaseBtn.PreviewMouseLeftButtonDown += IncreaseBtn_PreviewMouseLeftButtonDown;
            IncreaseBtn.PreviewMouseLeftButtonUp += IncreaseBtn_PreviewMouseLeftButtonUp;
            ReduceBtn.PreviewMouseLeftButtonDown += ReduceBtn_PreviewMouseLeftButtonDown;
            ReduceBtn.PreviewMouseLeftButtonUp += ReduceBtn_PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// Registered once for the type when the class is initialized; registering the same name
        /// for the same owner type again throws, so it is kept in a static field. Bubble routing
        /// lets an ancestor such as the window catch it with the attached DirectionControl.UpClick
        /// syntax as well as by handlers on the control.
        /// </summary>
        public static readonly RoutedEvent UpClickRoutedEvent = EventManager.RegisterRoutedEvent("UpClickRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        /// <summary>
        /// The CLR event wrapper forwards to AddHandler and RemoveHandler, so handlers added in
        /// XAML or with += go to the same routed event store.
        /// </summary>
        public event RoutedEventHandler UpClick
        {
            add { AddHandler(UpClickRoutedEvent, value); }
            remove { RemoveHandler(UpClickRoutedEvent, value); }
        }

        #region DownClick
        /// <summary>
        /// The name string passed to RegisterRoutedEvent only has to be unique among this type's
        /// routed events; it need not match the CLR event name.
        /// </summary>
        public static readonly RoutedEvent DownClickRoutedEvent = EventManager.RegisterRoutedEvent("DownClickRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler DownClick
        {
            add { AddHandler(DownClickRoutedEvent, value); }
            remove { RemoveHandler(DownClickRoutedEvent, value); }
        }
        #endregion
        #region LeftClick
        public static readonly RoutedEvent LeftClickRoutedEvent = EventManager.RegisterRoutedEvent("LeftClickRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler LeftClick
        {
            add { AddHandler(LeftClickRoutedEvent, value); }
            remove { RemoveHandler(LeftClickRoutedEvent, value); }
        }
        #endregion
        #region RightClick
        public static readonly RoutedEvent RightClickRoutedEvent = EventManager.RegisterRoutedEvent("RightClickRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler RightClick
        {
            add { AddHandler(RightClickRoutedEvent, value); }
            remove { RemoveHandler(RightClickRoutedEvent, value); }
        }
        #endregion
        #region IncreaseClick
        /// <summary>
        /// Increase and Reduce clicks are relayed like the directions, so a host can handle them in
        /// the same way as the arrows.
        /// </summary>
        public static readonly RoutedEvent IncreaseClickRoutedEvent = EventManager.RegisterRoutedEvent("IncreaseClickRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler IncreaseClick
        {
            add { AddHandler(IncreaseClickRoutedEvent, value); }
            remove { RemoveHandler(IncreaseClickRoutedEvent, value); }
        }
        #endregion
        #region ReduceClick
        public static readonly RoutedEvent ReduceClickRoutedEvent = EventManager.RegisterRoutedEvent("ReduceClickRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler ReduceClick
        {
            add { AddHandler(ReduceClickRoutedEvent, value); }
            remove { RemoveHandler(ReduceClickRoutedEvent, value); }
        }
        #endregion

        #region Up
        /// <summary>
        /// Raised when the Up button is pressed, before its Click. Paired with the release event
        /// below, it lets a host tell press from release and act for as long as the button is held.
        /// </summary>
        public static readonly RoutedEvent UpPreviewMouseLeftButtonDownRoutedEvent = EventManager.RegisterRoutedEvent("UpPreviewMouseLeftButtonDownRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler UpPreviewMouseLeftButtonDown
        {
            add { AddHandler(UpPreviewMouseLeftButtonDownRoutedEvent, value); }
            remove { RemoveHandler(UpPreviewMouseLeftButtonDownRoutedEvent, value); }
        }
        /// <summary>
        /// For one mouse press and release on a button the host sees, in order, the press relay,
        /// the release relay, and then the Click relay, since Click is raised only after the
        /// preview release has tunneled.
        /// </summary>
        public static readonly RoutedEvent UpPreviewMouseLeftButtonUpRoutedEvent = EventManager.RegisterRoutedEvent("UpPreviewMouseLeftButtonUpRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler UpPreviewMouseLeftButtonUp
        {
            add { AddHandler(UpPreviewMouseLeftButtonUpRoutedEvent, value); }
            remove { RemoveHandler(UpPreviewMouseLeftButtonUpRoutedEvent, value); }
        }

        #endregion

        #region Down
        public static readonly RoutedEvent DownPreviewMouseLeftButtonDownRoutedEvent = EventManager.RegisterRoutedEvent("DownPreviewMouseLeftButtonDownRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler DownPreviewMouseLeftButtonDown
        {
            add { AddHandler(DownPreviewMouseLeftButtonDownRoutedEvent, value); }
            remove { RemoveHandler(DownPreviewMouseLeftButtonDownRoutedEvent, value); }
        }
        public static readonly RoutedEvent DownPreviewMouseLeftButtonUpRoutedEvent = EventManager.RegisterRoutedEvent("DownPreviewMouseLeftButtonUpRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler DownPreviewMouseLeftButtonUp
        {
            add { AddHandler(DownPreviewMouseLeftButtonUpRoutedEvent, value); }
            remove { RemoveHandler(DownPreviewMouseLeftButtonUpRoutedEvent, value); }
        }

        #endregion

        #region Left
        /// <summary>
        /// The Left pair is raised from this control with new arguments in the same way as the Up
        /// pair.
        /// </summary>
        public static readonly RoutedEvent LeftPreviewMouseLeftButtonDownRoutedEvent = EventManager.RegisterRoutedEvent("LeftPreviewMouseLeftButtonDownRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler LeftPreviewMouseLeftButtonDown
        {
            add { AddHandler(LeftPreviewMouseLeftButtonDownRoutedEvent, value); }
            remove { RemoveHandler(LeftPreviewMouseLeftButtonDownRoutedEvent, value); }
        }
        public static readonly RoutedEvent LeftPreviewMouseLeftButtonUpRoutedEvent = EventManager.RegisterRoutedEvent("LeftPreviewMouseLeftButtonUpRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler LeftPreviewMouseLeftButtonUp
        {
            add { AddHandler(LeftPreviewMouseLeftButtonUpRoutedEvent, value); }
            remove { RemoveHandler(LeftPreviewMouseLeftButtonUpRoutedEvent, value); }
        }

        #endregion

        #region Right
        public static readonly RoutedEvent RightPreviewMouseLeftButtonDownRoutedEvent = EventManager.RegisterRoutedEvent("RightPreviewMouseLeftButtonDownRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler RightPreviewMouseLeftButtonDown
        {
            add { AddHandler(RightPreviewMouseLeftButtonDownRoutedEvent, value); }
            remove { RemoveHandler(RightPreviewMouseLeftButtonDownRoutedEvent, value); }
        }
        public static readonly RoutedEvent RightPreviewMouseLeftButtonUpRoutedEvent = EventManager.RegisterRoutedEvent("RightPreviewMouseLeftButtonUpRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler RightPreviewMouseLeftButtonUp
        {
            add { AddHandler(RightPreviewMouseLeftButtonUpRoutedEvent, value); }
            remove { RemoveHandler(RightPreviewMouseLeftButtonUpRoutedEvent, value); }
        }

        #endregion

        #region Reduce
        public static readonly RoutedEvent ReducePreviewMouseLeftButtonDownRoutedEvent = EventManager.RegisterRoutedEvent("ReducePreviewMouseLeftButtonDownRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler ReducePreviewMouseLeftButtonDown
        {
            add { AddHandler(ReducePreviewMouseLeftButtonDownRoutedEvent, value); }
            remove { RemoveHandler(ReducePreviewMouseLeftButtonDownRoutedEvent, value); }
        }
        public static readonly RoutedEvent ReducePreviewMouseLeftButtonUpRoutedEvent = EventManager.RegisterRoutedEvent("ReducePreviewMouseLeftButtonUpRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler ReducePreviewMouseLeftButtonUp
        {
            add { AddHandler(ReducePreviewMouseLeftButtonUpRoutedEvent, value); }
            remove { RemoveHandler(ReducePreviewMouseLeftButtonUpRoutedEvent, value); }
        }

        #endregion

        #region Increase
        public static readonly RoutedEvent IncreasePreviewMouseLeftButtonDownRoutedEvent = EventManager.RegisterRoutedEvent("IncreasePreviewMouseLeftButtonDownRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler IncreasePreviewMouseLeftButtonDown
        {
            add { AddHandler(IncreasePreviewMouseLeftButtonDownRoutedEvent, value); }
            remove { RemoveHandler(IncreasePreviewMouseLeftButtonDownRoutedEvent, value); }
        }
        public static readonly RoutedEvent IncreasePreviewMouseLeftButtonUpRoutedEvent = EventManager.RegisterRoutedEvent("IncreasePreviewMouseLeftButtonUpRoutedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DirectionControl));
        public event RoutedEventHandler IncreasePreviewMouseLeftButtonUp
        {
            add { AddHandler(IncreasePreviewMouseLeftButtonUpRoutedEvent, value); }
            remove { RemoveHandler(IncreasePreviewMouseLeftButtonUpRoutedEvent, value); }
        }

        #endregion

        /// <summary>
        /// RaiseEvent sets Source to this control because the new arguments carry none, so a
        /// handler cannot see which inner button was clicked. The button's own Click is left
        /// unhandled and keeps bubbling as ButtonBase.Click alongside this relay.
        /// </summary>
        private void UpBtn_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(UpClickRoutedEvent));
        }

        private void DownBtn_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(DownClickRoutedEvent));
        }

        /// <summary>
        /// Every relay uses the same RoutedEventHandler signature and has this control as source,
        /// so e.RoutedEvent is the only value that tells the relayed events apart; one handler can
        /// serve several directions by checking it.
        /// </summary>
        private void LeftBtn_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(LeftClickRoutedEvent));
        }

        private void RightBtn_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(RightClickRoutedEvent));
        }

        private void ReduceBtn_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(ReduceClickRoutedEvent));
        }

        private void IncreaseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(IncreaseClickRoutedEvent));
        }

        /// <summary>
        /// The MouseButtonEventArgs are dropped: the relayed event carries no position, button
        /// state or click count, so a handler that needs the pointer must query Mouse itself.
        /// Handled stays false on both the original and the relayed event.
        /// </summary>
        private void UpBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(UpPreviewMouseLeftButtonDownRoutedEvent));
        }

        private void UpBtn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(UpPreviewMouseLeftButtonUpRoutedEvent));
        }

        private void DownBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(DownPreviewMouseLeftButtonDownRoutedEvent));
        }

        private void DownBtn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(DownPreviewMouseLeftButtonUpRoutedEvent));
        }

        private void LeftBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(LeftPreviewMouseLeftButtonDownRoutedEvent));
        }

        private void LeftBtn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(LeftPreviewMouseLeftButtonUpRoutedEvent));
        }

        private void RightBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(RightPreviewMouseLeftButtonDownRoutedEvent));
        }

        private void RightBtn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(RightPreviewMouseLeftButtonUpRoutedEvent));
        }

        private void ReduceBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(ReducePreviewMouseLeftButtonDownRoutedEvent));
        }

        private void ReduceBtn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(ReducePreviewMouseLeftButtonUpRoutedEvent));
        }

        /// <summary>
        /// Like every press relay, this fires once per press and not repeatedly while the button is
        /// held, so any repetition must be driven by the host between press and release.
        /// </summary>
        private void IncreaseBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(IncreasePreviewMouseLeftButtonDownRoutedEvent));
        }

        /// <summary>
        /// Each button's three handlers are attached in the constructor and this class never
        /// removes them, so they last as long as the control.
        /// </summary>
        private void IncreaseBtn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(IncreasePreviewMouseLeftButtonUpRoutedEvent));
        }

    }
}
