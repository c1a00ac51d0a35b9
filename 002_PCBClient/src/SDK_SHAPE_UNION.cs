/*
 * Overlays spot, box and other shape data in one block, like a C union. Read only the member that
 * matches the shape's kind.
 */
using System.Runtime.InteropServices;

namespace PCB_Client
{
    /// <summary>
    /// Every member starts at offset 0, and Size = 32 reserves at least 32 bytes for the union.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 32)]
    public struct SDK_SHAPE_UNION
    {
        /// <summary>
        /// 点
        /// </summary>
        [FieldOffset(0)]
        public SDK_SPOT stSpot;

        /// <summary>
        /// 框
        /// </summary>
        [FieldOffset(0)]
        public SDK_BOX stBox;

        /// <summary>
        /// 等温线，等温区域，椭圆
        /// </summary>
        [FieldOffset(0)]
        public SDK_OTHERS stOthers;
    }
}
