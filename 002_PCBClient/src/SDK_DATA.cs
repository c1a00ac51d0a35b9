/*
 * Tagged pointer: enType tells how to read the native block at pvData.
 */
using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_DATA
    {
        public SDK_DATA_TYPE enType;
        public IntPtr pvData;
    }
}
