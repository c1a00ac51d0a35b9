/*
 * Environment parameters for turning infrared readings into temperatures. Ratios run from 0.0 to
 * 1.0, temperatures are in Celsius and distance is in metres.
 */
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// The ten floats are laid out in declared order with no padding, 40 bytes in all, so
    /// reordering fields changes what native code reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DEV_ENV_INFO
    {
        public float fEmissivity;			/*目标的辐射率(0.0~1.0)*/
        public float fWinTrans;				/*窗口透过率(0.0~1.0)*/
        public float fWinTemp;				/*窗口温度(摄氏温度)*/
        public float fWinRefl;				/*窗口的发射染(0.0~1.0)*/
        public float fReflTemp;			/*环境反射温度(摄氏度)*/
        public float fAtmTrans;				/*大气透过率(0.0~1.0)*/
        public float fAtmTemp;				/*大气温度(摄氏度)*/
        public float fBkgTemp;				/*背景温度(摄氏度)*/
        public float fDistance;			/*目标距离摄像机距离（单位：m）*/
        public float fHumidity;			/*相对湿度(0.0~1.0)*/
    }
}
