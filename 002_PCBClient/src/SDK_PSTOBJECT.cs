using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// 测温结果对象
    /// </summary>
    #region SDK_PSTOBJECT
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_PSTOBJECT
    {
        /// <summary>
        /// 测温类型
        /// </summary>
        public SDK_SHAPE_TYPE enType;

        /// <summary>
        /// 测温数据
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public SDK_OTHERS stockData;

        /// <summary>
        /// 结果标签
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public SDK_LABEL stLabel;
    }
    #endregion
}
