/*
 * Delegate for device search results. It carries the device type, name, URL, a MAC pointer, web,
 * local and multicast ports, mask, gateway, multicast IP, DNS and channel.
 */
using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    public delegate void SearchDeviceCallBack(int devtype,
					 [MarshalAs(UnmanagedType.LPStr)] string m_sername,
					 [MarshalAs(UnmanagedType.LPStr)] string m_url,
                     IntPtr m_mac,   /*uchar mac[6]*/
					 UInt16 m_webport,
					 UInt16 m_localport,
					 [MarshalAs(UnmanagedType.LPStr)] string m_submask,
					 [MarshalAs(UnmanagedType.LPStr)] string m_getway,
					 [MarshalAs(UnmanagedType.LPStr)] string m_multiip,
                     [MarshalAs(UnmanagedType.LPStr)] string m_dns,
					 UInt16 m_multiport,
					 int channel);
}
