using System;

namespace PCB_Client
{
    /// <summary>
    /// 软解码器回调函数指针
    /// </summary>
    /// <param name="m_y">Y分量</param>
    /// <param name="m_u">U分量</param>
    /// <param name="m_v">V分量</param>
    /// <param name="stridey">Y分量跨度 字节</param>
    /// <param name="strideuv">UV分量跨度 字节</param>
    /// <param name="width">宽</param>
    /// <param name="height">高</param>
    /// <param name="context">上下文</param>
    public delegate void ShowCallBack(IntPtr m_y, IntPtr m_u, IntPtr m_v, int stridey, int strideuv, int width, int height, IntPtr context);
}
