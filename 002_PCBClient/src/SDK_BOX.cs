/*
 * Rectangle in pixels held as four unsigned 16-bit values.
 */
using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// Pack=4 adds no padding here because the largest field is two bytes, so the struct is 8
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct SDK_BOX
    {
        public UInt16 usX;
        public UInt16 usY;
        public UInt16 usWidth;
        public UInt16 usHeight;
    }
}
