namespace PCB_Client
{
    public enum IrTempEnum
    {
        /// <summary>
        /// Members are numbered implicitly from zero, so reordering them changes the values stored
        /// or passed elsewhere.
        /// </summary>
        Total = 0,//全局测温
        Region,//区域测温
        Mouse,//鼠标
    }
}
