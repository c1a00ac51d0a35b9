namespace PCB_Client
{
    /// <summary>
    /// 温度消息
    /// </summary>
    public class IrTemperatureInfo
    {
        /// <summary>
        /// 测温类型
        /// </summary>
        public IrTempEnum Type { get; set; }

        /// <summary>
        /// 最高温度
        /// </summary>
        public double Maxtemp { get; set; }

        /// <summary>
        /// 最低温度
        /// </summary>
        public double Mintemp { get; set; }

        /// <summary>
        /// 平均温度
        /// </summary>
        public double Avgtemp { get; set; }
    }
}
