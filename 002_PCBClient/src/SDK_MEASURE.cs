using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// 图像测温结果信息
    /// </summary>
    #region SDK_MEASURE
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_MEASURE
    {
        /// <summary>
        /// 测温对象数目
        /// </summary>
        public UInt32 uiNum;

        /// <summary>
        /// 测温对象信息
        /// </summary>
        public IntPtr pstObject;
    }
    #endregion

}
