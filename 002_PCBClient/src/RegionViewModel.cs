/*
 * Holds one region of a measurement: its shape points, name label position, temperature
 * statistics, emissivity and the id returned by the device. Name, the three temperatures and
 * Emissivity raise PropertyChanged only when the new value differs, so bound views refresh. The
 * other properties are plain and notify nothing. The two commands do no work of their own: each
 * fires SetNameEventHandler or SelectedEventHandler with this region as sender, and subscribers do
 * the handling.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;

namespace PCB_Client
{
    public class RegionViewModel:ViewModelBase
    {
        public RegionViewModel()
        {
            // The lists start empty, so callers can add to them without null checks.
            Points = new List<Point>();
            XList = new List<double>();
            YList = new List<double>();
            // Both extreme-temperature positions start at (-1, -1), outside any non-negative
            // coordinate, rather than at the default (0, 0).
            maxPos = new Point(-1, -1);
            maxPos.X = -1;
            minPos = new Point(-1, -1);
        }

        /// <summary>
        /// 区域编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 区域类型，线 or 框
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 区域名字
        /// </summary>
        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                // Returning on an equal value skips PropertyChanged, so setting the same name
                // twice refreshes bindings only once.
                if (name == value)
                    return;
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// 区域显示坐标
        /// </summary>
        public double NameX { get; set; }

        public double NameY { get; set; }

        /// <summary>
        /// 最高温度
        /// </summary>
        private double maxTemp;

        public double MaxTemp
        {
            get { return maxTemp; }
            set
            {
                // Doubles are compared with ==, and NaN never equals itself, so assigning NaN
                // raises MaxTemp's notification on every set; the same holds for the other
                // temperatures and Emissivity.
                if (maxTemp == value)
                    return;
                maxTemp = value;
                RaisePropertyChanged("MaxTemp");
            }
        }

        /// <summary>
        /// 最低温度
        /// </summary>
        private double minTemp;

        public double MinTemp
        {
            get { return minTemp; }
            set
            {
                if (minTemp == value)
                    return;
                minTemp = value;
                RaisePropertyChanged("MinTemp");
            }
        }

        /// <summary>
        /// 平均温度
        /// </summary>
        private double avgTemp;

        public double AvgTemp
        {
            get { return avgTemp; }
            set
            {
                if (avgTemp == value)
                    return;
                avgTemp = value;
                RaisePropertyChanged("AvgTemp");
            }
        }

        /// <summary>
        /// 辐射率
        /// </summary>
        private double emissivity;

        public double Emissivity
        {
            get { return emissivity; }
            set
            {
                if (emissivity == value)
                    return;
                emissivity = value;
                RaisePropertyChanged("Emissivity");
            }
        }

        /// <summary>
        /// 点列表，区域的形状
        /// </summary>
        public List<System.Windows.Point> Points { get; set; }

        /// <summary>
        /// XList and YList are kept apart from Points, and nothing in this class keeps them in step
        /// with it.
        /// </summary>
        public List<double> XList { get; set; }
        public List<double> YList { get; set; }

        /// <summary>
        /// 最高温度坐标计算
        /// </summary>
        private Point maxPos;

        /// <summary>
        /// Unlike the temperatures, MaxPos and MinPos raise no change notification, so bindings to
        /// them do not refresh on their own.
        /// </summary>
        public Point MaxPos
        {
            get { return maxPos; }
            set { maxPos = value; }
        }
        /// <summary>
        /// 最低温度坐标计算
        /// </summary>
        private Point minPos;

        public Point MinPos
        {
            get { return minPos; }
            set { minPos = value; }
        }

        /// <summary>
        /// 添加到设备端返回的Id
        /// </summary>
        public int GraphicsId { get; set; }

        /// <summary>
        /// 设置区域名称命令
        /// </summary>
        private RelayCommand _setAreaNameCommand;

        /// <summary>
        /// Raised with EventArgs.Empty, so listeners find the region only through sender.
        /// </summary>
        public event EventHandler SetNameEventHandler;

        public event EventHandler SelectedEventHandler;

        public RelayCommand SetAreaNameCommand
        {
            // Created on first read and then cached, so every binding shares one command instance.
            get { return _setAreaNameCommand ?? (_setAreaNameCommand = new RelayCommand(SetAreaName)); }
        }

        /// <summary>
        /// 选中区域
        /// </summary>
        private RelayCommand _selectedAreaCommand;

        public RelayCommand SelectedAreaCommand
        {
            get { return _selectedAreaCommand ?? (_selectedAreaCommand = new RelayCommand(SelectedArea)); }
        }

        private void SetAreaName()
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot make the invocation hit null.
            EventHandler handler = this.SetNameEventHandler;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void SelectedArea()
        {
            EventHandler handler = this.SelectedEventHandler;
            // Same copy-then-check pattern as SetAreaName.
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
