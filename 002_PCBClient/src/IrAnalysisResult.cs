/*
 * Status codes from the infrared analysis SDK: zero means success and every failure code is
 * negative.
 */
namespace PCB_Client
{
    public enum IrAnalysisResult
    {
        SDK_STAT_OK = 0,
        SDK_STAT_FAIL = -1,
        SDK_STAT_ERR_PARAM = -2,
        SDK_STAT_ERR_MALLOC = -3,
        SDK_STAT_OPEN_FILE_FAIL = -4,
        SDK_STAT_TELL_FILE_FAIL = -5
    }
}
