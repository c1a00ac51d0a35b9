/*
 * Temperature range in Celsius plus an automatic flag, laid out as two floats followed by an int.
 */
using System.Runtime.InteropServices;

namespace PCB_Client
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DEV_TEMP_SPAN
    {
        public float fTempMin;			/*最小温度(摄氏度)*/
        public float fTempMax;			/*最大温度(摄氏度)*/
        public int bAuto;             /*自动*/
    }
}
