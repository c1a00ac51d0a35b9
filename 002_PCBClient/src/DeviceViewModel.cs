/*
 * Connects a WPF view to a camera that streams a visible-light channel and an infrared channel
 * through VSNET_ client calls, and turns the native callbacks into bindable properties. Starting a
 * channel passes a CHANNEL_CLIENTINFO with a message callback to VSNET_ClientStart. A successful
 * infrared link then opens the message and JPEG ports, registers the frame and temperature
 * callbacks, and starts fusion. Frames and temperature grids are queued into a RealTimeThread,
 * which shares the region list and reports back through events and Messenger messages that are
 * marshalled to the UI dispatcher. A link failure clears ConnectState and restarts that channel on
 * a worker task.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PCB_Client
{
    /// <summary>
    /// View model for one device. It owns the four native handles, the callback delegates and the
    /// RealTimeThread, and every native start and stop in this class goes through it. _keyTimer is
    /// a DispatcherTimer created in a field initializer, so it binds to the dispatcher of the
    /// thread that constructs the instance. The instance should therefore be built on the UI
    /// thread, where its Tick handler is meant to run.
    /// </summary>
    public class DeviceViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region 类成员变量
        /// <summary>
        /// These names are passed to base.Set, so the PropertyChanged notifications carry exactly
        /// the names of the properties below.
        /// </summary>
        public const string ConnectStatePropertyName = "ConnectState";
        public const string MaxTemperaturePropertyName = "MaxTemperature";
        public const string MinTemperaturePropertyName = "MinTemperature";
        public const string MouseTemperaturePropertyName = "MouseTemperature";
        public const string VideoPlayerTypePropertyName = "VideoPlayerType";
        public const string IrImgWidthPropertyName = "IrImgWidth";
        public const string IrImgHeightPropertyName = "IrImgHeight";
        /// <summary>
        /// Native handles, -1 when closed. hdhandle and irhandle come from VSNET_ClientStart,
        /// opthandle from VSNET_ClientMessageOpen and caphandle from VSNET_ClientJpegCapStart. The
        /// tests differ by path: the start paths test &lt; 0, the video stop paths test &gt; 0, and
        /// the message and JPEG paths test &gt; 1, so those two ports treat a value of 1 as not
        /// open.
        /// </summary>
        private int hdhandle = -1;
        private int irhandle = -1;
        private int opthandle = -1;
        private int caphandle = -1;

        private DeviceModel _device = null;//服务器对象
        private InfraredParamModel _irparam = null;//红外参数对象
        private RealTimeThread _thread = null;//线程
        private List<RegionViewModel> _areaList = new List<RegionViewModel>();//热测区对象
        /// <summary>
        /// Each delegate handed to native code stays in a field for the life of the view model. A
        /// delegate that only unmanaged code refers to can be garbage collected, and a later native
        /// call through it would then land on freed memory.
        /// </summary>
        private MessageCallBack _hdMessageCallBack;//消息回调函数
        private MessageCallBack _irMessageCallBack;//消息回调函数
        private Drawcallback _drawcallback;// 绘制文字回调函数
        private ShowCallBack _hdShowCallBack;// 显示回调函数
        private ShowCallBack _irShowCallBack;// 显示回调函数
        private TempCallBack _tempCallBack;// 温度回调函数
        private JpegDataCallBack _jpegdataCallBack;
        /// <summary>
        /// Unmanaged DEV_TEMP_SPAN buffer. It is allocated on every infrared link success and
        /// registered as the context of the temperature callback. It is freed before the next
        /// allocation or when VSNET_ClientStop on the infrared handle returns nonzero.
        /// </summary>
        private IntPtr _tempSpanIntPtr = IntPtr.Zero;
        /// <summary>
        /// Target path shared by the JPEG, infrared and BMP capture paths. HdJpegDataCallBack reads
        /// it later on the native thread, so it must be set before the capture is requested.
        /// </summary>
        public string capfilename;
        /// <summary>
        /// Measuring point in infrared image pixels. The initial -10 lies outside the (-1, size-1)
        /// range that IrDrawCallBack accepts, so no point label is drawn until Point2Temperature is
        /// called.
        /// </summary>
        private double MouseTempX = -10.0;// 测温点横坐标
        private double MouseTempY = -10.0;// 测温点纵坐标
        /// <summary>
        /// Repeats a fusion offset step every 50 ms while an adjust button is held. Tag selects the
        /// step: 1 raises YDistance, 2 lowers it, 3 lowers XDistance, 4 raises it, and -1 means
        /// none.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _keyTimer = new System.Windows.Threading.DispatcherTimer();//融合调整使用
        /// <summary>
        /// Sent with LoadIrParam on each infrared link success. It is false on the first link and
        /// true afterwards, until a StopIrVideo whose client stop returns nonzero resets it.
        /// </summary>
        private bool isReload { get; set; }
        #endregion

        #region 属性

        public DeviceModel Device
        {
            get { return _device; }
        }

        /// <summary>
        /// This is the same list instance the constructor passes to RealTimeThread, so this class
        /// and the thread see the same region objects. IrDrawCallBack walks it on the native
        /// drawing thread to draw region outlines and labels.
        /// </summary>
        public List<RegionViewModel> AreaList
        {
            get { return _areaList; }
        }

        /// <summary>
        /// 可见光渲染控件
        /// </summary>
        public IntPtr VisibleLightWndHandle
        {
            get;
            set;
        }

        /// <summary>
        /// 红外渲染控件
        /// </summary>
        public IntPtr InfraredWndHandle
        {
            get;
            set;
        }

        /// <summary>
        /// 视频连接句柄
        /// </summary>
        public int HdHandle
        {
            get { return hdhandle; }
            set { hdhandle = value; }
        }

        private bool connectState = false;
        /// <summary>
        /// Set true by the first infrared frame (IrShowCallBack or OnIrImageCreationEvent) and
        /// false by link-failure messages. The failure paths set it through the dispatcher, while
        /// IrShowCallBack writes it directly on the native callback thread.
        /// </summary>
        public bool ConnectState
        {
            get
            {
                return connectState;
            }
            set
            {
                // MvvmLight Set compares old and new values and raises PropertyChanged only on a
                // change. With broadcast false it sends no PropertyChangedMessage through the
                // Messenger. The same pattern is used by every notifying property below.
                base.Set(DeviceViewModel.ConnectStatePropertyName, ref connectState, value, false);
            }
        }

        /// <summary>
        /// 可见光画面数据
        /// </summary>
        public ImageSource RImageSource
        {
            // A plain auto property with no notification on set. OnIrImageCreationEvent assigns
            // it, and OnIrImageSourceUpdatedEvent raises the change explicitly when the
            // visible-light player is the one shown.
            get;
            set;
        }

        /// <summary>
        /// 红外Cuda画面数据
        /// </summary>
        public ImageSource CImageSource
        {
            // Holds the same ImageSource as RImageSource. Its change is raised only when the
            // infrared player is selected.
            get;
            set;
        }

        private double _maxTemperature = 0.0;
        /// <summary>
        /// 最高温度属性
        /// </summary>
        public double MaxTemperature
        {
            get
            {
                return _maxTemperature;
            }
            set
            {
                base.Set(DeviceViewModel.MaxTemperaturePropertyName, ref _maxTemperature, value, false);
            }
        }

        private double _minTemperature = 0.0;
        /// <summary>
        /// 最低温度属性
        /// </summary>
        public double MinTemperature
        {
            get
            {
                return _minTemperature;
            }
            set
            {
                base.Set(DeviceViewModel.MinTemperaturePropertyName, ref _minTemperature, value, false);
            }
        }

        private double _mouseTemperatureProperty = 0.0;
        /// <summary>
        /// 测温点温度属性
        /// </summary>
        public double MouseTemperature
        {
            get
            {
                return _mouseTemperatureProperty;
            }
            set
            {
                base.Set(DeviceViewModel.MouseTemperaturePropertyName, ref _mouseTemperatureProperty, value, false);
            }
        }

        /// <summary>
        /// IrDrawCallBack reads this value and, when it is 0, draws only the measuring-point label
        /// and skips all region overlays.
        /// </summary>
        private int _videoPlayerType = 0;
        /// <summary>
        /// 当前播放器类型 0 可见光播放器 ， 1 红外播放器
        /// </summary>
        public int VideoPlayerType
        {
            get
            {
                return _videoPlayerType;
            }
            set
            {
                base.Set(DeviceViewModel.VideoPlayerTypePropertyName, ref _videoPlayerType, value, false);
            }
        }

        /// <summary>
        /// Filled from the width reported by IrShowCallBack and 0 until the first frame arrives.
        /// IrDrawCallBack tests it for &gt; 0 before dividing by it.
        /// </summary>
        private double _irImgWidth;
        /// <summary>
        /// 实际红外图像的宽度
        /// </summary>
        public double IrImgWidth
        {
            get
            {
                return _irImgWidth;
            }
            set
            {
                base.Set(DeviceViewModel.IrImgWidthPropertyName, ref _irImgWidth, value, false);
            }
        }

        private double _irImgHeight;
        /// <summary>
        ///实际红外图像的高度
        /// </summary>
        public double IrImgHeight
        {
            get
            {
                return _irImgHeight;
            }
            set
            {
                base.Set(DeviceViewModel.IrImgHeightPropertyName, ref _irImgHeight, value, false);
            }
        }

        /// <summary>
        /// Together with IrImgWidth and IrImgHeight, these set the scale from image pixels to
        /// control pixels in IrDrawCallBack.
        /// </summary>
        public int ControlWidth { get; set; }//显示控件的宽度
        public int ControlHeight { get; set; }//显示控件的高度

        /// <summary>
        /// 宽区间温度上限
        /// </summary>
        public double WideUpperTemp { get; set; }

        /// <summary>
        /// 宽区间温度下限
        /// </summary>
        public double WideLowerTemp { get; set; }

        /// <summary>
        /// 手动去调节宽区间
        /// </summary>
        public bool IsChangedAutoWide { get; set; }

        /// <summary>
        /// Gets the XDistanceValueChangedCommand.
        /// </summary>
        private GalaSoft.MvvmLight.Command.RelayCommand _xDistanceValueChangedCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand XDistanceValueChangedCommand
        {
            get
            {
                return _xDistanceValueChangedCommand
                    ?? (_xDistanceValueChangedCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteIrImgXOffsetCommand));
            }
        }

        /// <summary>
        /// Pushes the current _device.XDistance to the device as the horizontal fusion offset. The
        /// step commands only change the model value and never call the device themselves.
        /// </summary>
        private void ExecuteIrImgXOffsetCommand()
        {
            SetXFuseOffset();

        }

        /// <summary>
        /// Gets the YDistanceValueChangedCommand.
        /// </summary>
        private GalaSoft.MvvmLight.Command.RelayCommand _yDistanceValueChangedCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand YDistanceValueChangedCommand
        {
            get
            {
                return _yDistanceValueChangedCommand
                    ?? (_yDistanceValueChangedCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteIrImgYOffsetCommand));
            }
        }

        private void ExecuteIrImgYOffsetCommand()
        {
            SetYFuseOffset();
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _increasXValueCommand;
        [Description("增加水平融合强度")]
        public GalaSoft.MvvmLight.Command.RelayCommand IncreaseXValueCommand
        {
            get
            {
                return _increasXValueCommand
                    ?? (_increasXValueCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteIncreaseXValueCommand));
            }
        }

        /// <summary>
        /// Adds one step and clamps to the maximum. For example, XDistance 11 with a maximum of 12
        /// becomes 12, and a second press stays at 12. A value that is already above the maximum is
        /// pulled down to it.
        /// </summary>
        private void ExecuteIncreaseXValueCommand()
        {
            var val = _device.XDistance;
            val += 1;
            if (val > _device.XDistanceMaximum)
            {
                val = _device.XDistanceMaximum;
            }
            _device.XDistance = val;

        }

        private GalaSoft.MvvmLight.Command.RelayCommand _reduceXValueCommand;
        [Description("减少水平融合强度")]
        public GalaSoft.MvvmLight.Command.RelayCommand ReduceXValueCommand
        {
            get
            {
                return _reduceXValueCommand
                    ?? (_reduceXValueCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteReduceXValueCommand));
            }
        }

        /// <summary>
        /// Mirror of the increase step. It subtracts one and clamps to XDistanceMinimum, so at the
        /// minimum repeated presses leave the value unchanged.
        /// </summary>
        private void ExecuteReduceXValueCommand()
        {
            var val = _device.XDistance;
            val -= 1;
            if (val < _device.XDistanceMinimum)
            {
                val = _device.XDistanceMinimum;
            }
            _device.XDistance = val;
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _increaseYValueCommand;
        [Description("增加垂直融合强度")]
        public GalaSoft.MvvmLight.Command.RelayCommand IncreasYValueCommand
        {
            get
            {
                return _increaseYValueCommand
                    ?? (_increaseYValueCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteIncreasYValueCommand));
            }
        }

        /// <summary>
        /// Same as the X increase but on YDistance and YDistanceMaximum.
        /// </summary>
        private void ExecuteIncreasYValueCommand()
        {
            var val = _device.YDistance;
            val += 1;
            if (val > _device.YDistanceMaximum)
            {
                val = _device.YDistanceMaximum;
            }
            _device.YDistance = val;
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _reduceYValueCommand;
        [Description("减少垂直融合强度")]
        public GalaSoft.MvvmLight.Command.RelayCommand ReduceYValueCommand
        {
            get
            {
                return _reduceYValueCommand
                    ?? (_reduceYValueCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteReduceYValueCommand));
            }
        }

        /// <summary>
        /// Same as the X decrease but on YDistance and YDistanceMinimum.
        /// </summary>
        private void ExecuteReduceYValueCommand()
        {
            var val = _device.YDistance;
            val -= 1;
            if (val < _device.YDistanceMinimum)
            {
                val = _device.YDistanceMinimum;
            }
            _device.YDistance = val;
        }

        /// <summary>
        /// 融合配置增加水平调节量左键按下
        /// </summary>
        private GalaSoft.MvvmLight.Command.RelayCommand _increaseXPreviewMouseLeftButtonDownCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand IncreaseXPreviewMouseLeftButtonDownCommand
        {
            get
            {
                return _increaseXPreviewMouseLeftButtonDownCommand
                    ?? (_increaseXPreviewMouseLeftButtonDownCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteIncreaseXPreviewMouseLeftButtonDownCommand));
            }
        }
        /// <summary>
        /// Tag is set before Start so the first tick already has a direction. If the timer is
        /// already running from another button, only the direction changes and the 50 ms cadence
        /// continues.
        /// </summary>
        private void ExecuteIncreaseXPreviewMouseLeftButtonDownCommand()
        {
            _keyTimer.Tag = 4;
            if (!_keyTimer.IsEnabled)
            {
                _keyTimer.Start();
            }
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _increaseXPreviewMouseLeftButtonUpCommand;
        /// <summary>
        /// 融合配置增加水平调节量左键抬起
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand IncreaseXPreviewMouseLeftButtonUpCommand
        {
            get
            {
                return _increaseXPreviewMouseLeftButtonUpCommand
                    ?? (_increaseXPreviewMouseLeftButtonUpCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteIncreaseXPreviewMouseLeftButtonUpCommand));
            }
        }
        /// <summary>
        /// Releasing any adjust button clears the direction and stops the timer, so at most one
        /// direction repeats at a time.
        /// </summary>
        private void ExecuteIncreaseXPreviewMouseLeftButtonUpCommand()
        {
            _keyTimer.Tag = -1;
            _keyTimer.Stop();
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _reduceXPreviewMouseLeftButtonDownCommand;
        /// <summary>
        /// 融合配置减少水平调节量左键按下
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand ReduceXPreviewMouseLeftButtonDownCommand
        {
            get
            {
                return _reduceXPreviewMouseLeftButtonDownCommand
                    ?? (_reduceXPreviewMouseLeftButtonDownCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteReduceXPreviewMouseLeftButtonDownCommand));
            }
        }
        private void ExecuteReduceXPreviewMouseLeftButtonDownCommand()
        {
            _keyTimer.Tag = 3;
            if (!_keyTimer.IsEnabled)
            {
                _keyTimer.Start();
            }
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _reduceXPreviewMouseLeftButtonUpCommand;
        /// <summary>
        /// 融合配置减少水平调节量左键抬起
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand ReduceXPreviewMouseLeftButtonUpCommand
        {
            get
            {
                return _reduceXPreviewMouseLeftButtonUpCommand
                    ?? (_reduceXPreviewMouseLeftButtonUpCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteReduceXPreviewMouseLeftButtonUpCommand));
            }
        }
        private void ExecuteReduceXPreviewMouseLeftButtonUpCommand()
        {
            _keyTimer.Tag = -1;
            _keyTimer.Stop();
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _increaseYPreviewMouseLeftButtonDownCommand;
        /// <summary>
        /// 融合配置增加垂直调节量左键按下
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand IncreaseYPreviewMouseLeftButtonDownCommand
        {
            get
            {
                return _increaseYPreviewMouseLeftButtonDownCommand
                    ?? (_increaseYPreviewMouseLeftButtonDownCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteIncreaseYPreviewMouseLeftButtonDownCommand));
            }
        }
        private void ExecuteIncreaseYPreviewMouseLeftButtonDownCommand()
        {
            _keyTimer.Tag = 1;
            if (!_keyTimer.IsEnabled)
            {
                _keyTimer.Start();
            }
        }
        private GalaSoft.MvvmLight.Command.RelayCommand _increaseYPreviewMouseLeftButtonUpCommand;
        /// <summary>
        /// 融合配置增加垂直调节量左键抬起
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand IncreaseYPreviewMouseLeftButtonUpCommand
        {
            get
            {
                return _increaseYPreviewMouseLeftButtonUpCommand
                    ?? (_increaseYPreviewMouseLeftButtonUpCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteIncreaseYPreviewMouseLeftButtonUpCommand));
            }
        }
        private void ExecuteIncreaseYPreviewMouseLeftButtonUpCommand()
        {
            _keyTimer.Tag = -1;
            _keyTimer.Stop();
        }

        private GalaSoft.MvvmLight.Command.RelayCommand _reduceYPreviewMouseLeftButtonDownCommand;
        /// <summary>
        /// 融合配置减少垂直调节量左键按下
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand ReduceYPreviewMouseLeftButtonDownCommand
        {
            get
            {
                return _reduceYPreviewMouseLeftButtonDownCommand
                    ?? (_reduceYPreviewMouseLeftButtonDownCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteReduceYPreviewMouseLeftButtonDownCommand));
            }
        }
        private void ExecuteReduceYPreviewMouseLeftButtonDownCommand()
        {
            _keyTimer.Tag = 2;
            if (!_keyTimer.IsEnabled)
            {
                _keyTimer.Start();
            }
        }
        private GalaSoft.MvvmLight.Command.RelayCommand _reduceYPreviewMouseLeftButtonUpCommand;
        /// <summary>
        /// 融合配置减少垂直调节量左键抬起
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand ReduceYPreviewMouseLeftButtonUpCommand
        {
            get
            {
                return _reduceYPreviewMouseLeftButtonUpCommand
                    ?? (_reduceYPreviewMouseLeftButtonUpCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                                          ExecuteReduceYPreviewMouseLeftButtonUpCommand));
            }
        }
        private void ExecuteReduceYPreviewMouseLeftButtonUpCommand()
        {
            _keyTimer.Tag = -1;
            _keyTimer.Stop();
        }
        /// <summary>
        /// Runs on the dispatcher thread every 50 ms while a button is held, so one second of
        /// holding gives about 20 one-unit steps, each clamped to the model's range.
        /// </summary>
        private void _keyTimer_Tick(object sender, EventArgs e)
        {
            // Tag always holds a boxed int by the time the timer runs, because every path that
            // starts the timer sets Tag first. A release sets -1, which falls through to default.
            switch ((int)_keyTimer.Tag)
            {
                case 1:
                    {
                        var val = _device.YDistance;
                        val += 1;
                        if (val > _device.YDistanceMaximum)
                        {
                            val = _device.YDistanceMaximum;
                        }
                        _device.YDistance = val;
                    }
                    break;
                case 2:
                    {
                        var val = _device.YDistance;
                        val -= 1;
                        if (val < _device.YDistanceMinimum)
                        {
                            val = _device.YDistanceMinimum;
                        }
                        _device.YDistance = val;
                    }
                    break;
                case 3:
                    {
                        var val = _device.XDistance;
                        val -= 1;
                        if (val < _device.XDistanceMinimum)
                        {
                            val = _device.XDistanceMinimum;
                        }
                        _device.XDistance = val;
                    }
                    break;
                case 4:
                    {
                        var val = _device.XDistance;
                        val += 1;
                        if (val > _device.XDistanceMaximum)
                        {
                            val = _device.XDistanceMaximum;
                        }
                        _device.XDistance = val;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 构造函数与初始化
        /// <summary>
        /// Wires the native callback delegates, the Messenger subscriptions and the thread events.
        /// It starts nothing: the video, message and capture channels open only through StartHdVID,
        /// StartIrVID and StartClientMessage.
        /// </summary>
        public DeviceViewModel(DeviceModel device, InfraredParamModel irparam)
            : base()
        {
            _device = device;
            _irparam = irparam;
            _hdMessageCallBack = new MessageCallBack(HdMessageCallback);
            _irMessageCallBack = new MessageCallBack(IrMessageCallback);
            _drawcallback = new Drawcallback(IrDrawCallBack);
            _hdShowCallBack = new ShowCallBack(HdShowCallBack);
            _irShowCallBack = new ShowCallBack(IrShowCallBack);
            _tempCallBack = new TempCallBack(TemperatureCallBack);
            _jpegdataCallBack = new JpegDataCallBack(HdJpegDataCallBack);
            // RealTimeThread receives _areaList itself, not a copy, which is why SetRegionTemp
            // compares against AreaList after calling the thread's add, remove and modify methods.
            _thread = new RealTimeThread(_areaList);
            isReload = false;
            //最高温度信息
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<IrTemperatureInfo>(this, NotificationMsg.IrTemperatureEvent, OnDeviceTemperatureEvent);
            //测温点温度信息
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<IrTemperatureInfo>(this, NotificationMsg.MouseTemperatureEvent, OnDeviceTemperatureEvent);
            //自动宽温区
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, NotificationMsg.AutoTempSpan, OnAutoTempSpanEvent);
            //重启设备
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, NotificationMsg.RestartDevice, OnRestartDeviceEvent);

            // Both thread events are removed again in Cleanup.
            _thread.IrImageCreationEvent += OnIrImageCreationEvent;
            _thread.IrImageSourceUpdatedEvent += OnIrImageSourceUpdatedEvent;
            // A 50 ms interval gives 20 repeats per second while a fusion adjust button is held.
            _keyTimer.Interval = TimeSpan.FromMilliseconds(50);
            _keyTimer.Tick += _keyTimer_Tick;
        }
        #endregion

        #region 内存释放
        /// <summary>
        /// Undoes every Messenger registration and thread event subscription made in the
        /// constructor, so the instance stops receiving updates. The native video channels and the
        /// RealTimeThread are stopped only through StopHdVID and StopIrVID.
        /// </summary>
        public override void Cleanup()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<IrTemperatureInfo>(this, NotificationMsg.IrTemperatureEvent);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<IrTemperatureInfo>(this, NotificationMsg.MouseTemperatureEvent);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, NotificationMsg.AutoTempSpan);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, NotificationMsg.RestartDevice);
            _thread.IrImageCreationEvent -= OnIrImageCreationEvent;
            _thread.IrImageSourceUpdatedEvent -= OnIrImageSourceUpdatedEvent;
            base.Cleanup();
        }
        #endregion


        #region 回调事件
        /// <summary>
        /// Called by native code on its own thread with the visible-light handle. wParam is the
        /// message kind, and for link messages lParam is the status whose meaning each case traces.
        /// Failure statuses restart the channel on a worker task so this callback returns first.
        /// </summary>
        private void HdMessageCallback(int hHandle, int wParam, int lParam, IntPtr context)
        {
            Trace.WriteLine("可见光回调函数");
            switch (wParam)
            {
                case (int)LAUMSGEnum.LAUMSG_LINKMSG:
                    {
                        switch (lParam)
                        {
                            case 0:
                                Trace.WriteLine("vis connect successful\n");
                                // On link success the native client is bound to the visible-light
                                // render window before the image is shown or hidden.
                                MelvanoIrHelper.VSNET_ClientSetWnd(hHandle, VisibleLightWndHandle);
                                // PatternIndex 0 hides the visible image here while
                                // IrMessageCallback shows the infrared one; the other pattern does
                                // the reverse. This way one channel's image is shown in each
                                // pattern.
                                if (_irparam.PatternIndex == 0)//红外模式
                                {
                                    MelvanoIrHelper.VSNET_ClientSetImageShow(hHandle, false);
                                }
                                else//可见光模式
                                {
                                    MelvanoIrHelper.VSNET_ClientSetImageShow(hHandle, true);
                                }
                                MelvanoIrHelper.VSNET_ClientSetDelayTime(hHandle, 0);
                                // Fusion is started from both link-success paths with the current
                                // pair of handles, so whichever channel connects second starts it
                                // with both handles set.
                                MelvanoIrHelper.VSNET_ClientFuseStart(irhandle, hdhandle);
                                break;
                            case 1:
                                Trace.WriteLine("vis user stop connect\n");
                                break;
                            case 2:
                                Trace.WriteLine("vis connect failed\n");
                                // Without an Application there is no dispatcher. This return also
                                // skips the restart below, so the channel is left stopped.
                                if (Application.Current == null)
                                {
                                    return;
                                }
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                    new Action(() =>
                                    {
                                        ConnectState = false;
                                    }));

                                // StopHdVideo closes the old handle before StartHdVideo replaces
                                // hdhandle. The restart is one attempt, and its result is not
                                // checked here.
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            case 3:
                                Trace.WriteLine("vis connect dislinked\n");
                                if (Application.Current == null)
                                {
                                    return;
                                }
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                   new Action(() =>
                                   {
                                       ConnectState = false;
                                   }));

                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            case 4:
                                Trace.WriteLine("vis port assert\n");
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            case 5:
                                Trace.WriteLine("vis memory assign failed\n");
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            case 6:
                                Trace.WriteLine("vis connect dns failed\n");
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            // The restart reuses the login returned by DeviceModel.GetLogin, so it
                            // repeats with the same credentials.
                            case -102:
                                Trace.WriteLine("username or password wrong\n");
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            case -103:
                                Trace.WriteLine("vis system user full\n");
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            case -105:
                                Trace.WriteLine("vis channel user full\n");
                                if (Application.Current == null)
                                {
                                    return;
                                }
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                    new Action(() =>
                                    {
                                        ConnectState = false;
                                    }));

                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            case -106:
                                Trace.WriteLine("vis no such channel\n");
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            case -112:
                                Trace.WriteLine("vis not find server\n");
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopHdVideo();
                                    StartHdVideo();
                                }));
                                break;
                            default:
                                Trace.WriteLine("vis No define!!! \n");
                                break;
                        }
                    }
                    break;
                case (int)LAUMSGEnum.LAUMSG_VIDEOMOTION:
                    Trace.WriteLine("video motion alarm\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_VIDEOLOST:
                    Trace.WriteLine("video lost alarm\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_ALARM:
                    Trace.WriteLine("sensor alarm\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_OUTPUTSTATUS:
                    Trace.WriteLine("alarmout status\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_CURSWITCHCHAN:
                    Trace.WriteLine("curswitch\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_HIDEALARM:
                    Trace.WriteLine("video hiden alarm\n");
                    break;
                default:
                    Trace.WriteLine("vis No define~! \n");
                    break;
            }
        }



        /// <summary>
        /// Infrared counterpart of HdMessageCallback. Link success here also opens the message and
        /// JPEG ports, registers the frame and temperature callbacks, and reloads parameters.
        /// Unlike the visible-light path, statuses 4, 5, 6 and -102 are only traced and do not
        /// restart the channel.
        /// </summary>
        private void IrMessageCallback(int hHandle, int wParam, int lParam, IntPtr context)
        {
            Trace.WriteLine("红外回调函数");
            switch (wParam)
            {
                case (int)LAUMSGEnum.LAUMSG_LINKMSG:
                    {
                        switch (lParam)
                        {
                            case 0:
                                Trace.WriteLine("ir connect successful\n");
                                // ClientMessageOpen runs synchronously on this callback thread and
                                // can block for up to 100 close attempts of 10 ms.
                                // ClientJpegCapStart queues its work to a task and returns at
                                // once.
                                ClientMessageOpen();
                                ClientJpegCapStart();
                                if (_irparam.PatternIndex == 0)//红外模式
                                {
                                    MelvanoIrHelper.VSNET_ClientSetImageShow(hHandle, true);
                                }
                                else//可见光模式
                                {
                                    MelvanoIrHelper.VSNET_ClientSetImageShow(hHandle, false);
                                }
                                MelvanoIrHelper.VSNET_ClientSetDelayTime(hHandle, 0);
                                MelvanoIrHelper.VSNET_ClientFuseStart(irhandle, hdhandle);
                                // The show callback is registered again on every link success, so
                                // frames resume after a reconnect.
                                MelvanoIrHelper.VSNET_ClientShowcallback(hHandle, _irShowCallBack, IntPtr.Zero);
                                // The previous span buffer is freed before a new one is allocated,
                                // so repeated reconnects do not accumulate unmanaged blocks.
                                if (_tempSpanIntPtr != IntPtr.Zero)
                                {
                                    Marshal.FreeHGlobal(_tempSpanIntPtr);
                                }
                                _tempSpanIntPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DEV_TEMP_SPAN)));
                                // The buffer given here arrives as the context argument of
                                // TemperatureCallBack, which reads the device's current span from
                                // it.
                                MelvanoIrHelper.VSNET_ClientRegTempCallBack(hHandle, _tempCallBack, _tempSpanIntPtr);
                                // isReload is sent first and then set, so the LoadIrParam handler
                                // sees false on the first link and true on later ones.
                                Messenger.Default.Send(isReload, NotificationMsg.LoadIrParam);
                                isReload = true;
                                // A restart requested through the RestartDevice message is
                                // reported as finished only when the infrared link next succeeds.
                                // The flag is cleared so the report is sent once.
                                if (triggerRestartFlag)
                                {
                                    triggerRestartFlag = false;
                                    Messenger.Default.Send(this, NotificationMsg.UpgradeResult);
                                }
                                break;
                            case 1:
                                Trace.WriteLine("ir user stop connect\n");
                                break;
                            case 2:
                                Trace.WriteLine("ir connect failed\n");
                                if (Application.Current == null)
                                {
                                    return;
                                }
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                    new Action(() =>
                                    {
                                        ConnectState = false;
                                    }));

                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopIrVideo();
                                    StartIrVideo();
                                }));
                                break;
                            case 3:
                                Trace.WriteLine("ir connect dislinked\n");
                                if (Application.Current == null)
                                {
                                    return;
                                }
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                    new Action(() =>
                                    {
                                        ConnectState = false;
                                    }));

                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopIrVideo();
                                    StartIrVideo();
                                }));
                                break;
                            // Statuses 4, 5, 6 and -102 leave the infrared channel stopped until
                            // something calls StartIrVID again, because no restart is queued for
                            // them.
                            case 4:
                                Trace.WriteLine("ir port assert\n");
                                break;
                            case 5:
                                Trace.WriteLine("ir memory assign failed\n");
                                break;
                            case 6:
                                Trace.WriteLine("ir connect dns failed\n");
                                break;
                            case -102:
                                Trace.WriteLine("ir username or password wrong\n");
                                break;
                            case -103:
                                Trace.WriteLine("ir system user full\n");
                                if (Application.Current == null)
                                {
                                    return;
                                }
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                    new Action(() =>
                                    {
                                        ConnectState = false;
                                    }));

                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopIrVideo();
                                    StartIrVideo();
                                }));
                                break;
                            case -105:
                                Trace.WriteLine("ir channel user full\n");
                                if (Application.Current == null)
                                {
                                    return;
                                }
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                    new Action(() =>
                                    {
                                        ConnectState = false;
                                    }));
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopIrVideo();
                                    StartIrVideo();
                                }));
                                break;
                            case -106:
                                Trace.WriteLine("ir no such channel\n");
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopIrVideo();
                                    StartIrVideo();
                                }));
                                break;
                            case -112:
                                Trace.WriteLine("ir not find server\n");
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    StopIrVideo();
                                    StartIrVideo();
                                }));
                                break;
                            default:
                                Trace.WriteLine("ir No define!!! \n");
                                break;
                        }
                    }
                    break;
                case (int)LAUMSGEnum.LAUMSG_VIDEOMOTION:
                    Trace.WriteLine("video motion alarm\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_VIDEOLOST:
                    Trace.WriteLine("video lost alarm\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_ALARM:
                    Trace.WriteLine("sensor alarm\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_OUTPUTSTATUS:
                    Trace.WriteLine("alarmout status\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_CURSWITCHCHAN:
                    Trace.WriteLine("curswitch\n");
                    break;
                case (int)LAUMSGEnum.LAUMSG_HIDEALARM:
                    Trace.WriteLine("video hiden alarm\n");
                    break;
                default:
                    Trace.WriteLine(" No define~! \n");
                    break;
            }

        }

        /// <summary>
        /// Called by the native renderer with a device context for the infrared window. It paints
        /// overlays in control pixels: the measuring-point label, then, unless VideoPlayerType is
        /// 0, each region's outline and a label with its name and temperature.
        /// </summary>
        public void IrDrawCallBack(IntPtr hdc, IntPtr context)
        {
            // Both sizes are 0 until IrShowCallBack reports a frame. This test skips drawing and
            // keeps the divisions below from running on a zero size.
            if ((this.IrImgWidth > 0.0) && (this.IrImgHeight > 0.0))
            {
                using System.Drawing.Graphics gs = System.Drawing.Graphics.FromHdc(hdc);
                gs.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                gs.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // Scale from image pixels to control pixels. For example, a 768×576 control over a
                // 384×288 image gives fx = fy = 2.
                float fx = (float)(ControlWidth / IrImgWidth);
                float fy = (float)(ControlHeight / IrImgHeight);

                //测温点测温值
                using System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Brushes.Black, 1.0f);
                // The point is drawn only when it lies strictly inside (-1, size-1) in image
                // pixels. The initial -10 and any position off the image therefore hide the label.
                if (MouseTempX < IrImgWidth - 1.0 && MouseTempX > -1.0 && MouseTempY < IrImgHeight - 1.0 && MouseTempY > -1.0)
                {
                    // 设置字体
                    string textTemp = string.Empty;
                    double x = 0.0;
                    double y = 0.0;
                    // The label is 45 by 12 image pixels. With a 384-pixel-wide image and
                    // MouseTempX 350, 395 > 384 moves x to 315 so the label stays inside. Near the
                    // top edge the label keeps the point's own y instead of moving 12 up.
                    x = (this.MouseTempX + 45) > IrImgWidth ? (this.MouseTempX - 35) : this.MouseTempX;
                    y = (this.MouseTempY - 12) < 0.0 ? (this.MouseTempY) : (this.MouseTempY - 12);

                    // 背景
                    textTemp = this.MouseTemperature < -100.0 ? "----" : string.Format("{0:0.0}℃", this.MouseTemperature);
                    // The backdrop is a translucent grey (alpha 200 of 255) scaled by fx and fy,
                    // so at fx 2 it covers 90 by 24 control pixels.
                    gs.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(200, 145, 143, 132)),
                       new System.Drawing.RectangleF((float)(x * fx), (float)(y * fy), 45.0f * fx, 12.0f * fy));

                    // 前景
                    using (System.Drawing.Font fontTemp = new System.Drawing.Font("Arial", 8.0f * fx, System.Drawing.FontStyle.Bold))
                    {
                        using (System.Drawing.Brush textBrush = new System.Drawing.SolidBrush(p.Color))
                        {
                            gs.DrawString(textTemp, fontTemp, textBrush, (float)((x + 1.0) * fx), (float)((y + 1.0) * fy));
                        }
                    }
                }
                // With VideoPlayerType 0, only the measuring-point label is drawn.
                if ((VideoPlayerType == 0))
                {
                    return;
                }
                // An exception on any region ends the loop, so the regions after it are not drawn
                // on this frame. The next callback starts again from the first region.
                try
                {
                    foreach (RegionViewModel item in AreaList)
                    {
                        double x = 0.0;//区域文字显示X坐标
                        double y = 0.0;//区域文字显示Y坐标
                        string regionText = string.Empty;//区域文字
                        switch (item.Type)
                        {
                            // XList[0] and YList[0] are the top-left corner and XList[1] and
                            // YList[1] the bottom-right corner. The 90×40 label sits 40 px above
                            // the top edge. If that goes above the control, it moves below the
                            // bottom edge, or to the top edge if below would overflow too. If the
                            // label would pass the right edge, it shifts 90 px left.
                            case (int)RegionType.Rect:
                                x = (item.XList[0] * fx + 90) > ControlWidth ? (item.XList[0] * fx - 90) : (item.XList[0] * fx);
                                y = (item.YList[0] * fy - 40) < 0.0 ? ((item.YList[1] * fy + 40) > ControlHeight ? (item.YList[0] * fy) : (item.YList[1] * fy))
                                    : (item.YList[0] * fy - 40);
                                // 显示区域最高温度
                                {
                                    string MaxTemp = item.MaxTemp < -100.0 ? "----" : string.Format("{0:0.0}℃", item.MaxTemp);
                                    regionText += string.Format("{0}\nMax : {1}", item.Name, MaxTemp);
                                }
                                // A 2 px white rectangle is drawn first and a 1 px black one on
                                // top, so the outline shows against both dark and light palette
                                // colours.
                                gs.DrawRectangle(new System.Drawing.Pen(System.Drawing.Brushes.White, 2.0f),
                                    (float)(item.XList[0] * fx), (float)(item.YList[0] * fy), (float)((item.XList[1] - item.XList[0]) * fx), (float)((item.YList[1] - item.YList[0]) * fy));
                                gs.DrawRectangle(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1.0f),
                                    (float)(item.XList[0] * fx), (float)(item.YList[0] * fy), (float)((item.XList[1] - item.XList[0]) * fx), (float)((item.YList[1] - item.YList[0]) * fy));
                                break;
                            // Point regions are drawn as a crosshair at XList[0] and YList[0] and
                            // labelled with the average temperature.
                            case (int)RegionType.Point:
                                double centerX = item.XList[0] * fx;
                                double centerY = item.YList[0] * fy;
                                // The circle radius is 5 image pixels scaled by fx, for example 10
                                // control pixels at fx 2. The four ticks run from r to about 2r
                                // from the centre.
                                float r = 5.0f * fx;
                                // The label is centred over the point (centerX - 45) unless its
                                // right half would pass ControlWidth, in which case it is pinned
                                // to the right edge at ControlWidth - 90.
                                x = (centerX + 45) > ControlWidth ? (ControlWidth - 90) : (centerX - 45);
                                y = (centerY - (2.0f * r) - 40) < 0.0 ? (centerY + (2.0f * r)) : (centerY - (2.0f * r) - 40);
                                // 显示区域平均温度
                                {
                                    string AvgTemp = item.MaxTemp < -100.0 ? "----" : string.Format("{0:0.0}℃", item.AvgTemp);
                                    regionText += string.Format("{0}\nAvg : {1}", item.Name, AvgTemp);
                                }
                                {
                                    int outlineWidth = 3;
                                    gs.DrawEllipse(new System.Drawing.Pen(System.Drawing.Brushes.White, (float)outlineWidth),
                                        (float)(centerX - r), (float)(centerY - r), 2.0f * r, 2.0f * r);
                                    gs.DrawEllipse(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1.0f),
                                        (float)(centerX - r), (float)(centerY - r), 2.0f * r, 2.0f * r);

                                    // Each tick is drawn white first, then black with its outer
                                    // end pulled in by 2 px, so a white cap shows beyond the black
                                    // line.
                                    System.Drawing.Point p1 = new System.Drawing.Point((int)(centerX - (r * 2.0f)) - 2, (int)centerY);
                                    System.Drawing.Point p2 = new System.Drawing.Point((int)(centerX - r), (int)centerY);
                                    gs.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.White, (float)outlineWidth), p1, p2);
                                    p1.X += 2;
                                    gs.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1.0f), p1, p2);

                                    System.Drawing.Point p3 = new System.Drawing.Point((int)(centerX + r), (int)centerY);
                                    System.Drawing.Point p4 = new System.Drawing.Point((int)(centerX + (r * 2.0f)) + 2, (int)centerY);
                                    gs.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.White, (float)outlineWidth), p3, p4);
                                    p4.X -= 2;
                                    gs.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1.0f), p3, p4);

                                    System.Drawing.Point p5 = new System.Drawing.Point((int)centerX, (int)(centerY - (r * 2.0f)) - 2);
                                    System.Drawing.Point p6 = new System.Drawing.Point((int)centerX, (int)(centerY - r));
                                    gs.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.White, (float)outlineWidth), p5, p6);
                                    p5.Y += 2;
                                    gs.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1.0f), p5, p6);

                                    System.Drawing.Point p7 = new System.Drawing.Point((int)centerX, (int)(centerY + r));
                                    System.Drawing.Point p8 = new System.Drawing.Point((int)centerX, (int)(centerY + (r * 2.0f)) + 2);
                                    gs.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.White, (float)outlineWidth), p7, p8);
                                    p8.Y -= 2;
                                    gs.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1.0f), p7, p8);
                                }
                                break;
                            default:
                                break;
                        }

                        // 区域文字显示背景
                        gs.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(200, 145, 143, 132)),
                           new System.Drawing.RectangleF((float)x, (float)y, 90.0f, 40.0f));
                        using (System.Drawing.Font fontName = new System.Drawing.Font("Arial", 10.0f, System.Drawing.FontStyle.Bold))
                        {
                            using (System.Drawing.Brush textBrush = new System.Drawing.SolidBrush(p.Color))
                            {
                                // 显示区域名称
                                gs.DrawString(regionText, fontName, textBrush, (float)x + 1.0f, (float)y + 1.0f);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Visible-light frames are drawn by the native client into its bound window, so this
        /// callback only rejects empty planes and copies nothing.
        /// </summary>
        private void HdShowCallBack(IntPtr m_y, IntPtr m_u, IntPtr m_v, int stridey, int strideuv, int width, int height, IntPtr context)
        {
            if ((m_y == IntPtr.Zero) || (m_u == IntPtr.Zero) || (m_v == IntPtr.Zero))
            {
                return;
            }
        }

        /// <summary>
        /// Receives each decoded infrared frame as separate Y, U and V planes on the native thread.
        /// It updates the image size, marks the link as connected, and passes the planes to
        /// RealTimeThread.
        /// </summary>
        private void IrShowCallBack(IntPtr m_y, IntPtr m_u, IntPtr m_v, int stridey, int strideuv, int width, int height, IntPtr context)
        {
            if ((m_y == IntPtr.Zero) || (m_u == IntPtr.Zero) || (m_v == IntPtr.Zero))
            {
                return;
            }
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // The size is written only when it changes, so bindings are not touched on every
            // frame.
            if (this._irImgWidth != width)
            {
                IrImgWidth = width;
            }
            if (this._irImgHeight != height)
            {
                IrImgHeight = height;
            }
            // The first frame after a link or reconnect is what sets ConnectState back to true.
            if (!ConnectState)
            {
                ConnectState = true;
            }
            // The plane pointers are valid only for the duration of this callback, so the queue
            // call has to take what it needs before this method returns.
            _thread.WriteIrInQueue(m_y, m_u, m_v, width, height);
        }

        /// <summary>
        /// Writes the JPEG returned after ClientJpegCapSingle to capfilename. FileMode.Create
        /// overwrites an existing file, and a failed write is shown to the user.
        /// </summary>
        private void HdJpegDataCallBack(int hHandle, int m_ch, IntPtr pBuffer, int size, IntPtr userdata)
        {
            if (size > 0 && pBuffer != IntPtr.Zero)
            {
                // Copies the native buffer one byte at a time with Marshal.ReadByte before any
                // file I/O, so the native buffer is not read after the copy.
                byte[] bytes = new byte[size];
                for (int i = 0; i < size; i++)
                {
                    bytes[i] = Marshal.ReadByte(pBuffer, i);
                }
                try
                {
                    using (FileStream fs = new FileStream(capfilename, FileMode.Create))
                    {
                        fs.Write(bytes, 0, size);
                    }
                }
                catch
                {
                    if (Application.Current == null) return;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (App.Culture.Equals("en-US"))
                            MessageBoxX.Error("Failed to save the picture.");
                        else
                            MessageBoxX.Error("保存图片失败");
                    }));
                }

            }
        }

        /// <summary>
        /// Called by native code with the full temperature grid of uWidth × uHeight values and, as
        /// context, the span buffer registered in IrMessageCallback.
        /// </summary>
        private void TemperatureCallBack(IntPtr fTemperature, uint uWidth, uint uHeight, IntPtr context)
        {
            if (context != IntPtr.Zero)//读取上下温度
            {
                DEV_TEMP_SPAN tempSpan = (DEV_TEMP_SPAN)Marshal.PtrToStructure(context, typeof(DEV_TEMP_SPAN));
                // While the device reports automatic span (bAuto 1) and no manual span has been
                // applied, the device's limits are copied into the shared parameter model. After
                // OnAutoTempSpanEvent sets IsChangedAutoWide, this copy never happens again in
                // this class.
                if (tempSpan.bAuto == 1 && !IsChangedAutoWide)
                {
                    _irparam.WideUpperTemp = tempSpan.fTempMax;
                    _irparam.WideLowerTemp = tempSpan.fTempMin;
                }
            }
            // The grid is queued together with the current image size, so RealTimeThread can
            // relate temperature cells to image pixels.
            if ((fTemperature != IntPtr.Zero) && (uWidth > 0) && (uHeight > 0))
            {
                _thread.WriteTempInQueue(fTemperature, uWidth, uHeight, IrImgWidth, IrImgHeight);
            }
        }
        #endregion 回调事件

        #region 消息处理
        /// <summary>
        /// 温度消息处理
        /// </summary>
        /// <param name="msg"></param>
        private void OnDeviceTemperatureEvent(IrTemperatureInfo msg)
        {
            // Both the total and the mouse temperature messages are registered to this handler.
            // Total updates the max and min, and Mouse takes the average of the measured area as
            // the measuring-point temperature. Other types are ignored.
            switch (msg.Type)
            {
                case IrTempEnum.Total:
                    this.MaxTemperature = msg.Maxtemp;
                    this.MinTemperature = msg.Mintemp;
                    break;
                case IrTempEnum.Mouse:
                    this.MouseTemperature = msg.Avgtemp;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 图像生成事件
        /// </summary>
        /// <param name="img"></param>
        private void OnIrImageCreationEvent(ImageSource img)
        {
            // Both image sources are set to the same instance on the UI thread. Assigning them
            // raises no notification, so the view refreshes when OnIrImageSourceUpdatedEvent
            // fires.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        this.RImageSource = img;
                        this.CImageSource = img;
                        if (!ConnectState)
                        {
                            ConnectState = true;
                        }
                    }));
        }

        private void OnIrImageSourceUpdatedEvent()
        {
            // Raises only the source that is on screen: RImageSource when the visible-light player
            // is selected with PatternIndex 0, otherwise CImageSource when the infrared player is
            // selected. In any other combination nothing is raised.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                     new Action(() =>
                     {
                         if ((VideoPlayerType == 0) && _irparam.PatternIndex == 0)
                         {
                             this.RaisePropertyChanged("RImageSource");
                         }
                         else if (VideoPlayerType == VideoPlayerTypeEnum.IR)
                         {
                             this.RaisePropertyChanged("CImageSource");
                         }
                     }));
        }

        /// <summary>
        /// Set by the RestartDevice message and consumed by the next infrared link success in
        /// IrMessageCallback.
        /// </summary>
        private bool triggerRestartFlag = false;
        private void OnRestartDeviceEvent(object data)
        {
            triggerRestartFlag = true;
        }

        /// <summary>
        /// 自动设置宽区间
        /// </summary>
        /// <param name="data"></param>
        private void OnAutoTempSpanEvent(object data)
        {
            // Marks the span as manually set so TemperatureCallBack stops overwriting it. It then
            // sends the current wide limits from _irparam with automatic mode off.
            this.IsChangedAutoWide = true;
            SetAGCParam(false, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
        }
        #endregion

        #region 接口函数
        /// <summary>
        /// 设置客户端信息
        /// </summary>
        /// <param name="m_sername"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="m_chanel"></param>
        /// <returns></returns>
        private CHANNEL_CLIENTINFO GetClientInfo(string m_sername, string username, string password, int m_chanel, string url,
                                      int buffnum, bool playstart, MessageCallBack callback)
        {
            // Builds the per-channel connection record. The server name, credentials, channel,
            // buffer count and message callback vary per call; the transport, colour key and
            // window fields are fixed.
            return new CHANNEL_CLIENTINFO()
            {
                m_sername = m_sername,//服务器名称
                m_username = username,//用户名
                m_password = password,//密码
                m_buffnum = buffnum,//缓冲帧数
                m_tranType = 3,//传输类型 TCP
                m_ch = (byte)m_chanel,//通道
                m_nChmsgid = 0,//消息句柄
                m_playstart = playstart ? (ushort)1 : (ushort)0,//播放类型 视频
                url = url,//URL
                nColorKey = uint.MaxValue,
                m_hVideohWnd = IntPtr.Zero,
                m_hChMsgWnd = IntPtr.Zero,
                context = IntPtr.Zero,
                messagecallback = callback
            };
        }

        /// <summary>
        /// 链接视频服务器
        /// </summary>
        /// <param name="mainInfo">客户端信息结构体</param>
        /// <param name="handle">客户端句柄 返回值</param>
        /// <returns></returns>
        private bool StartVideoServer(CHANNEL_CLIENTINFO mainInfo, ref int handle, int streamType)
        {
            // mainInfo is a struct passed by value into this method, so the ref only lets the
            // native call fill this method's copy. The caller's record is unchanged. A result of
            // -1 means the start failed.
            handle = MelvanoIrHelper.VSNET_ClientStart(mainInfo.url, ref mainInfo, 3000, streamType);
            if (handle == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 启动可见光
        /// </summary>
        /// <returns></returns>
        private bool StartHdVideo()
        {
            // Visible light is channel 0, requested with 45 buffered frames and stream type 0. The
            // login is read again on every start, so credential changes apply on the next
            // reconnect.
            string servername = "video server";
            DeviceModel.GetLogin(out string username, out string password);
            int chanelid = 0;
            string url = _device.Url;
            CHANNEL_CLIENTINFO mainInfo = GetClientInfo(servername, username, password, chanelid, url, 45, true, _hdMessageCallBack);

            return StartVideoServer(mainInfo, ref hdhandle, 0);
        }

        /// <summary>
        /// 停止可见光
        /// </summary>
        /// <returns></returns>
        private bool StopHdVideo()
        {
            // Handles of 0 or below are not passed to VSNET_ClientStop. hdhandle becomes -1 only
            // when a stop was actually issued.
            if (hdhandle > 0)
            {
                MelvanoIrHelper.VSNET_ClientStop(hdhandle);
                hdhandle = -1;
            }
            return true;
        }

        /// <summary>
        /// 启动红外
        /// </summary>
        /// <returns></returns>
        private bool StartIrVideo()
        {
            // Infrared is channel 1, requested with 15 buffered frames and stream type 1. Its
            // message callback is IrMessageCallback, which does the rest of the setup on link
            // success.
            string servername = "video server";
            DeviceModel.GetLogin(out string username, out string password);
            int chanelid = 1;
            string url = _device.Url;
            CHANNEL_CLIENTINFO mainInfo = GetClientInfo(servername, username, password, chanelid, url, 15, true, _irMessageCallBack);
            return StartVideoServer(mainInfo, ref irhandle, 1);
        }

        /// <summary>
        /// 停止红外
        /// </summary>
        /// <returns></returns>
        private bool StopIrVideo()
        {
            if (irhandle > 0)
            {
                // Fusion is stopped before the infrared client it depends on is stopped.
                MelvanoIrHelper.VSNET_ClientFuseStop(irhandle);
                int ret = MelvanoIrHelper.VSNET_ClientStop(irhandle);
                // Only a nonzero stop result frees the span buffer and resets isReload. On a zero
                // result the buffer stays and is freed at the next link success. irhandle is
                // cleared either way.
                if (ret != 0)
                {
                    if (_tempSpanIntPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(_tempSpanIntPtr);
                        _tempSpanIntPtr = IntPtr.Zero;
                    }
                    isReload = false;
                }
                irhandle = -1;
            }
            return true;
        }

        /// <summary>
        /// 开启通信端口
        /// </summary>
        private void ClientMessageOpen()
        {
            // Opens the command port used by ResetServer, GetWholeParam and SetWholeParam. It
            // connects by URL and port with the stored login, independent of the video handles.
            string servername = "video server";
            DeviceModel.GetLogin(out string username, out string password);//用户名、密码
            string url = _device.Url;
            ushort port = _device.Port;
            // An open channel is closed first. The close is tried every 10 ms until it returns
            // nonzero, at most 100 times, so a close that keeps failing cannot hold this thread.
            if (opthandle > 1)
            {
                for (int i = 0; i < 100 && MelvanoIrHelper.VSNET_ClientMessageClose(opthandle) == 0; i++)
                {
                    Thread.Sleep(10);
                }
                opthandle = -1;
            }
            // Up to three open attempts with no pause between them. If all three fail, opthandle
            // holds the last result (0 or below) and later option calls receive it unchanged.
            for (int i = 0; i < 3; i++)
            {
                opthandle = MelvanoIrHelper.VSNET_ClientMessageOpen(servername, url, username, password, port);
                if (opthandle > 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 关闭通信端口
        /// </summary>
        private void ClientMessageClose()
        {
            // The handle is cleared only when the close returns nonzero. Otherwise opthandle keeps
            // its value and a later ClientMessageOpen tries the close again.
            if (opthandle > 1)
            {
                if (MelvanoIrHelper.VSNET_ClientMessageClose(opthandle) != 0)
                {
                    opthandle = -1;
                }
            }
        }

        private void ClientJpegCapStart()
        {
            // Same close-then-open pattern as ClientMessageOpen, for the JPEG capture port, but
            // run on a worker task. _jpegdataCallBack then receives every JPEG this port delivers.
            Task.Factory.StartNew(new Action(() =>
            {
                string servername = "video server";
                DeviceModel.GetLogin(out string username, out string password);//用户名、密码
                string url = _device.Url;
                ushort port = _device.Port;
                if (caphandle > 1)
                {
                    for (int i = 0; i < 100 && MelvanoIrHelper.VSNET_ClientJpegCapStop(caphandle) == 0; i++)
                    {
                        Thread.Sleep(10);
                    }
                    caphandle = -1;
                }
                for (int i = 0; i < 3; i++)
                {
                    caphandle = MelvanoIrHelper.VSNET_ClientJpegCapStart(servername, url, username, password, (short)port, _jpegdataCallBack, IntPtr.Zero);
                    if (caphandle > 0)
                    {
                        break;
                    }
                }
            }));
        }
        /// <summary>
        /// Only when no visible-light handle is open does it queue a worker task that calls
        /// StartHdVideo every 200 ms until one succeeds. The method returns without waiting for
        /// that task.
        /// </summary>
        public bool StartHdVID()
        {
            bool ret = false;
            if (hdhandle < 0)
            {
                Task.Factory.StartNew(new Action(() =>
                {
                    while (!ret)
                    {
                        ret = StartHdVideo();
                        Thread.Sleep(200);
                    }
                }));
            }
            else
            {
                return ret;
            }
            return ret;
        }

        public void StopHdVID()
        {
            StopHdVideo();
        }

        /// <summary>
        /// Same retry loop as StartHdVID, for infrared. _thread.Start is called on every call, even
        /// when irhandle is already open.
        /// </summary>
        public bool StartIrVID()
        {
            bool ret = false;
            if (irhandle < 0)
            {
                Task.Factory.StartNew(new Action(() =>
                {
                    while (!ret)
                    {
                        ret = StartIrVideo();
                        Thread.Sleep(200);
                    }
                }));
            }
            _thread.Start();
            return ret;
        }

        /// <summary>
        /// The processing thread is stopped before the native channel, so the queueing side stops
        /// before the infrared client closes.
        /// </summary>
        public void StopIrVID()
        {
            _thread.Stop();
            StopIrVideo();
        }

        /// <summary>
        /// Opening the message port can block on close retries, so it runs on a worker task here.
        /// </summary>
        public void StartClientMessage()
        {
            Task.Factory.StartNew(new Action(() =>
            {
                ClientMessageOpen();
            }));

        }

        public void StopClientMessage()
        {
            ClientMessageClose();
        }

        /// <summary>
        /// Like ClientMessageClose, caphandle is cleared only when the stop returns nonzero.
        /// </summary>
        public void StopClientJpegCap()
        {
            if (caphandle > 1)
            {
                if (MelvanoIrHelper.VSNET_ClientJpegCapStop(caphandle) != 0)
                {
                    caphandle = -1;
                }
            }

        }

        /// <summary>
        /// capfilename must be set before the request because the JPEG arrives later in
        /// HdJpegDataCallBack, which writes it to that path. A zero result marks the capture port
        /// as closed, so later calls do nothing until ClientJpegCapStart runs again.
        /// </summary>
        public void ClientJpegCapSingle(string filename)
        {
            if (caphandle > 1)
            {
                //用变量来背住存储的路径[不优雅的做法]
                capfilename = filename;
                if (MelvanoIrHelper.VSNET_ClientJpegCapSingle(caphandle, 0, 40) == 0)
                {
                    caphandle = -1;
                }
            }
        }

        /// <summary>
        /// Opens its own connection by URL and port instead of using opthandle. A nonzero result
        /// counts as success, unlike the option calls below, which require exactly 1.
        /// </summary>
        public bool RestoreClientDefaultPara()
        {
            int val = 0;
            string servername = "video server";
            DeviceModel.GetLogin(out string username, out string password);//用户名、密码
            string url = _device.Url;
            ushort port = _device.Port;
            val = MelvanoIrHelper.VSNET_ClientDefaultPara(servername, url, username, password, port);
            if (val != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Goes through opthandle, so the message port must be open. Any result other than 1 is
        /// reported as failure.
        /// </summary>
        public bool ResetServer()
        {
            int ret = 0;
            ret = MelvanoIrHelper.VSNET_ClientMessageOpt(opthandle, (int)OPTION_COMMAND.MESSAGE_CMD_RESET, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            bool flg = false;
            if (ret == 1)
            {
                flg = true;
            }
            return flg;
        }

        /// <summary>
        /// The native call fills an unmanaged buffer the size of WHOLEPARAM, which is copied into
        /// info only on success. The buffer is freed on both paths, and info is left untouched on
        /// failure.
        /// </summary>
        public bool GetWholeParam(ref WHOLEPARAM info)
        {
            int size = Marshal.SizeOf(typeof(WHOLEPARAM));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            int ret = MelvanoIrHelper.VSNET_ClientMessageOpt(opthandle, (int)OPTION_COMMAND.MESSAGE_CMD_GETGLOBALPARAM, 0, buffer, IntPtr.Zero, IntPtr.Zero);
            if (ret == 1)
            {
                info = (WHOLEPARAM)Marshal.PtrToStructure(buffer, typeof(WHOLEPARAM));
                Marshal.FreeHGlobal(buffer);
                return true;
            }
            Marshal.FreeHGlobal(buffer);
            return false;
        }

        /// <summary>
        /// info is copied into an unmanaged buffer before the call, and the buffer is freed after
        /// it whatever the result.
        /// </summary>
        public bool SetWholeParam(WHOLEPARAM info)
        {
            int size = Marshal.SizeOf(typeof(WHOLEPARAM));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(info, buffer, false);
            int ret = MelvanoIrHelper.VSNET_ClientMessageOpt(opthandle, (int)OPTION_COMMAND.MESSAGE_CMD_SETGLOBALPARAM, 0, buffer, IntPtr.Zero, IntPtr.Zero);
            bool flg = false;
            if (ret == 1)
            {
                flg = true;
            }
            Marshal.FreeHGlobal(buffer);
            return flg;
        }


        /// <summary>
        /// Applies to the visible-light handle, not the infrared one. Only a result of 1 counts as
        /// success.
        /// </summary>
        public bool SetZoomRect(VSNETRECT info, bool enable)
        {
            int ret = MelvanoIrHelper.VSNET_ClientSetZoomRect(hdhandle, ref info, enable);
            if (ret == 1)
            {
                return true;
            }
            return false;
        }
        //刷新窗口
        public void ReloadIrWindow(IntPtr WndIntPtr)
        {
            // Rebinds the infrared client to a new render window and asks it to redraw there.
            // Nothing happens while no infrared handle is open.
            if (irhandle > 0)
            {
                MelvanoIrHelper.VSNET_ClientSetWnd(irhandle, WndIntPtr);
                MelvanoIrHelper.VSNET_ClientRefrenshWnd(irhandle, IntPtr.Zero);
            }
        }
        //设置融合开关
        /// <summary>
        /// 设置融合按钮
        /// </summary>
        /// <param name="enable">true 启用 false 不启用</param>
        /// <returns></returns>
        public bool SetMsxEnable(bool enable)
        {
            // Starting fusion passes the current hdhandle, which may still be -1 if the
            // visible-light channel is down. Any nonzero native result counts as success.
            if (irhandle < 0)
            {
                return false;
            }
            int ret = 0;
            if (enable)
            {
                ret = MelvanoIrHelper.VSNET_ClientFuseStart(irhandle, hdhandle);
            }
            else
            {
                ret = MelvanoIrHelper.VSNET_ClientFuseStop(irhandle);
            }

            if (ret == 0)
            {
                return false;
            }
            return true;
        }

        public bool GetFusionPattern(int pattern)
        {
            if (irhandle < 0)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Pattern 1 selects the visible-only view. Every other value, including 0, selects the
        /// fused view.
        /// </summary>
        public bool SetFusionPattern(int pattern)
        {
            if (irhandle < 0)
            {
                return false;
            }
            int ret = 0;
            EnumViewMode viewmode = EnumViewMode.EN_MODE_FUSION;
            if (pattern == 1)
            {
                viewmode = EnumViewMode.EN_MODE_VIS;
            }
            ret = MelvanoIrHelper.VSNET_ClientSetFusionViewMode(irhandle, viewmode);
            if (ret == 0)
            {
                return false;
            }
            return true;
        }

        public bool GetMsxStrength()
        {
            if (irhandle < 0)
            {
                return false;
            }
            return false;
        }
        public bool SetMsxStrength(double strengthvalue)
        {
            if (irhandle < 0)
            {
                return false;
            }
            // Convert.ToByte rounds to the nearest integer, with halves going to the even
            // neighbour (12.5 becomes 12), and throws OverflowException outside 0 to 255.
            byte strength = System.Convert.ToByte(strengthvalue);
            int ret = MelvanoIrHelper.VSNET_ClientSetFusionStrength(irhandle, strength);
            if (ret == 0)
            {
                return false;
            }
            return true;
        }
        public bool GetXFuseOffset()
        {
            if (irhandle < 0)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Sends XDistance truncated toward zero by the int cast, for example 7.9 becomes 7.
        /// </summary>
        public bool SetXFuseOffset()
        {
            if (irhandle < 0)
            {
                return false;
            }
            int ret = MelvanoIrHelper.VSNET_ClientSetFusionOffsetHorz(irhandle, (int)_device.XDistance);
            if (ret == 0)
            {
                return false;
            }
            return true;
        }

        public bool GetYFuseOffset()
        {
            if (irhandle < 0)
            {
                return false;
            }
            return false;
        }

        public bool SetYFuseOffset()
        {
            if (irhandle < 0)
            {
                return false;
            }
            // The vertical offset is sent with its sign flipped, so YDistance 5 becomes -5 on the
            // device. Truncation applies as for X.
            int ret = MelvanoIrHelper.VSNET_ClientSetFusionOffsetVert(irhandle, (int)(_device.YDistance * -1.0));
            if (ret == 0)
            {
                return false;
            }
            return true;
        }

        public bool GetColorPalette()
        {
            if (irhandle < 0)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 0 maps to white-hot, 2 to rainbow, and 1 and any other value to the fusion palette.
        /// </summary>
        public bool SetColorPalette(int palettevalue)
        {
            DEV_PALETTE_MODE paletteMode;
            switch (palettevalue)
            {
                case 0:
                    paletteMode = DEV_PALETTE_MODE.DEV_PALETE_WHITEHOT;
                    break;
                case 1:
                    paletteMode = DEV_PALETTE_MODE.DEV_PALETE_FUSION;
                    break;
                case 2:
                    paletteMode = DEV_PALETTE_MODE.DEV_PALETE_RAINBOW;
                    break;
                default:
                    paletteMode = DEV_PALETTE_MODE.DEV_PALETE_FUSION;
                    break;
            }
            int ret = MelvanoIrHelper.VSNET_ClientSetPaletteMode(irhandle, paletteMode);
            if (ret == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With auto true the device chooses the span itself and TemperatureCallBack copies it
        /// back, unless IsChangedAutoWide is set. With auto false max and min are applied as given,
        /// narrowed to float.
        /// </summary>
        public bool SetAGCParam(bool auto, double max, double min)
        {
            if (irhandle < 0)
            {
                return false;
            }
            DEV_TEMP_SPAN info = new DEV_TEMP_SPAN()
            {
                bAuto = auto ? 1 : 0,
                fTempMax = (float)max,
                fTempMin = (float)min
            };

            int ret = MelvanoIrHelper.VSNET_ClientSetTempSpan(irhandle, ref info);
            if (ret == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The capture is written by the native client first, then reopened and rewritten by
        /// AddWatermark.
        /// </summary>
        public bool CaptureIrPicture(string filename)
        {
            if (irhandle < 0)
            {
                return false;
            }
            this.capfilename = filename;
            int ret = MelvanoIrHelper.VSNET_ClientCapture(irhandle, FileType.EN_FT_, capfilename);
            // && binds tighter than ?:, so a zero result returns false. Any other result returns
            // AddWatermark's result, and the watermark step runs only after a successful capture.
            return ret == 0 ? false : true && AddWatermark(filename);
        }

        /// <summary>
        /// Same guard as CaptureIrPicture but through a separate native capture call, with no
        /// watermark step.
        /// </summary>
        public bool CaptureBmpPicture(string filename)
        {
            if (irhandle < 0)
            {
                return false;
            }
            this.capfilename = filename;
            int ret = MelvanoIrHelper.VSNET_ClientCapturePicture(irhandle, capfilename);
            if (ret == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// x and y are infrared image pixels. The same pair is stored for IrDrawCallBack's label
        /// position and sent to RealTimeThread as the point to measure.
        /// </summary>
        public void Point2Temperature(double x, double y)
        {
            MouseTempX = x;
            MouseTempY = y;
            _thread.SetMeasurePoint(x, y);
        }

        /// <summary>
        /// Brings the shared region list in line with tmpAreaList by Id. Regions missing from it
        /// are removed, new ones added, and matching ones get name and label-position updates. Only
        /// a coordinate change sends a region back to the thread for recalculation.
        /// </summary>
        public void SetRegionTemp(List<RegionViewModel> tmpAreaList)
        {
            // Runs backwards so indexes not yet visited stay valid if RemoveArea shrinks the list,
            // which _thread shares with AreaList.
            for (int i = AreaList.Count - 1; i > -1; i--)
            {
                if (!tmpAreaList.Any(m => m.Id == AreaList[i].Id))
                {
                    _thread.RemoveArea(AreaList[i]);
                }
            }
            // FindIndex gives -1 for an Id not yet present, which is the add case.
            for (int i = 0; i < tmpAreaList.Count; i++)
            {
                int index = AreaList.FindIndex(a => a.Id == tmpAreaList[i].Id);
                if (-1 == index)
                {
                    _thread.AddArea(tmpAreaList[i]);
                }
                else
                {
                    if (tmpAreaList[i].NameX != AreaList[index].NameX)
                    {
                        AreaList[index].NameX = tmpAreaList[i].NameX;
                    }
                    if (tmpAreaList[i].NameY != AreaList[index].NameY)
                    {
                        AreaList[index].NameY = tmpAreaList[i].NameY;
                    }
                    if (tmpAreaList[i].Name != AreaList[index].Name)
                    {
                        AreaList[index].Name = tmpAreaList[i].Name;
                    }
                    //移动数据重新计算
                    bool sameX = new HashSet<double>(tmpAreaList[i].XList).SetEquals(AreaList[index].XList);
                    bool sameY = new HashSet<double>(tmpAreaList[i].YList).SetEquals(AreaList[index].YList);
                    if (!sameX || !sameY)
                    {
                        _thread.ModifyArea(tmpAreaList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides the visible-light image on the current hdhandle without touching the
        /// infrared channel.
        /// </summary>
        public bool SetVisibleLightShow(bool isShow)
        {
            return MelvanoIrHelper.VSNET_ClientSetImageShow(this.HdHandle, isShow);
        }

        /// <summary>
        /// 增加品牌水印
        /// </summary>
        /// <returns></returns>
        private bool AddWatermark(string filename)
        {
            // Reopens a saved capture with the analysis SDK and reads its embedded image. It draws
            // the watermark image 10 px from the bottom-left corner and stores the result back
            // into the capture under the same file name. It returns true only when every SDK step
            // returns 0.
            FormatConvertedBitmap fcb = null;
            IntPtr bytesPtr = IntPtr.Zero;
            IntPtr pvhandle = IntPtr.Zero;
            GCHandle bytesHandle = default(GCHandle);
            try
            {
                // IR_SDK_Read returns 0 on success and fills pvhandle, which the finally block
                // destroys unless the success path already did.
                int ret = IrAnalysisSDK.IR_SDK_Read(filename, ref pvhandle);
                if (ret == 0)
                {
                    SDK_DATA info = new SDK_DATA();
                    info.enType = SDK_DATA_TYPE.SDK_DATAID_EXT_IMG;
                    ret = IrAnalysisSDK.IR_SDK_DataOption(pvhandle, ref info, 0);
                    if (ret == 0)
                    {
                        if (info.enType == SDK_DATA_TYPE.SDK_DATAID_EXT_IMG)
                        {
                            SDK_EXT_IMG imginfo = (SDK_EXT_IMG)Marshal.PtrToStructure(info.pvData, typeof(SDK_EXT_IMG));
                            // The buffer is stride × height bytes as the SDK reports them. For
                            // example, width 640 with stride 1920 and height 480 gives 921,600
                            // bytes.
                            byte[] pixels = new byte[imginfo.usStride * imginfo.usHeight];
                            if (imginfo.pucData != IntPtr.Zero)
                            {
                                Marshal.Copy(imginfo.pucData, pixels, 0, pixels.Length);
                                // The image is treated as 24-bit BGR. WritePixels is given the
                                // device's usStride as the source stride, so padded rows line up.
                                WriteableBitmap wbp = new WriteableBitmap((int)imginfo.usWidth, (int)imginfo.usHeight, 96, 96, PixelFormats.Bgr24, null);
                                wbp.Lock();
                                wbp.WritePixels(new Int32Rect(0, 0, wbp.PixelWidth, wbp.PixelHeight), pixels, imginfo.usStride, 0);
                                wbp.Unlock();

                                // The watermark is loaded from the relative path
                                // Image\watermark.png.
                                BitmapSource markSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Image\watermark.png", UriKind.Relative));

                                RenderTargetBitmap rbp = new RenderTargetBitmap(wbp.PixelWidth, wbp.PixelHeight, wbp.DpiX, wbp.DpiY, PixelFormats.Default);
                                DrawingVisual drawingVisual = new DrawingVisual();
                                DrawingContext drawingContext = drawingVisual.RenderOpen();
                                // At 96 dpi, Width and Height in device-independent units equal
                                // the pixel sizes, so the capture fills the render target exactly.
                                drawingContext.DrawImage(wbp, new Rect(0, 0, wbp.Width, wbp.Height));
                                double markX = 10;
                                // For a 480-pixel-high capture and a 50-unit-high watermark, markY
                                // is 480 - 50 - 10 = 420, so the mark sits 10 units above the
                                // bottom edge.
                                double markY = wbp.Height - markSource.Height - 10;
                                //绘制图片
                                drawingContext.DrawImage(markSource, new Rect(markX, markY, markSource.Width, markSource.Height));
                                drawingContext.Close();

                                rbp.Render(drawingVisual);
                                // The rendered result is converted back to Bgr24 so each pixel is
                                // three bytes, like the buffer read from the SDK.
                                fcb = new FormatConvertedBitmap(rbp, PixelFormats.Bgr24, wbp.Palette, 0);
                                // Rows are packed at width × 3 bytes with no padding. For width
                                // 641 this gives 1,923 bytes per row, which is why usStride is
                                // rewritten below instead of reused.
                                byte[] bytes = new byte[fcb.PixelWidth * fcb.PixelHeight * 3];
                                fcb.CopyPixels(bytes, fcb.PixelWidth * 3, 0);
                                // Pinned until the finally below, so the SDK reads a fixed address.
                                bytesHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                                bytesPtr = bytesHandle.AddrOfPinnedObject();
                                // The image record now describes the pinned watermarked buffer:
                                // the same size, the new packed stride and the new data pointer.
                                imginfo.usWidth = (ushort)rbp.PixelWidth;
                                imginfo.usHeight = (ushort)rbp.PixelHeight;
                                imginfo.usStride = (ushort)(rbp.PixelWidth * 3);
                                imginfo.pucData = bytesPtr;
                                int sizeI = Marshal.SizeOf(typeof(SDK_EXT_IMG));
                                IntPtr pI = Marshal.AllocHGlobal(sizeI);
                                Marshal.StructureToPtr(imginfo, pI, false);
                                info.enType = SDK_DATA_TYPE.SDK_DATAID_EXT_IMG;
                                info.pvData = pI;
                                IntPtr pvDatanew = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SDK_DATA)));
                                Marshal.StructureToPtr(info, pvDatanew, false);
                                // Called with 1 where the read used 0, giving the SDK the updated
                                // image record through info.
                                ret = IrAnalysisSDK.IR_SDK_DataOption(pvhandle, ref info, 1);
                                if (ret == 0)
                                {
                                    Marshal.FreeHGlobal(pI);
                                    Marshal.FreeHGlobal(pvDatanew);
                                    // Writes back to the same file name, replacing the capture
                                    // with the watermarked version.
                                    ret = IrAnalysisSDK.IR_SDK_Write(pvhandle, filename);
                                    if (ret == 0)
                                    {
                                        if (pvhandle != IntPtr.Zero)
                                        {
                                            // The SDK handle is destroyed here after the write;
                                            // on any other path the finally below destroys it.
                                            if (0 == IrAnalysisSDK.IR_SDK_Detory(ref pvhandle))
                                            {
                                                pvhandle = IntPtr.Zero;
                                            }
                                        }
                                        return true;
                                    }
                                }
                                else
                                {
                                    Marshal.FreeHGlobal(pI);
                                    Marshal.FreeHGlobal(pvDatanew);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // The pinned pixel buffer is released on every path, including early returns and
                // exceptions.
                if (bytesHandle.IsAllocated)
                {
                    bytesHandle.Free();
                }
                if (pvhandle != IntPtr.Zero)
                {
                    IrAnalysisSDK.IR_SDK_Detory(ref pvhandle);
                }
            }
            // Reached when any SDK step returns nonzero or the embedded data is not an image, so
            // the capture keeps no watermark.
            return false;
        }
        #endregion
    }
}
