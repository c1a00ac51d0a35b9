/*
 * Describes a YUV 4:2:0 frame: its width and height, plus one stride and one data pointer per
 * plane.
 */
using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_IMG_YUV420SP
    {
        public UInt16 usWidth;
        public UInt16 usHeight;
        /// <summary>
        /// ByValArray embeds exactly three elements inline, so the managed arrays must hold three
        /// entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray,SizeConst=3)]
        public UInt16[] usStride;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public IntPtr[] pucData;
    }
}
