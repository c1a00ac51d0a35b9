using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Management;

using Microsoft.Win32;

namespace NetworkApplication
{
    class Program
    {
        #region 变量

        /// <summary>
        /// Shared between the two phases: only the Show methods add to it and only the Set methods
        /// iterate it, so nothing is changed unless a scan ran first and kept at least one adapter.
        /// </summary>
        static List<NetworkInfo> networkinfoList = new List<NetworkInfo>();

        #endregion


        #region 判断操作系统

        /// <summary>
        /// The scan must run before the setter, since the setter only works on adapters the scan
        /// put in networkinfoList; the return keeps the XP path from also running the Win7 pair.
        /// </summary>
        static void Main(string[] args)
        {

            if (IsWindowsXP)
            {
                // 系统为XP 时
                ShowAdapterInfoIPV4();

                SetNetworkAdapterIPV4();
                return;
            }

            // 系统不为xp 系统时 WIN7 
            ShowAdapterInfo();

            SetNetworkAdapter();

        }
        #endregion


        #region 判断是否为Windows XP 系统
        /// <summary>
        /// 判断是否为Windows XP 系统
        /// </summary>
        public static bool IsWindowsXP
        {
            // True only for NT 5.1, so Windows 2000 (5.0) and version 5.2 systems take the Win7
            // path.
            get
            {
                //Environment.OSVersion.Version: Windows 2000 (NT 5.0) 返回值为 5.0 ，Windows XP (NT 5.1) 返回值为 5.1 ， Windows vista (NT 6.0) 返回值为 6.0 
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major==5 && Environment.OSVersion.Version.Minor==1;
            }
        }

        #endregion


        #region XP 系统设置IP地址=============================================================

        #region 形成网段 ipv4 形式
        static void SetNetworkAdapterIPV4()
        {
            try
            {
                int iHostNumber = 19;


                foreach (var info in networkinfoList)
                {
                    // 首先查看是否已有本网段
                    if (!CheckedNewIP(info))
                    {
                        // 设置不存在的网段时

                        string[] ip = null;
                        if (info.IPAddresses.Count > 0)//原本的IP地址保留，再加上新的IP   
                        {
                            ip = new string[info.IPAddresses.Count + 1];
                            for (int i = 0; i < info.IPAddresses.Count; i++)
                            {
                                ip[i] = info.IPAddresses[i];
                            }
                            ip[info.IPAddresses.Count] = "192.168.2." + (iHostNumber++).ToString();
                        }


                        string[] submask = null;
                        // Built the same way so submask[i] stays paired with ip[i]; the added
                        // address gets a /24 mask.
                        if (info.NetmaskAddresses.Count > 0)//原本的子网掩码保留，再加上新的子网掩码   
                        {
                            submask = new string[info.NetmaskAddresses.Count + 1];
                            for (int i = 0; i < info.NetmaskAddresses.Count; i++)
                            {
                                submask[i] = info.NetmaskAddresses[i];
                            }
                            submask[info.NetmaskAddresses.Count] = "255.255.255.0";
                        }


                        string[] getway = null;//只允许设定一个网关
                        // Gateways and DNS servers are passed on unchanged; a null array makes the
                        // setter skip that WMI call.
                        if (info.GatewayAddresses.Count > 0)
                        {
                            getway = info.GatewayAddresses.ToArray();
                        }


                        string[] dns = null;
                        if (info.DnsAddresses.Count > 0)
                        {
                            dns = info.DnsAddresses.ToArray();
                        }          


                        if (ip != null && submask != null)
                        {
                            // XP系统可以采用该方法设置ip地址
                            SetIPAddressIPV4(ip,submask,getway,dns);

                            Console.WriteLine(info.Name+":增加2网段IP地址成功！");


                            // 只需要增加一个网段,修改一次IP地址退出
                            break;
                        }

                    }


                }



            }
            catch (Exception ex)
            {
                // An exception from any adapter or WMI call ends the whole loop and is only
                // reported to the console.
                Console.WriteLine("增加2网段IP地址失败："+ex.Message);
            }
        }
        #endregion


        #region  XP系统设置IP地址,无法设置IPV6
        /// <summary>
        /// Applies the arrays to the Win32_NetworkAdapterConfiguration instance whose address list
        /// holds the adapter's first IPv4 address (ip[0]), because on XP no IPv6 address is
        /// available to match on.
        /// </summary>
        public static void SetIPAddressIPV4(string[] ip,string[] submask, string[] getway, string[] dns)
        {
            ManagementClass wmi = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = wmi.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                // IP-disabled instances are skipped first; matching on ip[0], the adapter's
                // existing first IPv4 address, ties the configuration to the scanned adapter, and
                // every instance that matches is updated.
                if (!(bool)mo["IPEnabled"] || !((string[])mo["IPAddress"]).Contains(ip[0]))//确保IPV4 一致
                {
                    continue;
                }
                if (ip != null && submask != null)
                {
                    ManagementBaseObject inPar = mo.GetMethodParameters("EnableStatic");
                    inPar["IPAddress"] = ip;
                    inPar["SubnetMask"] = submask;
                    // EnableStatic switches the adapter to static addressing with exactly these
                    // two arrays, which also turns DHCP off for it.
                    mo.InvokeMethod("EnableStatic", inPar, null);
                }

                if (getway != null)//设置网关地址
                {
                    ManagementBaseObject gateway = mo.GetMethodParameters("SetGateways");
                    gateway["DefaultIPGateway"] = getway;
                    mo.InvokeMethod("SetGateways", gateway, null);
                }
                if (dns != null)//设置DNS服务器地址
                {
                    ManagementBaseObject dnsPar = mo.GetMethodParameters("SetDNSServerSearchOrder");
                    dnsPar["DNSServerSearchOrder"] = dns;
                    mo.InvokeMethod("SetDNSServerSearchOrder", dnsPar, null);
                }
            }
        }
        #endregion


        #region 显示网卡信息
        private static void ShowAdapterInfoIPV4()
        {
            try
            {
                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces(); //获取关于本地计算机上的网络接口的信息。  
                foreach (NetworkInterface adapter in interfaces)
                {
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet || adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    {
                        NetworkInfo info = new NetworkInfo();
                        info.Description = adapter.Description;
                        info.Id = adapter.Id;
                        info.Name = adapter.Name;
                        info.NetworkInterfaceType = adapter.NetworkInterfaceType.ToString();
                        // Speed is reported in bits per second, so two factors of 0.001 give
                        // megabits: 100000000 becomes "100M".
                        info.Speed = (adapter.Speed * 0.001 * 0.001).ToString() + "M";
                        info.OperationalStatus = adapter.OperationalStatus.ToString();
                        IPInterfaceProperties ipProperties = adapter.GetIPProperties();//获取有关本机的网络统计数据  
                        // A null IPv4 property set counts as DHCP off.
                        info.IsDhcpEnabled = ipProperties.GetIPv4Properties() != null && ipProperties.GetIPv4Properties().IsDhcpEnabled;


                        foreach (var address in ipProperties.UnicastAddresses)
                        {
                            // Only IPv4 entries are kept, each adding an address and its mask
                            // together so the two lists stay index-aligned.
                            if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                info.IPAddresses.Add(address.Address.ToString());
                                info.NetmaskAddresses.Add(address.IPv4Mask.ToString());
                            }
                        }



                        // Only the first gateway is recorded, so at most one is sent to
                        // SetGateways later.
                        if (ipProperties.GatewayAddresses.Count > 0)
                        {
                            info.GatewayAddresses.Add(ipProperties.GatewayAddresses[0].Address.ToString());
                        }

                        foreach (var address in ipProperties.DnsAddresses)
                        {
                            if (address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                info.DnsAddresses.Add(address.ToString());
                            }
                        }

                        #region 过滤对虚拟网卡进行过滤 ,注册表中根据guid查询

                        // The adapter Id is its GUID, which names the Connection key under the
                        // network adapter class; an adapter with no such key is never added to the
                        // list.
                        string keyPath = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + "\\Connection";
                        RegistryKey rk = Registry.LocalMachine.OpenSubKey(keyPath, false);
                        Console.WriteLine(info.Name+":是否存在注册表 "+ (rk!=null));
                        if (rk != null)
                        {
                            string instanceId = rk.GetValue("PnpInstanceID", "").ToString();//硬件关联名称
                            int media= Convert.ToInt32(rk.GetValue("MediaSubType", 0));//media为Duplex，MediaSubType为01为双绞线。02为光纤
                            // Only adapters whose PnpInstanceID starts with "PCI" are kept; the
                            // length check keeps Substring from throwing on short or empty values.
                            if (instanceId.Length > 3 && instanceId.Substring(0, 3) == "PCI")
                            {
                                networkinfoList.Add(info);
                            }
                            rk.Close();
                        }

                        #endregion

                    }
                }



                // The two-second pause keeps the message visible before the program moves on with
                // an empty list.
                if (networkinfoList.Count == 0)
                {
                    Console.WriteLine("未发现可用网卡，无法添加相应网段");
                    Thread.Sleep(2000);
                }

            }
            catch (Exception ex) { 
            }
        }
        #endregion

        #endregion



        #region Win7 设置IP地址==================


        static void SetNetworkAdapter()
        {
            try
            {
                int iHostNumber = 19;


                foreach (var info in networkinfoList)
                {
                    iHostNumber++;
                    // 首先查看是否已有本网段
                    if (!CheckedNewIP(info))
                    {
                        // 设置不存在的网段时

                        string[] ip = null;
                        if (info.IPAddresses.Count > 0)//原本的IP地址保留，再加上新的IP   
                        {
                            ip = new string[info.IPAddresses.Count + 1];
                            for (int i = 0; i < info.IPAddresses.Count; i++)
                            {
                                ip[i] = info.IPAddresses[i];
                            }
                            ip[info.IPAddresses.Count] = "192.168.2." + (iHostNumber++).ToString();
                        }


                        string[] submask = null;
                        if (info.NetmaskAddresses.Count > 0)//原本的子网掩码保留，再加上新的子网掩码   
                        {
                            submask = new string[info.NetmaskAddresses.Count + 1];
                            for (int i = 0; i < info.NetmaskAddresses.Count; i++)
                            {
                                submask[i] = info.NetmaskAddresses[i];
                            }
                            submask[info.NetmaskAddresses.Count] = "255.255.255.0";
                        }


                        string[] getway = null;//只允许设定一个网关
                        if (info.GatewayAddresses.Count > 0)
                        {
                            getway = info.GatewayAddresses.ToArray();
                        }


                        string[] dns = null;
                        if (info.DnsAddresses.Count > 0)
                        {
                            dns = info.DnsAddresses.ToArray();
                        }          


                        if (ip != null && submask != null)
                        {
                            // The adapter is located by its IPv6 address rather than an IPv4 one,
                            // and there is no break, so every listed adapter lacking the subnet is
                            // handled.
                            SetIPAddress(info.IPV6, ip, submask, getway, dns);
                        }

                    }


                }



            }
            catch (Exception ex)
            {
                // A failure on one adapter stops the loop, so adapters later in the list are left
                // unchanged.
                Console.WriteLine("增加2网段IP地址失败："+ex.Message);
            }
        }

        #region 检查是否已有本网段

        /// <summary>
        /// 检查是否已有本网段
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        static bool CheckedNewIP(NetworkInfo info)
        {
            // Relies on NetmaskAddresses having at least as many entries as IPAddresses, which the
            // scans keep by adding both together. Returns true on the first pair in the 192.168.2
            // /24 subnet; an adapter with no IPv4 address returns false.
            for (int i = 0; i < info.IPAddresses.Count; i++)
            {
                if (CheckSubnet(info.IPAddresses[i], info.NetmaskAddresses[i], "192.168.2.", "255.255.255.0"))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region 正常设置IP地址 ,实用与未禁用IPV6 之前或者没有IPV6 时使用
        /// <summary>
        /// Updates every IP-enabled WMI configuration whose IPAddress list contains the given IPv6
        /// text; the scan strips the "%" scope suffix so that text can equal the form WMI lists.
        /// </summary>
        public static void SetIPAddress(string ipv6, string[] ip, string[] submask, string[] getway, string[] dns)
        {
            //主要对象是Win32_NetworkAdapterConfiguration，用于对系统进行ip等属性进行设置。
            ManagementClass wmi = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = wmi.GetInstances();

            //启用IP属性的网络适配器进行更新。
            foreach (ManagementObject mo in moc)
            {
                if ((bool)mo["IPEnabled"])
                {
                    string[] strIps = (string[])mo["IPAddress"];
                    if (strIps.Contains(ipv6))//确保IPV6 一致
                    {
                        if (ip != null && submask != null)//设置ip地址和子网掩码
                        {
                            ManagementBaseObject inPar = mo.GetMethodParameters("EnableStatic");

                            inPar["IPAddress"] = ip;
                            inPar["SubnetMask"] = submask;
                            mo.InvokeMethod("EnableStatic", inPar, null);
                        }

                        if (getway != null)//设置网关地址
                        {
                            ManagementBaseObject gateway = mo.GetMethodParameters("SetGateways");
                            gateway["DefaultIPGateway"] = getway;
                            mo.InvokeMethod("SetGateways", gateway, null);
                        }
                        if (dns != null)//设置DNS服务器地址
                        {
                            ManagementBaseObject dnsPar = mo.GetMethodParameters("SetDNSServerSearchOrder");
                            dnsPar["DNSServerSearchOrder"] = dns;
                            mo.InvokeMethod("SetDNSServerSearchOrder", dnsPar, null);
                        }

                    }
                }
            }
        }
        #endregion

        #region 判断网段 方法一： 使用字符串判断
        static bool CheckSubnet(string ip1, string subnet1, string ip2, string subnet2)
        {
            return (ip1.Contains(ip2) && Object.Equals(subnet1, subnet2));
        }
        #endregion


        #region 判断网段 方法一 ：使用掩码与IP地址相与的方式判断
        long getIpNum(string ipAddress)
        {
            String[] ip = ipAddress.Split('.');
            long a = int.Parse(ip[0]);
            long b = int.Parse(ip[1]);
            long c = int.Parse(ip[2]);
            long d = int.Parse(ip[3]);

            long ipNum = a * 256 * 256 * 256 + b * 256 * 256 + c * 256 + d;
            return ipNum;
        }

        bool isInner(long clientIp, long begin, long end)
        {
            return (clientIp >= begin) && (clientIp <= end);
        }
        #endregion

        #endregion


        #region WIN7 以及以上系统


        #region 显示网卡信息
        private static void ShowAdapterInfo()
        {
            try
            {
                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces(); //获取关于本地计算机上的网络接口的信息。  
                foreach (NetworkInterface adapter in interfaces)
                {
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet || adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    {
                        NetworkInfo info = new NetworkInfo();
                        info.Description = adapter.Description;
                        info.Id = adapter.Id;
                        info.Name = adapter.Name;
                        info.NetworkInterfaceType = adapter.NetworkInterfaceType.ToString();
                        info.Speed = (adapter.Speed * 0.001 * 0.001).ToString() + "M";
                        info.OperationalStatus = adapter.OperationalStatus.ToString();
                        IPInterfaceProperties ipProperties = adapter.GetIPProperties();//获取有关本机的网络统计数据  
                        info.IsDhcpEnabled = ipProperties.GetIPv4Properties() != null && ipProperties.GetIPv4Properties().IsDhcpEnabled;


                        foreach (var address in ipProperties.UnicastAddresses)
                        {
                            // When an adapter has several IPv6 addresses, each overwrites IPV6, so
                            // the last one listed is kept.
                            if (address.Address.AddressFamily == AddressFamily.InterNetworkV6)
                            {
                                string ipv6 = address.Address.ToString();
                                // The text after the last "%" is the scope zone, e.g. "fe80::1%11"
                                // becomes "fe80::1".
                                int scopeIndex = ipv6.LastIndexOf('%');
                                if (scopeIndex >= 0)
                                {
                                    ipv6 = ipv6.Substring(0, scopeIndex);//IPV6 地址后尾端带有"%"符号，不加去除之后，设置IPV6地址时会提示错误
                                }
                                info.IPV6 = ipv6;
                            }
                            else if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                info.IPAddresses.Add(address.Address.ToString());
                                info.NetmaskAddresses.Add(address.IPv4Mask.ToString());
                            }
                        }



                        if (ipProperties.GatewayAddresses.Count > 0)
                        {
                            info.GatewayAddresses.Add(ipProperties.GatewayAddresses[0].Address.ToString());
                        }

                        foreach (var address in ipProperties.DnsAddresses)
                        {
                            if (address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                info.DnsAddresses.Add(address.ToString());
                            }
                        }

                        #region 过滤对虚拟网卡进行过滤 ,注册表中根据guid查询

                        // Same registry filter as the XP scan, but without the console line
                        // reporting whether the key exists.
                        string keyPath = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + "\\Connection";
                        RegistryKey rk = Registry.LocalMachine.OpenSubKey(keyPath, false);
                        if (rk != null)
                        {
                            string instanceId = rk.GetValue("PnpInstanceID", "").ToString();//硬件关联名称
                            if (instanceId.Length > 3 && instanceId.Substring(0, 3) == "PCI")
                            {
                                networkinfoList.Add(info);
                            }
                            rk.Close();
                        }

                        #endregion

                    }
                }



                // Unlike the XP scan there is no pause here; SetNetworkAdapter then finds an empty
                // list and does nothing.
                if (networkinfoList.Count == 0)
                {
                    Console.WriteLine("未发现可用网卡，无法添加相应网段");
                }

            }
            catch (Exception ex) { 
            }
        }
        #endregion

        #endregion



    }
}
