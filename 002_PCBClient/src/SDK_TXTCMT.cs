using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// 工程文件中的图像备注文本
    /// </summary>
    #region SDK_TXTCMT
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_TXTCMT
    {
        /// <summary>
        /// 备注文本长度(Byte)
        /// </summary>
        public UInt32 uiLen;

        /// <summary>
        /// 备注文本数据
        /// </summary>
        public IntPtr pcTxtCmt;
    }
    #endregion

}
