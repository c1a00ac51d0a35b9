using System;

namespace PCB_Client
{
    /// <summary>
    /// 视频绘制回调函数指针
    /// </summary>
    /// <param name="hdc">画布设备句柄</param>
    /// <param name="context">上下文</param>
    public delegate void Drawcallback(IntPtr hdc, IntPtr context);
}
