namespace PCB_Client
{
    /// <summary>
    /// 可见光图像类型
    /// </summary>
    #region SDK_VIS_TYPE
    public enum SDK_VIS_TYPE
    {
        /// <summary>
        /// YUV
        /// </summary>
        SDK_VISID_DATA = 0x00,

        /// <summary>
        /// JPG
        /// </summary>
        SDK_VISID_JPG = 0x01,

        /// <summary>
        /// PNG
        /// </summary>
        SDK_VISID_PNG = 0x02,
    }
    #endregion
}
