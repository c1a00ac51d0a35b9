using System.ComponentModel;

namespace PCB_Client
{
    /// <summary>
    /// 消息提示框类型
    /// </summary>
    public enum EnumNotifyType
    {
        /// <summary>
        /// 成功
        /// </summary>
        [Description("成功")]
        Check = 0,

        /// <summary>
        /// 错误
        /// </summary>
        [Description("错误")]
        Error,

        /// <summary>
        /// 警告
        /// </summary>
        [Description("警告")]
        Warning,

        /// <summary>
        /// 提示信息
        /// </summary>
        [Description("提示信息")]
        Info,

        /// <summary>
        /// 询问信息
        /// </summary>
        [Description("询问信息")]
        Question,
    }
}
