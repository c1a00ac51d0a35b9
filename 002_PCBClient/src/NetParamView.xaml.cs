/*
 * Shows and edits a device's network settings and its local picture storage, and starts firmware
 * upgrades, factory restores and restarts, from a user control whose DataContext must be a
 * ConfigurationViewModel. On load, a BackgroundWorker reads the device's parameter block into the
 * shared info field, while the storage size and path are read from ConfigureFile.xml and the free
 * disk space is shown. The OK and manual-upgrade buttons open a wait window held in win and run
 * device calls on new threads. Results come back through win.Result and MVVM Light messages, and
 * OnUpgradeResultEvent closes the window on the UI thread and reports according to win.Type. Every
 * user message is English when App.Culture is "en-US" and Chinese otherwise.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Win32;

namespace PCB_Client
{
    /// <summary>
    /// Interaction logic for NetParamView.xaml
    /// </summary>
    public partial class NetParamView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Wait window for the current reboot or upgrade. Each OK or manual-upgrade run replaces
        /// it, and OnUpgradeResultEvent closes it and reads its Type (0 for upgrade, 1 for network
        /// config) and its Result.
        /// </summary>
        private UpgradeWindow win;
        /// <summary>
        /// Device parameter block shared by every handler. GetWholeParam fills it through ref, the
        /// OK button edits its IP and mask before SetWholeParam, and manual upgrades target its
        /// m_serverip.
        /// </summary>
        WHOLEPARAM info = new WHOLEPARAM();
        public NetParamView()
        {
            // Handlers are attached in code after InitializeComponent so that the named controls
            // already exist. The control also registers for UpgradeResult messages that carry a
            // DeviceViewModel, and these go to OnUpgradeResultEvent.
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(NetParamView_Loaded);
            okBtn.Click += new RoutedEventHandler(okBtn_Click);
            cancelBtn.Click += new RoutedEventHandler(cancelBtn_Click);
            autoUpdateBtn.Click += new RoutedEventHandler(autoUpdateBtn_Click);
            manualUpdateBtn.Click += new RoutedEventHandler(manualUpdateBtn_Click);
            clearBtn.Click += new RoutedEventHandler(clearBtn_Click);
            recoverBtn.Click += new RoutedEventHandler(recoverBtn_Click);

            //监听升级事件
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<DeviceViewModel>(this, NotificationMsg.UpgradeResult, OnUpgradeResultEvent);
        }

        void NetParamView_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as ConfigurationViewModel;
            if (viewModel == null) return;

            // The device read runs off the UI thread with the view model as its argument, while
            // the XML and disk work below runs on the UI thread at the same time. WPF can raise
            // Loaded more than once, and each time starts a new read.
            BackgroundWorker bw = new BackgroundWorker { WorkerReportsProgress = false, WorkerSupportsCancellation = false };
            bw.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            bw.RunWorkerAsync(viewModel);

            //从配置文件中获取存储的信息
            try
            {
                string strFilePath = AppDomain.CurrentDomain.BaseDirectory + "ConfigureFile\\ConfigureFile.xml";
                XDocument xDocument = XDocument.Load(strFilePath);
                var settings = from ele in xDocument.Descendants("StorageSetting")
                               select new
                               {
                                   Size = ele.Element("Size").Value,
                                   Path = ele.Element("Path").Value
                               };
                // FirstOrDefault yields null when no StorageSetting exists, and a missing Size or
                // Path element throws. Either case, like a missing file, ends in the catch, which
                // clears both boxes.
                var setting = settings.FirstOrDefault();
                this.SizeTextBox.Text = setting.Size;
                this.PathTextBox.Text = setting.Path;
                // When the stored path is empty, the first drive other than C with more free space
                // than the size is picked. If none qualifies, the path stays empty, taking its
                // first character below throws, and the catch clears both boxes.
                if (string.IsNullOrEmpty(this.PathTextBox.Text))
                {
                    string[] alldrivers = System.IO.Directory.GetLogicalDrives(); //获得所有可用磁盘
                    foreach (string s in alldrivers)
                    {
                        string name = (s.Substring(0, 1)).ToUpper();
                        double d = GetHardDiskFreeSpace(name) * 1024; //获得磁盘可用空间
                        if (d > System.Convert.ToDouble(this.SizeTextBox.Text) && !name.Equals("C"))
                        {
                            this.PathTextBox.Text = s + "Pictures";
                            break;
                        }

                    }
                }

                //获得剩余可用空间大小
                string driverName = (this.PathTextBox.Text.Substring(0, 1)).ToUpper();
                double nhardSpace = GetHardDiskSpace(driverName);
                double nfreespace = GetHardDiskFreeSpace(driverName);
                // -1 means no ready drive matched the letter, and in that case the previous
                // free-space text is left as it is.
                if (nfreespace != -1)
                {
                    // The value is shown with two decimals, so 12.3456 G becomes "12.35".
                    this.freespaceTextBox.Text = nfreespace.ToString("F2");
                }


            }
            catch (System.Exception)
            {
                // Any failure, including a size that is not a number, leaves both storage boxes
                // empty. The free-space box keeps whatever it had.
                this.SizeTextBox.Text = string.Empty;
                this.PathTextBox.Text = string.Empty;
            }
        }
        /// <summary>
        /// 读取配置信息
        /// </summary>
        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a pool thread and writes into the info field through ref, so the UI reads
            // info only in the completion handler. A null argument or a false return gives a false
            // result.
            var viewModel = e.Argument as ConfigurationViewModel;
            bool ret = false;
            if (viewModel != null && viewModel.Device.GetWholeParam(ref info))
            {
                ret = true;
            }
            e.Result = ret;
        }

        /// <summary>
        /// 获取配置完成，更新UI
        /// </summary>
        void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool isOk = true;

            // Reading e.Result after DoWork threw would rethrow the error, so Error is checked
            // first and counts as a failure.
            if (e.Error != null)
            {
                isOk = false;
            }
            else
            {
                isOk = (bool)e.Result;
            }

            if (isOk)
            {
                urlTxt.Text = info.m_serverip.ToString();
                subnetTxt.Text = info.m_servermask.ToString();
                serialTxt.Text = info.m_serial;
                versionTxt.Text = info.m_version.pStrAPPVer;
                timeTxt.Text = info.m_version.pStrAPPBuildTime.ToString();
            }
            else
            {
                // On failure all five boxes are blanked rather than left with earlier values.
                urlTxt.Text = "";
                subnetTxt.Text = "";
                serialTxt.Text = "";
                versionTxt.Text = "";
                timeTxt.Text = "";
            }
        }

        /// <summary>
        /// Validates the typed IP and mask, checks that the device can be reached, asks for
        /// confirmation, then writes the new values and restarts the device on a background thread.
        /// </summary>
        void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ConfigurationViewModel viewModel = this.DataContext as ConfigurationViewModel;
            if (viewModel == null) return;
            var rex = @"^([1-9]|0[1-9]|[1-9]\d|1\d\d|2[0-1]\d|22[0-3])\." +
                @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\." +
                @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\." +
                @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(urlTxt.Text, rex))
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Warning("The IP address format is not correct");
                }
                else
                {
                    MessageBoxX.Warning("IP地址格式不正确");
                }
                return;
            }
            if (string.IsNullOrEmpty(urlTxt.Text))
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Warning("The IP address cannot be empty");
                }
                else
                {
                    MessageBoxX.Warning("IP地址不能为空");
                }
                return;
            }

            string rex1 = @"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\." +
              @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\." +
              @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\." +
              @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(subnetTxt.Text, rex1))
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Warning("The subnet mask format is not correct");
                }
                else
                {
                    MessageBoxX.Warning("子网掩码格式不正确");
                }
                return;
            }
            if (string.IsNullOrEmpty(subnetTxt.Text))
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Warning("The subnet mask format is not correct");
                }
                else
                {
                    MessageBoxX.Warning("子网掩码格式不正确");
                }
                return;
            }

            // When neither value changed, success is reported at once and the device is not
            // contacted.
            if (info.m_serverip == urlTxt.Text && info.m_servermask == subnetTxt.Text)
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Check("Configuration of network parameters succeed");
                }
                else
                {
                    MessageBoxX.Check("配置网络参数成功");
                }
                return;
            }

            // The device's name and port come from info when it has them, and otherwise "video
            // server" and 3000 are used. A port of 0 keeps 3000.
            DeviceModel.GetLogin(out string user, out string psw);
            string m_sername = "video server";
            string connectIp = "";
            ushort wserport = 3000;
            if (info.m_servername != null)
                m_sername = info.m_servername;
            if (info.m_serport != 0 && info.m_serport != wserport)
                wserport = info.m_serport;
            // The connection goes to the IP the device has now, and the typed IP is used only when
            // info holds none.
            if (info.m_serverip != null)
            {
                connectIp = info.m_serverip;
            }
            else
            {
                connectIp = urlTxt.Text;
            }
            // A negative return means the device could not be reached. A positive return is a
            // handle that is closed at once, so this call only tests reachability before anything
            // is changed.
            int ret = MelvanoIrHelper.VSNET_ClientMessageOpen(m_sername, connectIp, user, psw, wserport);
            if (ret < 0)
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Error("Unable to connect to the device.！");
                }
                else
                {
                    MessageBoxX.Error("无法连接到设备！");
                }
                return;
            }
            if (ret > 0)
                MelvanoIrHelper.VSNET_ClientMessageClose(ret);
            // Declining here leaves info and the device untouched.
            if (App.Culture.Equals("en-US"))
            {
                if (!MessageBoxX.Question("After successful configuration of network parameters, it is necessary to restart the device immediately to take effect. Is it modified?")) return;
            }
            else
            {
                if (!MessageBoxX.Question("配置网络参数成功后,需要立即重启设备才能生效,是否修改?")) return;
            }

            //构建参数
            string oldip = info.m_serverip, oldmask = info.m_servermask;
            // The old IP and mask were kept just above, so a failed SetWholeParam can put info
            // back as it was.
            info.m_serverip = urlTxt.Text;
            info.m_servermask = subnetTxt.Text;

            if (App.Culture.Equals("en-US"))
            {
                // Type 1 marks this as a network-config wait, which tells OnUpgradeResultEvent
                // which messages to show.
                win = new UpgradeWindow("The device is being rebooted. Please wait......") { Owner = Application.Current.MainWindow, Type = 1 };
            }
            else
            {
                win = new UpgradeWindow("正在重启设备，请等待......") { Owner = Application.Current.MainWindow, Type = 1 };
            }
            win.Show();

            // The write, reset and re-add run off the UI thread because the device restarts. The
            // lambda captures viewModel, m_sername and wserport from this call.
            new System.Threading.Thread(() =>
            {
                if (viewModel.Device.SetWholeParam(info))
                {
                    //重启
                    viewModel.Device.ResetServer();
                    //更新IP,重新连接
                    DeviceModel model = new DeviceModel();
                    // The device is added again under its new IP with the name and port chosen
                    // above, and whether the add succeeded becomes the window's result.
                    model.Name = m_sername;
                    model.Url = info.m_serverip;
                    model.Port = wserport;
                    bool added = viewModel.AddDevice(model);

                    //发送执行结果
                    win.Result = added;
                    // The success path sends RestartDevice and not UpgradeResult, so
                    // OnUpgradeResultEvent runs only on the failure path below.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(null, NotificationMsg.RestartDevice);
                }
                else
                {
                    //配置失败
                    info.m_serverip = oldip;
                    info.m_servermask = oldmask;
                    win.Result = false;
                    // The failure is sent as UpgradeResult, so OnUpgradeResultEvent closes the
                    // window and, because Type is 1, shows the network-config failure.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<DeviceViewModel>(viewModel.Device, NotificationMsg.UpgradeResult);
                }
            }).Start();

        }

        /// <summary>
        /// Discards edits by re-reading the parameters from the device on the UI thread. Only the
        /// IP, mask and serial are refreshed, and if the read fails the edited text stays.
        /// </summary>
        void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            ConfigurationViewModel viewModel = this.DataContext as ConfigurationViewModel;
            if (viewModel == null) return;

            if (viewModel.Device.GetWholeParam(ref info))
            {
                urlTxt.Text = info.m_serverip.ToString();
                subnetTxt.Text = info.m_servermask.ToString();
                serialTxt.Text = info.m_serial;
            }
        }

        /// <summary>
        /// Lets the user pick an .itm file, confirms, and then pushes it to the device at
        /// info.m_serverip on a background thread, using the saved login.
        /// </summary>
        void manualUpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            ConfigurationViewModel viewModel = this.DataContext as ConfigurationViewModel;
            if (viewModel == null) return;
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = "ITM|*.itm;*.ITM";
            dlg.FilterIndex = 4;
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            dlg.RestoreDirectory = true;
            if (dlg.ShowDialog() == true)
            {
                if (App.Culture.Equals("en-US"))
                {
                    if (!MessageBoxX.Question("Whether to upgrade the device?")) return;
                }
                else
                {
                    if (!MessageBoxX.Question("是否升级设备")) return;
                }

                DeviceModel.GetLogin(out string user, out string psw);
                //新开窗口
                if (App.Culture.Equals("en-US"))
                {
                    // Type 0 marks this as an upgrade wait for OnUpgradeResultEvent.
                    win = new UpgradeWindow("Updating,please wait......") { Owner = Application.Current.MainWindow, Type = 0 };
                }
                else
                {
                    win = new UpgradeWindow("正在升级，请等待......") { Owner = Application.Current.MainWindow, Type = 0 };
                }
                win.Show();

                // The start, wait and stop calls run on a new thread so the UI stays responsive,
                // and dlg.FileName is read from inside it.
                new System.Threading.Thread(() =>
                {
                    // This is an auto-reset event, initially unsignaled, which the update call
                    // signals when it finishes. The handle is closed when this thread is done.
                    IntPtr MainProcessFinishHandel = MelvanoIrHelper.CreateEvent(IntPtr.Zero, false, false, null);

                    //调用升级设备接口
                    IntPtr updateHandle = MelvanoIrHelper.VSNET_ClientUpdateStart(info.m_serverip, user, psw, dlg.FileName, MainProcessFinishHandel, 3000, string.Empty);
                    // A zero handle means the update did not start. In that case a false result
                    // is sent with UpgradeResult, which closes the wait window and shows the error.
                    if (updateHandle != IntPtr.Zero)
                    {
                        //有升级否则直接返回
                        MelvanoIrHelper.WaitForSingleObject(MainProcessFinishHandel, 30000);
                        // Stop runs after the wait returns, whether the event was signalled or the
                        // 30000 ms timeout passed. A return of 0 counts as success.
                        int result = MelvanoIrHelper.VSNET_ClientUpdateStop(updateHandle);
                        // Result is set through the dispatcher here, so the write is queued to the
                        // UI thread.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            if (result == 0)
                            {
                                win.Result = true;
                            }
                            else
                            {
                                win.Result = false;
                            }
                        }));

                        // A started update sends RestartDevice, not UpgradeResult, so
                        // OnUpgradeResultEvent and its upgrade messages run only when
                        // UpgradeResult is sent from elsewhere.
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(null, NotificationMsg.RestartDevice);
                    }
                    else
                    {
                        win.Result = false;
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<DeviceViewModel>(viewModel.Device, NotificationMsg.UpgradeResult);
                    }
                    // The event handle is closed on both paths, after the messages have been sent.
                    MelvanoIrHelper.CloseHandle(MainProcessFinishHandel);
                }).Start();

            }
        }

        void autoUpdateBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        void clearBtn_Click(object sender, RoutedEventArgs e)
        {
            updateTxt.Text = "";
        }

        /// <summary>
        /// The question comes before the DataContext check, so it is shown even without a view
        /// model. Restore and reset then run on the UI thread without checking results or showing a
        /// wait window.
        /// </summary>
        void recoverBtn_Click(object sender, RoutedEventArgs e)
        {
            if (App.Culture.Equals("en-US"))
            {
                if (!MessageBoxX.Question("Do you need to restart the device after factory default?")) return;
            }
            else
            {
                if (!MessageBoxX.Question("恢复出厂后需要重启设备，是否立即重启设备？")) return;
            }

            ConfigurationViewModel viewModel = this.DataContext as ConfigurationViewModel;
            if (viewModel == null) return;

            viewModel.Device.RestoreClientDefaultPara();
            viewModel.Device.ResetServer();
        }

        /// <summary>
        /// Runs on the sending thread, often a worker, so all UI work is marshalled through the
        /// dispatcher. The device argument is used only to re-read parameters after a good upgrade.
        /// </summary>
        void OnUpgradeResultEvent(DeviceViewModel device)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                //批量升级会打开提示窗口，需要提前关闭
                win.Close();

                // Type 0 is an upgrade. On success the parameters are re-read so that the new
                // version and build time appear.
                if (win.Type == 0)
                {
                    if (win.Result)
                    {
                        if (App.Culture.Equals("en-US"))
                        {
                            MessageBoxX.Info("Upgrade succeeded");
                        }
                        else
                        {
                            MessageBoxX.Info("升级成功");
                        }
                        // This read is synchronous on the UI thread. If it fails, the five boxes
                        // are blanked, as after a failed load.
                        if (device.GetWholeParam(ref info))
                        {
                            urlTxt.Text = info.m_serverip.ToString();
                            subnetTxt.Text = info.m_servermask.ToString();
                            serialTxt.Text = info.m_serial;
                            versionTxt.Text = info.m_version.pStrAPPVer;
                            timeTxt.Text = info.m_version.pStrAPPBuildTime.ToString();
                        }
                        else
                        {
                            urlTxt.Text = "";
                            subnetTxt.Text = "";
                            serialTxt.Text = "";
                            versionTxt.Text = "";
                            timeTxt.Text = "";
                        }
                    }
                    else
                    {
                        if (App.Culture.Equals("en-US"))
                        {
                            MessageBoxX.Error("Upgrade failed");
                        }
                        else
                        {
                            MessageBoxX.Error("升级失败");
                        }
                    }
                }
                else if (win.Type == 1)
                {
                    // Type 1 is a network-config run, and only the outcome message is shown.
                    if (win.Result)
                    {
                        if (App.Culture.Equals("en-US"))
                        {
                            MessageBoxX.Check("Configuration of network parameters succeed");
                        }
                        else
                        {
                            MessageBoxX.Check("配置网络参数成功");
                        }
                    }
                    else
                    {
                        if (App.Culture.Equals("en-US"))
                        {
                            MessageBoxX.Error("Configuring network parameters failure.");
                        }
                        else
                        {
                            MessageBoxX.Error("配置网络参数失败");
                        }
                    }
                }
            }));
        }

        //存储路径选择button事件
        private void SelectBtn_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms folder picker. Cancel leaves the path and the free space as
            // they were.
            System.Windows.Forms.FolderBrowserDialog folderbrowser = new System.Windows.Forms.FolderBrowserDialog();
            if (App.Culture.Equals("en-US"))
            {
                folderbrowser.Description = "Please select the directory where the files are stored";
            }
            else
            {
                folderbrowser.Description = "请选择存放文件的目录";
            }
            if (folderbrowser.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            string selectDir = folderbrowser.SelectedPath.Trim();
            this.PathTextBox.Text = selectDir;

            //获得剩余可用空间大小
            string driverName = (selectDir.Substring(0, 1)).ToUpper();
            GetHardDiskSpace(driverName);
            // The drive letter is the path's first character. A path such as \\server\share gives
            // "\", which matches no drive, so -1 comes back and the free-space box is left
            // unchanged.
            double nfreespace = GetHardDiskFreeSpace(driverName);
            if (nfreespace != -1)
            {
                this.freespaceTextBox.Text = nfreespace.ToString("F2");
            }

        }

        //存储空间的确认事件
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // Checks the size and path in order, stopping at the first problem. It then writes
            // both to ConfigureFile.xml and passes them to the view model.
            ConfigurationViewModel viewModel = this.DataContext as ConfigurationViewModel;
            if (viewModel == null) return;

            #region 验证数据目录和存储空间的合法性
            if (string.IsNullOrEmpty(this.SizeTextBox.Text))
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Warning("The size of storage space can not be empty");
                }
                else
                {
                    MessageBoxX.Warning("保留空间大小不能为空");
                }
                return;
            }
            uint N_SpaceSzie = 0;
            double nfreespace = 0;
            try
            {
                // The size must be a whole number of megabytes, and 0 is refused.
                N_SpaceSzie = System.Convert.ToUInt32(this.SizeTextBox.Text);
                if (N_SpaceSzie == 0)
                {
                    if (App.Culture.Equals("en-US"))
                    {
                        MessageBoxX.Warning("The storage space can not be 0M.");
                    }
                    else
                    {
                        MessageBoxX.Warning("保存空间不能等于0M");
                    }
                    return;
                }
                if (!string.IsNullOrEmpty(this.freespaceTextBox.Text))
                {
                    // Free gigabytes times 1024 gives megabytes. For example, "10.50" gives 10752,
                    // so a size of 20000 is refused. When the free-space box is empty, this check
                    // is skipped.
                    nfreespace = System.Convert.ToDouble(this.freespaceTextBox.Text) * 1024;
                    if (N_SpaceSzie > nfreespace)
                    {
                        if (App.Culture.Equals("en-US"))
                        {
                            MessageBoxX.Info("Saving space is greater than the remaining capacity of the target disk. Please reduce the size of the storage space or select other disks for storage");
                        }
                        else
                        {
                            MessageBoxX.Info("保存空间大于目标磁盘剩余容量，请减少保存空间大小或选择其它磁盘进行存储");
                        }
                        return;
                    }
                }
            }
            catch (System.FormatException)
            {
                // Covers a non-integer size such as "1.5", and also a free-space text that does
                // not parse, which gets this same message.
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Warning("The storage space is not an integer");
                }
                else
                {
                    MessageBoxX.Warning("保存空间不是整数");
                }
                return;
            }
            catch (System.OverflowException)
            {
                // Covers a negative size such as "-1", or one above 4294967295.
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Warning("The storage space exceeds the threshold");
                }
                else
                {
                    MessageBoxX.Warning("保存空间超出阈值");
                }
                return;
            }
            if (string.IsNullOrEmpty(this.PathTextBox.Text))
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Warning("Storage location cannot be empty");
                }
                else
                {
                    MessageBoxX.Warning("存储位置不能为空");
                }
                return;
            }
            // The directory is not created here; it must already exist.
            if (!System.IO.Directory.Exists(this.PathTextBox.Text))
            {
                if (App.Culture.Equals("en-US"))
                {
                    MessageBoxX.Info("The directory where the file is selected does not exist, please create the directory first");
                }
                else
                {
                    MessageBoxX.Info("所选择存放文件的目录不存在，请先创建目录");
                }
                return;
            }
            #endregion


            //把存储空间和数据目录信息写入到配置文件
            string strFilePath = AppDomain.CurrentDomain.BaseDirectory + "ConfigureFile\\ConfigureFile.xml";
            // Loading reads StorageSetting at any depth, but here only direct children of the root
            // element are matched.
            XElement settingsFromXML = XElement.Load(strFilePath);
            var settings = from ele in settingsFromXML.Elements("StorageSetting")
                           select ele;
            // Only the first StorageSetting is updated. With none, the file is saved back without
            // changes and the view model is still updated.
            if (settings.Count() > 0)
            {
                XElement settingele = settings.First();
                settingele.Element("Size").Value = SizeTextBox.Text;
                settingele.Element("Path").Value = PathTextBox.Text;
            }
            settingsFromXML.Save(strFilePath);

            // 把数据目录和存储空间发送给model
            viewModel.SetDirectoryPath(PathTextBox.Text);
            // The size was already parsed as a uint above, so this conversion succeeds. The file
            // is written before the view model is told.
            viewModel.SetSpace(System.Convert.ToDouble(SizeTextBox.Text));
            if (App.Culture.Equals("en-US"))
            {
                MessageBoxX.Check("The local data directory is set successfully");
            }
            else
            {
                MessageBoxX.Check("本地数据目录设置成功！");
            }
        }
        //获得某磁盘的空间情况
        private double GetHardDiskSpace(string str_HardDiskName)
        {
            // -1 is returned when no ready drive has that letter. Otherwise the result is in
            // gigabytes, where 1 G is 1024³ bytes.
            double totalSize = -1;

            // "D" becomes "D:\" and is compared exactly with DriveInfo.Name, so callers pass an
            // uppercase letter.
            str_HardDiskName = str_HardDiskName + ":\\";

            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();

            foreach (System.IO.DriveInfo drive in drives)
            {
                if (drive.Name == str_HardDiskName && drive.IsReady)
                {
                    // IsReady is tested first because TotalSize throws for a drive that is not
                    // ready. For example, 536870912000 bytes gives 500.0.
                    totalSize = (drive.TotalSize * 1.0) / (1024 * 1024 * 1024);//磁盘的总大小 
                    break;
                }
            }
            return totalSize;
        }
        /// <summary>
        /// 获得磁盘剩余可用空间
        /// </summary>
        /// <param name="str_HardDiskName"></param>
        /// <returns></returns>
        private double GetHardDiskFreeSpace(string str_HardDiskName)
        {
            // A result of -1 means that no ready drive has the letter. Callers test for -1 before
            // showing the value, and in the Loaded scan it becomes -1024, which never exceeds a
            // positive size.
            double freeSize = -1;

            str_HardDiskName = str_HardDiskName + ":\\";

            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (System.IO.DriveInfo drive in drives)
            {
                if (drive.Name == str_HardDiskName && drive.IsReady)
                {
                    // Free space is converted to gigabytes. For example, 5368709120 bytes divided
                    // by 1073741824 is 5.00. A drive that is not ready is skipped, as TotalFreeSpace
                    // throws for it.
                    freeSize = (drive.TotalFreeSpace * 1.0) / (1024 * 1024 * 1024);//磁盘的剩余可用空间 

                    break;
                }

            }

            return freeSize;
        }
    }
}
