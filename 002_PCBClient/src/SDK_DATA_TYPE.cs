/*
 * Names the kinds of data the analysis library exchanges, each numbered implicitly in declaration
 * order from zero.
 */
namespace PCB_Client
{
    /// <summary>
    /// 数据类型 (the values belong to IrAnalysisSDK.dll)
    /// </summary>
    #region SDK_DATA_TYPE
    public enum SDK_DATA_TYPE
    {
        /// <summary>
        /// Implicit value 0, each later member one more, so inserting or reordering members shifts
        /// every value after it.
        /// </summary>
        SDK_DATAID_IR_IMG,
        SDK_DATAID_VIS_IMG,
        SDK_DATAID_EXT_IMG,
        SDK_DATAID_ENV_INFO,
        SDK_DATAID_MEASURE,
        SDK_DATAID_PALETTE,
        SDK_DATAID_FUSION,
        SDK_DATAID_AGC,
        SDK_DATAID_TXTCMT,
    }
    #endregion
}
