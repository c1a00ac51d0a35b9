namespace PCB_Client
{
    /// <summary>
    /// 播放器类型 (DeviceViewModel.VideoPlayerType: 0 可见光播放器, 1 红外播放器)
    /// </summary>
    public static class VideoPlayerTypeEnum
    {
        public const int IR = 1;//红外
        public const int IR_RTSP = 2;//红外RTSP
    }
}
