using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// 伪彩
    /// </summary>
    #region SDK_PALETTE
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_PALETTE
    {
        /// <summary>
        /// 模式：伪彩，飞线（致电伪彩代号）
        /// </summary>
        public Byte bMode;
    }
    #endregion
}
