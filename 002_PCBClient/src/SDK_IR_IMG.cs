using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// 红外图像数据
    /// </summary>
    #region SDK_IR_IMG
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_IR_IMG
    {
        /// <summary>
        /// 图像宽度(pixel)
        /// </summary>
        public UInt16 usWidth;

        /// <summary>
        /// 图像高度(pixel)
        /// </summary>
        public UInt16 usHeight;

        /// <summary>
        /// 图像一行占用的内存字节数(Byte)
        /// </summary>
        public UInt16 usStride;

        /// <summary>
        /// 图像数据首地址
        /// </summary>
        public IntPtr pusData;
    }
    #endregion
}
