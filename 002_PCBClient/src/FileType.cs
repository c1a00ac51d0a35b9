/*
 * Enumerates file kinds; value 0, a temperature-alarm device, is the only member.
 */
namespace PCB_Client
{
    public enum FileType
    {
        EN_FT_ = 0,//测温报警设备
    }
}
