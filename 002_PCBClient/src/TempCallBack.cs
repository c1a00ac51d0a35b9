using System;

namespace PCB_Client
{
    /// <summary>
    /// 温度回调函数指针
    /// </summary>
    /// <param name="fTemperature">温度数据</param>
    /// <param name="uWidth">宽度</param>
    /// <param name="uHeight">高度</param>
    /// <param name="context">上下文</param>
    public delegate void TempCallBack(IntPtr fTemperature, UInt32 uWidth, UInt32 uHeight, IntPtr context);
}
