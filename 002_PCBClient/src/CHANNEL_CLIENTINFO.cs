using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace PCB_Client
{
    /// <summary>
    /// 通道连接结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CHANNEL_CLIENTINFO
    {
        // 设备编号
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_sername;
        // 用户名
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_username;
        // 用户密码
        [MarshalAs(UnmanagedType.LPStr)]
        public string m_password;
        // 连接类型 
        public ushort m_tranType;
        // 连接状态
        public ushort m_playstart;
        // 通道
        public byte m_ch;
        // 视频播放窗口
        public IntPtr m_hVideohWnd;
        // 消息显示窗口
        public IntPtr m_hChMsgWnd;
        // 显示窗口消息ID
        public uint m_nChmsgid;
        // 缓冲帧(建议设4)
        public Int32 m_buffnum;
        // 硬解码使用overlay
        public Int32 m_useoverlay;
        // 硬解码使用color key颜色
        public uint nColorKey;
        // 连接路径
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=40)]
        public string url;
        // 消息回调函数
        public MessageCallBack messagecallback;
        // 回调上下文
        public IntPtr context;
    }
}
