using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
	[StructLayout(LayoutKind.Sequential)]
	public struct WHOLE_DDNS
	{
		/// <summary>
		/// This field is a bit set rather than a boolean, so test individual bits instead of
		/// comparing the whole value.
		/// </summary>
		public Int32 bUseDDNS;                //bits: 0: useDDNS; 1: isTrialUser; 2: isOemUser
		/// <summary>
		/// This is a fixed 40-character inline buffer; longer addresses are truncated.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
		public string DDNSSerIp;               //if ddns is ON, input this IP to access device
		public UInt16 DDNSSerPort;          //cconnect port
		public UInt16 LocalMapPort;         //for reverse proxy only;
	}
}
