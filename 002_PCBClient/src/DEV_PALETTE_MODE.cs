namespace PCB_Client
{
    public enum DEV_PALETTE_MODE
    {
        /// <summary>
        /// These values are passed to the device as palette codes, so numbering starts at 1 and
        /// must not be renumbered.
        /// </summary>
        DEV_PALETE_WHITEHOT = 1,		// 白热
        DEV_PALETE_BLACKHOT = 2,		// 黑热
        DEV_PALETE_FUSION = 3,			// 融合
        DEV_PALETE_RAINBOW = 4,			// 彩虹
        DEV_PALETE_ARCTIC = 5,			// 北极
        DEV_PALETE_LAVA = 6,			// 熔岩
        DEV_PALETE_GREYRED = 7,			// 红热
        DEV_PALETE_IRON = 8,			// 铁红
        DEV_PALETE_INSTALERT = 9,		// 警戒
        DEV_PALETE_GREENHOT = 10,       // 绿热
    }
}
