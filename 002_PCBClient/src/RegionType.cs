namespace PCB_Client
{
    /// <summary>
    /// 区域类型 (RegionViewModel.Type)
    /// </summary>
    public enum RegionType
    {
        Line = 0,//直线
        Rect = 1,//矩形
        Ellipse = 2,//椭圆
        PolyLine = 3,//折线
        /// <summary>
        /// Point is 5, not 4; Type stores these numbers, so keep them.
        /// </summary>
        Point = 5,//点
    }
}
