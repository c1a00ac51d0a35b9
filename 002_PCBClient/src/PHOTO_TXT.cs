/*
 * Photo record marshalled in declared order: two inline 64-character strings, then an int side and
 * four doubles.
 */
using System.Runtime.InteropServices;

namespace PCB_Client
{
    [StructLayout(LayoutKind.Sequential)]
    public struct PHOTO_TXT
    {
        /// <summary>
        /// ByValTStr stores the text inline, so at most 63 characters fit before the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string filename;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string version;
        public int side;
        public double distance;
        public double current;
        public double voltage;
        public double ambtemp;
    }
}
