/*
 * Automatic gain control range as minimum and maximum temperature floats, plus an int auto flag.
 */
using System.Runtime.InteropServices;

namespace PCB_Client
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_AGC
    {
        public float mintemp;
        public float maxtemp;
        public int isAuto;
    }
}
