using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// 可见光图像数据
    /// </summary>
    #region SDK_VIS_IMG
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_VIS_IMG
    {
        /// <summary>
        /// 可见光图像类型
        /// </summary>
        public SDK_VIS_TYPE enType;

        /// <summary>
        /// 图像数据长度(Byte)
        /// </summary>
        public UInt32 uiLen;

        /// <summary>
        /// 图像数据
        /// </summary>
        public IntPtr pucData;
    }
    #endregion
}
