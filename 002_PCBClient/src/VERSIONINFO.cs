/*
 * Four inline 50-character buffers holding the BSP and application versions and their build times.
 * The struct is embedded in WHOLEPARAM.
 */
using System.Runtime.InteropServices;
 
namespace PCB_Client 
{ 
	[StructLayout(LayoutKind.Sequential)] 
	public struct VERSIONINFO 
	{ 
		/// <summary>
		/// With the default ANSI marshalling each field takes 50 bytes, and text beyond 49
		/// characters is cut off.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)] 
		public string pStrBSPVer; 
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)] 
		public string pStrAPPVer; 
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)] 
		public string pStrBSPBuildTime; 
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)] 
		public string pStrAPPBuildTime; 
	} 
} 
