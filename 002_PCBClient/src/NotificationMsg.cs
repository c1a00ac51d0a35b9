using System;
using GalaSoft.MvvmLight;

namespace PCB_Client
{
    /// <summary>
    /// Notification keys. Each is a new GUID string made when the class is first used, so all keys
    /// differ from one another and change on every run. Refer to them only through these fields,
    /// never as saved or literal strings.
    /// </summary>
    public class NotificationMsg
    {
        /// <summary>
        /// 视频来源回调响应
        /// </summary>
        public static readonly string ImageSourceEvent = Guid.NewGuid().ToString();                

        /// <summary>
        /// 设置视频温度回调以刷新温度显示
        /// </summary>
        public static readonly string IrTemperatureEvent = Guid.NewGuid().ToString();      

        /// <summary>
        /// 监听自动温度区间设定
        /// </summary>
        public static readonly string AreaTemperatureEvent = Guid.NewGuid().ToString(); 

        /// <summary>
        /// 监听鼠标温度区间设定
        /// </summary>
        public static readonly string MouseTemperatureEvent = Guid.NewGuid().ToString();

        /// <summary>
        /// 访问红外数据库属性
        /// </summary>
        public static readonly string AutoTempSpan = Guid.NewGuid().ToString();

        /// <summary>
        /// 监听检测对象属性数据加载
        /// </summary>
        public static readonly string LoadIrParam = Guid.NewGuid().ToString();

        /// <summary>
        /// 监听绘制工具类型改变
        /// </summary>
        public static readonly string DrawToolTypeEvent = Guid.NewGuid().ToString();

        /// <summary>
        /// 监听绘制工具Toggle button Change
        /// </summary>
        public static readonly string DrawToolToggleButton = Guid.NewGuid().ToString();

        /// <summary>
        /// Same rule as the other keys: a GUID string that differs on every run.
        /// </summary>
        public static readonly string RestartDevice = Guid.NewGuid().ToString();

        /// <summary>
        /// 监听固件升级结果异常通知
        /// </summary>
        public static readonly string UpgradeResult = Guid.NewGuid().ToString();

        /// <summary>
        /// 打开进度条显示窗口
        /// </summary>
        public static readonly string ProgressBarShow = Guid.NewGuid().ToString();

        /// <summary>
        /// 关闭进度条显示窗口
        /// </summary>
        public static readonly string ProgressBarClose = Guid.NewGuid().ToString();
    }
}
