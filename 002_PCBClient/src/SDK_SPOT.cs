using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// 点
    /// </summary>
    #region SDK_SPOT
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_SPOT
    {
        /// <summary>
        /// 横坐标
        /// </summary>
        public UInt16 usX;

        /// <summary>
        /// 纵坐标
        /// </summary>
        public UInt16 usY;
    }
    #endregion

}
