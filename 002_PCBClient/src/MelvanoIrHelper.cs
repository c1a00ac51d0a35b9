using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// MessageCallBack描述
    /// </summary>
    public class MelvanoIrHelper
    {
        /// <summary>
        /// 客户端注册监听线程
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientStartup(uint m_nMessage, IntPtr m_hWnd, MessageCallBack pCallback, IntPtr context, IntPtr key);

        /// <summary>
        /// 自动获取子网
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientWaitTime(int m_waitnum = 6, int m_trynum = 3);

        /// <summary>
        /// 清除dll或so的相关资源
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientCleanup();

        /// <summary>
        /// 客户端登陆设备
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientStart([MarshalAs(UnmanagedType.LPStr)]String m_url, ref CHANNEL_CLIENTINFO m_pChaninfo, short wserport = 3000, int streamtype = 0);

        /// <summary>
        /// 客户端退出设备
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientStop(int hHandle);

        /// <summary>
        /// 设置视频超时时间
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSetDelayTime(int hHandle,int delaytime);

        /// <summary>
        /// 启动新建视频
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientStartView(int hHandle, int bsplit);

        /// <summary>
        /// 结束视频
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern bool VSNET_ClientStopView(int hHandle);

        /// <summary>
        /// 设置界面显示
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern bool VSNET_ClientSetImageShow(int hHandle, bool bShow);

        /// <summary>
        /// 设置播放窗口
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern bool VSNET_ClientSetWnd(int hHandle, IntPtr hWnd );

        /// <summary>
        /// 刷新视频显示
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern bool VSNET_ClientRefrenshWnd(int hHandle ,IntPtr rect);

        /// <summary>
        /// 获取当前视频长度
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientGetVideoSize(int hHandle, ref uint m_pWidth, ref uint m_pHeight);

        /// <summary>
        /// 设置绘制窗口回调函数
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientDrawCallBack(int hHandle, Drawcallback callback, IntPtr context);

        /// <summary>
        /// 设置正常绘制回调函数
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientShowcallback(int hHandle, ShowCallBack pCallback, IntPtr context);

        /// <summary>
        /// 捕获图片
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientCapturePicture(int hHandle, [MarshalAs(UnmanagedType.LPStr)]String m_filename);

        /// <summary>
        /// 无视频Jpeg
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientJpegCapStart(
            [MarshalAs(UnmanagedType.LPStr)]String m_sername,
            [MarshalAs(UnmanagedType.LPStr)]String m_url,
            [MarshalAs(UnmanagedType.LPStr)]String m_username,
            [MarshalAs(UnmanagedType.LPStr)]String m_password,
            short wserport,
            JpegDataCallBack callback,
            IntPtr userdata
            
            );

        /// <summary>
        /// 抓取一张Jpeg
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientJpegCapSingle(int hHandle, int m_ch, int m_quality);

        /// <summary>
        /// 停止抓拍Jpeg
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientJpegCapStop(int hHandle);

        /// <summary>
        /// 保存参数到本地
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSaveServerPara(
            [MarshalAs(UnmanagedType.LPStr)]String m_sername,
            [MarshalAs(UnmanagedType.LPStr)]String m_url,
            [MarshalAs(UnmanagedType.LPStr)]String m_username,
            [MarshalAs(UnmanagedType.LPStr)]String m_password,
            
            ushort wserport
            
        );

        /// <summary>
        /// 从本地获取参数
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientDefaultPara(
            [MarshalAs(UnmanagedType.LPStr)]String m_sername,
            [MarshalAs(UnmanagedType.LPStr)]String m_url,
            [MarshalAs(UnmanagedType.LPStr)]String m_username,
            [MarshalAs(UnmanagedType.LPStr)]String m_password,

            ushort wserport

        );

        /// <summary>
        /// 系统通信会话
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientMessageOpen(
            [MarshalAs(UnmanagedType.LPStr)]String sername,
            [MarshalAs(UnmanagedType.LPStr)]String url,
            [MarshalAs(UnmanagedType.LPStr)]String username,
            [MarshalAs(UnmanagedType.LPStr)]String password,
            UInt16 serport
            );

        /// <summary>
        /// 系统设置或获取
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientMessageOpt(
            int hHandle, int opt, int ch, IntPtr param1, IntPtr param2, IntPtr param3
            );

        /// <summary>
        /// 系统关闭通讯
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientMessageClose(int hHandle);

        /// <summary>
        /// 设置电子放大
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSetZoomRect(int hHandle, ref VSNETRECT pRect, bool bEnable);

        /// <summary>
        /// 启动固件升级
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern IntPtr VSNET_ClientUpdateStart(
            string m_url,
            string m_username,
            string m_password,
            string m_filename,
            IntPtr m_hEndEvent,
            ushort wserport,
            string m_sername
            );

        /// <summary>
        /// 结束固件升级
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern Int32 VSNET_ClientUpdateStop(IntPtr hHandle);

        /// <summary>
        /// 创建升级等待事件
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr CreateEvent(IntPtr pEventAttributes, bool bManualReset, bool LbInitialState, string lpName);

        /// <summary>
        /// 升级超时等待
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern Int32 WaitForSingleObject(IntPtr hHandle, Int32 WaitTime);

        /// <summary>
        /// 关闭升级等待事件
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// 空气温度区间
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSetTempSpan(int hHandle, ref DEV_TEMP_SPAN widthTemperature);

        /// <summary>
        /// 设置调色板模式
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSetPaletteMode(int hHandle, DEV_PALETTE_MODE enMode);

        /// <summary>
        /// 注册温度回调
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientRegTempCallBack(int hHandle, TempCallBack pCallBack, IntPtr context);

        /// <summary>
        /// 启动双光融合
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientFuseStart(int hMainHandle, int hSubHandle);

        /// <summary>
        /// 停止双光融合
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientFuseStop(int hHandle);

        /// <summary>
        /// 获取调色板数据
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientGetPaletteColor(int hHandle, Byte[] rgbdata);

        /// <summary>
        /// 设置融合强度
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSetFusionStrength(int hHandle, byte byStrength);

        /// <summary>
        /// 设置水平偏移
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSetFusionOffsetHorz(int hHandle, int iOffset);

        /// <summary>
        /// 设置垂直偏移
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSetFusionOffsetVert(int hHandle, int iOffset);

        /// <summary>
        /// 抓拍图片或视频
        /// </summary>
        [DllImport("NetClient.dll")]        
        public static extern int VSNET_ClientCapture(int hHandle, FileType type, [MarshalAs(UnmanagedType.LPStr)]String fileName);

        /// <summary>
        /// 发送设备环境信息
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSetDevInfo(int hHandle, ref DEV_ENV_INFO devInfo);

        /// <summary>
        /// 设置融合视频显示模式
        /// </summary>
        [DllImport("NetClient.dll")]
        public static extern int VSNET_ClientSetFusionViewMode(int hHandle, EnumViewMode mode);      

    }
}
