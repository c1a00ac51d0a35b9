namespace PCB_Client
{
    /// <summary>
    /// 调色盘
    /// </summary>
    public class PaletteMode
    {
        /// <summary>
        /// 图片路径
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
