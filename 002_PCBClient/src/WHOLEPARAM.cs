/*
 * Global device settings marshalled as one sequential block: device name, IPv4 settings as inline
 * strings, ports, video standard and language bytes, MAC, serial number, DDNS settings and version
 * strings. Field sizes and order fix every offset, so any change shifts all the fields after it.
 */
using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct WHOLEPARAM
	{
		/* global info */
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=24)]
		public string m_servername;      //服务端设备名
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string m_serverip;        //服务端IP地址
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string m_servermask;      //服务端子网掩码
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string m_gatewayAddr;     //网关
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string m_dnsaddr;         //DNS服务器
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string m_multiAddr;       //多播地址
		/// <summary>
		/// The name and the five address strings end at offset 104; these three ushorts end at 110,
		/// and the two bytes that follow reach 112.
		/// </summary>
		public UInt16 m_serport;        //服务端端口
		public UInt16 m_mulport;         //UDP多播端口
		public UInt16 m_webport;        //WEB端口

		//video option
		public byte m_isPAL;               //PAL制式
		public byte m_launage;             //系统语言
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=6)]
		public string m_phyAddr;         //MAC
		/// <summary>
		/// The six-byte MAC ends at offset 118, and this ushort moves the offset to 120, a
		/// four-byte boundary.
		/// </summary>
		public UInt16 m_reserved;      /*预留做四字节对齐*/
		/// <summary>
		/// The serial number ends at offset 128, so the nested DDNS block, which begins with an
		/// Int32, starts aligned.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=8)]
		public string m_serial;          //设备序列号


		//ddns option
		public WHOLE_DDNS m_ddns;                     //DDNS配置

		//获取服务端版本
		public VERSIONINFO m_version;                     //版本号
	}
}
