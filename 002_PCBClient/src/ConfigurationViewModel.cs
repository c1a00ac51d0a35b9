/*
 * Finds cameras on the local network through a native search library, lists them, and copies the
 * chosen one's address into the bound device view model. The search command resets the native
 * library and runs a blocking search on a worker thread. The native callback turns each reply into
 * a DeviceModel and adds it to the list on the UI thread. Adding a device stops its streams,
 * copies the network fields, restarts the HD and IR video and writes Url and Port to the XML
 * configuration file. The remaining public methods pass storage settings to a CoveragePlanThread.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace PCB_Client
{
    public class ConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Changed only on the UI thread through the dispatcher, because the view binds to it; each
        /// new search clears it first.
        /// </summary>
        private ObservableCollection<DeviceModel> _searchResult = new ObservableCollection<DeviceModel>();
        private          DeviceViewModel           _device;
        private CoveragePlanThread _planThread;
        private DeviceModel _selectedItem;
        public ConfigurationViewModel(DeviceViewModel device)
        {          
            _device = device;
            _planThread = new CoveragePlanThread();
        }

        #region
        /// <summary>
        /// 设备ViewModel
        /// </summary>
        public DeviceViewModel Device
        {
            get
            {
                return _device;
            }
        }
        /// <summary>
        /// 检索到的设备列表
        /// </summary>
        public ObservableCollection<DeviceModel> SearchResult
        {
            get
            {
                return _searchResult;
            }
        }
        public DeviceModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    this.RaisePropertyChanged("SelectedItem");
                }
            }
        }
        /// <summary>
        /// Called by the native search once for each responding device, on whatever thread the
        /// native library uses. m_mac points to six raw bytes that are read directly from unmanaged
        /// memory.
        /// </summary>
        private void SearchDevice(int devtype, string m_sername, string m_url, IntPtr m_mac, ushort m_webport, ushort m_localport, string m_submask, string m_getway, string m_multiip, string m_dns, ushort m_multiport, int channel)
        {
            StringBuilder mac = new StringBuilder();
            // Formats the six bytes as upper-case hex pairs joined by dashes, with no dash after
            // the last, e.g. "0A-1B-2C-3D-4E-5F".
            for (int i = 0; i < 6; i++)
            {
                mac.Append(System.Runtime.InteropServices.Marshal.ReadByte(m_mac + i).ToString("X2"));
                if (i != 5)
                {
                    mac.Append("-");
                }
            }
            DeviceModel data = new DeviceModel()
            {
                DevType = devtype,
                Name = m_sername,
                Url = m_url,
                MAC = mac.ToString(),
                WebPort = m_webport,
                Port = m_localport,
                NetMask = m_submask,
                GateWay = m_getway,
                MultiIp = m_multiip,
                DNS = m_dns,
                MultiPort = m_multiport,
                Channel=channel
            };
            // The collection is bound to the view, so the add is posted to the UI thread. An entry
            // whose Url and MAC both match an existing one is dropped. A device that answers with
            // the same MAC but a different Url is listed twice. Exceptions are swallowed so one
            // bad reply does not reach the dispatcher.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                try
                {
                    // Any already returns false on an empty list, so this guard only skips the
                    // scan.
                    if (_searchResult.Count > 0)
                    {
                        if (_searchResult.Any(d => d.Url == data.Url && d.MAC == data.MAC))
                            return;
                    }
                    _searchResult.Add(data);

                }
                catch (Exception)
                {

                }
            });

        }
        private RelayCommand searchaddCommand;
        public RelayCommand SearchAddCommand
        {
            get { return searchaddCommand ?? (searchaddCommand = new RelayCommand(OnSearchAddCommandExecute)); }
        }
        private RelayCommand searchCommand;
        public RelayCommand SearchCommand
        {
            get { return searchCommand ?? (searchCommand = new RelayCommand(OnSearchCommandExecute)); }
        }
        /// <summary>
        /// Message text is chosen by App.Culture, and any value other than "en-US" gets the Chinese
        /// text. On success the entry is removed from the results so it cannot be added again from
        /// this list.
        /// </summary>
        private void OnSearchAddCommandExecute()
        {
            if (SelectedItem == null)
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Warning("Please select device.", null);
                    return;
                }
                else
                {
                    MessageBoxX.Warning("请选择设备", null);
                    return;
                }
               
            }
            // As written, AddDevice returns false only when no device view model was supplied.
            if (AddDevice(SelectedItem))
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Check("Device adding succeed", null);
                    _searchResult.Remove(SelectedItem);
                    return;
                }
                else
                {
                    MessageBoxX.Check("添加设备成功", null);
                    _searchResult.Remove(SelectedItem);
                    return;
                }
                
            }
            else
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Error("Device adding failed", null);
                    return;
                }
                else
                {
                    MessageBoxX.Error("添加设备失败", null);
                    return;
                }
                
            }
        }
        private Thread _searchThread;
        private void OnSearchCommandExecute()
        {
            // A search still inside the native call is left to finish; the command is ignored
            // until then.
            if (_searchThread != null && _searchThread.IsAlive)
                return;
            // Clearing first means replies from this search start from an empty list, and the
            // Cleanup then Startup pair resets the native library before each run.
            SearchResult.Clear();
            CamSearchHelper.CAMSEAR_Cleanup();
            CamSearchHelper.CAMSEAR_Startup();
            if (App.Culture.Equals("en-US"))
            {
                Messenger.Default.Send<ProgressBarInfo>(new ProgressBarInfo
                {
                    Type = 3,
                    Txt = "The device is being retrieved. Please wait......"
                }, NotificationMsg.ProgressBarShow); 
            }
            else
            {
                Messenger.Default.Send<ProgressBarInfo>(new ProgressBarInfo
                {
                    Type = 3,
                    Txt = "正在检索设备，请等待......"
                }, NotificationMsg.ProgressBarShow);  
            }
                          
            // The native search blocks, so it runs off the UI thread. The progress bar shown above
            // is closed only after that call returns, using the same text and a different message
            // token.
            _searchThread = new Thread(() =>
            {
                CamSearchHelper.CAMSEAR_Searchcam(1500,new SearchDeviceCallBack(SearchDevice),null);
                if (App.Culture.Equals("en-US"))
                {
                    Messenger.Default.Send<ProgressBarInfo>(new ProgressBarInfo
                    {
                        Type = 3,
                        Txt = "The device is being retrieved. Please wait......"
                    }, NotificationMsg.ProgressBarClose);
                }
                else
                {
                    Messenger.Default.Send<ProgressBarInfo>(new ProgressBarInfo
                    {
                        Type = 3,
                        Txt = "正在检索设备，请等待......"
                    }, NotificationMsg.ProgressBarClose);
                }
            });
            _searchThread.Start();
        }
        #endregion

        /// <summary>
        /// Message handling, JPEG capture and both video streams are stopped before the address
        /// changes, so nothing keeps running against the old address. Only Url, Port, Name and
        /// NetMask are copied; MAC, WebPort and the other search fields are not. Only the HD and IR
        /// video are restarted afterwards.
        /// </summary>
        public bool AddDevice(DeviceModel deviceInfo)
        {
            if (_device == null)
                return false;
            _device.StopClientMessage();
            _device.StopClientJpegCap();
            _device.StopHdVID();
            _device.StopIrVID();

            _device.Device.Url = deviceInfo.Url;
            _device.Device.Port = deviceInfo.Port;
            _device.Device.Name = deviceInfo.Name;
            _device.Device.NetMask = deviceInfo.NetMask;
            
            _device.StartHdVID();
            _device.StartIrVID();

            // Saves the device's own model, not the search entry, so the values written are the
            // ones just applied.
            SaveProfile(_device.Device);
            return true;
        }
        /// <summary>
        /// Works on ConfigureFile\ConfigureFile.xml under the application base directory and does
        /// nothing if that file is absent. Only the first DeviceInformation element is changed, and
        /// only its Url and Port. The file is saved even when no such element exists, which leaves
        /// its content as loaded.
        /// </summary>
        public void SaveProfile(DeviceModel deviceInfo)
        {
            string fristPath = AppDomain.CurrentDomain.BaseDirectory + @"ConfigureFile\ConfigureFile.xml";
            
            if (!File.Exists(fristPath))
            {
                return;
            }
            XElement rootElement = XElement.Load(fristPath);
            IEnumerable<XElement> elementList = from ele in rootElement.Elements("DeviceInformation")
                                                select ele;

            if (elementList.Count() > 0)
            {
                var element = elementList.First();       
                element.Element("Url").Value = deviceInfo.Url.ToString();
                element.Element("Port").Value = deviceInfo.Port.ToString();
                
            }
            rootElement.Save(fristPath);
        }
        public void StartPlanThread()
        {
            _planThread.Start();

        }
        public void StopPlanThread()
        {
            _planThread.Stop();
        }
        /// <summary>
        /// A path that does not exist is ignored without notice, so the plan thread keeps its
        /// previous directory.
        /// </summary>
        public void SetDirectoryPath(string path)
        {
            if (!System.IO.Directory.Exists(path))
                return;
            _planThread.SetDirectoryPath(path);
        }
        /// <summary>
        /// Negative sizes are ignored; zero is passed on.
        /// </summary>
        public void SetSpace(double size)
        {
            if (size < 0)
                return;
            _planThread.SetSpace(size);
        }
        /// <summary>
        /// Reads the path held by the plan thread, which stays the earlier value if
        /// SetDirectoryPath rejected a new one.
        /// </summary>
        public string GetDirectoryPath()
        {
            return _planThread.DirPath;
        }
    }



}
