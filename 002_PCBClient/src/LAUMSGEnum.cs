namespace PCB_Client
{
    public enum LAUMSGEnum
    {
        /// <summary>
        /// These codes arrive as message identifiers in the message callback and must keep the
        /// native numbering.
        /// </summary>
        LAUMSG_LINKMSG = 0x1,   /* 连接消息 */
        LAUMSG_VIDEOMOTION = 0x2,    /*移动报警*/
        LAUMSG_VIDEOLOST = 0x3,     /*视频丢失*/
        LAUMSG_ALARM = 0x4,         /*输入告警报警*/
        LAUMSG_OUTPUTSTATUS = 0x5,  /*输出状态改变*/
        LAUMSG_CURSWITCHCHAN = 0x6, /*轮巡通道改变*/
        LAUMSG_HIDEALARM = 0x7,     /*遮挡报警状态*/
    }
}
