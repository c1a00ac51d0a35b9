using System.Runtime.InteropServices;

/*
 *  文件名    ：CamSearch.cs  
 *  功能      ：vc++ 设备搜索头文件 
 *  异常信息  :  
 *  修改历史  ：2009/11/05 首版 
 */ 
namespace PCB_Client 
{ 
    /// <summary>
    /// Thin wrappers over CamSearch.dll. Startup should come before any search or set call, and
    /// Cleanup after the last one.
    /// </summary>
    public class CamSearchHelper 
    { 
        /*************************************************** 
        *功能描述：初始化 
        *返回值 ：true成功  false失败 
        *参数说明： 
        **************************************************/
        [DllImport("CamSearch.dll", CharSet = CharSet.Auto)]
        public static extern bool CAMSEAR_Startup();

        /*************************************************** 
        *功能描述：卸载初始化 
        *返回值 ：true成功  false失败 
        *参数说明： 
        **************************************************/
        [DllImport("CamSearch.dll", CharSet = CharSet.Auto)]
        public static extern bool CAMSEAR_Cleanup();

        /*************************************************** 
        *功能描述：搜索网络上的高清摄像头 
        *返回值 ：true成功  false失败 
        *参数说明： 
        *          m_wait 搜索超时时间 
        *          searchDevicecallback 搜索到设备的回调指针
        *          localurl 指定本地ip  “”运行程序后选择  当前有多个IP 则必须指定 
        **************************************************/
        [DllImport("CamSearch.dll", CharSet = CharSet.Auto)]
        public static extern bool CAMSEAR_Searchcam(int m_wait, SearchDeviceCallBack searchDevicecallback, string localurl);//新接口

        /*************************************************** 
       *功能描述：搜索网络上的高清摄像头 
       *返回值 ：true成功  false失败 
       *参数说明： 
       *          m_wait 搜索超时时间 
       *          searchDevicecallback 搜索到设备的回调指针
       *          localurl 指定本地ip  “”运行程序后选择  当前有多个IP 则必须指定 
       **************************************************/
        [DllImport("CamSearch.dll", CharSet = CharSet.Auto)]
        public static extern bool CAMSEAR_Searchcam_old(int m_wait, SearchDeviceCallBack searchDevicecallback, string localurl);//保留老接口


        /*************************************************** 
         *功能描述：设置摄像头网络参数 
         *返回值 ：true成功  false失败 
         *参数说明： 
         *          m_mac 指定摄像头设备mac 
         *          m_sername 设备名称
         *          m_url 摄像头ip 
         *          m_dns dns 
         *          m_getway 网关 
         *          m_multiip 多播IP
         *          m_submask 子网掩码 
         *          m_webport 网页端口
         *          m_localport 本地端口
         *          m_multiport 多播端口
         *          localurl 指定本地ip  “”运行程序后选择  当前有多个IP 则必须指定 
         **************************************************/
        [DllImport("CamSearch.dll", CharSet = CharSet.Auto)]
        public static extern bool CAMSEAR_SearchSeturl(byte[] m_mac, string m_sername, string m_url, string m_submask, string m_getway, string m_multiip, string m_dns, ushort m_webport, ushort m_localport, ushort m_multiport, string localurl);

        /// <summary>
        /// The _old variants marshal strings as ANSI. The public ones use CharSet.Auto, which on
        /// Windows passes Unicode strings.
        /// </summary>
        [DllImport("CamSearch.dll", CharSet = CharSet.Ansi)]
        private static extern bool CAMSEAR_SearchSeturl_old(byte[] m_mac, string m_sername, string m_url, string m_submask, string m_getway, string m_multiip, string m_dns, ushort m_webport, ushort m_localport, ushort m_multiport, string localurl);

        /*************************************************** 
      *功能描述：设置摄像头为默认出厂参数 
      *返回值 ：true成功  false失败 
      *参数说明： 
      *          m_mac 指定摄像头设备mac 
      *          localurl 指定本地ip  “”运行程序后选择  当前有多个IP 则必须指定 
      **************************************************/
        [DllImport("CamSearch.dll", CharSet = CharSet.Auto)]
        public static extern bool CAMSEAR_SearchReset(byte[] m_mac, string localurl);

        [DllImport("CamSearch.dll", CharSet = CharSet.Ansi)]
        private static extern bool CAMSEAR_SearchReset_old(byte[] m_mac, string localurl);

    }
} 
