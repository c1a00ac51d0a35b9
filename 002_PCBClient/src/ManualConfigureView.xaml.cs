/*
 * Runs a form where the user enters a device IP address and port, either to test whether the
 * device answers or to add it to the configuration. The test and OK handlers both validate the
 * text boxes and take login credentials from DeviceModel.GetLogin. They then open a client session
 * through MelvanoIrHelper, treat a positive return as reachable, and close that session at once.
 * The OK path also range-checks the port, and only after a successful probe does it pass a new
 * DeviceModel to the ConfigurationViewModel held in DataContext. Messages are English when
 * App.Culture is "en-US" and Chinese otherwise.
 */
using OAUS.Core;
using System;
using System.Windows;
using System.Windows.Controls;

using System.Net.NetworkInformation;

namespace PCB_Client
{
    /// <summary>
    /// ManualConfigureView.xaml 的交互逻辑
    /// </summary>
    public partial class ManualConfigureView : UserControl
    {
        public ManualConfigureView()
        {
            InitializeComponent();

            // Handlers are wired in code after InitializeComponent, which must run first so the
            // named buttons exist.
            this.testBtn.Click += testBtn_Click;
            this.okBtn.Click += okBtn_Click;
            this.cancelBtn.Click += cancelBtn_Click;
        }

        void testBtn_Click(object sender, RoutedEventArgs e)
        {
            // The test stops silently when DataContext is not a ConfigurationViewModel, even
            // though this path never uses the view model.
            ConfigurationViewModel cvm = this.DataContext as ConfigurationViewModel;
            if (cvm == null) { return; }

            string url = string.Empty;
            string ipPattern = "^([1-9]|0[1-9]|[1-9]\\d|1\\d\\d|2[0-1]\\d|22[0-3])\\.(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])\\.(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])\\.(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(this.urlTxt.Text, ipPattern))
            {
                if (App.Culture.Equals("en-US"))
                    MessageBoxX.Warning("The IP address format is not correct");
                else
                    MessageBoxX.Warning("IP地址格式不正确");
                return;
            }
            if (string.IsNullOrEmpty(urlTxt.Text))
            {
                if(App.Culture.Equals("en-US"))
                    MessageBoxX.Warning("The IP address cannot be empty");
                else
                    MessageBoxX.Warning("IP地址不能为空");
                return;
            }


            url = this.urlTxt.Text;
            string deviceName = "video server";
            // Login name and password come from DeviceModel rather than the form, which has no
            // fields for them.
            DeviceModel.GetLogin(out string userName, out string psw);
            ushort servPort;
            // Any value from 0 to 65535 passes here; the narrower range the OK handler enforces is
            // not applied to the test.
            if (!ushort.TryParse(this.portTxt.Text, out servPort))
            {
                if (App.Culture.Equals("en-US"))
                    MessageBoxX.Warning("The device port is not correct");
                else
                    MessageBoxX.Warning("设备端口错误");
                return;
            }

            // A positive return is treated as a session handle and closed immediately, so the open
            // serves only as a reachability check; zero or a negative value is reported as
            // unreachable.
            int ret = MelvanoIrHelper.VSNET_ClientMessageOpen(deviceName, url, userName, psw, servPort);
            if (ret > 0)
            {
                MelvanoIrHelper.VSNET_ClientMessageClose(ret);
                if (App.Culture.Equals("en-US"))
                    MessageBoxX.Info("The device can be connected.");
                else
                    MessageBoxX.Info("设备可以连通！");
            }
            else
            {
                if (App.Culture.Equals("en-US"))
                    MessageBoxX.Error("The device cannot be connected");
                else
                    MessageBoxX.Error("设备无法连通！");
            }
        }

        void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ConfigurationViewModel cvm = this.DataContext as ConfigurationViewModel;
            if (cvm == null) { return; }

            DeviceModel device = new DeviceModel();
            string ipPattern = "^([1-9]|0[1-9]|[1-9]\\d|1\\d\\d|2[0-1]\\d|22[0-3])\\.(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])\\.(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])\\.(\\d{1,2}|1\\d\\d|2[0-4]\\d|25[0-5])$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(this.urlTxt.Text, ipPattern))
            {
                if (App.Culture.Equals("en-US"))
                    MessageBoxX.Warning("The IP address format is not correct");
                else
                    MessageBoxX.Warning("IP地址格式不正确");
                return;
            }
            if (string.IsNullOrEmpty(urlTxt.Text))
            {
                
                if (App.Culture.Equals("en-US"))
                    MessageBoxX.Warning("The IP address cannot be empty");
                else
                    MessageBoxX.Warning("IP地址不能为空");
                return;
            }
            if (string.IsNullOrEmpty(portTxt.Text))
            {
                MessageBoxX.Warning("设备端口不能为空");
                return;
            }

            try
            {

                // Convert.ToInt16 throws FormatException on non-digits and OverflowException above
                // 32767, and both land in the catch below; a parsed value outside 2998–11000 is
                // rejected, so 8000 passes and 80 fails.
                short port = Convert.ToInt16(this.portTxt.Text);
                if (port < 2998 || port > 11000)
                {
                    MessageBoxX.Warning("设备端口错误");
                    return;
                }
            }
            catch (Exception)
            {
                MessageBoxX.Warning("设备端口包含特殊字符");
                return;
            }


            string deviceName = "video server";
            DeviceModel.GetLogin(out string userName, out string psw);
            string servIP = this.urlTxt.Text;
            // This conversion cannot fail here, because the try block has already shown the text
            // to be a number within 2998–11000.
            ushort servPort = Convert.ToUInt16(this.portTxt.Text);

            // The device reaches the view model only after this probe succeeds, so an address that
            // does not answer is never added.
            int ret = MelvanoIrHelper.VSNET_ClientMessageOpen(deviceName, servIP, userName, psw, servPort);
            if (ret > 0)
            {
                MelvanoIrHelper.VSNET_ClientMessageClose(ret);
                device.Name = deviceName;
                device.Url = this.urlTxt.Text;
                device.Port = servPort;
                // AddDevice decides whether the device is accepted, and its false result shows the
                // same failure message as an unreachable device.
                if (cvm.AddDevice(device))
                {
                    if(App.Culture.Equals("en-US"))
                        MessageBoxX.Check("Device adding succeed");
                    else
                        MessageBoxX.Check("添加设备成功");
                }
                else
                {
                    if (App.Culture.Equals("en-US"))
                        MessageBoxX.Error("Device adding failed");
                    else
                        MessageBoxX.Error("添加设备失败");
                }
            }
            else
            {
                if (App.Culture.Equals("en-US"))
                    MessageBoxX.Error("Device adding failed");
                else
                    MessageBoxX.Error("添加设备失败");
            }
        }

        void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
           
                // Only the address box is cleared; the port text is left as typed.
                this.urlTxt.Text = "";
            
        }

        #region IpToLong
        /// <summary>
        /// 将IP地址转为long整数
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <returns>long整数</returns>
        private long IPToLong(string ip)
        {
            string[] ipPart = ip.Split('.');
            return long.Parse(ipPart[0]) * 256L * 256L * 256L + long.Parse(ipPart[1]) * 256L * 256L + long.Parse(ipPart[2]) * 256L + long.Parse(ipPart[3]);
        }

        /// <summary>
        /// 比较IP，查看是否同一网段
        /// </summary>
        /// <param name="ip">IP地址或网关</param>
        /// <param name="subnetmask1">子网掩码</param>
        /// <param name="ip2">IP地址或网关</param>
        /// <param name="subnetmask2">子网掩码</param>
        /// <returns>是真不是</returns>
        private bool CompareIP(string ip,string subnetmask1,string ip2,string subnetmask2)
        {
            return (IPToLong(ip) & IPToLong(subnetmask1)) == (IPToLong(ip2) & IPToLong(subnetmask2));
        }

        /// <summary>
        /// 测试IP是否可以PING通
        /// </summary>
        private bool IsPingIP(string strIP)
        {
            try
            {
                Ping ping = new Ping();
                // Send blocks the calling thread for up to the 1000 ms timeout; any status other
                // than Success, such as TimedOut, yields false.
                PingReply pr = ping.Send(strIP, 1000);//1秒超时
                if(pr.Status == IPStatus.Success)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // An exception from Send, for example for a host name that cannot be resolved,
                // also counts as unreachable.
                return false;
            }
        }
        #endregion
    }
}
