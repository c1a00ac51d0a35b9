namespace PCB_Client
{
    /// <summary>
    /// 图形
    /// </summary>
    #region SDK_SHAPE_TYPE
    public enum SDK_SHAPE_TYPE
    {
        /// <summary>
        /// 点
        /// </summary>
        SDK_SHAPEID_SPOT = 0x01,

        /// <summary>
        /// 方框
        /// </summary>
        SDK_SHAPEID_BOX = 0x02,

        /// <summary>
        /// 其他
        /// </summary>
        SDK_SHAPEID_OTHERS = 0x00,
    }
    #endregion
}
