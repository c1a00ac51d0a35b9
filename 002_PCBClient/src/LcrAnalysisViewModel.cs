/*
 * Lets a user open a thermal picture through the infrared analysis SDK, shows it as a bitmap and
 * measures temperatures inside shapes drawn on a DrawingCanvas. Opening a file fills one SDK
 * handle. A fixed sequence of Get helpers then copies the image sizes, environment parameters,
 * picture metadata, the per-pixel temperature grid, palette, fusion, AGC and stored measurement
 * shapes out of that handle into fields, _baseModel, PicInfo and AreaList. Each region in AreaList
 * is tied to a canvas graphic by GraphicsId and to a text label by the label's RelateId. The
 * region's statistics come from afTemp, after canvas coordinates are scaled to raw grid
 * coordinates. Saving pushes the rendered view, the regions and the metadata back through Set
 * helpers, writes the file, then clears and rereads it.
 */
using DrawToolsLib;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PCB_Client
{
    /// <summary>
    /// One instance owns at most one SDK handle, held in _lffHandle. The Get and Set helpers return
    /// early while it is IntPtr.Zero, so they do nothing before a file is opened or after
    /// OnClearCommandExecute has destroyed the handle.
    /// </summary>
    public class LcrAnalysisViewModel:GalaSoft.MvvmLight.ViewModelBase
    {
        #region ===========# Private Field (Command) #===========

        /// <summary>
        /// Each command below is created on the first read of its property and cached here, so
        /// every binding to a property receives the same RelayCommand instance.
        /// </summary>
        private RelayCommand _selectedCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _clearCommand;
        private RelayCommand<DrawingCanvas> _updatedImageCommand;
        private RelayCommand<DrawingCanvas> _canvasMouseLeftButtonDownCommand;
        private RelayCommand<DrawingCanvas> _canvasMouseLeftButtonUpCommand;
        private RelayCommand _setPictureBasicDataCommand;
        private RelayCommand _setSamplePhotoDataCommand;
        #endregion
        #region ===========# Private Field (Data) #===========

        /// <summary>
        /// Handle filled by IR_SDK_Read and released by IR_SDK_Detory. IntPtr.Zero means no file is
        /// open, and every Get and Set helper tests for it first.
        /// </summary>
        private IntPtr _lffHandle;
        /// <summary>
        /// Path of the opened file. SaveCommand and SaveExtImage write the handle back to this same
        /// path, and SaveExtImage then reads the file again from it.
        /// </summary>
        private string _fileName;

        private PictureViewModel _picInfo;

        /// <summary>
        /// Created on first access through AreaList. Regions are kept grouped by type in the order
        /// that GetAreaName computes: lines, rectangles, ellipses, polygons, then points.
        /// </summary>
        private ObservableCollection<RegionViewModel> _areaList;

        /// <summary>
        /// The canvas's own graphics collection, captured on the first UpdateImageCommand call.
        /// OnSetAreaName and OnSelectedArea search it, so that command has to have run once before
        /// those handlers fire.
        /// </summary>
        private System.Windows.Media.VisualCollection _graphicsList;

        /// <summary>
        /// One temperature per raw pixel, row-major, so pixel (x, y) sits at index y * _rawWidth +
        /// x. GetPictureTemperatureInfo replaces it on each load, and GetAreaTemperatureInfo and
        /// Point2Temperature index into it.
        /// </summary>
        private float[] afTemp;
        /// <summary>
        /// Parameter model shared with the caller through the constructor. The SDK reads copy
        /// values into it, and SetPictureBasicData copies values out of it into the handle.
        /// </summary>
        private InfraredParamModel _baseModel;
        /// <summary>
        /// Raw-grid positions of the whole-image hottest and coldest pixels. The value (-100, -100)
        /// stands for "not found yet" and is restored by each clear.
        /// </summary>
        private Point _maxPos;
        private Point _minPos;

        /// <summary>
        /// Size of the temperature grid, read from the IR image record by GetIrInfo.
        /// GetPictureTemperatureInfo needs it before it can size afTemp.
        /// </summary>
        private ushort _rawWidth;
        private ushort _rawHeight;
        /// <summary>
        /// Size of the rendered RGB image, read from the extended image record by GetExiImgInfo.
        /// The ratio _imgWidth / _rawWidth converts display coordinates to raw ones.
        /// </summary>
        private ushort _imgWidth;
        private ushort _imgHeight;

        private IntPtr _rawIntPtr;
        private DispatcherTimer _refreshCanvasTimer = new DispatcherTimer();
        /// <summary>
        /// Backing field for TempPoint. It starts empty and later holds either a formatted
        /// temperature or "----".
        /// </summary>
        private string _tempPoint = string.Empty;
        /// <summary>
        /// Passed to MvvmLight's Set, which stores the value and raises PropertyChanged under this
        /// name only when the value actually changes.
        /// </summary>
        public const string TempPointPropertyName = "TempPoint";
        /// <summary>
        /// True from construction and after every clear, and set false once a load finishes.
        /// OnUpdateImageCommandExecute empties and reloads the canvas only while it is true.
        /// </summary>
        private bool _isLoadPic;
        /// <summary>
        /// Horizontal offset read from the fusion record. It is subtracted after a display x has
        /// been scaled to a raw column, and SetFusionInfo writes it back unchanged.
        /// </summary>
        private int _irOffsetX;
        #endregion
        #region ===========# Constructor #===========
        /// <summary>
        /// Sets the extreme positions to the (-100, -100) "none" marker and starts with IsLoadPic
        /// true. It also arms a 10 ms timer whose tick rebuilds the canvas from AreaList.
        /// </summary>
        public LcrAnalysisViewModel(InfraredParamModel data)
        {
            _baseModel = data;
            _picInfo = new PictureViewModel();

            _maxPos.X = -100;
            _maxPos.Y = -100;
            _minPos.X = -100;
            _minPos.Y = -100;
            _isLoadPic = true;
            _refreshCanvasTimer = new DispatcherTimer();
            _refreshCanvasTimer.Interval = TimeSpan.FromMilliseconds(10);
            _refreshCanvasTimer.Tick += _refreshCanvasTimer_Tick;
        }
        #endregion

        #region ===========# Public Property #===========

        /// <summary>
        /// Plain auto-property with no change notification. Every method that replaces the bitmap
        /// or rewrites its pixels raises PropertyChanged("ImageSource") itself.
        /// </summary>
        public WriteableBitmap ImageSource
        {
            get;
            set;
        }

        /// <summary>
        /// Picture metadata shown in the view: file size, resolution and times come from the opened
        /// file, and the remaining fields come from the SDK text record.
        /// </summary>
        public PictureViewModel PicInfo
        {
            get
            {
                return _picInfo;
            }
            set
            {
                _picInfo = value;
                RaisePropertyChanged("PicInfo");
            }
        }

        /// <summary>
        /// Width of the rendered image in pixels, as reported by the extended image record. It
        /// stays 0 until GetExiImgInfo has succeeded.
        /// </summary>
        public UInt16 ImgWidth
        {
            get
            {
                return _imgWidth;
            }
        }

        public UInt16 ImgHeight
        {
            get
            {
                return _imgHeight;
            }
        }

        public ObservableCollection<RegionViewModel> AreaList
        {
            get
            {
                if (_areaList == null)
                {
                    _areaList = new ObservableCollection<RegionViewModel>();
                }
                return _areaList;
            }
        }

        public bool IsLoadPic
        {
            get
            {
                return _isLoadPic;
            }
            set
            {
                _isLoadPic = value;
                RaisePropertyChanged("IsLoadPic");
            }
        }

        /// <summary>
        /// Temperature text for the last position passed to Point2Temperature: either one decimal
        /// with ℃, or "----" when the position has no valid sample.
        /// </summary>
        public string TempPoint
        {
            get
            {
                return _tempPoint;
            }
            set
            {
                Set(TempPointPropertyName, ref _tempPoint, value);
            }
        }

        /// <summary>
        /// Upper and lower AGC bounds, copied in by GetAGCInfo. These are plain auto-properties, so
        /// a binding does not see them change.
        /// </summary>
        public double WideUpperTemp
        {
            get;
            set;
        }

        public double WideLowerTemp
        {
            get;
            set;
        }
        #endregion

        #region ===========# Public Method (Command)#===========

        public RelayCommand SelectedCommand
        {
            get
            {
                return _selectedCommand ??
                    (_selectedCommand = new RelayCommand(OnSelectedCommandExecute));
            }
        }

        
        public RelayCommand ClearCommand
        {
            get
            {
                return _clearCommand ??
                    (_clearCommand = new RelayCommand(OnClearCommandExecute));
            }
        }

        /// <summary>
        /// The lambda discards the bool result of OnSaveCommandExecute, so a failed write raises
        /// nothing through this command.
        /// </summary>
        public RelayCommand SaveCommand
        {
            get
            {
                return _saveCommand ??
                    (_saveCommand = new RelayCommand(() => OnSaveCommandExecute()));
            }
        }

        public RelayCommand<DrawingCanvas> UpdateImageCommand
        {
            get
            {
                return _updatedImageCommand ??
                    (_updatedImageCommand = new RelayCommand<DrawingCanvas>(OnUpdateImageCommandExecute));
            }
        }

        public RelayCommand<DrawingCanvas> CanvasMouseLeftButtonDownCommand
        {
            get
            {
                return _canvasMouseLeftButtonDownCommand ??
                    (_canvasMouseLeftButtonDownCommand = new RelayCommand<DrawingCanvas>(OnCanvasMouseLeftButtonDownCommandExecute));
            }
        }

        public RelayCommand<DrawingCanvas> CanvasMouseLeftButtonUpCommand
        {
            get
            {
                return _canvasMouseLeftButtonUpCommand ??
                    (_canvasMouseLeftButtonUpCommand = new RelayCommand<DrawingCanvas>(OnCanvasMouseLeftButtonUpCommandExecute));
            }
        }

        public RelayCommand SetPictureBasicDataCommand
        {
            get
            {
                return _setPictureBasicDataCommand ??
                    (_setPictureBasicDataCommand = new RelayCommand(OnSetPictureBasicDataCommandExecute));
            }
        }


        public RelayCommand SetSamplePhotoDataCommand
        {
            get
            {
                return _setSamplePhotoDataCommand ??
                    (_setSamplePhotoDataCommand = new RelayCommand(OnSamplePhotoDataCommandExecute));
            }
        }
        #endregion

        #region ===========# Private Method (Command) #===========
        /// <summary>
        /// Lets the user pick a JPEG file, decodes it only to learn its pixel size for PicInfo, and
        /// clears any previous picture. It then opens the file with the SDK and, on success, pulls
        /// every part of the picture out of the handle in a fixed order. A non-zero read result
        /// shows an error box instead.
        /// </summary>
        private void OnSelectedCommandExecute()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "JPEG|*.JPG";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            bool? result = openFileDialog.ShowDialog();
            if (result == true)
            {
                // The whole file is read into memory so a MemoryStream can feed the decoder. Only
                // the decoded pixel width and height are kept after the using block ends.
                byte[] bdata = System.IO.File.ReadAllBytes(openFileDialog.FileName);
                int picWidth = 0;
                int picHeight = 0;
                using (MemoryStream ms = new MemoryStream(bdata, false))
                {
                    BitmapImage bf = new BitmapImage();
                    bf.BeginInit();
                    bf.StreamSource = ms;
                    bf.EndInit();
                    picWidth = bf.PixelWidth;
                    picHeight = bf.PixelHeight;
                }
                _fileName = openFileDialog.FileName;
                FileInfo fi = new FileInfo(openFileDialog.FileName);
                // Size in KiB as a double; for example, 153600 bytes gives 150.0.
                PicInfo.FileSize = fi.Length / 1024d;
                // Formatted as "width * height"; for example, "640 * 480".
                PicInfo.Resolution = string.Format("{0} * {1}", picWidth, picHeight);
                PicInfo.CreationTime = fi.CreationTime;
                PicInfo.LastWriteTime = fi.LastWriteTime;
                // Clearing first destroys the previous handle and resets all state, because
                // IR_SDK_Read writes a new handle into the same field.
                OnClearCommandExecute();
                // Zero means success here, as it does for every SDK call in this class.
                int ret = IrAnalysisSDK.IR_SDK_Read(openFileDialog.FileName,ref _lffHandle);
                if (ret == 0)
                {
                    GetIrInfo();
                    // A raw size of 0 x 0 means GetIrInfo found no IR image. The load stops with a
                    // warning in the current UI language, and IsLoadPic stays true.
                    if (_rawWidth == 0 && _rawHeight == 0)
                    {
                        if(App.Culture.Equals("en-US"))
                            MessageBoxX.Warning("Unable to load images!!!");
                        else
                            MessageBoxX.Warning("无法加载图片！！！");
                        return;
                    }
                    // Order matters here. The environment, metadata and extended image size come
                    // first, and temperatures must follow GetIrInfo because they need the raw
                    // size. Writing the palette and the AGC setting each renders the image through
                    // ImageSourceUpdated, which needs the image size read earlier. Measurement
                    // shapes are appended to AreaList last.
                    GetPictureBasicData();
                    GetSamplePhotoData();
                    GetExiImgInfo();
                    GetPictureTemperatureInfo();
                    // The SDK palette mode is mapped to a UI index (mode 1→0, 3→1, 4→2) and stored
                    // in _baseModel. The same index is then written back unchanged, and that write
                    // is what first renders the IR image.
                    int palette = GetColorPaleteIndex();
                    _baseModel.Palette = palette;
                    // Reads the IR x-offset that GetAreaTemperatureInfo and Point2Temperature
                    // subtract, together with the fusion level.
                    GetFusionInfo();
                    _baseModel.PatternIndex = 0;
                    //重新设置伪彩
                    SetColorPaleteIndex(palette);
                    // Switches AGC to automatic. The 50 and 0 bounds are sent along in the same
                    // record, and the image is rendered again if the write succeeds.
                    SetAGCInfo(true, 50, 0);
                    GetAGCInfo();
                    GetMeasureInfo();
                    // Broadcasts a null payload under the AutoTempSpan token through the MvvmLight
                    // messenger, for any recipient registered for that token.
                    Messenger.Default.Send((object)null, NotificationMsg.AutoTempSpan);
                    IsLoadPic = false;
                }
                else
                {
                    MessageBoxX.Error("选择打开的文件格式不正确，请选择FFF图片格式");
                }
            }
        }

        /// <summary>
        /// Writes the handle's current contents to _fileName, overwriting the file. It returns true
        /// only when the SDK returns 0, and any exception is turned into false.
        /// </summary>
        private bool OnSaveCommandExecute()
        {
            try
            {
                int ret = IrAnalysisSDK.IR_SDK_Write(_lffHandle, _fileName);
                return ret == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the view model to its "no picture" state. It drops the bitmap, zeroes the raw
        /// size and the environment values in _baseModel, resets the extreme markers and destroys
        /// the SDK handle. PicInfo and AreaList are left as they are.
        /// </summary>
        private void OnClearCommandExecute()
        {
            IsLoadPic = true;
            ImageSource = null;
            RaisePropertyChanged("ImageSource");
            _rawIntPtr = IntPtr.Zero;
            _rawWidth = 0;
            _rawHeight = 0;

            _maxPos.X = -100;
            _maxPos.Y = -100;
            _minPos.X = -100;
            _minPos.Y = -100;

            _baseModel.Emissivity = 0;
            _baseModel.AtmTemp = 0;
            _baseModel.AtmTrans = 0;
            _baseModel.BkgTemp = 0;
            _baseModel.WinTemp = 0;
            _baseModel.WinTrans = 0;

            // Array.Clear zeroes the values but keeps the array; GetPictureTemperatureInfo
            // allocates a new one on the next load.
            if (afTemp != null)
            {
                Array.Clear(afTemp, 0, afTemp.Length);
            }
            if (_lffHandle != IntPtr.Zero)
            {
                // The handle is passed by ref, and the field is set to IntPtr.Zero here only when
                // IR_SDK_Detory returns 0.
                int ret = IrAnalysisSDK.IR_SDK_Detory(ref _lffHandle);
                if (ret == 0)
                    _lffHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Captures the canvas's graphics collection the first time it is called. While _isLoadPic
        /// is true, it empties the canvas and AreaList and schedules one LoadGraphicsToCanvas call
        /// through the timer, with the canvas carried in the timer's Tag.
        /// </summary>
        private void OnUpdateImageCommandExecute(DrawingCanvas drawingCanvas)
        {
            if (drawingCanvas == null)
                return;
            if (_graphicsList == null)
            {
                _graphicsList = drawingCanvas.graphicsList;
            }
            if (!_isLoadPic) return;
                // This line and the AreaList.Clear after it run only when _isLoadPic is true; the
                // return above guards both lines despite the indentation.
                drawingCanvas.graphicsList.Clear();
            AreaList.Clear();
            // Calls that arrive while a tick is still pending reuse it instead of restarting the
            // timer, so a burst of updates rebuilds the canvas only once.
            if (!_refreshCanvasTimer.IsEnabled)
            {
                _refreshCanvasTimer.Tag = drawingCanvas;
                _refreshCanvasTimer.Start();
            }
        }

        private void OnCanvasMouseLeftButtonDownCommandExecute(DrawingCanvas  drawingCanvas)
        {
        }

        /// <summary>
        /// Runs when the mouse is released on the canvas. With a drawing tool active, the newest
        /// graphic is treated as a shape just drawn and gets a region, a name and a label. With the
        /// selection cursor, each selected graphic is processed: a moved label updates the region's
        /// name position, and a moved or resized shape has its pixels and temperatures recomputed.
        /// </summary>
        private void OnCanvasMouseLeftButtonUpCommandExecute(DrawingCanvas drawingCanvas)
        {
            if (drawingCanvas == null)
                return;
            
            if (drawingCanvas.Tool != ToolType.SelectableCursor)
            {
                // The shape just drawn is the last entry in the graphics list; an empty list means
                // nothing was drawn.
                int index = drawingCanvas.graphicsList.Count - 1;
                if (index == -1)
                    return;

                GraphicsBase graphicsBase = (GraphicsBase)drawingCanvas.graphicsList[index];
                // Text blocks and arrows are annotations, so they get no region and no temperature
                // label.
                if (graphicsBase.GetGraphicsType() == GraphicsBase.GraphicsTypes.Text || graphicsBase.GetGraphicsType() == GraphicsBase.GraphicsTypes.myArrow)
                    return;
                RegionViewModel areaInfo = new RegionViewModel();
                areaInfo.Id = Guid.NewGuid().ToString("N");
                areaInfo.Emissivity = _baseModel.Emissivity;
                // The label box is 80 x 30 canvas units, and nameX/nameY is its top-left corner.
                // posX/posY is the point on the shape that the label refers to.
                // left/top/right/bottom bound the pixel scan that follows.
                double nameWidth = 80;
                double nameHeight = 30;
                double nameX = 0;
                double nameY = 0;
                double posX = 0;
                double posY = 0;
                double left = 0;
                double top = 0;
                double right = 0;
                double bottom = 0;

                switch (graphicsBase.GetGraphicsType())
                {
                    case GraphicsBase.GraphicsTypes.myCrossMarker:
                        GraphicsCross myCrossMarker = graphicsBase as GraphicsCross;
                        areaInfo.Type = (int)RegionType.Point;
                        // The cross label is centred on the marker and kept inside the canvas. On
                        // a canvas 640 wide, centre x 620 gives 620 + 40 > 640, so nameX is 560;
                        // centre x 30 gives 30 - 40 < 0, so nameX is 0; centre x 300 gives nameX
                        // 260.
                        if (myCrossMarker.Center.X + nameWidth /2  > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        else if(myCrossMarker.Center.X - nameWidth / 2 < 0)
                        {
                            nameX = 0;
                        }
                        else
                        {
                            nameX = myCrossMarker.Center.X - nameWidth /2 ;
                        }

                        // The label goes 10 units above the marker unless it would leave the top
                        // edge. For centre y 25, 25 - 30 - 10 < 0, so the label is placed below
                        // the marker at y 35.
                        if (myCrossMarker.Center.Y - nameHeight - 10 < 0)
                        {
                            nameY = myCrossMarker.Center.Y + 10;
                        }
                        else
                        {
                            nameY = myCrossMarker.Center.Y - 10 - nameHeight;
                        }
                        right = left = myCrossMarker.Center.X;
                        bottom = top = myCrossMarker.Center.Y;
                        posX = left;
                        posY = top;
                        // MarkerPos holds the label's centre; for example, nameX 260 and nameY 100
                        // give (300, 115).
                        myCrossMarker.MarkerPosX = nameX + nameWidth / 2;
                        myCrossMarker.MarkerPosY = nameY + nameHeight / 2;
                        areaInfo.XList.Add(myCrossMarker.Center.X);
                        areaInfo.YList.Add(myCrossMarker.Center.Y);
                        break;
                    case GraphicsBase.GraphicsTypes.myLine:
                        GraphicsLine myLine = graphicsBase as GraphicsLine;
                        areaInfo.Type = (int)RegionType.Line;
                        // The label is centred horizontally on the line's midpoint whichever way
                        // the line was drawn. For start x 100 and end x 300, nameX = 100 + (200 -
                        // 80) / 2 = 160, so the box spans 160 to 240 around x 200.
                        if (myLine.Start.X > myLine.End.X)
                        {
                            left = myLine.End.X;
                            right = myLine.Start.X;
                            nameX = (myLine.Start.X - myLine.End.X - nameWidth) / 2 + myLine.End.X;
                        }
                        else
                        {
                            left = myLine.Start.X;
                            right = myLine.End.X;
                            nameX = myLine.Start.X + (myLine.End.X - myLine.Start.X - nameWidth) / 2;
                        }
                        posX = left + (right - left) / 2;
                        // If the label runs past the right edge it is pushed back inside. If it
                        // would start left of 0, it starts 2 units right of the line's left end
                        // instead.
                        if (nameX + nameWidth > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        else if (nameX < 0)
                        {
                            nameX = myLine.Start.X < myLine.End.X ? myLine.Start.X + 2 : myLine.End.X + 2;
                        }

                        // The vertical placement mirrors the horizontal one: the label is centred
                        // on the midpoint height, then clamped at the bottom edge or moved 2 units
                        // below the upper end.
                        if (myLine.Start.Y > myLine.End.Y)
                        {
                            bottom = myLine.Start.Y;
                            top = myLine.End.Y;
                            nameY = myLine.End.Y + (myLine.Start.Y - myLine.End.Y - nameHeight) / 2;
                        }
                        else
                        {
                            top = myLine.Start.Y;
                            bottom = myLine.End.Y;
                            nameY = myLine.Start.Y + (myLine.End.Y - myLine.Start.Y - nameHeight) / 2;
                        }
                        posY = top + (bottom - top) / 2;
                        if (nameY + nameHeight > drawingCanvas.ActualHeight)
                        {
                            nameY = drawingCanvas.ActualHeight - nameHeight;
                        }
                        else if (nameY < 0)
                        {
                            nameY = myLine.Start.Y < myLine.End.Y ? myLine.Start.Y + 2 : myLine.End.Y + 2;
                        }
                        myLine.MarkerPosX = nameX + nameWidth / 2;
                        myLine.MarkerPosY = nameY + nameHeight / 2;
                        // Start is stored before end, so LoadGraphicsToCanvas rebuilds the line
                        // with its original direction.
                        areaInfo.XList.Add(myLine.Start.X);
                        areaInfo.YList.Add(myLine.Start.Y);
                        areaInfo.XList.Add(myLine.End.X);
                        areaInfo.YList.Add(myLine.End.Y);
                        break;
                    case GraphicsBase.GraphicsTypes.myRectangle:
                        GraphicsRectangle myRectangle = graphicsBase as GraphicsRectangle;
                        areaInfo.Type = (int)RegionType.Rect;
                        // The corners are normalised, so left <= right whichever way the rectangle
                        // was dragged. The label sits at the left edge.
                        if (myRectangle.Left > myRectangle.Right)
                        {
                            nameX = myRectangle.Right;
                            left = myRectangle.Right;
                            right = myRectangle.Left;
                        }
                        else
                        {
                            nameX = myRectangle.Left;
                            left = myRectangle.Left;
                            right = myRectangle.Right;
                        }
                        posX = left + (right - left) / 2;
                        if (nameX + nameWidth > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        if (myRectangle.Top > myRectangle.Bottom)
                        {
                            // The label sits directly above the top edge and is clamped to 0. For
                            // top 20, nameY = 20 - 30 = -10, which becomes 0, so the label
                            // overlaps the shape.
                            nameY = myRectangle.Bottom - nameHeight;
                            top = myRectangle.Bottom;
                            bottom = myRectangle.Top;
                        }
                        else
                        {
                            nameY = myRectangle.Top - nameHeight;
                            top = myRectangle.Top;
                            bottom = myRectangle.Bottom;
                        }
                        posY = top + (bottom - top) / 2;
                        if (nameY < 0)
                        {
                            nameY = 0;
                        }
                        myRectangle.MarkerPosX = nameX + nameWidth / 2;
                        myRectangle.MarkerPosY = nameY + nameHeight / 2;
                        // The stored corners are normalised as XList = [left, right] and YList =
                        // [top, bottom]. SetMeasureInfo turns them into a box's x, y, width and
                        // height.
                        areaInfo.XList.Add(left);
                        areaInfo.XList.Add(right);
                        areaInfo.YList.Add(top);
                        areaInfo.YList.Add(bottom);
                        break;
                    case GraphicsBase.GraphicsTypes.myEllipse:
                        // The ellipse uses the same bounding-box rules and label placement as the
                        // rectangle.
                        GraphicsEllipse mEllipse = graphicsBase as GraphicsEllipse;
                        areaInfo.Type = (int)RegionType.Ellipse;
                        if (mEllipse.Left > mEllipse.Right)
                        {
                            nameX = mEllipse.Right;
                            left = mEllipse.Right;
                            right = mEllipse.Left;
                        }
                        else
                        {
                            nameX = mEllipse.Left;
                            left = mEllipse.Left;
                            right = mEllipse.Right;
                        }
                        posX = left + (right - left) / 2;
                        if (nameX + nameWidth > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        if (mEllipse.Top > mEllipse.Bottom)
                        {
                            nameY = mEllipse.Bottom - nameHeight;
                            top = mEllipse.Bottom;
                            bottom = mEllipse.Top;
                        }
                        else
                        {
                            nameY = mEllipse.Top - nameHeight;
                            top = mEllipse.Top;
                            bottom = mEllipse.Bottom;
                        }
                        posY = top + (bottom - top) / 2;
                        if (nameY < 0)
                        {
                            nameY = 0;
                        }
                        mEllipse.MarkerPosX = nameX + nameWidth / 2;
                        mEllipse.MarkerPosY = nameY + nameHeight / 2;
                        areaInfo.XList.Add(left);
                        areaInfo.XList.Add(right);
                        areaInfo.YList.Add(top);
                        areaInfo.YList.Add(bottom);
                        break;
                    case GraphicsBase.GraphicsTypes.myPolyLine:
                        GraphicsPolyLine myPolyLine = graphicsBase as GraphicsPolyLine;
                        // The polygon's label is placed at its first vertex, shifted left or up
                        // only as far as needed to stay within the canvas's right and bottom
                        // edges.
                        Point[] points = myPolyLine.GetPoints();
                        areaInfo.Type = (int)RegionType.PolyLine;
                        if (points[0].X + nameWidth > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        else
                        {
                            nameX = points[0].X;
                        }
                        if (points[0].Y + nameHeight > drawingCanvas.ActualHeight)
                        {
                            nameY = drawingCanvas.ActualHeight - nameHeight;
                        }
                        else
                        {
                            nameY = points[0].Y;
                        }
                        // The bounding box is seeded with the raw size as minima and 0 as maxima,
                        // then widened by every vertex. For vertices with x values 50, 120 and 90,
                        // this gives left 50 and right 120.
                        left = _rawWidth;
                        top = _rawHeight;
                        right = 0;
                        bottom = 0;
                        for (int i = 0; i < points.Length; i++)
                        {
                            if ((points[i].X) > right)
                            {
                                right = points[i].X;
                            }
                            if ((points[i].X) < left)
                            {
                                left = points[i].X;
                            }
                            if (points[i].Y > bottom)
                            {
                                bottom = points[i].Y;
                            }
                            if (points[i].Y < top)
                            {
                                top = points[i].Y;
                            }
                            areaInfo.XList.Add(points[i].X);
                            areaInfo.YList.Add(points[i].Y);
                        }
                        // The polygon's label refers to its first vertex rather than to a centre.
                        posX = points[0].X;
                        posY = points[0].Y;
                        myPolyLine.MarkerPosX = nameX + nameWidth / 2;
                        myPolyLine.MarkerPosY = nameY + nameHeight / 2;
                        break;
                }
                string name = string.Empty;
                int location;
                // Returns the first free name for this shape type, such as Re2, and the index that
                // keeps AreaList grouped by type.
                GetAreaName(areaInfo.Type, out name, out location);
                areaInfo.Name = name;
                areaInfo.NameX = nameX;
                areaInfo.NameY = nameY;
                areaInfo.GraphicsId = graphicsBase.Id;
                // Inserting at the computed location, rather than appending, keeps all lines
                // before rectangles, rectangles before ellipses, and so on.
                AreaList.Insert(location, areaInfo);
                // These subscriptions let a rename or a selection made on the region update the
                // label text or the canvas selection.
                areaInfo.SetNameEventHandler += OnSetAreaName;
                areaInfo.SelectedEventHandler += OnSelectedArea;
                // The scan stops at the last canvas pixel. On a canvas 640 wide, a right edge of
                // 650 becomes 639.
                double rightMax = right >= drawingCanvas.ActualWidth ? drawingCanvas.ActualWidth - 1 : right;
                double bottomMax = bottom >= drawingCanvas.ActualHeight ? drawingCanvas.ActualHeight - 1 : bottom;
                // Every integer point in the bounding box is tested with the shape's Contains, and
                // the points inside are kept, so the work grows with the box area. A box from
                // (0,0) to (100,50) makes 101 * 51 = 5151 tests. The (int) casts truncate the left
                // and top edges toward zero.
                for (int i = (int)left; i <= rightMax; i++)
                {
                    for (int j = (int)top; j <= bottomMax; j++)
                    {
                        Point point = new Point((double)i, (double)j);
                        if (graphicsBase.Contains(point))
                        {
                            areaInfo.Points.Add(point);
                        }
                    }
                }
                // Fills MaxTemp, MinTemp, AvgTemp and their positions from afTemp, using the point
                // list just built.
                GetAreaTemperatureInfo(areaInfo);
                string text = string.Empty;
                // Shapes with an area show their maximum and points show their average.
                // GetAreaTemperatureInfo leaves MaxTemp at -200 when no sample falls inside the
                // grid, and the < -100 test then shows "----".
                if (areaInfo.Type != (int)RegionType.Point)
                {
                    string max = areaInfo.MaxTemp < -100 ? "----" : string.Format("{0:0.0}℃", areaInfo.MaxTemp);
                    text = string.Format("{0}\nMax : {1}", areaInfo.Name, max);
                }
                else
                {
                    string avg = areaInfo.MaxTemp < -100 ? "----" : string.Format("{0:0.0}℃", areaInfo.AvgTemp);
                    text = string.Format("{0}\nAvg : {1}", areaInfo.Name, avg);
                }
                // The label box spans nameX..nameX+80 by nameY..nameY+30 and points at (posX,
                // posY). It uses light grey (218, 218, 218) text at size 12, with the canvas's
                // font settings and scale.
                GraphicsTextBlock graphicsText = new GraphicsTextBlock(text,
                    nameX, nameY, nameX + nameWidth, nameY + nameHeight,
                    posX, posY,
                    Color.FromRgb((byte)218, (byte)218, (byte)218),
                    12.0,
                    drawingCanvas.TextFontFamilyName,
                    drawingCanvas.TextFontStyle,
                    drawingCanvas.TextFontWeight,
                    drawingCanvas.TextFontStretch,
                    drawingCanvas.ActualScale
                    );
                drawingCanvas.graphicsList.Add(graphicsText);
                // RelateId ties the label to its shape's Id. GetGraphicsByRelateId, CascadeDelete,
                // OnSetAreaName and the selection branch below all find labels this way.
                graphicsText.RelateId = graphicsBase.Id;
                drawingCanvas.RefreshClip();
            }
            else
            {
                // Triangles and arrows are skipped. A selected label is treated as a moved label;
                // any other selected graphic is treated as a moved or resized shape.
                foreach (GraphicsBase graphics in drawingCanvas.graphicsList)
                {
                    if (graphics.IsSelected == true && graphics.GetGraphicsType() != GraphicsBase.GraphicsTypes.Triangle && graphics.GetGraphicsType() != GraphicsBase.GraphicsTypes.myArrow)
                    {
                        if (graphics.GetGraphicsType() == GraphicsBase.GraphicsTypes.Text)
                        {
                            GraphicsTextBlock text = graphics as GraphicsTextBlock;
                            GraphicsBase areaGraphic = null;
                            // Finds the shape whose Id equals the label's RelateId. If more than
                            // one matches, the last one in the list wins.
                            foreach (Visual visual in drawingCanvas.graphicsList)
                            {
                                GraphicsBase dest = (GraphicsBase)visual;
                                if (dest.Id == text.RelateId)
                                {
                                    areaGraphic = dest;
                                }
                            }
                            if (areaGraphic != null)
                            {
                                // The shape's marker follows the label's new centre; for a label
                                // from (100, 40) to (180, 70), that is (140, 55).
                                areaGraphic.MarkerPosX = (text.Right - text.Left) / 2 + text.Left;
                                areaGraphic.MarkerPosY = (text.Bottom - text.Top) / 2 + text.Top;
                            }

                            RegionViewModel regionInfo = null;
                            
                            try
                            {
                                // First throws when no region has this graphic's Id. The catch
                                // then returns from the whole handler, so later selected graphics
                                // and the final RefreshClip are skipped.
                                regionInfo = AreaList.First(a => a.GraphicsId == text.RelateId);
                            }
                            catch (Exception)
                            {
                                return;
                            }
                            if (regionInfo != null)
                            {
                                regionInfo.NameX = text.Left;
                                regionInfo.NameY = text.Top;
                            }

                        }
                        else
                        {
                            RegionViewModel regionInfo = null;
                            try
                            {
                                regionInfo = AreaList.First(a => a.GraphicsId == graphics.Id);
                            }
                            catch (Exception)
                            {
                                return;
                            }
                            // The extreme positions are reset to (-1, -1) and the coordinate lists
                            // are emptied, because the switch below refills them from the shape's
                            // current geometry.
                            regionInfo.MaxPos = new Point(-1,-1);
                            regionInfo.MinPos = new Point(-1,-1);
                            regionInfo.XList.Clear();
                            regionInfo.YList.Clear();

                            double NameWidth = 80;
                            double NameHeight = 30;
                            double NameX = 0;
                            double NameY = 0;
                            double PosX = 0;
                            double PosY = 0;
                            double left = 0;
                            double right = 0;
                            double top = 0;
                            double bottom = 0;
                            // The bounding box, the anchor PosX/PosY and the coordinate lists
                            // rebuilt in each case drive the pixel scan and label update below.
                            // The lists use the same layouts as in the drawing branch.
                            switch (graphics.GetGraphicsType())
                            {
                                case GraphicsBase.GraphicsTypes.myCrossMarker:
                                    GraphicsCross myCrossMarker = graphics as GraphicsCross;
                                    if (myCrossMarker.Center.X + NameWidth / 2 > drawingCanvas.ActualWidth)
                                    {
                                        NameX = drawingCanvas.ActualWidth - NameWidth / 2;
                                    }
                                    else if (myCrossMarker.Center.X - NameHeight / 2 < 0)
                                    {
                                        NameX = 0;
                                    }
                                    else
                                    {
                                        NameX = myCrossMarker.Center.X - NameHeight / 2;
                                    }

                                    if (myCrossMarker.Center.Y - NameHeight - 10 < 0)
                                    {
                                        NameY = myCrossMarker.Center.Y + 10;
                                    }
                                    else
                                    {
                                        NameY = myCrossMarker.Center.Y - 10 - NameHeight;
                                    }
                                    right = left = myCrossMarker.Center.X;
                                    bottom = top = myCrossMarker.Center.Y;
                                    PosX = left;
                                    PosY = top;

                                    regionInfo.XList.Add(myCrossMarker.Center.X);
                                    regionInfo.YList.Add(myCrossMarker.Center.Y);
                                    break;
                                case GraphicsBase.GraphicsTypes.myLine:
                                    GraphicsLine myLine = graphics as GraphicsLine;
                                    if (myLine.Start.X > myLine.End.X)
                                    {
                                        left = myLine.End.X;
                                        right = myLine.Start.X;
                                        NameX = (myLine.Start.X - myLine.End.X - NameWidth) / 2 + myLine.End.X;
                                    }
                                    else
                                    {
                                        left = myLine.Start.X;
                                        right = myLine.End.X;
                                        NameX = myLine.Start.X + (myLine.End.X - myLine.Start.X - NameWidth) / 2;
                                    }
                                    PosX = left + (right - left) / 2;
                                    if (NameX + NameWidth > drawingCanvas.ActualWidth)
                                    {
                                        NameX = drawingCanvas.ActualWidth - NameWidth;
                                    }
                                    else if (NameX < 0)
                                    {
                                        NameX = myLine.Start.X < myLine.End.X ? myLine.Start.X + 2 : myLine.End.X + 2;
                                    }

                                    if (myLine.Start.Y > myLine.End.Y)
                                    {
                                        top = myLine.End.Y;
                                        bottom = myLine.Start.Y;
                                        NameY = myLine.End.Y + (myLine.Start.Y - myLine.End.Y - NameHeight) / 2;
                                    }
                                    else
                                    {
                                        top = myLine.Start.Y;
                                        bottom = myLine.End.Y;
                                        NameY = myLine.Start.Y + (myLine.End.Y - myLine.Start.Y - NameHeight) / 2;
                                    }
                                    PosY = top + (bottom - top) / 2;
                                    if (NameY + NameHeight > drawingCanvas.ActualHeight)
                                    {
                                        NameY = drawingCanvas.ActualHeight - NameHeight;
                                    }
                                    else if (NameY < 0)
                                    {
                                        NameY = myLine.Start.Y < myLine.End.Y ? myLine.Start.Y + 2 : myLine.End.Y + 2;
                                    }
                                    // The line's coordinate lists are filled as XList = [start.X,
                                    // end.X] and YList = [start.Y, end.Y], the same layout the
                                    // drawing branch produces.
                                    regionInfo.XList.Add(myLine.Start.X);
                                    regionInfo.XList.Add(myLine.End.X);
                                    regionInfo.YList.Add(myLine.Start.Y);
                                    regionInfo.YList.Add(myLine.End.Y);
                                    break;
                                case GraphicsBase.GraphicsTypes.myRectangle:
                                    GraphicsRectangle myRectangle = graphics as GraphicsRectangle;
                                    if (myRectangle.Left > myRectangle.Right)
                                    {
                                        NameX = myRectangle.Right;
                                        left = myRectangle.Right;
                                        right = myRectangle.Left;
                                    }
                                    else
                                    {
                                        NameX = myRectangle.Left;
                                        left = myRectangle.Left;
                                        right = myRectangle.Right;
                                    }
                                    PosX = left + (right - left) / 2;
                                    if (NameX + NameWidth > drawingCanvas.ActualWidth)
                                    {
                                        NameX = drawingCanvas.ActualWidth - NameWidth;
                                    }
                                    if (myRectangle.Top > myRectangle.Bottom)
                                    {
                                        NameY = myRectangle.Bottom - NameHeight;
                                        top = myRectangle.Bottom;
                                        bottom = myRectangle.Top;
                                    }
                                    else
                                    {
                                        NameY = myRectangle.Top - NameHeight;
                                        top = myRectangle.Top;
                                        bottom = myRectangle.Bottom;
                                    }
                                    PosY = top + (bottom - top) / 2;
                                    if (NameY < 0)
                                    {
                                        NameY = 0;
                                    }

                                    regionInfo.XList.Add(left);
                                    regionInfo.XList.Add(right);
                                    regionInfo.YList.Add(top);
                                    regionInfo.YList.Add(bottom);
                                    break;
                                case GraphicsBase.GraphicsTypes.myEllipse:
                                    GraphicsEllipse myEllipse = graphics as GraphicsEllipse;
                                    if (myEllipse.Left > myEllipse.Right)
                                    {
                                        NameX = myEllipse.Right;
                                        left = myEllipse.Right;
                                        right = myEllipse.Left;
                                    }
                                    else
                                    {
                                        NameX = myEllipse.Left;
                                        left = myEllipse.Left;
                                        right = myEllipse.Right;
                                    }
                                    PosX = left + (right - left) / 2;
                                    if (NameX + NameWidth > drawingCanvas.ActualWidth)
                                    {
                                        NameX = drawingCanvas.ActualWidth - NameWidth;
                                    }
                                    if (myEllipse.Top > myEllipse.Bottom)
                                    {
                                        NameY = myEllipse.Bottom - NameHeight;
                                        top = myEllipse.Bottom;
                                        bottom = myEllipse.Top;
                                    }
                                    else
                                    {
                                        NameY = myEllipse.Top - NameHeight;
                                        top = myEllipse.Top;
                                        bottom = myEllipse.Bottom;
                                    }
                                    PosY = top + (bottom - top) / 2;
                                    if (NameY < 0)
                                    {
                                        NameY = 0;
                                    }

                                    regionInfo.XList.Add(left);
                                    regionInfo.XList.Add(right);
                                    regionInfo.YList.Add(top);
                                    regionInfo.YList.Add(bottom);
                                    break;
                                case GraphicsBase.GraphicsTypes.myPolyLine:
                                    GraphicsPolyLine myPolyLine = graphics as GraphicsPolyLine;
                                    // The polygon case recomputes the min/max box over every
                                    // vertex and re-adds each vertex to the lists, in the same way
                                    // as when the polygon was drawn.
                                    Point[] points = myPolyLine.GetPoints();
                                    if (points[0].X + NameWidth > drawingCanvas.ActualWidth)
                                    {
                                        NameX = drawingCanvas.ActualWidth - NameWidth;
                                    }
                                    else
                                    {
                                        NameX = points[0].X;
                                    }
                                    if (points[0].Y + NameHeight > drawingCanvas.ActualHeight)
                                    {
                                        NameY = drawingCanvas.ActualHeight - NameHeight;
                                    }
                                    else
                                    {
                                        NameY = points[0].Y;
                                    }

                                    left = _rawWidth;
                                    top =  _rawHeight;
                                    right = 0;
                                    bottom = 0;
                                    for (int i = 0; i < points.Length; i++)
                                    {
                                        if ((points[i].X) > right)
                                        {
                                            right = points[i].X;
                                        }
                                        if ((points[i].X) < left)
                                        {
                                            left = points[i].X;
                                        }
                                        if (points[i].Y > bottom)
                                        {
                                            bottom = points[i].Y;
                                        }
                                        if (points[i].Y < top)
                                        {
                                            top = points[i].Y;
                                        }
                                        regionInfo.XList.Add(points[i].X );
                                        regionInfo.YList.Add(points[i].Y );
                                    }
                                    PosX = points[0].X;
                                    PosY = points[0].Y;
                                    break;
                            }
                            // The old pixel set is dropped, so the rescan reflects only the
                            // shape's new geometry.
                            regionInfo.Points.Clear();
                            //生成区域
                            double maxX = right >= drawingCanvas.ActualWidth ? drawingCanvas.ActualWidth - 1 : right;
                            // The scan is clamped to the last canvas row, as in the drawing
                            // branch.
                            double maxY = bottom >= drawingCanvas.ActualHeight ? drawingCanvas.ActualHeight - 1 : bottom;
                            for (int i = (int)left; i <= maxX; i++)
                            {
                                for (int j = (int)top; j <= maxY; j++)
                                {
                                    Point point = new Point((double)i , (double)j);
                                    if (graphics.Contains(point))
                                    {
                                        regionInfo.Points.Add(point);
                                    }
                                }
                            }
                            // The temperatures are recomputed from the new point list before the
                            // labels are rewritten, so the label shows the updated values.
                            GetAreaTemperatureInfo(regionInfo);
                            // GetGraphicsByRelateId returns only text labels, so the Triangle test
                            // in the loop is a second guard.
                            List<GraphicsBase> graphicsList = GetGraphicsByRelateId(drawingCanvas, graphics.Id);
                           foreach (GraphicsBase graphicsDest in graphicsList)
                            {
                                if (graphicsDest.GetGraphicsType() == GraphicsBase.GraphicsTypes.Triangle)
                                {
                                    continue;
                                }
                                if (graphicsDest.GetGraphicsType() == GraphicsBase.GraphicsTypes.Text)
                                {
                                    GraphicsTextBlock text = graphicsDest as GraphicsTextBlock;
                                    string texts = string.Empty;
                                    if (regionInfo.Type != (int)RegionType.Point)
                                    {
                                        string max = regionInfo.MaxTemp < -100 ? "----" : string.Format("{0:0.0}℃", regionInfo.MaxTemp);
                                        texts = string.Format("{0}\nMax : {1}", regionInfo.Name, max);
                                    }
                                    else
                                    {
                                        string avg = regionInfo.MaxTemp < -100 ? "----" : string.Format("{0:0.0}℃", regionInfo.AvgTemp);
                                        texts = string.Format("{0}\nAvg : {1}", regionInfo.Name, avg);
                                    }
                                    // The label is rebuilt in the same "name, newline, Max or Avg"
                                    // format used when it was first created.
                                    text.Text = texts;
                                    // The label's marker is moved to the shape's new anchor: the
                                    // midpoint for lines and boxes, the centre for crosses and the
                                    // first vertex for polygons.
                                    graphicsDest.MarkerPosX = PosX;
                                    graphicsDest.MarkerPosY = PosY;
                                }
                            }
                          }
                     }
                }
                drawingCanvas.RefreshClip();
            }
        }

        /// <summary>
        /// Raised by a RegionViewModel when its name changes. It searches the captured
        /// _graphicsList from the end for the label whose RelateId matches, rewrites the label text
        /// with the new name and current temperature, and stops at the first match.
        /// </summary>
        public void OnSetAreaName(object sender, EventArgs e)
        {
            if (sender is RegionViewModel)
            {
                RegionViewModel area = sender as RegionViewModel;
                for (int i = _graphicsList.Count - 1; i > -1; i--)
                {
                    GraphicsBase graphics = (GraphicsBase)_graphicsList[i];
                    if (graphics.GetGraphicsType() == GraphicsBase.GraphicsTypes.Text)
                    {
                        GraphicsTextBlock text = graphics as GraphicsTextBlock;
                        if (text.RelateId == area.GraphicsId)
                        {
                            string texts = string.Empty;
                            if (area.Type != (int)RegionType.Point)
                            {
                                string max = area.MaxTemp < -100 ? "----" : string.Format("{0:0.0}℃", area.MaxTemp);
                                texts = string.Format("{0}\nMax : {1}", area.Name, max);
                            }
                            else
                            {
                                string avg = area.MaxTemp < -100 ? "----" : string.Format("{0:0.0}℃", area.AvgTemp);
                                texts = string.Format("{0}\nAvg : {1}", area.Name, avg);
                            }
                            text.Text = texts;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raised when a region is selected. It marks the graphic with the region's GraphicsId as
        /// selected and deselects every other graphic, labels included, so exactly one shape stays
        /// highlighted.
        /// </summary>
        public void OnSelectedArea(object sender, EventArgs e)
        {
            if (sender is RegionViewModel)
            {
                RegionViewModel area = sender as RegionViewModel;
                for (int i = _graphicsList.Count - 1; i > -1; i--)
                {
                    GraphicsBase graphics = (GraphicsBase)_graphicsList[i];
                    if (area.GraphicsId == graphics.Id)
                    {
                        graphics.IsSelected = true;
                    }
                    else
                    {
                        graphics.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the environment values edited in _baseModel into the handle. It then rereads the
        /// whole temperature grid and recomputes every region's statistics from it. Nothing is
        /// written to disk until a save.
        /// </summary>
        private void OnSetPictureBasicDataCommandExecute()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SetPictureBasicData();
            GetPictureTemperatureInfo();
            foreach(RegionViewModel area in AreaList)
            {
                GetAreaTemperatureInfo(area);
            }
        }

        /// <summary>
        /// Copies PicInfo's metadata into the handle's text record; the file changes only on a
        /// later save.
        /// </summary>
        private void OnSamplePhotoDataCommandExecute()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SetSamplePhotoData();
        }
        #endregion

        #region =========== #Private Method #===========

        /// <summary>
        /// Splits AreaList into buckets by type. The name is the type's prefix plus the smallest
        /// positive number not yet used in that bucket. The location is the size of the buckets
        /// that come earlier, plus that number minus 1. For example, with two lines and Re1 already
        /// present, a new rectangle is named Re2 and gets index 2 + 2 - 1 = 3, right after Re1.
        /// </summary>
        private void GetAreaName(int graphicsType, out string name, out int location)
        {
            List<RegionViewModel> pointList = new List<RegionViewModel>();
            List<RegionViewModel> liList = new List<RegionViewModel>();
            List<RegionViewModel> reList = new List<RegionViewModel>();
            List<RegionViewModel> elList = new List<RegionViewModel>();
            List<RegionViewModel> poList = new List<RegionViewModel>();
            foreach (RegionViewModel region in AreaList)
            {
                switch (region.Type)
                {
                    case (int)RegionType.Line:
                        liList.Add(region);
                        break;
                    case (int)RegionType.Rect:
                        reList.Add(region);
                        break;
                    case (int)RegionType.Ellipse:
                        elList.Add(region);
                        break;
                    case (int)RegionType.PolyLine:
                        poList.Add(region);
                        break;
                    case (int)RegionType.Point:
                        pointList.Add(region);
                        break;
                }
            }
            int nValue = 1;
            bool isExits = false;
            int index = 0;
            // These initial values are replaced in every branch of the switch below.
            string head = "li";
            List<RegionViewModel> sameTypeList = liList;

            switch (graphicsType)
            {
                case (int)RegionType.Line:
                    sameTypeList = liList;
                    head = "Li";
                    index = 0;
                    break;
                case (int)RegionType.Rect:
                    sameTypeList = reList;
                    head = "Re";
                    index = liList.Count;
                    break;
                case (int)RegionType.Ellipse:
                    sameTypeList = elList;
                    head = "El";
                    index = liList.Count + reList.Count;
                    break;
                case (int)RegionType.PolyLine:
                    sameTypeList = poList;
                    head = "Po";
                    index = liList.Count + reList.Count + elList.Count;
                    break;
                case (int)RegionType.Point:
                    sameTypeList = pointList;
                    head = "Pt";
                    index = liList.Count + reList.Count + elList.Count + poList.Count;
                    break;
                // Any type value not listed is named and placed as a point.
                default:
                    sameTypeList = pointList;
                    head = "Pt";
                    index = liList.Count + reList.Count + elList.Count + poList.Count;
                    break;
            }
            // The loop always ends: the bucket holds a finite number of names, so at most Count +
            // 1 numbers are tried. If Re1 was deleted while Re2 remains, the next rectangle reuses
            // Re1 and is placed before Re2.
            while (true)
            {
                isExits = sameTypeList.Any(d => d.Name == string.Format("{0}{1}", head, nValue));
                if (!isExits)
                {
                    name = head + (nValue).ToString();
                    location = index + nValue - 1;
                    return;
                }
                nValue++;
                isExits = false;
            }
        }

        /// <summary>
        /// Collects the text labels whose RelateId equals entityId. Graphics of any other type are
        /// not returned, and a null canvas returns null instead of an empty list.
        /// </summary>
        private List<GraphicsBase> GetGraphicsByRelateId(DrawingCanvas canvas, int entityId)
        {
            if (canvas == null)
                return null;
            List<GraphicsBase> graphicsList = new List<GraphicsBase>();
            foreach (Visual visual in canvas.graphicsList)
            {
                GraphicsBase graphicsBase = (GraphicsBase)visual;
                if (graphicsBase.GetGraphicsType() == GraphicsBase.GraphicsTypes.Triangle)
                {
                    continue;
                }
                if (graphicsBase.GetGraphicsType() == GraphicsBase.GraphicsTypes.Text)
                {
                    GraphicsTextBlock text = graphicsBase as GraphicsTextBlock;
                    if (text.RelateId == entityId)
                    {
                        graphicsList.Add(graphicsBase);
                    }
                }
            }
            return graphicsList;
        }

        /// <summary>
        /// Removes every text label and triangle tied to graphicsId, but not the shape itself. It
        /// walks the list backwards so that RemoveAt does not shift entries it has not visited yet.
        /// </summary>
        private void CascadeDelete(DrawingCanvas canvas, int graphicsId)
        {
            if (canvas == null)
                return;
            for (int i = canvas.graphicsList.Count - 1; i > -1; i--)
            {
                GraphicsBase graphicsBase = (GraphicsBase)canvas.graphicsList[i];
                if (graphicsBase.GetGraphicsType() == GraphicsBase.GraphicsTypes.Text)
                {
                    GraphicsTextBlock text = graphicsBase as GraphicsTextBlock;
                    if (text.RelateId == graphicsId)
                    {
                        canvas.graphicsList.RemoveAt(i);
                    }
                }
                else if (graphicsBase.GetGraphicsType() == GraphicsBase.GraphicsTypes.Triangle)
                {
                    GraphicsTriangle triangel = graphicsBase as GraphicsTriangle;
                    if (triangel.RelateId == graphicsId)
                    {
                        canvas.graphicsList.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Stopping the timer first makes each Start produce exactly one rebuild. The target canvas
        /// is the one stored in Tag by OnUpdateImageCommandExecute.
        /// </summary>
        private void _refreshCanvasTimer_Tick(object sender, EventArgs e)
        {
            _refreshCanvasTimer.Stop();
            DrawingCanvas drawingCanvas = _refreshCanvasTimer.Tag as DrawingCanvas;
            LoadGraphicsToCanvas(drawingCanvas);
        }

        /// <summary>
        /// Rebuilds the canvas from AreaList. Each region gets a new shape, and that shape's Id
        /// replaces the region's GraphicsId. The region's pixels and temperatures are then
        /// recomputed and a linked label is added after the shape. Nothing happens when the canvas
        /// has no positive size or no image has been rendered yet.
        /// </summary>
        private void LoadGraphicsToCanvas(DrawingCanvas drawingCanvas)
        {
            if( drawingCanvas.Width <= 0 || drawingCanvas.Height <= 0)
            {
                return;
            }
            if (ImageSource == null)
            {
                return;
            }
            drawingCanvas.graphicsList.Clear();
            for (int i = 0; i < AreaList.Count; i++)
            {
                RegionViewModel areaInfo = AreaList[i];
                double nameWidth = 80;
                double nameHeight = 30;
                //名称
                double nameX = 0;
                double nameY = 0;
                //图形
                double posX = 0;
                double posY = 0;
                //图形
                double left = 0;
                double top = 0;
                double right = 0;
                double bottom = 0;
                switch (areaInfo.Type)
                {
                    case (int)RegionType.Point:
                        // A point region stores one coordinate pair, at XList[0] and YList[0].
                        Point point = new Point(areaInfo.XList[0], areaInfo.YList[0]);
                        // The cross is 20 units across and uses the canvas's current line width,
                        // colour and scale.
                        GraphicsCross myCrossMarker = new GraphicsCross(point, 20.0d, drawingCanvas.LineWidth, drawingCanvas.ObjectColor, drawingCanvas.ActualScale);
                        areaInfo.GraphicsId = myCrossMarker.Id;
                        drawingCanvas.graphicsList.Add(myCrossMarker);
                        right = left = myCrossMarker.Center.X;
                        bottom = top = myCrossMarker.Center.Y;
                        posX = left;
                        posY = top;

                        // The stored label position is reused and kept inside the canvas; for
                        // example, NameX 600 on a canvas 640 wide becomes 560.
                        nameX = areaInfo.NameX;
                        if (nameX + nameWidth > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        else if (nameX < 0)
                        {
                            nameX = 0;
                        }
                        nameY = areaInfo.NameY;
                        if (nameY + nameHeight > drawingCanvas.ActualHeight)
                        {
                            nameY = drawingCanvas.ActualHeight - nameHeight;
                        }
                        else if (nameY < 0)
                        {
                            nameY = 0;
                        }
                        myCrossMarker.MarkerPosX = nameX + nameWidth / 2;
                        myCrossMarker.MarkerPosY = nameY + nameHeight / 2;
                        break;
                    case (int)RegionType.Line:
                        Point startPoint = new Point(areaInfo.XList[0], areaInfo.YList[0]);
                        Point endPoint = new Point(areaInfo.XList[1], areaInfo.YList[1]);
                        GraphicsLine myLine = new GraphicsLine(startPoint, endPoint, drawingCanvas.LineWidth,
                          drawingCanvas.ObjectColor, drawingCanvas.ActualScale);
                        areaInfo.GraphicsId = myLine.Id;
                        drawingCanvas.graphicsList.Add(myLine);
                        // The line is rebuilt from its stored start and end points, and the stored
                        // label position is clamped with the same rules as when the line was
                        // drawn.
                        if (myLine.Start.X > myLine.End.X)
                        {
                            right = myLine.Start.X;
                            left = myLine.End.X;
                            nameX = areaInfo.NameX;
                        }
                        else
                        {
                            right = myLine.End.X;
                            left = myLine.Start.X;
                            nameX = areaInfo.NameX;
                        }
                        posX = left + (right - left) / 2;
                        if (nameX + nameWidth > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        else if (nameX < 0)
                        {
                            nameX = myLine.Start.X < myLine.End.X ? myLine.Start.X + 2 : myLine.End.X + 2;
                        }

                        if (myLine.Start.Y > myLine.End.Y)
                        {
                            bottom = myLine.Start.Y;
                            top = myLine.End.Y;
                            nameY = areaInfo.NameY;
                        }
                        else
                        {
                            top = myLine.Start.Y;
                            bottom = myLine.End.Y;
                            nameY = areaInfo.NameY;
                        }
                        posY = top + (bottom - top) / 2;
                        if (nameY + nameHeight > drawingCanvas.ActualHeight)
                        {
                            nameY = drawingCanvas.ActualHeight - nameHeight;
                        }
                        else if (nameY < 0)
                        {
                            nameY = myLine.Start.Y < myLine.End.Y ? myLine.Start.Y + 2 : myLine.End.Y + 2;
                        }
                        myLine.MarkerPosX = nameX + nameWidth / 2;
                        myLine.MarkerPosY = nameY + nameHeight / 2;
                        break;
                    case (int)RegionType.Rect:
                        // A rectangle region stores one corner in XList[0]/YList[0] and the
                        // opposite corner in XList[1]/YList[1].
                        double leftTopX = areaInfo.XList[0];
                        double leftTopY = areaInfo.YList[0];
                        double rightBottomX = areaInfo.XList[1];
                        double rightBottomY = areaInfo.YList[1];
                        GraphicsRectangle myRectangle = new GraphicsRectangle(leftTopX, leftTopY, rightBottomX,
                            rightBottomY, drawingCanvas.LineWidth, drawingCanvas.ObjectColor, drawingCanvas.ActualScale);
                        areaInfo.GraphicsId = myRectangle.Id;
                        drawingCanvas.graphicsList.Add(myRectangle);
                        if (myRectangle.Left > myRectangle.Right)
                        {
                            right = myRectangle.Left;
                            left = myRectangle.Right;
                            nameX = areaInfo.NameX;
                        }
                        else
                        {
                            right = myRectangle.Right;
                            left = myRectangle.Left;
                            nameX = areaInfo.NameX;
                        }
                        posX = left + (right - left) / 2;
                        if (nameX + nameWidth > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        if (myRectangle.Top > myRectangle.Bottom)
                        {
                            bottom = myRectangle.Top;
                            top = myRectangle.Bottom;
                            nameY = areaInfo.NameY;
                        }
                        else
                        {
                            bottom = myRectangle.Bottom;
                            top = myRectangle.Top;
                            nameY = areaInfo.NameY;
                        }
                        posY = top + (bottom - top) / 2;
                        if (nameY < 0)
                        {
                            nameY = 0;
                        }
                        myRectangle.MarkerPosX = nameX + nameWidth / 2;
                        myRectangle.MarkerPosY = nameY + nameHeight / 2;
                        break;
                    case (int)RegionType.Ellipse:
                        // The ellipse is rebuilt from the same two-corner layout as the rectangle.
                        double ellipseLeft = areaInfo.XList[0];
                        double ellipseTop = areaInfo.YList[0];
                        double ellipseRight = areaInfo.XList[1];
                        double ellipseBottom = areaInfo.YList[1];
                        GraphicsEllipse myEllipse = new GraphicsEllipse(ellipseLeft, ellipseTop, ellipseRight,
                            ellipseBottom, drawingCanvas.LineWidth, drawingCanvas.ObjectColor, drawingCanvas.ActualScale);
                        areaInfo.GraphicsId = myEllipse.Id;
                        drawingCanvas.graphicsList.Add(myEllipse);
                        if (myEllipse.Left > myEllipse.Right)
                        {
                            right = myEllipse.Left;
                            left = myEllipse.Right;
                            nameX = areaInfo.NameX;
                        }
                        else
                        {
                            right = myEllipse.Right;
                            left = myEllipse.Left;
                            nameX = areaInfo.NameX;
                        }
                        posX = left + (right - left) / 2;
                        if (nameX + nameWidth > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        if (myEllipse.Top > myEllipse.Bottom)
                        {
                            bottom = myEllipse.Top;
                            top = myEllipse.Bottom;
                            nameY = areaInfo.NameY;
                        }
                        else
                        {
                            bottom = myEllipse.Bottom;
                            top = myEllipse.Top;
                            nameY = areaInfo.NameY;
                        }
                        posY = top + (bottom - top) / 2;
                        if (nameY < 0)
                        {
                            nameY = 0;
                        }
                        myEllipse.MarkerPosX = nameX + nameWidth / 2;
                        myEllipse.MarkerPosY = nameY + nameHeight / 2;
                        break;
                    case (int)RegionType.PolyLine:
                        // The polygon's vertices are rebuilt pairwise from XList and YList, so
                        // both lists must have the same length.
                        Point[] points = new Point[areaInfo.XList.Count];
                        for (int j = 0; j < areaInfo.XList.Count; j++)
                        {
                            points[j].X = areaInfo.XList[j];
                            points[j].Y = areaInfo.YList[j];
                        }
                        GraphicsPolyLine myPolyLine = new GraphicsPolyLine(points, drawingCanvas.LineWidth, drawingCanvas.ObjectColor, drawingCanvas.ActualScale);
                        areaInfo.GraphicsId = myPolyLine.Id;
                        drawingCanvas.graphicsList.Add(myPolyLine);
                        if ((points[0].X) + nameWidth > drawingCanvas.ActualWidth)
                        {
                            nameX = drawingCanvas.ActualWidth - nameWidth;
                        }
                        else
                        {
                            nameX = points[0].X;
                        }
                        if (points[0].Y + nameHeight > drawingCanvas.ActualHeight)
                        {
                            nameY = drawingCanvas.ActualHeight - nameHeight;
                        }
                        else
                        {
                            nameY = points[0].Y;
                        }
                        left = _rawWidth;
                        top = _rawHeight;
                        right = 0;
                        bottom = 0;
                        areaInfo.XList.Clear();
                        areaInfo.YList.Clear();
                        for (int j = 0; j < points.Length; j++)
                        {
                            if ((points[j].X) > right)
                            {
                                right = points[j].X;
                            }
                            if ((points[j].X) < left)
                            {
                                left = points[j].X;
                            }
                            if (points[j].Y > bottom)
                            {
                                bottom = points[j].Y;
                            }
                            if (points[j].Y < top)
                            {
                                top = points[j].Y;
                            }
                            // XList and YList are refilled with the polygon vertices.
                            areaInfo.XList.Add(points[j].X);
                            areaInfo.YList.Add(points[j].Y);
                        }
                        // The polygon's anchor is its first vertex.
                        posX = points[0].X* 1;
                        posY = points[0].Y*1;
                        myPolyLine.MarkerPosX = nameX + nameWidth / 2;
                        myPolyLine.MarkerPosY = nameY + nameHeight / 2;
                        break;
                }
                areaInfo.SetNameEventHandler += OnSetAreaName;
                areaInfo.SelectedEventHandler += OnSelectedArea;
                // The shape added in this pass is the last graphic in the list, because its label
                // is added only after the pixel scan.
                GraphicsBase graphicsBase = (GraphicsBase)drawingCanvas.graphicsList[drawingCanvas.graphicsList.Count - 1];
                // The same integer-point scan as on drawing fills the region's pixel list. Here
                // the bounding box is used without being clamped to the canvas.
                for (int j = (int)left; j <= right; j++)
                {
                    for (int k = (int)top; k <= bottom; k++)
                    {
                        Point point = new Point((double)j , (double)k);
                        if (graphicsBase.Contains(point))
                        {
                            areaInfo.Points.Add(point);
                        }
                    }
                }
                GetAreaTemperatureInfo(areaInfo);
                string text = string.Empty;
                if (areaInfo.Type != (int)RegionType.Point)
                {
                    string max = areaInfo.MaxTemp < -100 ? "----" : string.Format("{0:0.0}℃", areaInfo.MaxTemp);
                    text = string.Format("{0}\nMax : {1}", areaInfo.Name, max);
                }
                else
                {
                    string avg = areaInfo.MaxTemp < -100 ? "----" : string.Format("{0:0.0}℃", areaInfo.AvgTemp);
                    text = string.Format("{0}\nAvg : {1}", areaInfo.Name, avg);
                }
                // The label is placed at the region's stored NameX/NameY, with the same size,
                // colour and fonts as a newly drawn label.
                GraphicsTextBlock graphicsText = new GraphicsTextBlock(text,
                    areaInfo.NameX, areaInfo.NameY, areaInfo.NameX + nameWidth, areaInfo.NameY + nameHeight,
                    posX, posY,
                    Color.FromRgb((byte)218, (byte)218, (byte)218),
                    12.0,
                    drawingCanvas.TextFontFamilyName,
                    drawingCanvas.TextFontStyle,
                    drawingCanvas.TextFontWeight,
                    drawingCanvas.TextFontStretch,
                    drawingCanvas.ActualScale
                    );
                drawingCanvas.graphicsList.Add(graphicsText);
                // The new shape Id was stored in GraphicsId above, so the label is linked to the
                // rebuilt shape, not to the one that was cleared.
                graphicsText.RelateId = areaInfo.GraphicsId;
            }
            drawingCanvas.RefreshClip();
        }

        /// <summary>
        /// Reads the IR image record (mode 0 of IR_SDK_DataOption) and copies its width and height
        /// into the raw size fields. It returns true whenever the call returns 0, false for a
        /// missing handle, a non-zero result or any exception.
        /// </summary>
        private bool GetIrInfo()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                SDK_DATA sdkData = new SDK_DATA();
                sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_IR_IMG;
                // The SDK fills pvData with a pointer to the record, and Marshal.PtrToStructure
                // copies it into a managed struct.
                int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 0);
                if (ret == 0)
                {
                    if (sdkData.enType == SDK_DATA_TYPE.SDK_DATAID_IR_IMG)
                    {
                        SDK_IR_IMG irImg = (SDK_IR_IMG)Marshal.PtrToStructure(sdkData.pvData, typeof(SDK_IR_IMG));
                        _rawWidth = irImg.usWidth;
                        _rawHeight = irImg.usHeight;
                    }
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Asks the SDK to render the picture into a caller-owned Bgr24 buffer sized from the
        /// extended image size. For a 640 x 480 image, that is 921600 bytes with a stride of 1920.
        /// It returns null on any failure.
        /// </summary>
        private byte[] GetRgbData()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                byte[] imageData = new byte[_imgWidth * _imgHeight * 3];
                // The buffer is pinned so the address handed to the SDK stays fixed during
                // IR_SDK_NewImage. The finally block unpins it even if the call throws.
                GCHandle hImageData = GCHandle.Alloc(imageData, GCHandleType.Pinned);
                
                SDK_EXT_IMG extImg = new SDK_EXT_IMG();
                extImg.usWidth = _imgWidth;
                extImg.usHeight = _imgHeight;
                // The stride is stored as a ushort, so _imgWidth * 3 must not exceed 65535.
                extImg.usStride = (ushort)(_imgWidth * 3);
                extImg.pucData = hImageData.AddrOfPinnedObject();
                
                int ret;
                try
                {
                    ret = IrAnalysisSDK.IR_SDK_NewImage(_lffHandle, ref extImg);
                }
                finally
                {
                    hImageData.Free();
                }
                if (ret == 0)
                {
                    return imageData;
                }
            }
            catch (System.Exception)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// imagedata must hold PixelWidth * PixelHeight * 3 bytes in Bgr24 order; any exception
        /// from the write is swallowed.
        /// </summary>
        private void ImageChanged(byte[] imagedata)
        {
            try
            {
                // Reserve the back buffer for updates.
                ImageSource.Lock();
                try
                {
                    // Update the WriteableBitmap. The rows of imagedata are packed, with no
                    // padding.
                    ImageSource.WritePixels(
                        new Int32Rect(0, 0, ImageSource.PixelWidth, ImageSource.PixelHeight),
                        imagedata,
                        ImageSource.PixelWidth * 3,
                        0);
                }
                finally
                {
                    // Release the back buffer and make it available for display.
                    ImageSource.Unlock();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Renders the current SDK settings into ImageSource. It creates the bitmap if there is
        /// none, or recreates it on the UI dispatcher when the image size has changed. It then
        /// copies the pixels and notifies the view. The Set helpers call it after each successful
        /// write.
        /// </summary>
        private void ImageSourceUpdated()
        {
            byte[] imagedata = GetRgbData();
            if (imagedata != null)
            {
                if (ImageSource == null)
                {
                    ImageSource = new WriteableBitmap(_imgWidth, _imgHeight, 96.0, 96.0, System.Windows.Media.PixelFormats.Bgr24, null);
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if(ImageSource.PixelWidth != _imgWidth || ImageSource.PixelHeight != _imgHeight)
                        {
                            ImageSource = new WriteableBitmap(_imgWidth, _imgHeight, 96.0, 96.0, System.Windows.Media.PixelFormats.Bgr24, null);
                        }
                    }));
                }
               ImageChanged(imagedata);
                RaisePropertyChanged("ImageSource");
            }
        }

        /// <summary>
        /// Asks the SDK for a temperature at every raw pixel and stores them in a new afTemp. It
        /// then records the hottest and coldest values in _baseModel and their raw positions in
        /// _maxPos and _minPos.
        /// </summary>
        private void GetPictureTemperatureInfo()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            int size = _rawWidth * _rawHeight;

            ushort[] pixelXList = new ushort[size];
            ushort[] pixelYList = new ushort[size];
            afTemp = new float[size];
            // These lists map a flat index back to (x, y), which is the same as x = i % _rawWidth
            // and y = i / _rawWidth. For a 160 x 120 grid, index 1650 is (50, 10).
            for (int i = 0; i < _rawHeight; i++)
            {
                for (int j = 0; j < _rawWidth; j++)
                {
                    pixelXList[i * _rawWidth + j] = (ushort)j;
                    pixelYList[i * _rawWidth + j] = (ushort)i;
                }
            }
            // Only the pixel count and the buffer are passed, so the SDK fills afTemp in its own
            // row-major order.
            int ret = IrAnalysisSDK.IR_SDK_GetTemp(_lffHandle, (uint)size, afTemp);
            if (ret == 0)
            {
                // The seeds are -20 and 200. A grid whose values never exceed -20 leaves maxPos at
                // -1 and WideMaxTemp at -20, and ties keep the first index found.
                float maxTemp = -20;
                float minTemp = 200;
                int maxPos = -1;
                int minPos = -1;
                for (int i = 0; i < afTemp.Length; i++)
                {
                    if (maxTemp < afTemp[i])
                    {
                        maxTemp = afTemp[i];
                        maxPos = i;
                    }
                    if (minTemp > afTemp[i])
                    {
                        minTemp = afTemp[i];
                        minPos = i;
                    }
                }
                _baseModel.WideMaxTemp = maxTemp;
                _baseModel.WideMinTemp = minTemp;
                if (maxPos > -1 && maxPos < size)
                {
                    _maxPos = new Point(pixelXList[maxPos], pixelYList[maxPos]);
                }
                if (minPos > -1 && minPos < size)
                {
                    _minPos = new Point(pixelXList[minPos], pixelYList[minPos]);
                }
            }
        }

       
        /// <summary>
        /// Turns a region's display-space points into raw-grid indexes and collects the maximum,
        /// minimum and average temperature, plus where the extremes lie. Points that map outside
        /// the grid are skipped and do not count toward the average.
        /// </summary>
        private void GetAreaTemperatureInfo(RegionViewModel areaInfo)
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return ;
            }

            if (areaInfo.Points.Count < 1)
            {
                return;
            }
            if (afTemp == null || _rawWidth == 0 || _rawHeight == 0)
            {
                return;
            }
            List<Point> AreaPoints = new List<Point>();
            // A point region samples a plus-shaped set of up to five pixels: the point and its
            // four neighbours. Neighbours outside the image are skipped, so (0, 5) uses four
            // samples.
            if (areaInfo.Type == (int)RegionType.Point)
            {
                if (areaInfo.Points[0].X - 1 >= 0)
                {
                    AreaPoints.Add(new Point(areaInfo.Points[0].X - 1, areaInfo.Points[0].Y));
                }
                if (areaInfo.Points[0].X + 1 < _imgWidth)
                {
                    AreaPoints.Add(new Point(areaInfo.Points[0].X + 1, areaInfo.Points[0].Y));
                }
                if (areaInfo.Points[0].Y - 1 >= 0)
                {
                    AreaPoints.Add(new Point(areaInfo.Points[0].X, areaInfo.Points[0].Y - 1));
                }
                if (areaInfo.Points[0].Y + 1 < _imgHeight)
                {
                    AreaPoints.Add(new Point(areaInfo.Points[0].X, areaInfo.Points[0].Y + 1));
                }
                AreaPoints.Add(areaInfo.Points[0]);
            }
            else
            {
                areaInfo.Points.ForEach(pt =>
                {
                    AreaPoints.Add(pt);
                });
            }
            ushort[] rawXList = new ushort[AreaPoints.Count];
            ushort[] rawYList = new ushort[AreaPoints.Count];
            float[] tempList = new float[AreaPoints.Count];
            // Display pixels per raw pixel. With a 640-wide image and a 160-wide grid this is 4,
            // so display (200, 100) with offset 0 maps to raw (50, 25), which is index 25 * 160 +
            // 50 = 4050.
            double kImg2Raw = (double)_imgWidth / _rawWidth;
            // These seeds survive when no sample is valid. In that case MaxTemp stays -200,
            // MinTemp 200, AvgTemp 0, and the positions keep their previous values.
            float maxTemp = -200;
            float minTemp = 200;
            float avgTemp = 0;
            int maxPos = -1;
            int minPos = -1;
            int count = 0;

            for (int i = 0; i < AreaPoints.Count; i++)
            {
                rawXList[i] = (ushort)(AreaPoints[i].X / kImg2Raw - _irOffsetX);
                if (rawXList[i] < 0 || rawXList[i] > _rawWidth -1)
                {
                    continue;
                }
                rawYList[i] = (ushort)(AreaPoints[i].Y / kImg2Raw);
                if (rawYList[i] > _rawHeight - 1)
                {
                    continue;
                }
                int pos = rawYList[i] * _rawWidth + rawXList[i];
                if (pos < 0 || pos >= afTemp.Length)
                {
                    continue;
                }
                // tempList keeps a slot for every point; entries for skipped points stay 0 and are
                // never read.
                tempList[i] = afTemp[pos];
                if (maxTemp < tempList[i])
                {
                    maxTemp = tempList[i];
                    maxPos = i;
                }
                if (minTemp > tempList[i])
                {
                    minTemp = tempList[i];
                    minPos = i;
                }
                avgTemp += tempList[i];
                count++;
            }
            // The sum is divided by the samples summed; none gives 0.
            avgTemp = avgTemp / Math.Max(count, 1);

            //区域详细信息
            areaInfo.MaxTemp = maxTemp;
            areaInfo.MinTemp = minTemp;
            areaInfo.AvgTemp = avgTemp;
            // The stored extreme positions are display-space points taken from AreaPoints, not
            // raw-grid coordinates.
            if (maxPos > -1 && maxPos < AreaPoints.Count)
            {
                areaInfo.MaxPos = AreaPoints[maxPos];
            }
            if (minPos > -1 && minPos < AreaPoints.Count)
            {
                areaInfo.MinPos = AreaPoints[minPos];
            }
            AreaPoints.Clear();
        }

        /// <summary>
        /// Reads the environment record (emissivity, distance, humidity, window, atmosphere and
        /// background values) into _baseModel. If the read fails, the model is left unchanged.
        /// </summary>
        private void GetPictureBasicData()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_ENV_INFO;
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 0);
            if (ret == 0 && sdkData.enType == SDK_DATA_TYPE.SDK_DATAID_ENV_INFO)
            {
                SDK_ENV_INFO envInfo = (SDK_ENV_INFO)Marshal.PtrToStructure(sdkData.pvData, typeof(SDK_ENV_INFO));
                _baseModel.Emissivity = envInfo.fEmissivity;
                _baseModel.Distance = envInfo.fDistance;
                _baseModel.Humidity = envInfo.fHumidity;
                _baseModel.WinTemp = envInfo.fWinTemp;
                _baseModel.WinTrans = envInfo.fWinTrans;
                _baseModel.AtmTemp = envInfo.fAtmTemp;
                _baseModel.AtmTrans = envInfo.fAtmTrans;
                _baseModel.BkgTemp = envInfo.fBkgTemp;
            }
        }

        /// <summary>
        /// Copies the environment values from _baseModel into an unmanaged block and hands its
        /// pointer to IR_SDK_DataOption in mode 1, which writes. The blocks are freed right after
        /// the call returns.
        /// </summary>
        private void SetPictureBasicData()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SDK_ENV_INFO envInfo = new SDK_ENV_INFO();
            envInfo.fEmissivity = (float)_baseModel.Emissivity;
            envInfo.fDistance = _baseModel.Distance;
            envInfo.fHumidity = _baseModel.Humidity;
            envInfo.fWinTemp = _baseModel.WinTemp;
            envInfo.fWinTrans = _baseModel.WinTrans;
            envInfo.fAtmTemp = _baseModel.AtmTemp;
            envInfo.fAtmTrans = _baseModel.AtmTrans;
            envInfo.fBkgTemp = _baseModel.BkgTemp;
            int len = Marshal.SizeOf(typeof(SDK_ENV_INFO));
            IntPtr pData = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(envInfo, pData, false);
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_ENV_INFO;
            sdkData.pvData = pData;
            IntPtr pSdkData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SDK_DATA)));
            Marshal.StructureToPtr(sdkData, pSdkData, false);
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 1);
            Marshal.FreeHGlobal(pSdkData);
            Marshal.FreeHGlobal(pData);
        }

        /// <summary>
        /// Reads the text record. When it has content, it is parsed as a PHOTO_TXT and copied into
        /// PicInfo. When the record is empty, PicInfo's fields are blanked. When the read itself
        /// fails, PicInfo is left unchanged.
        /// </summary>
        private void GetSamplePhotoData()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_TXTCMT;
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 0);
            if (ret == 0 && sdkData.enType == SDK_DATA_TYPE.SDK_DATAID_TXTCMT)
            {
                SDK_TXTCMT txtcmt = (SDK_TXTCMT)Marshal.PtrToStructure(sdkData.pvData, typeof(SDK_TXTCMT));
                if (txtcmt.uiLen > 0 )
                {
                    if (sdkData.pvData != IntPtr.Zero)
                    {
                        // The text record holds a length and a pointer; the metadata struct is
                        // read from that pointer, not from pvData.
                        PHOTO_TXT txt = (PHOTO_TXT)Marshal.PtrToStructure(txtcmt.pcTxtCmt, typeof(PHOTO_TXT));
                        _picInfo.FileName = txt.filename;
                        _picInfo.Version = txt.version;
                        _picInfo.FileSide = txt.side;
                        _picInfo.Distance = txt.distance;
                        _picInfo.Current = txt.current;
                        _picInfo.Voltage = txt.voltage;
                        _picInfo.AmbientTemperature = txt.ambtemp;
                        return;
                    }
                }
                _picInfo.FileName = string.Empty;
                _picInfo.Version = string.Empty;
                _picInfo.FileSide = 0;
                _picInfo.Distance = 0;
                _picInfo.Current = 0;
                _picInfo.Voltage = 0;
                _picInfo.AmbientTemperature = 0;
            }
        }

        /// <summary>
        /// Builds a three-level chain: PHOTO_TXT in one unmanaged block, an SDK_TXTCMT with its
        /// length and pointer in another, and SDK_DATA pointing at the second. The chain is written
        /// in mode 1, and both blocks are freed right after the call returns.
        /// </summary>
        private void SetSamplePhotoData()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            PHOTO_TXT txt = new PHOTO_TXT();
            txt.filename = _picInfo.FileName;
            txt.version = _picInfo.Version;
            txt.side = _picInfo.FileSide;
            txt.distance = _picInfo.Distance;
            txt.current = _picInfo.Current;
            txt.voltage = _picInfo.Voltage;
            txt.ambtemp = _picInfo.AmbientTemperature;
            int len = Marshal.SizeOf(typeof(PHOTO_TXT));
            IntPtr pData = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(txt, pData, false);
            SDK_TXTCMT txtcmt = new SDK_TXTCMT();
            txtcmt.uiLen = (uint)len;
            txtcmt.pcTxtCmt = pData;
            len = Marshal.SizeOf(typeof(SDK_TXTCMT));
            IntPtr pTxtCmt = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(txtcmt, pTxtCmt, false);
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_TXTCMT;
            sdkData.pvData = pTxtCmt;
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 1);
            Marshal.FreeHGlobal(pTxtCmt);
            Marshal.FreeHGlobal(pData);
        }

        /// <summary>
        /// Maps the SDK palette mode to a UI index (1→0, 3→1, 4→2, any other→1). It returns -1 when
        /// there is no handle or the read fails.
        /// </summary>
        private int GetColorPaleteIndex()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return -1;
            }
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_PALETTE;
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 0);
            if (ret == 0 && sdkData.enType == SDK_DATA_TYPE.SDK_DATAID_PALETTE)
            {
                SDK_PALETTE palette = (SDK_PALETTE)Marshal.PtrToStructure(sdkData.pvData, typeof(SDK_PALETTE));
                int index = 1;
                switch (palette.bMode)
                {
                    case 1:
                        index = 0;
                        break;
                    case 3:
                        index = 1;
                        break;
                    case 4:
                        index = 2;
                        break;
                    default:
                        index = 1;
                        break;
                }
                return index;
            }
            return -1;
        }

        /// <summary>
        /// Reverses the mapping in GetColorPaleteIndex (0→1, 1→3, 2→4, any other value including -1
        /// →3) and writes the mode. The image is rendered again only when the write succeeds.
        /// </summary>
        private void SetColorPaleteIndex(int paletteIdx)
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return ;
            }
            int paletteValue = 0;
            switch (paletteIdx)
            {
                case 0:
                    paletteValue = 1;
                    break;
                case 1:
                    paletteValue = 3;
                    break;
                case 2:
                    paletteValue = 4;
                    break;
                default:
                    paletteValue = 3;
                    break;
            }
            SDK_PALETTE palette = new SDK_PALETTE();
            palette.bMode = (byte)paletteValue;
            int len = Marshal.SizeOf(typeof(SDK_PALETTE));
            IntPtr pData = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(palette, pData, false);
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_PALETTE;
            sdkData.pvData = pData;
            IntPtr pSdkData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SDK_DATA)));
            Marshal.StructureToPtr(sdkData, pSdkData, false);
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 1);
            if (ret == 0)
            {
                ImageSourceUpdated();
            }
            Marshal.FreeHGlobal(pSdkData);
            Marshal.FreeHGlobal(pData);
        }

        /// <summary>
        /// Copies the AGC bounds into both _baseModel and this view model's properties. isAuto == 1
        /// is read as automatic mode and any other value as manual.
        /// </summary>
        private void GetAGCInfo()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_AGC;
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 0);
            if (ret == 0 && sdkData.enType == SDK_DATA_TYPE.SDK_DATAID_AGC)
            {
                SDK_AGC agc = (SDK_AGC)Marshal.PtrToStructure(sdkData.pvData, typeof(SDK_AGC));
                _baseModel.WideUpperTemp = agc.maxtemp;
                _baseModel.WideLowerTemp = agc.mintemp;
                _baseModel.WideTempAuto = agc.isAuto == 1 ? true : false;
                WideLowerTemp = agc.mintemp;
                WideUpperTemp = agc.maxtemp;
            }
        }

        /// <summary>
        /// Writes the AGC bounds and mode, with auto sent as 1 or 0, and renders the image again
        /// when the SDK accepts them.
        /// </summary>
        private void SetAGCInfo(bool auto, double max, double min)
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SDK_AGC agc = new SDK_AGC();
            agc.mintemp = (float)min;
            agc.maxtemp = (float)max;
            agc.isAuto = auto ? 1 : 0;
            int len = Marshal.SizeOf(typeof(SDK_AGC));
            IntPtr pData = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(agc, pData, false);
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_AGC;
            sdkData.pvData = pData;
            IntPtr pSdkData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SDK_DATA)));
            Marshal.StructureToPtr(sdkData, pSdkData, false);
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 1);
            if (ret == 0)
            {
                ImageSourceUpdated();
            }
            Marshal.FreeHGlobal(pSdkData);
            Marshal.FreeHGlobal(pData);
        }

        /// <summary>
        /// Reads the fusion record. Its x-offset is kept for the display-to-raw conversion and its
        /// level goes to _baseModel.StrengthValue.
        /// </summary>
        private void GetFusionInfo()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_FUSION;
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 0);
            if (ret == 0 && sdkData.enType == SDK_DATA_TYPE.SDK_DATAID_FUSION)
            {
                SDK_FUSION fusion = (SDK_FUSION)Marshal.PtrToStructure(sdkData.pvData, typeof(SDK_FUSION));
                _irOffsetX = fusion.iIROffsetX;
                _baseModel.StrengthValue = fusion.bLevel;
            }
        }

        /// <summary>
        /// Writes a new fusion level together with the offset read at load, so the offset is
        /// preserved, and renders the image again on success.
        /// </summary>
        private void SetFusionInfo(int index)
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SDK_FUSION fusion = new SDK_FUSION();
            fusion.bLevel = (byte)index;
            fusion.iIROffsetX = _irOffsetX;
            int len = Marshal.SizeOf(typeof(SDK_FUSION));
            IntPtr pData = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(fusion, pData, false);
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_FUSION;
            sdkData.pvData = pData;
            IntPtr pSdkData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SDK_DATA)));
            Marshal.StructureToPtr(sdkData, pSdkData, false);
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 1);
            if (ret == 0)
            {
                ImageSourceUpdated();
            }
            Marshal.FreeHGlobal(pSdkData);
            Marshal.FreeHGlobal(pData);
          }

        /// <summary>
        /// Reads the extended image size that GetRgbData and the bitmap are sized by. If the read
        /// fails, the previous size remains.
        /// </summary>
        private void GetExiImgInfo()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_EXT_IMG;
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 0);
            if (ret == 0 && sdkData.enType == SDK_DATA_TYPE.SDK_DATAID_EXT_IMG)
            {
                SDK_EXT_IMG extImg = (SDK_EXT_IMG)Marshal.PtrToStructure(sdkData.pvData, typeof(SDK_EXT_IMG));
                _imgWidth = extImg.usWidth;
                _imgHeight = extImg.usHeight;
            }
        }

        /// <summary>
        /// Renders the given visual, draws a second image 10 units from its bottom-left corner,
        /// converts the result to Bgr24 and stores it in the handle as the extended image. It
        /// returns true only when the SDK accepts it.
        /// </summary>
        private bool SetExtImageInfo(System.Windows.Media.Visual visual)
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return false;
            }
            BitmapSource bitmapSource = (BitmapSource)FromVisual(visual);
            if (bitmapSource == null)
            {
                return false;
            }
            System.Windows.Media.Imaging.FormatConvertedBitmap newFormatedBitmapSource = null;
            GCHandle hImageData = new GCHandle();
            try
            {
                // The overlay image is loaded from a relative Uri. A failure here is caught below,
                // and the method returns false before anything is sent.
                System.Windows.Media.Imaging.BitmapSource image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"Image\watermark.png", UriKind.Relative));

                RenderTargetBitmap targetBitmap = new RenderTargetBitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, bitmapSource.DpiX, bitmapSource.DpiY, bitmapSource.Format);
                DrawingVisual drawVisual = new DrawingVisual();
                DrawingContext dc = drawVisual.RenderOpen();
                dc.DrawImage(bitmapSource, new Rect(0, 0, bitmapSource.Width, bitmapSource.Height));
                double x = 10;
                // The overlay's bottom edge ends 10 units above the bitmap's bottom; for a height
                // of 600 and an overlay 40 high, y is 550.
                double y = bitmapSource.Height - image.Height - 10;
                dc.DrawImage(image, new Rect(x, y, image.Width, image.Height));
                dc.Close();
                targetBitmap.Render(drawVisual);
                newFormatedBitmapSource = new System.Windows.Media.Imaging.FormatConvertedBitmap(targetBitmap,
                    System.Windows.Media.PixelFormats.Bgr24, bitmapSource.Palette, 0);

                int height = newFormatedBitmapSource.PixelHeight;
                int width = newFormatedBitmapSource.PixelWidth;
                // The packed buffer uses 3 bytes per pixel; for example, an 800 x 600 render needs
                // 1440000 bytes with a stride of 2400.
                byte[] imageData = new byte[width * height * 3];
                newFormatedBitmapSource.CopyPixels(imageData, width * 3, 0);
                // The copy is pinned so the address placed in SDK_EXT_IMG stays fixed. It is
                // unpinned in the finally block after the SDK call.
                hImageData = GCHandle.Alloc(imageData, GCHandleType.Pinned);
            }
            catch (System.Exception)
            {
                return false;
            }
            SDK_EXT_IMG extImg = new SDK_EXT_IMG();
            extImg.usWidth = (ushort)newFormatedBitmapSource.PixelWidth;
            extImg.usHeight = (ushort)newFormatedBitmapSource.PixelHeight;
            extImg.usStride = (ushort)(newFormatedBitmapSource.PixelWidth * 3);
            extImg.pucData = hImageData.AddrOfPinnedObject();
            int len = Marshal.SizeOf(typeof(SDK_EXT_IMG));
            IntPtr pSdkExtImg = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(extImg, pSdkExtImg, false);
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_EXT_IMG;
            sdkData.pvData = pSdkExtImg;
            IntPtr pSdkData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SDK_DATA)));
            Marshal.StructureToPtr(sdkData, pSdkData, false);
            int ret;
            try
            {
                ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 1);
            }
            finally
            {
                hImageData.Free();
            }
            bool isOk = false;
            if(ret == 0)
            {
                isOk = true;
            }
            Marshal.FreeHGlobal(pSdkData);
            Marshal.FreeHGlobal(pSdkExtImg);
            return isOk;
        }

        /// <summary>
        /// Rasterises a visual at 96 dpi in Pbgra32 by painting a VisualBrush over the visual's
        /// descendant bounds. The bitmap size is those bounds truncated to whole pixels.
        /// </summary>
        private System.Windows.Media.ImageSource FromVisual(System.Windows.Media.Visual visual)
        {
            Rect bounds = VisualTreeHelper.GetDescendantBounds(visual);
            const double dpi = 96.0;
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, dpi, dpi, System.Windows.Media.PixelFormats.Pbgra32);
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(visual);
                dc.DrawRectangle(vb, null, bounds);
            }
            rtb.Render(dv);
            return rtb;
        }

        /// <summary>
        /// Adds the shapes stored in the file to AreaList. Spots and boxes use the SDK's own
        /// layouts; lines, ellipses and polygons are read back as SetMeasureInfo writes them, and
        /// any other kind, having no coordinates to draw, is skipped.
        /// </summary>
        private void GetMeasureInfo()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return;
            }
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_MEASURE;
            // Mode 0 reads. The measure record holds an object count and a pointer to that many
            // SDK_PSTOBJECT structs laid out back to back.
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 0);
            if (ret == 0 && sdkData.enType == SDK_DATA_TYPE.SDK_DATAID_MEASURE)
            {
                SDK_MEASURE measure = (SDK_MEASURE)Marshal.PtrToStructure(sdkData.pvData, typeof(SDK_MEASURE));
                if (measure.uiNum > 0)
                {
                    // The whole object array is copied into managed memory once and then sliced;
                    // object i starts at byte i * len.
                    int len = Marshal.SizeOf(typeof(SDK_PSTOBJECT));
                    byte[] lpBytes = new byte[len * measure.uiNum];
                    Marshal.Copy(measure.pstObject, lpBytes, 0, lpBytes.Length);
                    for (int i = 0; i < measure.uiNum; i++)
                    {
                        byte[] bytes = new byte[len];
                        Array.Copy(lpBytes, i * len, bytes, 0, bytes.Length);
                        SDK_PSTOBJECT pstObject = (SDK_PSTOBJECT)BytesToStruct(bytes, typeof(SDK_PSTOBJECT));
                        RegionViewModel areaInfo = new RegionViewModel();
                        switch (pstObject.enType)
                        {
                            case SDK_SHAPE_TYPE.SDK_SHAPEID_SPOT:
                                areaInfo.Type = (int)RegionType.Point;
                                SDK_SPOT spot = (SDK_SPOT)BytesToStruct(pstObject.stockData.abData, typeof(SDK_SPOT));
                                areaInfo.XList.Add(spot.usX);
                                areaInfo.YList.Add(spot.usY);
                                break;
                            case SDK_SHAPE_TYPE.SDK_SHAPEID_BOX:
                                areaInfo.Type = (int)RegionType.Rect;
                                SDK_BOX box = (SDK_BOX)BytesToStruct(pstObject.stockData.abData, typeof(SDK_BOX));
                                areaInfo.XList.Add((double)box.usX);
                                areaInfo.XList.Add((double)(box.usX + box.usWidth));
                                areaInfo.YList.Add((double)box.usY);
                                areaInfo.YList.Add((double)(box.usY + box.usHeight));
                                break;
                            case SDK_SHAPE_TYPE.SDK_SHAPEID_OTHERS:
                                // The 32-byte data field is read as 16 ushorts: [0] is the region
                                // type, [1] the point count, then x/y pairs at 2 + 2j and 3 + 2j.
                                // A line reads as [type, 2, x0, y0, x1, y1]. Counts outside 2..7
                                // or other types are skipped with continue, so no region is added.
                                ushort[] others = new ushort[16];
                                Buffer.BlockCopy(pstObject.stockData.abData, 0, others, 0, 32);
                                if ((others[0] != (int)RegionType.Line && others[0] != (int)RegionType.Ellipse && others[0] != (int)RegionType.PolyLine) || others[1] < 2 || others[1] > 7)
                                {
                                    continue;
                                }
                                areaInfo.Type = others[0];
                                for (int j = 0; j < others[1]; j++)
                                {
                                    areaInfo.XList.Add(others[2 + j * 2]);
                                    areaInfo.YList.Add(others[3 + j * 2]);
                                }
                                break;
                            default:
                                break;
                        }
                        // The label name and position come from the stored label of every object
                        // that reaches this point.
                        areaInfo.Name = pstObject.stLabel.acName;
                        areaInfo.NameX = pstObject.stLabel.usX;
                        areaInfo.NameY = pstObject.stLabel.usY;
                        AreaList.Add(areaInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Writes AreaList into the handle's measurement block. Lines, ellipses and polygons are
        /// written as the "others" kind: in 16-bit values, the area type, the point count and up
        /// to 7 x/y pairs, so a polygon keeps only its first 7 vertices.
        /// </summary>
        private void SetMeasureInfo()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return ;
            }
            // uiNum is the full region count; each region becomes one SDK_PSTOBJECT in a single
            // contiguous byte buffer.
            SDK_MEASURE measure = new SDK_MEASURE();
            measure.uiNum = (uint)AreaList.Count;
            GCHandle hObjects = new GCHandle();
            if (AreaList.Count > 0)
            {
                SDK_PSTOBJECT[] pstObjectList = new SDK_PSTOBJECT[AreaList.Count];
                int len = Marshal.SizeOf(typeof(SDK_PSTOBJECT));
                byte[] szByte = new byte[len * AreaList.Count];

                for (int i = 0; i < AreaList.Count; i++)
                {
                    RegionViewModel areaInfo = AreaList[i];
                    pstObjectList[i].stockData = new SDK_OTHERS();
                    // Each shape's data sits in a fixed 32-byte field that the spot or box struct,
                    // or the values of any other shape, are copied into.
                    pstObjectList[i].stockData.abData = new byte[32];
                    // Points become spots and rectangles become boxes. Every other type is written
                    // through the "others" layout that GetMeasureInfo reads back.
                    switch (areaInfo.Type)
                    {
                        case (int)RegionType.Point:
                            pstObjectList[i].enType = SDK_SHAPE_TYPE.SDK_SHAPEID_SPOT;
                            SDK_SPOT spot = new SDK_SPOT();
                            spot.usX = (ushort)areaInfo.XList[0];
                            spot.usY = (ushort)(areaInfo.YList[0]);
                            byte[] spotBytes = StructToBytes(spot);
                            Array.Copy(spotBytes, pstObjectList[i].stockData.abData, spotBytes.Length);
                            break;
                        case (int)RegionType.Rect:
                            pstObjectList[i].enType = SDK_SHAPE_TYPE.SDK_SHAPEID_BOX;
                            SDK_BOX box = new SDK_BOX();
                            box.usX = (ushort)(areaInfo.XList[0]);
                            box.usY = (ushort)(areaInfo.YList[0]);
                            // The box is stored as an origin plus a size. XList [40, 140] gives
                            // width 100, and GetMeasureInfo restores the right edge as usX +
                            // usWidth.
                            box.usWidth = (ushort)(areaInfo.XList[1] - areaInfo.XList[0]);
                            box.usHeight = (ushort)(areaInfo.YList[1] - areaInfo.YList[0]);
                            byte[] boxBytes = StructToBytes(box);
                            Array.Copy(boxBytes, pstObjectList[i].stockData.abData, boxBytes.Length);
                            break;
                        default:
                            pstObjectList[i].enType = SDK_SHAPE_TYPE.SDK_SHAPEID_OTHERS;
                            ushort[] others = new ushort[16];
                            others[0] = (ushort)areaInfo.Type;
                            // The count is capped at 7 pairs, which fill ushorts 2..15 of the
                            // 32-byte field; a line writes 2 pairs.
                            others[1] = (ushort)Math.Min(areaInfo.XList.Count, 7);
                            for (int j = 0; j < others[1]; j++)
                            {
                                others[2 + j * 2] = (ushort)areaInfo.XList[j];
                                others[3 + j * 2] = (ushort)areaInfo.YList[j];
                            }
                            Buffer.BlockCopy(others, 0, pstObjectList[i].stockData.abData, 0, 32);
                            break;
                    }
                    // The label's name and top-left position are stored with every object,
                    // whatever its type.
                    pstObjectList[i].stLabel.acName = areaInfo.Name;
                    pstObjectList[i].stLabel.usX = (ushort)areaInfo.NameX;
                    pstObjectList[i].stLabel.usY = (ushort)areaInfo.NameY;
                    byte[] objectBytes = StructToBytes(pstObjectList[i]);
                    // Each serialized object is placed at offset i * len, matching the slicing in
                    // GetMeasureInfo.
                    Array.Copy(objectBytes, 0, szByte, i * len, objectBytes.Length);
                }
                // The buffer is pinned so measure.pstObject stays valid during the write, and it
                // is unpinned in the finally block below.
                hObjects = GCHandle.Alloc(szByte, GCHandleType.Pinned);
                measure.pstObject = hObjects.AddrOfPinnedObject();
            }
            else
            {
                // An empty AreaList is written with uiNum 0 and a null object pointer.
                measure.pstObject = IntPtr.Zero;
            }
            IntPtr pMeasure = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SDK_MEASURE)));
            Marshal.StructureToPtr(measure, pMeasure, false);
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_MEASURE;
            sdkData.pvData = pMeasure;
            IntPtr pSdkData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SDK_DATA)));
            Marshal.StructureToPtr(sdkData, pSdkData, false);
            try
            {
                int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 1);
            }
            finally
            {
                if (hObjects.IsAllocated)
                {
                    hObjects.Free();
                }
            }
            Marshal.FreeHGlobal(pSdkData);
            Marshal.FreeHGlobal(pMeasure);
      }

        /// <summary>
        /// Reinterprets the bytes of one array as another value type; the target length is the
        /// total byte count divided by the target element size. For example, 16 ushorts (32 bytes)
        /// become 8 uints. Buffer.BlockCopy accepts only arrays of primitive types.
        /// </summary>
        public static T2[] Arr2Arr4<T1, T2>(T1[] from) 
            where T1 : struct 
            where T2 : struct 
        { 
            int sz1 = from.Length * Marshal.SizeOf(from[0]); 
            int length = sz1 / Marshal.SizeOf(default(T2));
            T2[] to = new T2[length]; 
            Buffer.BlockCopy(from, 0, to, 0, sz1); 
            return to; 
        }

        /// <summary>
        /// Marshals a struct into a temporary unmanaged block and copies its bytes out; the block
        /// is freed in every case. On an exception the message is written to Trace and null is
        /// returned.
        /// </summary>
        private byte[] StructToBytes(object structObj)
        {
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structObj, structPtr, false);
                Marshal.Copy(structPtr, bytes, 0, size);
                
                return bytes;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message.ToString());
                return null;
            }
            finally
            {
                Marshal.FreeHGlobal(structPtr);
            } 
        }

        /// <summary>
        /// Marshals bytes back into a struct of the given type. It returns null when the array is
        /// shorter than the struct. Extra bytes are ignored, so a 32-byte data field yields a
        /// smaller SDK_SPOT from its first bytes.
        /// </summary>
        public object BytesToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (size > bytes.Length)
            {
                return null;
            }
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, structPtr, size);
            object obj = Marshal.PtrToStructure(structPtr, type);
            Marshal.FreeHGlobal(structPtr);
            return obj;
        } 
        #endregion

        #region =========== #Public Method#===========

        /// <summary>
        /// Reads the current AGC bounds into _baseModel and the two properties; in automatic mode
        /// an image render through GetRgbData comes first.
        /// </summary>
        public void GetWideTemp()
        {
            if (_baseModel.WideTempAuto)
            {
                GetRgbData();
            }
            GetAGCInfo();
        }

        /// <summary>
        /// Ignored until a picture has been rendered. Otherwise it writes the AGC setting, which
        /// renders the image again on success.
        /// </summary>
        public void SetWideTemp(bool auto, double max, double min)
        {
            if (ImageSource == null)
            {
                return;
            }
            SetAGCInfo(auto, max, min);
        }

        /// <summary>
        /// Replaces the shown image with the visible-light image stored in the file. The record
        /// holds encoded image bytes of length uiLen, which BitmapImage decodes before they are
        /// copied into a new WriteableBitmap.
        /// </summary>
        public void ShowVisibleImage()
        {
            if (_lffHandle == IntPtr.Zero)
            {
                return ;
            }
            SDK_DATA sdkData = new SDK_DATA();
            sdkData.enType = SDK_DATA_TYPE.SDK_DATAID_VIS_IMG;
            int ret = IrAnalysisSDK.IR_SDK_DataOption(_lffHandle, ref sdkData, 0);
            if(ret == 0&& sdkData.enType == SDK_DATA_TYPE.SDK_DATAID_VIS_IMG)
            {
                SDK_VIS_IMG visImg = (SDK_VIS_IMG)Marshal.PtrToStructure(sdkData.pvData, typeof(SDK_VIS_IMG));
                byte[] bdata = new byte[visImg.uiLen];
                if (visImg.pucData != IntPtr.Zero)
                {
                    Marshal.Copy(visImg.pucData, bdata, 0, bdata.Length);
                    using (MemoryStream ms = new MemoryStream(bdata, false))
                    {
                        BitmapImage bf = new BitmapImage();
                        bf.BeginInit();
                        bf.StreamSource = ms;
                        bf.EndInit();
                        ImageSource = new WriteableBitmap(bf);
                        RaisePropertyChanged("ImageSource");
                    }
                }
            }
        }

        /// <summary>
        /// Switches the display back to the IR rendering, always in a new bitmap sized from the
        /// extended image size.
        /// </summary>
        public void ShowIrImage()
        {
            byte[] imagedata = GetRgbData();
            if (imagedata != null)
            {
                 ImageSource = new WriteableBitmap(_imgWidth, _imgHeight, 96.0, 96.0, System.Windows.Media.PixelFormats.Bgr24, null);
                ImageChanged(imagedata);
                RaisePropertyChanged("ImageSource");
            }
        }

        public void SetFusionIndex(int index)
        {
            SetFusionInfo(index);
        }

        public void SetColorIndex(int index)
        {
            SetColorPaleteIndex(index);
        }

        /// <summary>
        /// Stores the rendered view, the regions and the metadata in the handle, then writes the
        /// file. If the write fails, it stops with an error. Otherwise it refreshes the file times,
        /// clears everything and rereads the saved file. The reread follows the same order as
        /// opening, but keeps the saved AGC setting instead of forcing automatic mode.
        /// </summary>
        public void SaveExtImage(System.Windows.Media.Visual visual)
        {
            if (ImageSource == null)
            {
                // Saving needs a rendered image; without one the user gets an error box and
                // nothing is written.
                MessageBoxX.Error("图像为空时不能保存！！！");
                return;
            }
            // All three Set calls run before the write, because OnSaveCommandExecute only writes
            // what the handle already holds.
            SetExtImageInfo(visual);
            SetMeasureInfo();
            SetSamplePhotoData();
            if (!OnSaveCommandExecute())
            {
                if(App.Culture.Equals("en-US"))
                    MessageBoxX.Error("Failed to save sample picture.");
                else
                    MessageBoxX.Error("保存样本图片失败");
                return;
            }
            FileInfo fi = new FileInfo(_fileName);
            PicInfo.CreationTime = fi.CreationTime;
            PicInfo.LastWriteTime = fi.LastWriteTime;
            // Clearing destroys the handle, so the reread below starts from the file as saved.
            OnClearCommandExecute();
            int ret = IrAnalysisSDK.IR_SDK_Read(_fileName, ref _lffHandle);
            if (ret == 0)
            {
                GetPictureBasicData();
                GetSamplePhotoData();
                GetExiImgInfo();
                // GetIrInfo must run before GetPictureTemperatureInfo, because the temperature
                // grid is sized from the raw width and height.
                GetIrInfo();
                GetPictureTemperatureInfo();
                int palette = GetColorPaleteIndex();
                _baseModel.Palette = palette;
                GetFusionInfo();
                _baseModel.PatternIndex = 0;
                //重新设置伪彩
                SetColorPaleteIndex(palette);
                GetAGCInfo();
                GetMeasureInfo();
                IsLoadPic = false;
            }
            if(App.Culture.Equals("en-US"))
                MessageBoxX.Check("Save sample picture successfully.");
            else
                MessageBoxX.Check("保存样本图片成功");
        }

        /// <summary>
        /// Looks up the temperature under a display position and stores it in TempPoint. Positions
        /// outside the image leave TempPoint unchanged, and positions that map outside the grid
        /// show "----".
        /// </summary>
        public void Point2Temperature(double x, double y)
        {
            if (ImageSource == null)
            {
                return;
            }
            if (afTemp == null || _rawWidth == 0 || _rawHeight == 0)
            {
                return;
            }
            double scalW = (double)_imgWidth / _rawWidth;
            if (x >= 0 && x < _imgWidth && y >= 0 && y < _imgHeight)
            {
                // The x scaling truncates toward zero; for scale 4 and offset 0, x = 203 gives
                // column 50, and y = 99 gives row 24, so the index is 24 * 160 + 50 = 3890.
                ushort xPos = (ushort)(x / scalW - _irOffsetX );
                if (xPos < 0 || xPos > _rawWidth - 1)
                {
                    TempPoint = "----";
                    return;
                }
                    ushort yPos = (ushort)(y / scalW );
                int index = yPos * _rawWidth + xPos;
                // This rejects an index beyond _rawWidth * _rawHeight - 1 or beyond the
                // buffer. Values below -100 are shown as "----", the same convention the area
                // labels use.
                if(index > _rawWidth * _rawHeight - 1 || index >= afTemp.Length)
                {
                    TempPoint = "----";
                    return;
                }
                // One decimal place is shown, so 36.46 is displayed as "36.5℃".
                TempPoint = afTemp[index] < -100 ? "----" : string.Format("{0:0.0}℃", afTemp[index]);
            }
        }
        #endregion
    }
}
