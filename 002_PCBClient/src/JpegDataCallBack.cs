/*
 * Delegate for native JPEG delivery: pBuffer holds size bytes for channel m_ch of connection
 * hHandle.
 */
using System;

namespace PCB_Client
{
    public delegate void JpegDataCallBack(int hHandle, int m_ch, IntPtr pBuffer, int size, IntPtr userdata);
}
