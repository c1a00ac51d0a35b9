/*
 * Parameters for overlaying the infrared image on the visible one: zoom, pan offsets, fused-area
 * bounds, colour and blending options, and rotation. Reserved fields keep later members aligned.
 */
using System;
using System.Runtime.InteropServices;

namespace PCB_Client
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_FUSION
    {
        /*缩放倍数*/
        public float zoomFactor;
        /*x*/
        public Int16 xpanVal;
        /*y*/
        public Int16 ypanVal;
        /* fusion area */
        public Int16 firstFusionX;
        /// <summary>
        /// The firstFusion and lastFusion pairs bound the fused area on each axis.
        /// </summary>
        public Int16 lastFusionX;
        public Int16 firstFusionY;
        public Int16 lastFusionY;
        /* sync */
        public Byte colorMode;
        public Byte useBlending;
        public Byte fusionMode;
        /// <summary>
        /// Fills the fourth byte after the three mode bytes, so rotateDeg starts at offset 20.
        /// </summary>
        public Byte Reserved1;
        /* sync */
        public float rotateDeg;
        public float blend;
        public Int16 bLevel;
        /// <summary>
        /// Pads bLevel to four bytes, so iIROffsetX lands at offset 32 and the struct totals 40
        /// bytes.
        /// </summary>
        public Int16 reserve3;
        public Int32 iIROffsetX;
        /* reserve  */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Reserved2;
    }
}
