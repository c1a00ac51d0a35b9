/*
 * Signature of CHANNEL_CLIENTINFO.messagecallback; the struct carries the context pointer
 * alongside it.
 */
using System;

namespace PCB_Client
{
    public delegate void MessageCallBack(int hHandle, int wParam, int lParam, IntPtr context);
}
