namespace PCB_Client
{
    /// <summary>
    /// 视图显示模式
    /// </summary>
    public enum EnumViewMode
    {
        /// <summary>
        /// 可见光
        /// </summary>
        EN_MODE_VIS = 1,
        /// <summary>
        /// 融合
        /// </summary>
        EN_MODE_FUSION = 2,
    }
}
