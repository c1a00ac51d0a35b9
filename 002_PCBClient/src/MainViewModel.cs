/*
 * Holds the main window's view-model state for an infrared/visible camera client and turns UI
 * commands into calls on a DeviceViewModel and an LcrAnalysisViewModel. Both of those share one
 * InfraredParamModel: commands first update that model, then push its values to the device and to
 * the analysis view. The wide-temperature logic picks its AGC call by VideoPlayerType, and the
 * leakage command saves and restores the AGC settings around a narrow temperature window. XML
 * files under ConfigureFile hold the connection profile, the infrared parameters and the
 * advertisement list. IR parameters are loaded from that XML, or re-sent to the device, when a
 * LoadIrParam message arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System.IO;
using System.Xml.Linq;
using PCB_Client.SingleStonPattern;
using System.Xml;
using System.ComponentModel;


namespace PCB_Client
{
	/// <summary>
	/// Commands are created lazily on first get and cached in their backing fields, so bindings
	/// always receive the same RelayCommand instance.
	/// </summary>
	public class MainViewModel : ViewModelBase
	{
		#region Fileds
		/// <summary>
		/// Repeats the fusion-strength step while a press-and-hold button is down; its Tag holds
		/// the direction (1 reduce, 2 increase, -1 released).
		/// </summary>
		private DispatcherTimer _keyTimer = new DispatcherTimer();
		private DeviceViewModel _deviceVM;
		/// <summary>
		/// The single parameter model shared by the device view model, the analysis view model and
		/// this class, so a change made through one is seen by the others.
		/// </summary>
		private InfraredParamModel _irparam;
		private PaletteViewModel _paletteVM;
		private LcrAnalysisViewModel _analysisVM;
		#endregion
		
		#region Constructors
		public MainViewModel()
		{
			// The parameter model must exist first because the device and analysis view models
			// take it in their constructors.
			_irparam = new InfraredParamModel();
			_deviceVM = new DeviceViewModel(new DeviceModel(), _irparam);
			_analysisVM = new LcrAnalysisViewModel(_irparam);
			ConfigureManage = new ConfigurationViewModel(_deviceVM);
			_paletteVM = new PaletteViewModel();
			_advertiseQueue = new Queue<AdvertisementInfo>();
			_advertisement1 = new AdvertisementInfo();
			_advertisement2 = new AdvertisementInfo();

			// Unregistered in Cleanup; the bool payload chooses between reading the XML file
			// (false) and re-sending the current parameters to the device (true).
			Messenger.Default.Register<bool>(this, NotificationMsg.LoadIrParam, this.OnLoadIrParamFile);

			// At 50 ms per tick and 10 units per step, holding a button moves the strength by 200
			// units per second until it reaches a limit.
			this._keyTimer.Interval = TimeSpan.FromMilliseconds(50);
			this._keyTimer.Tick += this._keyTimer_Tick;
		}
		#endregion
		
		#region Override Methods
		#endregion
		
		#region Public Methods
		public DeviceViewModel DeviceVM
		{
			get
			{
				return _deviceVM;
			}
		}

		public LcrAnalysisViewModel AnalysisVM
		{
			get
			{
				return _analysisVM;
			}
		}

		public InfraredParamModel IrParamModel
		{
			get
			{
				return _irparam;
			}
		}

		public ConfigurationViewModel ConfigureManage
		{
			get;
			set;
		}

		public PaletteViewModel PaletteVM
		{
			get
			{
				return _paletteVM;
			}
		}

		/// <summary>
		/// Filled only by LoadAdvertisementFile, which enqueues one item per Advertisment element
		/// in the XML file.
		/// </summary>
		private Queue<AdvertisementInfo> _advertiseQueue;
		public Queue<AdvertisementInfo> AdvertiseQueue
		{
			get
			{
				return _advertiseQueue;
			}
		}

		private AdvertisementInfo _advertisement1;
		/// <summary>
		/// Plain auto-property style with no RaisePropertyChanged, so replacing the object does not
		/// notify bindings.
		/// </summary>
		public AdvertisementInfo Advertisement1
		{
			get
			{
				return _advertisement1;
			}
			set
			{
				_advertisement1 = value;
			}
		}

		private AdvertisementInfo _advertisement2;
		public AdvertisementInfo Advertisement2
		{
			get
			{
				return _advertisement2;
			}
			set
			{
				_advertisement2 = value;
			}
		}

		#region 伪彩板深浅

		

		private RelayCommand _colorIndexCommand;
		/// <summary>
		/// Gets the ColorIndexCommand.
		/// </summary>
		public RelayCommand ColorIndexCommand
		{
			get
			{
				return _colorIndexCommand
					?? (_colorIndexCommand = new RelayCommand(
						ExecuteColorIndexCommand));
			}
		}

		/// <summary>
		/// Sends the same palette value to the live device and to the analysis view so both render
		/// with the same colouring.
		/// </summary>
		private void ExecuteColorIndexCommand()
		{
			_deviceVM.SetColorPalette(_irparam.Palette);
			_analysisVM.SetColorIndex(_irparam.Palette);
		}

		#endregion
		#endregion

		#region 图像模式(1000)、融合图像(7)
		private RelayCommand _patternIndexCommand;
		/// <summary>
		/// Gets the PatternIndexCommand.
		/// </summary>
		public RelayCommand PatternIndexCommand
		{
			get
			{
				return _patternIndexCommand
					?? (_patternIndexCommand = new RelayCommand(
						ExecutePatternIndexCommand));
			}
		}

		private void ExecutePatternIndexCommand()
		{
			_deviceVM.SetFusionPattern(_irparam.PatternIndex);
			// Only PatternIndex 0 shows the infrared image; any other index shows the visible
			// image.
			if (_irparam.PatternIndex == 0)
			{
				_analysisVM.ShowIrImage();
			}
			else
			{
				_analysisVM.ShowVisibleImage();
			}
		}
		#endregion

		#region Tab 页面切换
		private RelayCommand _tabChangedCommand;
		/// <summary>
		/// Gets the TabChangedCommand.
		/// </summary>
		public RelayCommand TabChangedCommand
		{
			get
			{
				return _tabChangedCommand
					?? (_tabChangedCommand = new RelayCommand(
						ExecuteTabChangedCommand));
			}
		}

		private void ExecuteTabChangedCommand()
		{
			// Visible light is shown only when VideoPlayerType is 0 and PatternIndex is 1; every
			// other combination turns it off.
			if (_deviceVM.VideoPlayerType == 0 && _irparam.PatternIndex == 1)
			{
				_deviceVM.SetVisibleLightShow(true);
			}
			else
			{
				_deviceVM.SetVisibleLightShow(false);
			}

			// When VideoPlayerType is neither 0 nor IR, no AGC parameters are sent.
			if (_deviceVM.VideoPlayerType == 0)
			{
				_deviceVM.IsChangedAutoWide = false;
				_deviceVM.SetAGCParam(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
			}
			else if (_deviceVM.VideoPlayerType == VideoPlayerTypeEnum.IR)
			{
				// With no picture loaded, the device always gets manual AGC (false) with an
				// explicit range; if auto mode is on, that range is first copied from the analysis
				// view's current wide temperatures.
				if (!_analysisVM.IsLoadPic)
				{
					if (_irparam.WideTempAuto)
					{
						_irparam.WideUpperTemp = _analysisVM.WideUpperTemp;
						_irparam.WideLowerTemp = _analysisVM.WideLowerTemp;
						_deviceVM.IsChangedAutoWide = true;
					}
					// IsChangedAutoWide stays true only when the auto range was copied above,
					// which marks that manual AGC stands in for auto mode.
					_deviceVM.SetAGCParam(false, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
				}
				else
				{
					_deviceVM.IsChangedAutoWide = false;
					_deviceVM.SetAGCParam(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
				}
			}
		}
		#endregion

		#region 当图像强度值发生变化的时候
		private RelayCommand _strengthValueChangedCommand;
		/// <summary>
		/// Gets the StrengthValueChangedCommand.
		/// </summary>
		public RelayCommand StrengthValueChangedCommand
		{
			get
			{
				return _strengthValueChangedCommand
					?? (_strengthValueChangedCommand = new RelayCommand(
						ExecuteStrengthValueChangedCommand));
			}
		}

		private void ExecuteStrengthValueChangedCommand()
		{
			_deviceVM.SetMsxStrength(_irparam.StrengthValue);
			// The cast truncates toward zero, so a strength of 42.7 gives fusion index 42.
			_analysisVM.SetFusionIndex((int)_irparam.StrengthValue);
		}

		#endregion

		#region 增加融合强度命令
		private RelayCommand _increaseStrengthValueCommand;
		/// <summary>
		/// 增加融合强度命令
		/// </summary>
		[Description("增加融合强度")]
		public RelayCommand IncreaseStrengthValueCommand
		{
			get
			{
				return _increaseStrengthValueCommand
					?? (_increaseStrengthValueCommand = new RelayCommand(
						ExecuteIncreaseStrengthValueCommand));
			}
		}

		/// <summary>
		/// Steps up by 10 and clamps: with a maximum of 100, a value of 95 becomes 105 and is
		/// clamped to 100 before it is sent.
		/// </summary>
		private void ExecuteIncreaseStrengthValueCommand()
		{
			var strVal = _irparam.StrengthValue;
			strVal += 10;
			if (strVal > _irparam.StrengthMaximum)
			{
				strVal = _irparam.StrengthMaximum;
			}

			_irparam.StrengthValue = strVal;
			_deviceVM.SetMsxStrength(_irparam.StrengthValue);
			_analysisVM.SetFusionIndex((int)_irparam.StrengthValue);
		}
		#endregion

		#region 减少融合强度命令
		private RelayCommand _reduceStrengthValueCommand;
		/// <summary>
		/// 减少融合强度命令
		/// </summary>
		[Description("减少融合强度")]
		public RelayCommand ReduceStrengthValueCommand
		{
			get
			{
				return _reduceStrengthValueCommand
					?? (_reduceStrengthValueCommand = new RelayCommand(
						ExecuteReduceStrengthValueCommand));
			}
		}

		/// <summary>
		/// Mirror of the increase command: with a minimum of 0, a value of 4 becomes -6 and is
		/// clamped to 0.
		/// </summary>
		private void ExecuteReduceStrengthValueCommand()
		{
			var strVal = _irparam.StrengthValue;
			strVal -= 10;
			if (strVal < _irparam.StrengthMinimum)
			{
				strVal = _irparam.StrengthMinimum;
			}

			_irparam.StrengthValue = strVal;
			_deviceVM.SetMsxStrength(_irparam.StrengthValue);
			_analysisVM.SetFusionIndex((int)_irparam.StrengthValue);
		}

		#endregion

		#region 左减右加
		private RelayCommand _reduceStrengthPreviewMouseLeftButtonDownCommand;
		/// <summary>
		/// Gets the ReduceStrengthPreviewMouseLeftButtonDownCommand.
		/// </summary>
		public RelayCommand ReduceStrengthPreviewMouseLeftButtonDownCommand
		{
			get
			{
				return _reduceStrengthPreviewMouseLeftButtonDownCommand
					?? (_reduceStrengthPreviewMouseLeftButtonDownCommand = new RelayCommand(
						ExecuteReduceStrengthPreviewMouseLeftButtonDownCommand));
			}
		}

		private void ExecuteReduceStrengthPreviewMouseLeftButtonDownCommand()
		{
			// Tag must be set before Start because the tick handler casts it to int; starting only
			// when disabled avoids resetting an interval that is already running.
			this._keyTimer.Tag = 1;
			if (!this._keyTimer.IsEnabled)
			{
				this._keyTimer.Start();
			}
			
		}

		private RelayCommand _reduceStrengthPreviewMouseLeftButtonUpCommand;
		/// <summary>
		/// Gets the ReduceStrengthPreviewMouseLeftButtonUpCommand.
		/// </summary>
		public RelayCommand ReduceStrengthPreviewMouseLeftButtonUpCommand
		{
			get
			{
				return _reduceStrengthPreviewMouseLeftButtonUpCommand
					?? (_reduceStrengthPreviewMouseLeftButtonUpCommand = new RelayCommand(
						ExecuteReduceStrengthPreviewMouseLeftButtonUpCommand));
			}
		}

		private void ExecuteReduceStrengthPreviewMouseLeftButtonUpCommand()
		{
			// Setting -1 leaves a value that matches no case in the tick handler, so a tick that
			// is already queued changes nothing.
			this._keyTimer.Tag = -1;
			this._keyTimer.Stop();
		}

		private RelayCommand _increaseStrengthPreviewMouseLeftButtonDownCommand;
		/// <summary>
		/// Gets the IncreaseStrengthPreviewMouseLeftButtonDownCommand.
		/// </summary>
		public RelayCommand IncreaseStrengthPreviewMouseLeftButtonDownCommand
		{
			get
			{
				return _increaseStrengthPreviewMouseLeftButtonDownCommand
					?? (_increaseStrengthPreviewMouseLeftButtonDownCommand = new RelayCommand(
						ExecuteIncreaseStrengthPreviewMouseLeftButtonDownCommand));
			}
		}

		private void ExecuteIncreaseStrengthPreviewMouseLeftButtonDownCommand()
		{
			this._keyTimer.Tag = 2;
			if (!this._keyTimer.IsEnabled)
			{
				this._keyTimer.Start();
			}
		}

		private RelayCommand _increaseStrengthPreviewMouseLeftButtonUpCommand;
		/// <summary>
		/// Gets the IncreaseStrengthPreviewMouseLeftButtonUpCommand.
		/// </summary>
		public RelayCommand IncreaseStrengthPreviewMouseLeftButtonUpCommand
		{
			get
			{
				return _increaseStrengthPreviewMouseLeftButtonUpCommand
					?? (_increaseStrengthPreviewMouseLeftButtonUpCommand = new RelayCommand(
						ExecuteIncreaseStrengthPreviewMouseLeftButtonUpCommand));
			}
		}

		private void ExecuteIncreaseStrengthPreviewMouseLeftButtonUpCommand()
		{
			this._keyTimer.Tag = -1;
			this._keyTimer.Stop();
		}

		#endregion

		#region 动态测温
		private RelayCommand _wideTempAutoCommand;
		/// <summary>
		/// Gets the WideTempAutoCommand.
		/// </summary>
		public RelayCommand WideTempAutoCommand
		{
			get
			{
				return _wideTempAutoCommand
					?? (_wideTempAutoCommand = new RelayCommand(
						ExecuteWideTempAutoCommand));
			}
		}

		/// <summary>
		/// Applies the same VideoPlayerType branching as the tab-change command, then updates the
		/// analysis view and clears the leakage flag.
		/// </summary>
		private void ExecuteWideTempAutoCommand()
		{
			if (_deviceVM.VideoPlayerType == 0)
			{
				_deviceVM.IsChangedAutoWide = false;
				// 直连视频，根据连续模式与手动模式的布尔值，确定是否调整最高最低温度
				_deviceVM.SetAGCParam(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
			}
			else if (_deviceVM.VideoPlayerType == VideoPlayerTypeEnum.IR)
			{
				if (!_analysisVM.IsLoadPic)
				{
					if (_irparam.WideTempAuto)
					{
						_irparam.WideUpperTemp = _analysisVM.WideUpperTemp;
						_irparam.WideLowerTemp = _analysisVM.WideLowerTemp;
						_deviceVM.IsChangedAutoWide = true;
					}
					// 回放视频
					_deviceVM.SetAGCParam(false, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
				}
				else
				{
					_deviceVM.IsChangedAutoWide = false;
					_deviceVM.SetAGCParam(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
				}
			}
			// The analysis view gets its own current upper and lower temperatures back, not the
			// model's values, together with the model's auto flag.
			_analysisVM.SetWideTemp(_irparam.WideTempAuto, _analysisVM.WideUpperTemp, _analysisVM.WideLowerTemp);
			// Clearing the shared flag makes the next leakage command take its save-and-narrow
			// branch again instead of restoring older saved values.
			LeakageState.LeakageState = false;
		}

		private RelayCommand _wideTempValueChangedCommand;
		/// <summary>
		/// Gets the WideTempValueChangedCommand.
		/// </summary>
		public RelayCommand WideTempValueChangedCommand
		{
			get
			{
				return _wideTempValueChangedCommand
					?? (_wideTempValueChangedCommand = new RelayCommand(
						ExecuteWideTempValueChangedCommand));
			}
		}

		/// <summary>
		/// Range edits take effect only in manual mode; while auto mode is on they are not sent
		/// anywhere here.
		/// </summary>
		private void ExecuteWideTempValueChangedCommand()
		{
			if (!_irparam.WideTempAuto)
			{
				_deviceVM.SetAGCParam(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
				_analysisVM.SetWideTemp(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
			}
		}

		#endregion

		#region 红外抓拍命令
		private RelayCommand _captureIrCommand;
		/// <summary>
		/// 红外抓拍命令
		/// </summary>
		public RelayCommand CaptureIrCommand
		{
			get
			{
				return _captureIrCommand
					?? (_captureIrCommand = new RelayCommand(
						ExecuteCaptureIrCommand));
			}
		}

		private void ExecuteCaptureIrCommand()
		{
			var sgd = new SaveFileDialog();
			sgd.Filter = "JPG 文件|*.JPG";
			sgd.RestoreDirectory = true;
			sgd.FilterIndex = 1;
			sgd.RestoreDirectory = true;
			// Hyphens replace colons in the time part because colons are not allowed in Windows
			// file names.
			sgd.FileName = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
			var Result = sgd.ShowDialog();
			// ShowDialog returns a nullable bool, and only an explicit true (user confirmed)
			// triggers the capture.
			if (Result.HasValue && Result == true)
			{
				_deviceVM.CaptureIrPicture(sgd.FileName.ToString());
			}
		}
		#endregion

		#region 可见抓拍命令
		private RelayCommand _captureVisCommand;
		/// <summary>
		/// 可见抓拍命令
		/// </summary>
		public RelayCommand CaptureVisCommand
		{
			get
			{
				return _captureVisCommand
					?? (_captureVisCommand = new RelayCommand(
						ExecuteCaptureVisCommand));
			}
		}

		private void ExecuteCaptureVisCommand()
		{
			var sgd = new SaveFileDialog();
			sgd.Filter = "JPG 文件|*.JPG";
			sgd.RestoreDirectory = true;
			sgd.FilterIndex = 1;
			sgd.RestoreDirectory = true;
			sgd.FileName = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
			var Result = sgd.ShowDialog();
			if (Result.HasValue && Result == true)
			{
				_deviceVM.ClientJpegCapSingle(sgd.FileName.ToString());
			}
		}

		#endregion

		#region 点，线，矩形，椭圆
		private RelayCommand<string> _drawToolTypeCommand;
		/// <summary>
		/// Gets the DrawToolTypeCommand.
		/// </summary>
		public RelayCommand<string> ExecuteDrawToolTypeCommand
		{
			get
			{
				return _drawToolTypeCommand
					?? (_drawToolTypeCommand = new RelayCommand<string>(
						ExecuteExecuteDrawToolTypeCommand));
			}
		}

		/// <summary>
		/// Broadcasts the tool name (point, line, rectangle or ellipse) through the default
		/// Messenger under DrawToolTypeEvent; nothing is drawn in this class.
		/// </summary>
		private void ExecuteExecuteDrawToolTypeCommand(string parameter)
		{
			Messenger.Default.Send<string>(parameter, NotificationMsg.DrawToolTypeEvent);
		}
		#endregion

		#region 漏检命令
		private RelayCommand _leakageCommand;

		/// <summary>
		/// Toggle flag obtained from SingleObject.getInstance(); ExecuteWideTempAutoCommand also
		/// resets it.
		/// </summary>
		SingleObject LeakageState = SingleObject.getInstance();
		/// <summary>
		/// Snapshot of the AGC state taken when leakage mode is entered, restored when it is left.
		/// </summary>
		private bool lastIsChangedAutoWide;
		private bool lastWideTempAuto;
		private double lastWideUpperTemp;
		private double lastWideLowerTemp;

		/// <summary>
		/// Gets the LeakageCommand.
		/// </summary>
		public RelayCommand LeakageCommand
		{
			get
			{
				return _leakageCommand
					?? (_leakageCommand = new RelayCommand(
						ExecuteLeakageCommand));
			}
		}

		/// <summary>
		/// Toggles leakage mode: entering saves the current AGC state and forces a manual range
		/// around the device's maximum temperature; leaving restores the saved state and re-applies
		/// it.
		/// </summary>
		private void ExecuteLeakageCommand()
		{
			if (!LeakageState.LeakageState)
			{
				LeakageState.LeakageState = true;
				this.lastIsChangedAutoWide = _deviceVM.IsChangedAutoWide;
				this.lastWideTempAuto = _irparam.WideTempAuto;
				this.lastWideUpperTemp = _irparam.WideUpperTemp;
				this.lastWideLowerTemp = _irparam.WideLowerTemp;
				_deviceVM.IsChangedAutoWide = false;
				_irparam.WideTempAuto = false;

				// The window is centred on MaxTemperature with 3 degrees each side, for example 40
				// gives a range of 37 to 43.
				_irparam.WideLowerTemp = _deviceVM.MaxTemperature - 3;

				_irparam.WideUpperTemp = _deviceVM.MaxTemperature + 3;

				_deviceVM.SetAGCParam(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
				_analysisVM.SetWideTemp(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
			}
			else
			{
				// Restores the saved values first so that the VideoPlayerType branching below
				// works on the pre-leakage settings, the same way the wide-temperature command
				// does.
				LeakageState.LeakageState = false;
				_deviceVM.IsChangedAutoWide = this.lastIsChangedAutoWide;
				_irparam.WideTempAuto = this.lastWideTempAuto;
				_irparam.WideUpperTemp = this.lastWideUpperTemp;
				_irparam.WideLowerTemp = this.lastWideLowerTemp;

				if (_deviceVM.VideoPlayerType == 0)
				{
					_deviceVM.IsChangedAutoWide = false;
					_deviceVM.SetAGCParam(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
				}
				else if (_deviceVM.VideoPlayerType == VideoPlayerTypeEnum.IR)
				{
					if (!_analysisVM.IsLoadPic)
					{
						if (_irparam.WideTempAuto)
						{
							_irparam.WideUpperTemp = _analysisVM.WideUpperTemp;
							_irparam.WideLowerTemp = _analysisVM.WideLowerTemp;
							_deviceVM.IsChangedAutoWide = true;
						}
						_deviceVM.SetAGCParam(false, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
					}
					else
					{
						_deviceVM.IsChangedAutoWide = false;
						_deviceVM.SetAGCParam(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
					}
				}
				// As in ExecuteWideTempAutoCommand, the analysis view receives its own current
				// range together with the restored auto flag.
				_analysisVM.SetWideTemp(_irparam.WideTempAuto, _analysisVM.WideUpperTemp, _analysisVM.WideLowerTemp);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Changes only StrengthValue on the shared model; unlike the click commands, it makes no
		/// SetMsxStrength or SetFusionIndex call here.
		/// </summary>
		void _keyTimer_Tick(object sender, EventArgs e)
		{
			switch ((int)this._keyTimer.Tag)
			{
				case 1:
					var strVal = IrParamModel.StrengthValue;
					strVal -= 10;
					if (strVal < IrParamModel.StrengthMinimum)
					{
						strVal = IrParamModel.StrengthMinimum;
					}

					IrParamModel.StrengthValue = strVal;
					break;
				case 2:
					strVal = IrParamModel.StrengthValue;
					strVal += 10;
					if (strVal > IrParamModel.StrengthMaximum)
					{
						strVal = IrParamModel.StrengthMaximum;
					}

					IrParamModel.StrengthValue = strVal;
					break;
			}
		}

		/// <summary>
		/// Runs the work through BeginInvoke on the application dispatcher, so the handler returns
		/// at once and the load runs later on the UI thread.
		/// </summary>
		private void OnLoadIrParamFile(bool reload)
		{
			// 如果加载本地文件同时调用 device setXXX方法，会导致界面显示卡
			// 因为相关设备的操作是在子线程，而界面操作是主线程，子线程与主线程并行操作会导致响应卡，降低使用体验
			// 因此需要在主线程加载文件
			Application.Current.Dispatcher.BeginInvoke(
				DispatcherPriority.Normal,
				new Action(() =>
				{
					if (!reload)
					{
						// The path is built from the application base directory, so it does not
						// depend on the current working directory.
						var loadIrparamFile = AppDomain.CurrentDomain.BaseDirectory + "ConfigureFile\\IRParamFile.xml";
						// A missing file sets default values and returns without touching the
						// device's visible-light setting.
						if (!File.Exists(loadIrparamFile))
						{
							// 加载异常使用默认值
							_irparam.PatternIndex = 0;
							_irparam.Palette = 0;
							_irparam.StrengthValue = 50;
							_deviceVM.Device.XDistance = 0;
							_deviceVM.Device.YDistance = 0;
							_irparam.Emissivity = 0.95d;
							_irparam.GainFactor = 0;
							return;
						}

						var root = XElement.Load(loadIrparamFile);
						var res = from ele in root.Elements("Parameters")
								  select ele;
						// Only the first Parameters element is read; a file without one leaves
						// every value unchanged.
						if (res.Count() > 0)
						{
							var info = res.First();
							var vmStr = info.Element("ViewMode").Value;// 视图模式
							int vm = 0;
							// TryParse sets its out value to 0 on failure, so an empty or
							// non-numeric ViewMode gives PatternIndex 0; the same holds for the
							// double fields below.
							int.TryParse(vmStr, out vm);

							_irparam.PatternIndex = vm;

							// Same rule as the tab-change command: visible light is on only for
							// VideoPlayerType 0 with PatternIndex 1.
							if (_deviceVM.VideoPlayerType == 0 && _irparam.PatternIndex == 1)
							{
								_deviceVM.SetVisibleLightShow(true);
							}
							else
							{
								_deviceVM.SetVisibleLightShow(false);
							}

							// Palette is set to 1 whatever the file's Palette element contains.
							_irparam.Palette = 1;// 伪彩

							var fusionStr = info.Element("StrengthValue").Value;// 融合
							double fusion = 0;
							double.TryParse(fusionStr, out fusion);
							_irparam.StrengthValue = fusion;

							var xdisStr = info.Element("XDistance").Value;
							double xDis = 0;
							double.TryParse(xdisStr, out xDis);
							_deviceVM.Device.XDistance = xDis;

							var ydisStr = info.Element("YDistance").Value;
							double yDis = 0;
							double.TryParse(ydisStr, out yDis);
							_deviceVM.Device.YDistance = yDis;

							var emityStr = info.Element("Emissivity").Value;
							// An empty or unparsable value falls back to 0.95.
							double emity = 0.95d;
							if (!double.TryParse(emityStr, out emity)) emity = 0.95d;
							_irparam.Emissivity = emity;

							var gainStr = info.Element("GainFactor").Value;
							double gain = 0;
							double.TryParse(gainStr, out gain);
							_irparam.GainFactor = gain;
						}
					}
					else
					{
						// The reload branch only pushes the model's current values to the device;
						// nothing is read from disk.
						_deviceVM.SetColorPalette(_irparam.Palette);
						_deviceVM.SetFusionPattern(_irparam.PatternIndex);
						_deviceVM.SetMsxStrength(_irparam.StrengthValue);
						_deviceVM.SetAGCParam(_irparam.WideTempAuto, _irparam.WideUpperTemp, _irparam.WideLowerTemp);
						_deviceVM.SetXFuseOffset();
						_deviceVM.SetYFuseOffset();
					}
				})
				);
		}

		/// <summary>
		/// Removes the LoadIrParam registration so the messenger no longer calls into this
		/// instance.
		/// </summary>
		public override void Cleanup()
		{
			Messenger.Default.Unregister<bool>(this, NotificationMsg.LoadIrParam);

			base.Cleanup();
		}
		#endregion

		#region Profile Configure
		/// <summary>
		/// A missing file or a missing DeviceInformation element returns without touching
		/// Device.Url or Device.Port.
		/// </summary>
		public void LoadProfile()
		{
			var configFilePath = AppDomain.CurrentDomain.BaseDirectory + "ConfigureFile\\ConfigureFile.xml";
			if (!File.Exists(configFilePath))
			{
				return;
			}
			
			var root = XElement.Load(configFilePath);
			var res = from ele in root.Elements("DeviceInformation")
					  select ele;
			if (res.Count() > 0) //found
			{
				var info = res.First();
				var ipStr = info.Element("Url").Value;
				// An empty Url falls back to the loopback address 127.0.0.1.
				if (string.IsNullOrEmpty(ipStr))
				{
					_deviceVM.Device.Url = "127.0.0.1";
				}
				else
				{
					_deviceVM.Device.Url = ipStr;
				}
				ushort port = 0;
				// A port that does not parse as ushort, such as "70000", which is above 65535,
				// falls back to 3000.
				if (ushort.TryParse(info.Element("Port").Value, out port))
				{
					_deviceVM.Device.Port = port;
				}
				else
				{
					_deviceVM.Device.Port = 3000;
				}
			}
		}
		
		/// <summary>
		/// Writes back only into an existing file; if the file has no DeviceInformation element,
		/// the document is saved unchanged.
		/// </summary>
		public void SaveProfile()
		{
			var configFilePath = AppDomain.CurrentDomain.BaseDirectory + "ConfigureFile\\ConfigureFile.xml";
			if (!File.Exists(configFilePath))
			{
				return;
			}

			var root = XElement.Load(configFilePath);
			var res = from ele in root.Elements("DeviceInformation")
					  select ele;
			if (res.Count() > 0) //found
			{
				var info = res.First();
				info.Element("Url").Value = _deviceVM.Device.Url.ToString();
				info.Element("Port").Value = _deviceVM.Device.Port.ToString();
			}
			root.Save(configFilePath);
		}

		/// <summary>
		/// Like SaveProfile, it needs the file to exist already and updates only the first
		/// Parameters element.
		/// </summary>
		public void SaveIrParamFile()
		{
			var irparamFile = AppDomain.CurrentDomain.BaseDirectory + "ConfigureFile\\IRParamFile.xml";
			if (!File.Exists(irparamFile))
			{
				return;
			}

			var root = XElement.Load(irparamFile);
			var res = from ele in root.Elements("Parameters")
					  select ele;
			if (res.Count() > 0) //found
			{
				var info = res.First();
				info.Element("ViewMode").Value = _irparam.PatternIndex.ToString();
				info.Element("Palette").Value = _irparam.Palette.ToString();
				// WideTempAuto is always written as "True" whatever the model holds, while the
				// range fields take the current values.
				info.Element("WideTempAuto").Value = "True";
				info.Element("WideMinTemp").Value = _irparam.WideLowerTemp.ToString();
				info.Element("WideMaxTemp").Value = _irparam.WideUpperTemp.ToString();
				info.Element("StrengthValue").Value = _irparam.StrengthValue.ToString();
				info.Element("XDistance").Value = _deviceVM.Device.XDistance.ToString();
				info.Element("YDistance").Value = _deviceVM.Device.YDistance.ToString();
				info.Element("Emissivity").Value = _irparam.Emissivity.ToString();
			}
			root.Save(irparamFile);
		}

		#region	广告图片加载
		/// <summary>
		/// If the XML file is missing, a template is created and the queue stays empty. If the
		/// image folder is missing, it is created and the XML is not read. Otherwise the entries
		/// are queued and stray image files are deleted.
		/// </summary>
		public void LoadAdvertisementFile()
		{
			var advertisementFilePath = AppDomain.CurrentDomain.BaseDirectory + "ConfigureFile\\AdvertisementFile.xml";
			if (!File.Exists(advertisementFilePath))//如果不存在该文件,创建一个完整的空文件
			{
				var xDoc = new XmlDocument();
				var xDecl = xDoc.CreateXmlDeclaration("1.0", "utf-8", "");
				xDoc.AppendChild(xDecl);
				var xNodeRoot = xDoc.CreateElement("Setting");
				xDoc.AppendChild(xNodeRoot);
				// The template always has two Advertisment entries, each with an empty ImageFile
				// and HyperLink.
				for (int i = 0; i < 2; i++)
				{
					var xNode = xDoc.CreateNode(XmlNodeType.Element, "Advertisment", null);
					xNodeRoot.AppendChild(xNode);
					var pictrueNode = xDoc.CreateNode(XmlNodeType.Element, "ImageFile", null);
					pictrueNode.InnerText = "";
					xNode.AppendChild(pictrueNode);
					var hyperlinkNode = xDoc.CreateNode(XmlNodeType.Element, "HyperLink", null);
					hyperlinkNode.InnerText = "";
					xNode.AppendChild(hyperlinkNode);
				}
				// A failed save is swallowed, so the method returns normally and the template is
				// retried on the next call.
				try
				{
					xDoc.Save(advertisementFilePath);
				}
				catch (Exception)
				{
				}
			}
			else
			{
				var advertisementDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "Advertisment");

				// A newly created folder is empty, so reading the list and pruning are skipped for
				// this call.
				if (!advertisementDir.Exists)
				{
					advertisementDir.Create();
				}
				else
				{
					var root = XElement.Load(advertisementFilePath);
					var res = from ele in root.Elements("Advertisment")
							  select ele;
					if (res.Count() > 0)
					{
						foreach (var arele in res)
						{
							// A missing ImageFile or HyperLink element makes .Value throw; the
							// catch then returns, which keeps the items queued so far and skips
							// the file pruning below.
							try
							{
								var info = new AdvertisementInfo();
								info.PictureName = arele.Element("ImageFile").Value;
								info.HyperLinkContent = arele.Element("HyperLink").Value;
								AdvertiseQueue.Enqueue(info);
							}
							catch (Exception)
							{
								return;
							}
						}
					}
					var fileArray = advertisementDir.GetFiles();
					{
						// A file is removed when its bare name equals no queued PictureName, for
						// example with a.jpg and b.jpg in the folder and only a.jpg listed, b.jpg
						// is deleted.
						var removeFile = fileArray.Where(f => !AdvertiseQueue.Any(adv => adv.PictureName == f.Name));
						if (removeFile.Count() > 0)
						{
							foreach (var rvFile in removeFile)
							{
								File.Delete(rvFile.FullName);
							}
						}
					}
				}
			}
		}
		#endregion
		#endregion
	}
}
