using DrawToolsLib;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCB_Client
{
    /// <summary>
    /// 实时红外图像：the live infrared picture of the comparison screen. The rectangles and points
    /// drawn on its canvas are measured on the live frames by RealTimeThread.
    /// </summary>
    public partial class RealTimePhotoView : UserControl
    {
        /// <summary>
        /// Kept on the UI thread, because AreaTemperatureEvent arrives on the temperature thread.
        /// </summary>
        private DeviceViewModel _deviceVM;

        public RealTimePhotoView()
        {
            InitializeComponent();
            this.drawingCanvas.MouseLeftButtonUp += new MouseButtonEventHandler(drawingCanvas_MouseLeftButtonUp);
            this.drawingCanvas.ObjectDeleted += new DrawingCanvas.ObjectDeletedEventHandler(drawingCanvas_ObjectDeleted);
            Messenger.Default.Register<object>(this, NotificationMsg.AreaTemperatureEvent, OnAreaTemperatureEvent);
        }

        private void drawingCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SetRegions();
        }

        private void drawingCanvas_ObjectDeleted(int id)
        {
            SetRegions();
        }

        /// <summary>
        /// 区域测温：hands the canvas's rectangles and points to the live thread. Points are in
        /// infrared image pixels, kept inside the picture.
        /// </summary>
        private void SetRegions()
        {
            MainViewModel vm = this.DataContext as MainViewModel;
            if (vm == null)
            {
                return;
            }
            _deviceVM = vm.DeviceVM;
            int maxX = (int)_deviceVM.IrImgWidth - 1;
            int maxY = (int)_deviceVM.IrImgHeight - 1;
            List<RegionViewModel> areaList = new List<RegionViewModel>();
            foreach (GraphicsBase graphics in this.drawingCanvas.graphicsList)
            {
                RegionViewModel region = new RegionViewModel() { Id = graphics.Id.ToString() };
                GraphicsRectangle rect = graphics as GraphicsRectangle;
                GraphicsCross cross = graphics as GraphicsCross;
                if (rect != null)
                {
                    int left = Math.Max(0, (int)Math.Min(rect.Left, rect.Right));
                    int right = Math.Min(maxX, (int)Math.Max(rect.Left, rect.Right));
                    int top = Math.Max(0, (int)Math.Min(rect.Top, rect.Bottom));
                    int bottom = Math.Min(maxY, (int)Math.Max(rect.Top, rect.Bottom));
                    region.Type = (int)RegionType.Rect;
                    region.Name = "Re" + graphics.Id;
                    region.XList.AddRange(new double[] { left, right });
                    region.YList.AddRange(new double[] { top, bottom });
                    for (int y = top; y <= bottom; y++)
                    {
                        for (int x = left; x <= right; x++)
                        {
                            region.Points.Add(new Point(x, y));
                        }
                    }
                }
                else if (cross != null)
                {
                    Point center = new Point(Math.Max(0, Math.Min(maxX, (int)cross.Center.X)), Math.Max(0, Math.Min(maxY, (int)cross.Center.Y)));
                    region.Type = (int)RegionType.Point;
                    region.Name = "Pt" + graphics.Id;
                    region.XList.Add(center.X);
                    region.YList.Add(center.Y);
                    region.Points.Add(center);
                }
                // A region outside the picture has no points, and the thread skips it.
                if (region.Name != null && region.Points.Count > 0)
                {
                    areaList.Add(region);
                }
            }
            _deviceVM.SetRegionTemp(areaList);
            if (areaList.Count == 0)
            {
                this.areaLabel.Text = string.Empty;
            }
        }

        /// <summary>
        /// 区域温度：sent by the temperature thread while it holds the region list, so the list is
        /// read here and only the text goes to the UI thread.
        /// </summary>
        private void OnAreaTemperatureEvent(object obj)
        {
            DeviceViewModel device = _deviceVM;
            if (device == null)
            {
                return;
            }
            string text = string.Empty;
            foreach (RegionViewModel item in device.AreaList)
            {
                text += string.Format("{0}  Max:{1:0.0}℃  Min:{2:0.0}℃  Avg:{3:0.0}℃\n", item.Name, item.MaxTemp, item.MinTemp, item.AvgTemp);
            }
            Dispatcher.BeginInvoke(new Action(() => { this.areaLabel.Text = text; }));
        }

        /// <summary>
        /// 局部保存：saves the live infrared picture like the C key, in the storage folder with a
        /// time-stamped name.
        /// </summary>
        public void SavePhoto()
        {
            MainViewModel vm = this.DataContext as MainViewModel;
            if (vm == null)
            {
                return;
            }
            string strPath = vm.ConfigureManage.GetDirectoryPath();
            DirectoryInfo directoryInfo = new DirectoryInfo(strPath);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            string name = System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            vm.DeviceVM.CaptureIrPicture(strPath + "\\" + name + ".JPG");
        }
    }
}
