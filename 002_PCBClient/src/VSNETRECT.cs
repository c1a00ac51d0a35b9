/*
 * Win32-style rectangle of four signed 32-bit edges; for example, left 10 and right 110 give a
 * width of 100.
 */
using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    [StructLayout(LayoutKind.Sequential)]
    public struct VSNETRECT
    {
        public Int32 left;
        public Int32 top;
        public Int32 right;
        public Int32 bottom;
    }
}
