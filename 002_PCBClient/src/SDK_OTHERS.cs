using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// 等温线，等温区域，椭圆
    /// </summary>
    #region SDK_OTHERS
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_OTHERS
    {
        /// <summary>
        /// 图形数据
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] abData;
    }
    #endregion
}
