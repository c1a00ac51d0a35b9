/*
 * Code-behind for the main window of a WPF client that shows infrared and visible video from a
 * device, drawn from a MainViewModel found in DataContext. The constructor wires every handler and
 * starts a thread that checks the network. Loaded, ContentRendered and Closing then run in that
 * order to load settings and start the device SDKs, start the video streams, the update check and
 * the rotating media panels, and finally stop and save everything before the process ends. While
 * an IR player type is active, key presses change the model directly or set a code that a 50 ms
 * timer repeats until the arrow key is released. The window draws its own chrome: maximize, drag
 * and double-click switch between filling the work area and a stored normal rectangle.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Configuration;
using OAUS.Core;
using PCB_Client.SingleStonPattern;
using System.Threading;
using System.Windows.Threading;

namespace PCB_Client
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Passed as the message id to VSNET_ClientStartup in MainWindow_Loaded.
        /// </summary>
        private const int WM_COMMAND = 0x0402;
        #region 构造函数

        /// <summary>
        /// Rotates the two media panels every 10 seconds; it is started only when the queue holds
        /// more than two items.
        /// </summary>
        private DispatcherTimer _AdvertiseTimer = new DispatcherTimer();

        /// <summary>
        /// Repeats the action chosen by a held arrow key. Its Tag holds an int action code, 0 to 9,
        /// or -1 once the key is released.
        /// </summary>
        private DispatcherTimer _keyTimer = new DispatcherTimer();

        /// <summary>
        /// Handlers are attached here, before Loaded runs, so the profile, SDK and media setup in
        /// the later window events all find them in place.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // The reachability check runs off the UI thread so a slow check does not hold up the
            // first draw of the window.
            Thread t = new Thread(CheckNetState);
            t.Start();
            t.IsBackground = true;
            // The window starts filling the work area, and rcnormal is the 1280x720 rectangle
            // centred in it that restore will use. With a 1920x1040 work area, rcnormal is (320,
            // 160, 1280, 720).
            Rect rcscreen = SystemParameters.WorkArea;

            // 初始化窗口大小
            rcnormal = new Rect((rcscreen.Width-1280)/2,(rcscreen.Height-720)/2,1280,720);
            Left = 0;
            Top = 0;

            this.Width = rcscreen.Width;
            this.Height = rcscreen.Height;

            // 1 means the window fills the work area, 0 means it uses rcnormal; maxButton_Click,
            // Window_SizeChanged and Grid_MouseMove keep this in step with the real bounds.
            _windowState = 1;

            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = false;
            backgroundWorker.WorkerSupportsCancellation = false;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);

            Loaded += new RoutedEventHandler(MainWindow_Loaded);
            this.ContentRendered += new EventHandler(MainWindow_ContentRendered);
            Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);

            buttonToolPointer.Click += new RoutedEventHandler(buttonToolPointer_Click);
            buttonToolCross.Click += new RoutedEventHandler(buttonToolCross_Click);
            buttonToolRectangle.Click += new RoutedEventHandler(buttonToolRectangle_Click);

            PreviewKeyDown += new System.Windows.Input.KeyEventHandler(MainWindow_PreviewKeyDown);
            PreviewKeyUp+=new System.Windows.Input.KeyEventHandler(MainWindow_PreviewKeyUp);

            // At 50 ms a held key fires about 20 times a second, so one second of Ctrl+Right adds
            // about 200 to StrengthValue before clamping.
            _keyTimer.Interval = TimeSpan.FromMilliseconds(50);
            _keyTimer.Tick += new EventHandler(_keyTimer_Tick);

            //广告
            _AdvertiseTimer.Interval = TimeSpan.FromSeconds(10);
            _AdvertiseTimer.Tick +=new EventHandler(_AdvertiseTimer_Tick);
            gif1.MediaEnded +=gif1_MediaEnded;
            gif2.MediaEnded +=gif2_MediaEnded;
            gif1.PreviewMouseLeftButtonDown +=gif1_PreviewMouseLeftButtonDown;
            gif2.PreviewMouseLeftButtonDown +=gif2_PreviewMouseLeftButtonDown;
            // Any DrawToolToggleButton message sent through the default messenger resets the tool
            // buttons to the pointer.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, NotificationMsg.DrawToolToggleButton, OnDrawToolToggleButton);
        }
        //检查网络问题
        private void CheckNetState() {
            if (IsOnLine()) {
                try {
                    Process.Start(AppDomain.CurrentDomain.BaseDirectory + "NetworkApplication.exe");
                } catch (Win32Exception ex) {
                    Console.WriteLine(ex.Message);
                }
                Console.WriteLine(Environment.CurrentDirectory);
                Console.ReadLine();
            }
            else {
                // Every culture other than en-US gets the Chinese text, here and in each culture
                // branch below.
                if (App.Culture.Equals("en-US"))
                {
                    System.Windows.MessageBox.Show("Network exception; please ensure that the network is connected!After the network is connected,please restart the software.");
                }
                else {
                    System.Windows.MessageBox.Show("网络异常，请确保网络已连通！网络连通后，请重启软件。");
                }
            }
        }
        /// <summary>
        /// wininet reports whether a connection exists and fills a bit set describing how it is
        /// made.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        private const int INTERNET_CONNECTION_MODEM = 1;
        private const int INTERNET_CONNECTION_LAN = 2;
        private const int INTERNET_CONNECTION_PROXY = 4;
        private const int INTERNET_CONNECTION_MODEM_BUSY = 8;
        /// <summary>
        /// Returns the value of InternetGetConnectedState, or false if the call throws. The flag
        /// tests only build a console message. A description of 2 has only the LAN bit set, so one
        /// line is written; 6 would add the proxy line first.
        /// </summary>
        public static bool IsOnLine()
        {
            try {
                string conState = string.Empty;
                int connectionDescription = 0;
                //Description存放的是上网方式,返回0,无网络,负责存放网络连接状态.函数会根据上网方式给Description赋值.  
                if (!InternetGetConnectedState(out connectionDescription, 0))
                {
                    return false;
                } else
                {
                    if ((connectionDescription & INTERNET_CONNECTION_PROXY) != 0)
                    {
                        conState += " 采用代理上网  \n";
                    }
                    if ((connectionDescription & INTERNET_CONNECTION_MODEM) != 0)
                    {
                        conState += " 采用调治解调器上网 \n";
                    }
                    if ((connectionDescription & INTERNET_CONNECTION_LAN) != 0)
                    {
                        conState += " 采用网卡上网  \n";
                    }
                    if ((connectionDescription & INTERNET_CONNECTION_MODEM_BUSY) != 0)
                    {
                        conState += " MODEM被其他非INTERNET连接占用  \n";
                    }
                    Console.WriteLine(conState);
                    return true;
                }
            } catch (Exception ex) {
                return false;
            }
        }
        #endregion

        #region Key事件

        /// <summary>
        /// Handles keys only when the player type is IR or IR_RTSP. One-shot keys change the model
        /// at once; arrow keys set a code in _keyTimer.Tag and start the timer, so a key held down
        /// repeats its action until PreviewKeyUp stops it.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }
            if (model.DeviceVM.VideoPlayerType == VideoPlayerTypeEnum.IR || model.DeviceVM.VideoPlayerType == VideoPlayerTypeEnum.IR_RTSP)
            {
                if (e.Key == System.Windows.Input.Key.Space)
                {
                    // PatternIndex toggles between 0 and 1: 0 becomes 1, 1 becomes 0. The timer
                    // actions for temperature and strength only run at 0.
                    int patternindex = model.IrParamModel.PatternIndex;
                    patternindex++;
                    if (patternindex > 1)
                    {
                        patternindex = 0;
                    }

                    model.IrParamModel.PatternIndex = patternindex;

                    // Marking the key handled keeps Space from also pressing whichever button has
                    // focus; focus then goes back to the window.
                    e.Handled = true;
                    this.Focus();
                } else if (e.Key == System.Windows.Input.Key.P)
                {
                    // Palette cycles through 0, 1 and 2 and then wraps back to 0.
                    int index = model.IrParamModel.Palette;

                    index++;
                    if (index > 2)
                    {
                        index = 0;
                    }
                    model.IrParamModel.Palette = index;

                    e.Handled = true;
                }
                else if (e.Key == System.Windows.Input.Key.C)
                {
                    // The capture folder is created on first use. The file name is the local time
                    // to the second, such as "2000-01-01 12-30-05.JPG", so a second capture within
                    // the same second reuses that name.
                    string strPath = model.ConfigureManage.GetDirectoryPath();
                    DirectoryInfo directoryInfo = new DirectoryInfo(strPath);
                    if (!directoryInfo.Exists)
                    {
                        directoryInfo.Create();
                    }
                    string name = System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                    string strFileName = strPath + "\\" + name + ".JPG";
                    model.DeviceVM.CaptureIrPicture(strFileName);
                }
                else if (e.Key == System.Windows.Input.Key.M)
                {
                    // Each press sets a manual range 3 degrees either side of the current maximum;
                    // with MaxTemperature 40 that is 37 to 43. The LeakageState singleton records
                    // which mode is on so the next press switches back.
                    model.DeviceVM.IsChangedAutoWide = false;
                    model.IrParamModel.WideTempAuto = false;
                    model.IrParamModel.WideLowerTemp = model.DeviceVM.MaxTemperature - 3;
                    model.IrParamModel.WideUpperTemp = model.DeviceVM.MaxTemperature + 3;
                    if (!LeakageState.LeakageState)
                    {
                        LeakageState.LeakageState = true;
                        model.DeviceVM.SetAGCParam(model.IrParamModel.WideTempAuto, model.IrParamModel.WideUpperTemp, model.IrParamModel.WideLowerTemp);
                        model.AnalysisVM.SetWideTemp(model.IrParamModel.WideTempAuto, model.IrParamModel.WideUpperTemp, model.IrParamModel.WideLowerTemp);
                    }
                    else
                    {
                        // Turning the mode off keeps the ±3 bounds just computed but sends them
                        // with auto range on, to both the device and the analysis view.
                        LeakageState.LeakageState = false;
                        model.IrParamModel.WideTempAuto = true;
                        model.DeviceVM.SetAGCParam(model.IrParamModel.WideTempAuto, model.IrParamModel.WideUpperTemp, model.IrParamModel.WideLowerTemp);
                        model.AnalysisVM.SetWideTemp(model.IrParamModel.WideTempAuto, model.IrParamModel.WideUpperTemp, model.IrParamModel.WideLowerTemp);
                    }
                }
                else if (e.Key == System.Windows.Input.Key.Up && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
                {
                    //增减温宽下限
                    if (model.IrParamModel.WideTempAuto)
                    {
                        // With auto range the lower limit is not changed by hand, so the key is
                        // left unhandled and the timer stays as it was.
                        return;
                    }
                    // Codes 0 and 1 are the Ctrl+Up and Ctrl+Down cases in _keyTimer_Tick.
                    _keyTimer.Tag = 0;
                    // A key held down sends repeated KeyDown events; starting only when idle keeps
                    // the timer's own 50 ms pace.
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }

                else if (e.Key == System.Windows.Input.Key.Down && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
                {
                    //增减温宽下限
                    if (model.IrParamModel.WideTempAuto)
                    {
                        return;
                    }
                    // Code 1 lowers WideLowerTemp one degree per tick, down to MinTempRange.
                    _keyTimer.Tag = 1;
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }

                else if (e.Key == System.Windows.Input.Key.Left && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
                {
                    //减少融合强度
                    _keyTimer.Tag = 2;
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }

                else if (e.Key == System.Windows.Input.Key.Right && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
                {
                    //增加融合强度
                    _keyTimer.Tag = 3;
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }
                else if (e.Key == System.Windows.Input.Key.Left && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Shift)
                {
                    // Shift+Left and Shift+Right store codes 8 and 9; PreviewKeyUp stops the timer
                    // when the arrow is released.
                    _keyTimer.Tag = 8;
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }

                else if (e.Key == System.Windows.Input.Key.Right && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Shift)
                {
                    _keyTimer.Tag = 9;
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }

                else if (e.Key == System.Windows.Input.Key.Up)
                {
                    //可见光向上偏移
                    _keyTimer.Tag = 4;
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }

                else if (e.Key == System.Windows.Input.Key.Down)
                {
                    //可见光向下偏移
                    _keyTimer.Tag = 5;
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }

                else if (e.Key == System.Windows.Input.Key.Left)
                {
                    //可见光向左偏移
                    _keyTimer.Tag = 6;
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }

                else if (e.Key == System.Windows.Input.Key.Right)
                {
                    //可见光向右偏移
                    _keyTimer.Tag = 7;
                    if (!_keyTimer.IsEnabled)
                    {
                        _keyTimer.Start();
                    }

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Releasing any arrow key ends the repeat: every branch sets Tag to -1 and stops the
        /// timer, and the plain arrow branches at the end match whatever modifiers are held.
        /// Releasing only a modifier key matches no branch, so the timer keeps running with its
        /// current code.
        /// </summary>
        private void MainWindow_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Up && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                //停止所有操作
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }

            else if (e.Key == System.Windows.Input.Key.Down && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                //停止所有操作
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }

            else if (e.Key == System.Windows.Input.Key.Left && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                //停止所有操作
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }

            else if (e.Key == System.Windows.Input.Key.Right && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                //停止所有操作
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }
            else if (e.Key == System.Windows.Input.Key.Left && System.Windows.Forms.Control.ModifierKeys == Keys.Shift)
            {
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }
            else if (e.Key == System.Windows.Input.Key.Right && System.Windows.Forms.Control.ModifierKeys == Keys.Shift)
            {
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }
            else if (e.Key == System.Windows.Input.Key.Up)
            {
                //停止所有操作
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }

            else if (e.Key == System.Windows.Input.Key.Down)
            {
                //停止所有操作
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }

            else if (e.Key == System.Windows.Input.Key.Left)
            {
                //停止所有操作
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }

            else if (e.Key == System.Windows.Input.Key.Right)
            {
                //停止所有操作
                _keyTimer.Tag = -1;
                _keyTimer.Stop();
            }
        }

        #region 键盘控制

        /// <summary>
        /// Runs the action whose code is in _keyTimer.Tag. Each case reads the current value, steps
        /// it and clamps it before writing it back, so holding a key moves the value up to a bound
        /// and then holds it there. Codes without a case, including -1, do nothing.
        /// </summary>
        private void _keyTimer_Tick(object sender, EventArgs e)
        {
            var model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }
            switch ((int)_keyTimer.Tag)
            {
                //增加温宽下限
                case 0:
                    // Temperature and strength codes act only when PatternIndex is 0; in the other
                    // pattern the tick returns and the timer keeps running.
                    if (model.IrParamModel.PatternIndex != 0)
                    {
                        return;
                    }
                    double raisedLowerTemp = model.IrParamModel.WideLowerTemp;
                    raisedLowerTemp++;
                    // The lower limit stays at least one degree below the upper. With lower 33.5
                    // and upper 35 the first tick gives 34.5, clamped to 34, and later ticks stay
                    // at 34.
                    if (raisedLowerTemp > model.IrParamModel.WideUpperTemp - 1)
                    {
                        raisedLowerTemp = model.IrParamModel.WideUpperTemp - 1;
                    }
                    model.IrParamModel.WideLowerTemp = raisedLowerTemp;
                    break;
                //减小温宽下限
                case 1:
                    if (model.IrParamModel.PatternIndex != 0)
                    {
                        return;
                    }
                    double lowerTemp = model.IrParamModel.WideLowerTemp;
                    lowerTemp--;
                    // MinTempRange is the floor; with lower 10 and MinTempRange 10, a tick leaves
                    // the value at 10.
                    if (lowerTemp < model.IrParamModel.MinTempRange)
                    {
                        lowerTemp = model.IrParamModel.MinTempRange;
                    }
                    model.IrParamModel.WideLowerTemp = lowerTemp;
                    break;
                //减少融合强度
                case 2:
                    if (model.IrParamModel.PatternIndex != 0)
                    {
                        return;
                    }
                    // With StrengthValue 25 and StrengthMinimum 20, one tick gives 15, which is
                    // clamped to 20.
                    double value = model.IrParamModel.StrengthValue;
                    value -= 10;
                    if (value < model.IrParamModel.StrengthMinimum)
                    {
                        value = model.IrParamModel.StrengthMinimum;
                    }
                    model.IrParamModel.StrengthValue = value;
                    break;
                //增加融合强度
                case 3:
                    if (model.IrParamModel.PatternIndex != 0)
                    {
                        return;
                    }
                    double value2 = model.IrParamModel.StrengthValue;
                    value2 += 10;
                    if (value2 > model.IrParamModel.StrengthMaximum)
                    {
                        value2 = model.IrParamModel.StrengthMaximum;
                    }
                    model.IrParamModel.StrengthValue = value2;
                    break;
                //可见光向上偏移
                case 4:
                    // Up adds to YDistance and Down subtracts, each within the device's Y bounds.
                    double yDistance = model.DeviceVM.Device.YDistance;
                    yDistance++;
                    if (yDistance > model.DeviceVM.Device.YDistanceMaximum)
                    {
                        yDistance = model.DeviceVM.Device.YDistanceMaximum;
                    }
                    model.DeviceVM.Device.YDistance = yDistance;
                    break;
                //可见光向下偏移
                case 5:
                    double yDistance2 = model.DeviceVM.Device.YDistance;
                    yDistance2--;
                    if (yDistance2 < model.DeviceVM.Device.YDistanceMinimum)
                    {
                        yDistance2 = model.DeviceVM.Device.YDistanceMinimum;
                    }
                    model.DeviceVM.Device.YDistance = yDistance2;
                    break;
                //可见光向左偏移
                case 6:
                    // Left subtracts from XDistance and Right adds, each within the device's X
                    // bounds.
                    double xDistance = model.DeviceVM.Device.XDistance;
                    xDistance--;
                    if (xDistance < model.DeviceVM.Device.XDistanceMinimum)
                    {
                        xDistance = model.DeviceVM.Device.XDistanceMinimum;
                    }
                    model.DeviceVM.Device.XDistance = xDistance;
                    break;
                //可见光向右偏移
                case 7:
                    double xDistance2 = model.DeviceVM.Device.XDistance;
                    xDistance2++;
                    if (xDistance2 > model.DeviceVM.Device.XDistanceMaximum)
                    {
                        xDistance2 = model.DeviceVM.Device.XDistanceMaximum;
                    }
                    model.DeviceVM.Device.XDistance = xDistance2;
                    break;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Without a view model the method returns and the normal close goes on. Otherwise the
        /// streams and plan thread stop before the SDK cleanup calls, the profile and IR parameters
        /// are saved, and the process is killed, so no code after Close and no later shutdown
        /// handler runs.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MainViewModel model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }
            // The plan thread and the message, JPEG and video streams stop first, before
            // VSNET_ClientCleanup and CAMSEAR_Cleanup.
            model.ConfigureManage.StopPlanThread();
            model.DeviceVM.StopClientMessage();
            model.DeviceVM.StopClientJpegCap();
            model.DeviceVM.StopIrVID();
            model.DeviceVM.StopHdVID();

            MelvanoIrHelper.VSNET_ClientCleanup();
            CamSearchHelper.CAMSEAR_Cleanup();

            // Settings are saved before the kill at the end; anything saved after that call would
            // be lost.
            model.SaveProfile();
            model.SaveIrParamFile();
            if (_AdvertiseTimer.IsEnabled)
            {
                _AdvertiseTimer.Stop();
            }
            if (gif1.HasVideo)
            {
                gif1.Stop();
            }
            if (gif2.HasVideo)
            {
                gif2.Stop();
            }
            // Killing the process also ends the network thread and the background worker.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Loads the profile and the media list before the SDKs start; ContentRendered, which runs
        /// after this, reads the queue that LoadAdvertisementFile fills.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("MainWindow 加载");
            MainViewModel model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }
            model.LoadProfile();

            model.LoadAdvertisementFile();
            // A return of 0 counts as failure. Close then raises Closing, which ends the process
            // when a view model is present.
            int erro = MelvanoIrHelper.VSNET_ClientStartup(WM_COMMAND, IntPtr.Zero, null, IntPtr.Zero, IntPtr.Zero);
            if (erro == 0)
            {
                MessageBoxX.Info("Could not start SDK", System.Windows.Application.Current.MainWindow);
                this.Close();
            }
            // The search SDK starts only after the IR SDK call and its wait settings.
            MelvanoIrHelper.VSNET_ClientWaitTime(3, 1);
            if (!CamSearchHelper.CAMSEAR_Startup())
            {
                MessageBoxX.Info("Could not start up cam SDK", System.Windows.Application.Current.MainWindow);
                this.Close();
            }
        }
        /// <summary>
        /// Starts the update check in the background, then both video streams and the plan thread,
        /// then loads the two media panels from the queue.
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("MainWindow 呈现");
            backgroundWorker.RunWorkerAsync(null);
            MainViewModel model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }
            model.DeviceVM.StartHdVID();
            model.DeviceVM.StartIrVID();
            model.ConfigureManage.StartPlanThread();
            try
            {
                // Each item is taken from the head, shown and put back at the tail only if its
                // file exists; an item whose file is missing leaves the queue. With [A, B, C] the
                // panels show A and B and the queue becomes [C, A, B], so the timer starts and the
                // next tick shows C and A.
                if (model.AdvertiseQueue.Count >= 2)
                {
                    model.Advertisement1 = model.AdvertiseQueue.Dequeue();
                    string strImagePath = AppDomain.CurrentDomain.BaseDirectory + "Advertisment\\" +
                                         model.Advertisement1.PictureName;
                    if (System.IO.File.Exists(strImagePath))
                    {
                        gif1.Source = new System.Uri(strImagePath, UriKind.RelativeOrAbsolute);
                        gif1.Play();
                        model.AdvertiseQueue.Enqueue(model.Advertisement1);
                    }
                    model.Advertisement2 = model.AdvertiseQueue.Dequeue();
                    strImagePath = AppDomain.CurrentDomain.BaseDirectory + "Advertisment\\" +
                                    model.Advertisement2.PictureName;
                    if (System.IO.File.Exists(strImagePath))
                    {
                        gif2.Source = new System.Uri(strImagePath, UriKind.RelativeOrAbsolute);
                        gif2.Play();
                        model.AdvertiseQueue.Enqueue(model.Advertisement2);
                    }
                    // With exactly two items both are already showing, so rotation would change
                    // nothing and the timer stays off.
                    if (model.AdvertiseQueue.Count > 2)
                    {
                        _AdvertiseTimer.Start();
                    }
                }
                else if (model.AdvertiseQueue.Count == 1)
                {
                    model.Advertisement1 = model.AdvertiseQueue.Dequeue();
                    string strImagePath = AppDomain.CurrentDomain.BaseDirectory + "Advertisment\\" +
                    model.Advertisement1.PictureName;
                    if (System.IO.File.Exists(strImagePath))
                    {
                        gif1.Source = new System.Uri(strImagePath, UriKind.RelativeOrAbsolute);
                        gif1.Play();
                        model.AdvertiseQueue.Enqueue(model.Advertisement1);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        #region 检测新版本
        /// <summary>
        /// Runs on the worker thread. e.Result is 1 when the server reports a newer version, 0 when
        /// it does not, and -1 when the AutoUpdater config file is missing or reading it or
        /// checking the server throws.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var path = AppDomain.CurrentDomain.BaseDirectory + "AutoUpdater\\AutoUpdater.exe.config";
            if (System.IO.File.Exists(path))
            {
                try
                {
                    ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
                    configFileMap.ExeConfigFilename = path;
                    Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
                    System.Configuration.KeyValueConfigurationCollection keyValues = configuration.AppSettings.Settings;

                    // ServerIP and ServerPort come from the appSettings of the AutoUpdater config;
                    // a port that is not a number throws and gives -1.
                    if (VersionHelper.HasNewVersion(keyValues["ServerIP"].Value, int.Parse(keyValues["ServerPort"].Value)))
                    {
                        e.Result = 1;
                    }
                    else
                    {
                        e.Result = 0;
                    }
                }
                catch (Exception ex)
                {

                    e.Result = -1;
                }
            }
            else
            {
                e.Result = -1;
            }
        }

        /// <summary>
        /// Runs on the UI thread. Only a result of 1 reaches the user; 0 and -1 end silently.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                return;
            }

            int result = (int)e.Result;
            if (result == 1)
            {
                if (App.Culture.Equals("en-US"))
                {
                    if (MessageBoxX.Question(string.Format("A new version of the software is detected. Do you need to upgrade")))
                    {
                        string strPath = AppDomain.CurrentDomain.BaseDirectory + "AutoUpdater\\AutoUpdater.exe";

                        // The updater is started before this process is killed, so it runs on
                        // alone.
                        System.Diagnostics.Process.Start(strPath);

                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }
                }
                else
                {
                    if (MessageBoxX.Question(string.Format("检测到软件新版本是否需要进行升级")))
                    {
                        string strPath = AppDomain.CurrentDomain.BaseDirectory + "AutoUpdater\\AutoUpdater.exe";

                        System.Diagnostics.Process.Start(strPath);

                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }
                }
            }
        }
        #endregion

        #region 用户控件click事件

        /// <summary>
        /// The three tool buttons act as one group: the clicked one is checked, the other two
        /// cleared, and its Tag is sent as a string under DrawToolTypeEvent.
        /// </summary>
        private void buttonToolPointer_Click(object sender, RoutedEventArgs e)
        {
            buttonToolPointer.IsChecked = true;
            buttonToolCross.IsChecked = false;
            buttonToolRectangle.IsChecked = false;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>(buttonToolPointer.Tag.ToString(), NotificationMsg.DrawToolTypeEvent);
        }

        private void buttonToolCross_Click(object sender, RoutedEventArgs e)
        {
            buttonToolPointer.IsChecked = false;
            buttonToolCross.IsChecked = true;
            buttonToolRectangle.IsChecked = false;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>(buttonToolCross.Tag.ToString(), NotificationMsg.DrawToolTypeEvent);
        }

        private void buttonToolRectangle_Click(object sender, RoutedEventArgs e)
        {
            buttonToolPointer.IsChecked = false;
            buttonToolCross.IsChecked = false;
            buttonToolRectangle.IsChecked = true;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>(buttonToolRectangle.Tag.ToString(), NotificationMsg.DrawToolTypeEvent);
        }

        /// <summary>
        /// Closing stops the streams before it cleans up the SDK, and then ends the process. The
        /// cleanup here runs only when Closing returned early, without a view model.
        /// </summary>
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closing first, and with a view model that handler kills the process.
            this.Close();
            //释放资源
            CamSearchHelper.CAMSEAR_Cleanup();
            MelvanoIrHelper.VSNET_ClientCleanup();
        }

        /// <summary>
        /// Switches between filling the work area (1) and rcnormal (0). When filling, the current
        /// bounds are saved first, so a restore returns to where the window was.
        /// </summary>
        private void maxButton_Click(object sender, RoutedEventArgs e)
        {
            if (this._windowState == 0)
            {
                _windowState = 1;
                rcnormal = new Rect(Left, Top, Width, Height);
                Left = 0;
                Top = 0;

                Rect rcscreen = SystemParameters.WorkArea;

                Width = rcscreen.Width;
                Height = rcscreen.Height;
            }
            else
            {
                _windowState = 0;

                Left = rcnormal.Left;
                Top = rcnormal.Top;
                Width = rcnormal.Width;
                Height = rcnormal.Height;
            }
        }

        private void mniButton_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing uses the WPF WindowState and leaves _windowState alone, so the fill or
            // normal choice is kept for the next restore.
            this.WindowState = System.Windows.WindowState.Minimized;
        }


        /// <summary>
        /// The menu items each close this popup before they act.
        /// </summary>
        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Menu.IsOpen)
            {
                Menu.IsOpen = true;
            }
        }



        /// <summary>
        /// Messenger callback registered in the constructor; the message content is not read.
        /// </summary>
        private void OnDrawToolToggleButton(object obj)
        {
            buttonToolPointer.IsChecked = true;
            buttonToolCross.IsChecked = false;
            buttonToolRectangle.IsChecked = false;
        }

        /// <summary>
        /// If the window grows beyond the work area, it is put back to exactly fill it and marked
        /// as filling.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.ActualHeight > SystemParameters.WorkArea.Height || this.ActualWidth > SystemParameters.WorkArea.Width)
            {
                _windowState = 1;
                Left = 0;
                Top = 0;

                Rect rcscreen = SystemParameters.WorkArea;

                Width = rcscreen.Width;
                Height = rcscreen.Height;
            }
        }

        /// <summary>
        /// Same check as the background worker, but run on demand. It also tells the user when no
        /// update exists or the check fails.
        /// </summary>
        private void UpdateItem_Click(object sender, RoutedEventArgs e)
        {
            // The popup closes before any dialog so it does not stay open behind it. If the config
            // file is missing, nothing is shown.
            Menu.IsOpen = false;
            var path = AppDomain.CurrentDomain.BaseDirectory + "AutoUpdater\\AutoUpdater.exe.config";
            if (System.IO.File.Exists(path))
            {
                try
                {
                    ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
                    configFileMap.ExeConfigFilename = path;
                    Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
                    System.Configuration.KeyValueConfigurationCollection keyValues = configuration.AppSettings.Settings;

                    if (VersionHelper.HasNewVersion(keyValues["ServerIP"].Value, int.Parse(keyValues["ServerPort"].Value)))
                    {
                        if (App.Culture.Equals("en-US"))
                        {
                            if (MessageBoxX.Question("A new version of the software is detected. Do you need to upgrade", System.Windows.Application.Current.MainWindow))
                            {
                                string strPath = AppDomain.CurrentDomain.BaseDirectory + "AutoUpdater\\AutoUpdater.exe";
                                System.Diagnostics.Process.Start(strPath);
                                // Environment.Exit ends the process once the updater has been
                                // launched.
                                Environment.Exit(0);
                            }
                        }
                        else
                        {
                            if (MessageBoxX.Question("检测到软件新版本是否需要进行升级", System.Windows.Application.Current.MainWindow))
                            {
                                string strPath = AppDomain.CurrentDomain.BaseDirectory + "AutoUpdater\\AutoUpdater.exe";
                                System.Diagnostics.Process.Start(strPath);
                                Environment.Exit(0);
                            }
                        }
                    }
                    else
                    {
                        if (App.Culture.Equals("en-US"))
                        {
                            MessageBoxX.Info(string.Format("The current version of the software is the latest version and it does not need to be upgraded"), System.Windows.Application.Current.MainWindow);
                        }
                        else
                        {
                            MessageBoxX.Info(string.Format("软件当前版本为最新版本，不需要升级"), System.Windows.Application.Current.MainWindow);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A missing key, a bad port or a failed server check all end up here as an
                    // error dialog with the exception text.
                    MessageBoxX.Error(ex.Message, System.Windows.Application.Current.MainWindow);
                }
            }
        }

        /// <summary>
        /// The help text also lists C, P and M, which the key handler handles only for IR player
        /// types.
        /// </summary>
        private void HelpItem_Click(object sender, RoutedEventArgs e)
        {
            Menu.IsOpen = false;
            // Ctrl+Up	增加温宽下限值
            // Ctrl+Down	减少温宽下限
            // Ctrl+Left	减少融合强度
            // Ctrl+Right	增加融合强度
            // Up	可见光向上偏移
            // Down	可见光向下偏移
            // Left	可见光向左偏移
            // Right	可见光向右偏移
            // Space	切换可见光/红外
            //提示帮助
            if (App.Culture.Equals("en-US"))
            {
                MessageBoxX.Info("Ctrl+Up→increase the temperature range lower limit\nCtrl+Down→reduce temperature range lower limit\nCtrl+Left→reduce fusion strength\nCtrl+Right→increase fusion strength\nUp→shift visible light up\nDown→shift visible light down\nLeft→shift visible light left\nRight→shift visible light right\nSpace→switch visible light/infrared\nC→capture picture\nP→switch palette\nM→One key leak", System.Windows.Application.Current.MainWindow);
            }
            else
            {
                MessageBoxX.Info("Ctrl+Up→增加温宽下限值\nCtrl+Down→减少温宽下限\nCtrl+Left→减少融合强度\nCtrl+Right→增加融合强度\nUp→可见光向上偏移\nDown→可见光向下偏移\nLeft→可见光向左偏移\nRight→可见光向右偏移\nSpace→切换可见光/红外\nC→抓图快捷键\nP→调色板快捷键\nM→一键查漏电", System.Windows.Application.Current.MainWindow);
            }
        }
        /// <summary>
        /// Nothing is sent unless the user confirms. The defaults are restored before the server is
        /// reset, so the reset starts with them.
        /// </summary>
        private void RootItem_Click(object sender, RoutedEventArgs e)
        {
            Menu.IsOpen = false;
            if (App.Culture.Equals("en-US"))
            {
                if (!MessageBoxX.Question("After restoring the factory setting,the equipment should be restarted and the equipment is restarted immediately."))
                {
                    return;
                }
            }
            else
            {
                if (!MessageBoxX.Question("恢复出厂后需要重启设备，是否立即重启设备？"))
                {
                    return;
                }
            }
            var model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }
            model.DeviceVM.RestoreClientDefaultPara();
            model.DeviceVM.ResetServer();
        }
        /// <summary>
        /// Switches between the two supported cultures; any value other than en-US becomes en-US.
        /// App.UpdateCulture then applies the new value.
        /// </summary>
        private void SwithLanguageItem_Click(object sender, RoutedEventArgs e)
        {
            Menu.IsOpen = false;

            var model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }

            if (App.Culture.Equals("en-US"))
            {
                App.Culture = "zh-CN";
            }
            else
            {
                App.Culture = "en-US";
            }
            App.UpdateCulture();
        }
        /// <summary>
        /// Dragging while the window fills the work area first shrinks it to rcnormal, placed so
        /// the cursor keeps its relative position across the width.
        /// </summary>
        private void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && this._mousedragflg)
            {
                if (this._windowState == 1)
                {
                    Point pt = e.GetPosition(this);

                    _windowState = 0;
                    // With a 1920-wide work area, a 1280-wide rcnormal and the cursor at x 960,
                    // Left becomes 960 * (1 - 1280/1920) = 320, and the cursor lands 640 pixels
                    // into the 1280-wide window, its centre, as before.
                    this.Left = pt.X * (1 - this.rcnormal.Width / SystemParameters.WorkArea.Width);
                    this.Top = 0;
                    this.Width = rcnormal.Width;
                    this.Height = rcnormal.Height;
                }
                this.DragMove();
            }
        }

        /// <summary>
        /// A double click toggles the size and clears the drag flag; otherwise the next MouseMove
        /// with the left button down starts a drag.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this._mousedragflg = true;
            }

            if (e.ClickCount == 2)
            {
                this.maxButton_Click(null, null);
                this._mousedragflg = false;
            }
        }
        /// <summary>
        /// Same rule as Grid_MouseDown: a double click toggles the size and returns without arming
        /// a drag.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                this._mousedragflg = false;
                this.maxButton_Click(null, null);
                return;
            }
            _mousedragflg = true;
        }

        /// <summary>
        /// Clearing the flag stops later moves from starting a drag until the button goes down
        /// again.
        /// </summary>
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _mousedragflg = false;
        }
        #endregion

        #region 广告控制

        /// <summary>
        /// Moves the next two queued items into the panels using the same take, show and re-queue
        /// rule as ContentRendered. It acts only with more than two items, so each tick changes
        /// what is shown.
        /// </summary>
        private void _AdvertiseTimer_Tick(object sender, EventArgs e)
        {
            var model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }
            try
            {
                if (model.AdvertiseQueue.Count > 2)
                {
                    model.Advertisement1 = model.AdvertiseQueue.Dequeue();
                    string strImagePath = AppDomain.CurrentDomain.BaseDirectory + "Advertisment\\" +
                                         model.Advertisement1.PictureName;
                    if (System.IO.File.Exists(strImagePath))
                    {
                        // The panel is stopped before its source changes, and then plays the new
                        // file from the start.
                        gif1.Stop();
                        gif1.Source = new System.Uri(strImagePath, UriKind.RelativeOrAbsolute);
                        gif1.Play();
                        model.AdvertiseQueue.Enqueue(model.Advertisement1);
                    }
                    model.Advertisement2 = model.AdvertiseQueue.Dequeue();
                    strImagePath = AppDomain.CurrentDomain.BaseDirectory + "Advertisment\\" +
                                    model.Advertisement2.PictureName;
                    if (System.IO.File.Exists(strImagePath))
                    {
                        gif2.Stop();
                        gif2.Source = new System.Uri(strImagePath, UriKind.RelativeOrAbsolute);
                        gif2.Play();
                        model.AdvertiseQueue.Enqueue(model.Advertisement2);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// When the media ends, its position is moved 1 ms past where it is.
        /// </summary>
        private void gif1_MediaEnded(object sender, RoutedEventArgs e)
        {
            MediaElement gif = sender as MediaElement;
            gif.Position = gif.Position.Add(TimeSpan.FromMilliseconds(1));
        }
        private void gif2_MediaEnded(object sender, RoutedEventArgs e)
        {
            MediaElement gif = sender as MediaElement;
            gif.Position = gif.Position.Add(TimeSpan.FromMilliseconds(1));
        }
        /// <summary>
        /// Clicking the panel opens its item's HyperLinkContent with Process.Start; an empty or
        /// null link does nothing.
        /// </summary>
        private void gif2_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(model.Advertisement2.HyperLinkContent))
            {
                return;
            }
            if (!string.IsNullOrEmpty(model.Advertisement2.HyperLinkContent))
            {
                System.Diagnostics.Process.Start(model.Advertisement2.HyperLinkContent);
            }
        }
        private void gif1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var model = this.DataContext as MainViewModel;
            if (model == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(model.Advertisement1.HyperLinkContent))
            {
                return;
            }
            if (!string.IsNullOrEmpty(model.Advertisement1.HyperLinkContent))
            {
                System.Diagnostics.Process.Start(model.Advertisement1.HyperLinkContent);
            }
        }

        #endregion
        #region Fields

        /// <summary>
        /// The normal-size bounds used by maximize, restore and drag; they are first set in the
        /// constructor and saved again each time the window goes to fill.
        /// </summary>
        private Rect rcnormal;
        /// <summary>
        /// Set by a left-button press and cleared on release or a double click; Grid_MouseMove
        /// drags only while it is set.
        /// </summary>
        private bool _mousedragflg;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// 1 while the window fills the work area, 0 while it uses rcnormal.
        /// </summary>
        private int _windowState = 1;

        #endregion
        #region 一键漏电
        /// <summary>
        /// Shared single instance whose LeakageState flag records whether the M key mode is on.
        /// </summary>
        SingleObject LeakageState = SingleObject.getInstance();
        #endregion
    }
}
