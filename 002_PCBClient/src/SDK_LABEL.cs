using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// 标签
    /// </summary>
    #region SDK_LABEL
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_LABEL
    {
        /// <summary>
        /// 标签左上角横坐标
        /// </summary>
        public UInt16 usX;

        /// <summary>
        /// 标签左上角纵坐标
        /// </summary>
        public UInt16 usY;

        /// <summary>
        /// /*标签内容*/
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string acName;
    }
    #endregion

}
