namespace PCB_Client
{
    #region OPTION_COMMAND
    /// <summary>
    /// Each value is a native command code sent to the device, so members must keep their explicit
    /// values and not be renumbered.
    /// </summary>
    public enum OPTION_COMMAND
    {
        MESSAGE_SERVERCHS = 0x1,                /*设置读取服务端连接通道数目*/
        MESSAGE_CLEANALARM = 0x2,               /*清除报警*/
        MESSAGE_CONNECTIP = 0x3,                /*重新设置连接服务端的IP/端口*/
        MESSAGE_CMD_RESET = 0x4,                /*服务端重启和Reset命令*/
        MESSAGE_CMD_SHUTDOWN = 0x5,             /*服务端关机或者退出进程*/
        MESSAGE_CMD_GETGLOBALPARAM = 0x6,       /*读取服务端主要参数*/
        MESSAGE_CMD_SETGLOBALPARAM = 0x7,       /*设置服务端主要参数*/
        MESSAGE_GETCHANNELPARAM = 0x8,          /*读取通道主要参数*/
        MESSAGE_SETCHANNELPARAM = 0x9,          /*设置通道主要参数*/
        MESSAGE_GETALARMPARAM = 0xA,            /*读取报警参数*/
        MESSAGE_SETALARMPARAM = 0xB,            /*设置报警参数*/
        MESSAGE_CMD_GETCHANNELOSD = 0xC,        /*读取通道OSD设置*/
        MESSAGE_CMD_SETCHANNELOSD = 0xD,        /*设置通道OSD设置*/
        MESSAGE_CMD_SAVEPARA = 0xE,             /*保存当前参数*/
        MESSAGE_CMD_PARAMDEFAULT = 0xF,         /*恢复缺省参数*/
        MESSAGE_CMD_GETSERIAL = 0x10,           /*读取通讯串口参数*/
        MESSAGE_CMD_SETSERIAL = 0x11,           /*设置通讯串口参数*/
        MESSAGE_CMD_GETSYSTIME = 0x12,          /*读取系统时间*/
        MESSAGE_CMD_SETSYSTIME = 0x13,          /*设置系统时间*/
        MESSAGE_CMD_GETSERIALNO = 0x14,         /*读取设备序列号*/
        MESSAGE_CMD_AFFIRMUSER = 0x15,          /*管理员校验*/
        MESSAGE_CMD_GETSYSUSER = 0x16,          /*获取管理员帐户*/
        MESSAGE_CMD_SETSYSUSER = 0x17,          /*设置管理员帐户*/
        MESSAGE_CMD_OUTPUTCTRL = 0x18,          /*开关量输出控制*/
        MESSAGE_CMD_TRANUART = 0x19,            /*通过串口透传协议*/
        MESSAGE_CMD_OUTPUTSTATUS = 0x1A,        /*读取开关量输出状态 */
        MESSAGE_CMD_EXDEVICESTATUS = 0x1B,      /*读取扩展设备状态*/
        MESSAGE_CMD_PTZCMDFILE = 0x1C,          /*开关控制文件*/
        MESSAGE_CMD_PTZCMDNAME = 0x1D,          /*云台控制命令名字*/
        MESSAGE_CMD_CURSWITCHCHAN = 0x1E,       /*当前操作通道*/
        /// <summary>
        /// No description is given for this code; keep it so the numbers that follow stay aligned
        /// with the native table.
        /// </summary>
        MESSAGE_CMD_UDPPORT = 0x1F,
        MESSAGE_CMD_SETTIMEDRESET = 0x20,
        MESSAGE_CMD_GETTIMEDRESET = 0x21,
        MESSAGE_CMD_GETSUBCHANNELPARAM = 0x22,			//读取子码流参数
        MESSAGE_CMD_SETSUBCHANNELPARAM =  0x23,			//设置子码流参数
        MESSAGE_CMD_STARTRECORDFILE = 0x24,				//开始手动录像
        MESSAGE_CMD_STOPRECORDFILE = 0x25,				//停止手动录像
        MESSAGE_CMD_CAPTUREJPEG = 0x26,					//抓拍报警JPEG图片
        MESSAGE_CMD_GETDISKSTATE = 0x27,				//读取硬盘状态
        MESSAGE_CMD_FORMATDISK = 0x28,					//格式化硬盘请求
        MESSAGE_CMD_ENCKEYFRAME = 0x29,					//编码I帧请求
        MESSAGE_CMD_GETPPPOEPARAM = 0x2a,				//读取PPPOE参数
        MESSAGE_CMD_SETPPPOEPARAM = 0x2b,				//设置PPPOE参数
        MESSAGE_CMD_GETRECORDPARAM = 0x2c,				//读取录像定制参数
        MESSAGE_CMD_SETRECORDPARAM = 0x2d,				//设置录像定制参数
        MESSAGE_CMD_GETJPEGCAPPARAM = 0x2e,				//读取抓拍定制参数
        MESSAGE_CMD_SETJPEGCAPPARAM = 0x2f,				//设置抓拍定制参数
        MESSAGE_CMD_GETRECORDSTATUS = 0x30,				//获取录像状态
        MESSAGE_CMD_GETSENSORALARM = 0x31,				//读取传感器报警
        MESSAGE_CMD_SETSENSORALARM = 0x32,				//设置传感器报警
        MESSAGE_CMD_GETGLOBALPARAMEX = 0x33,			//读取 经过扩展服务端主要参数
        MESSAGE_CMD_SETGLOBALPARAMEX = 0x34,			//设置 扩展服务端主要参数
        MESSAGE_GETCHANNELPARAMEXNAME = 0x35,			//读取 扩展通道主要参数(name)
        MESSAGE_SETCHANNELPARAMEXNAME = 0x36,			//设置 扩展通道主要参数(name)
        MESSAGE_CMD_GETCDMAPARAM = 0x37,				//读取3G配置参数
        MESSAGE_CMD_SETCDMAPARAM = 0x38,				//设置3G配置参数
        MESSAGE_CMD_GETDDNSEXPARAM = 0x39,				//读取DDNS参数
        MESSAGE_CMD_SETDDNSEXPARAM = 0x3a,				//设置DDNS参数
        MESSAGE_CMD_GETHUMITUREPRAM = 0x3b,			//读取湿温传感器扩展参数
        MESSAGE_CMD_SETHUMITUREPRAM = 0x3c,			//设置温湿度传感器扩展参数
        MESSAGE_CMD_GETSERIAL232 = 0x3d,				//读取232串口参数
        MESSAGE_CMD_SETSERIAL232 = 0x3e,				//设置232串口参数
        MESSAGE_CMD_SETALARMSMS = 0x3f,				//设置报警短信参数
        MESSAGE_CMD_GETALARMTYPE = 0x40, 				//读取报警类型
        MESSAGE_CMD_SETALARMTYPE = 0x41,  				//设置报警类型
        MESSAGE_CMD_GETDHCP = 0x42, 				//读取DHCP参数
        MESSAGE_CMD_SETDHCP = 0x43,				//设置DHCP参数
        MESSAGE_CMD_GETFTP = 0x44, 				//读取FTP参数
        MESSAGE_CMD_SETFTP = 0x45, 				//设置FTP参数
        MESSAGE_CMD_GETUPNPCFG = 0x46, 				//读取UPNP配置参数
        MESSAGE_CMD_SETUPNPCFG = 0x47,  				//设置UPNP配置参数
        /// <summary>
        /// This code is listed as undocumented and is kept only to hold its slot in the numbering.
        /// </summary>
        MESSAGE_CMD_GETUPNPSTATUS = 0x48,  				//未公开
        MESSAGE_CMD_GETMAILCFG = 0x49, 				//获取邮箱参数
        MESSAGE_CMD_SETMAILCFG = 0x4a,  				//设置邮箱参数
        MESSAGE_CMD_GETCCDPARAM = 0x4b,  				//获取机芯参数
        MESSAGE_CMD_SETCCDPARAM = 0x4c,  				//设置机芯参数
        MESSAGE_CMD_GETALARMFTPUPLOAD = 0x4D, 				//读取报警FTP上传参数
	    MESSAGE_CMD_SETALARMFTPUPLOAD = 0x4E,  				//设置报警FTP上传参数
	    MESSAGE_CMD_GETTIMERCAP = 0x4f,  				//获取定时抓拍参数
	    MESSAGE_CMD_SETTIMERCAP = 0x50,  				//设置定时抓拍参数
        /// <summary>
        /// No description is given here either; keep it so that 0x52 onward stays correct.
        /// </summary>
        MESSAGE_CMD_GETSYSSUPPORTEX = 0x51,
        MESSAGE_CMD_GETDVRSENSORALARM = 0x52,  				//读取DVR传感器报警参数
	    MESSAGE_CMD_SETDVRSENSORALARM = 0x53,  				//设置DVR传感器报警参数
	    MESSAGE_CMD_GETDVROTHERALARM = 0x54,  				//读取DVR其它报警参数
	    MESSAGE_CMD_SETDVROTHERALARM = 0x55,  				//设置DVR其它报警参数
	    MESSAGE_CMD_SETBKDISK = 0x56,											//设置硬盘
	    MESSAGE_CMD_GETSMARTINFO = 0x57,  				//读取硬盘SMART信息
	    MESSAGE_CMD_GETMNTNFS = 0x58,										//读取NFS
	    MESSAGE_CMD_SETMNTNFS = 0x59,											//设置NFS
	    MESSAGE_CMD_GETVIEWPARAM = 0x5A,  				//读取客户端画面参数
	    MESSAGE_CMD_SETVIEWPARAM = 0x5B,  				//设置客户端画面参数
	    MESSAGE_CMD_GETDVRUSER = 0x5C,  				//读取DVR用户设置
	    MESSAGE_CMD_SETDVRUSER = 0x5D,  				//设置DVR用户设置
	    MESSAGE_CMD_GETDVRCHANNELOSD = 0x5E,  				//读取DVR通道OSD
	    MESSAGE_CMD_SETDVRCHANNELOSD = 0x5F,  				//设置DVR通道OSD
	    MESSAGE_CMD_GETCHOOSEPTZ = 0x60,  				//读取选择云台
	    MESSAGE_CMD_SETCHOOSEPTZ = 0x61,  				//设置选择云台
	    MESSAGE_CMD_GETDVRDOUBLEBITS = 0x62,  				//读取DVR双机热备参数
	    MESSAGE_CMD_SETDVRDOUBLEBITS = 0x63,  				//设置DVR双机热备参数
	    MESSAGE_CMD_GETSWITCHSCREENNAME = 0x64,      //获取轮巡画面名称
	    MESSAGE_CMD_GETPROTOCOLPARAM = 0x65,  				//获取协议参数
	    MESSAGE_CMD_SETPROTOCOLPARAM = 0x66,  				//设置协议参数
	    /// <summary>
	    /// Hex literals with an upper-case X, as in 0X67, are equivalent to 0x67 in C#.
	    /// </summary>
	    MESSAGE_CMD_GETENCODETYPE = 0X67,       //编码方式(H.264/MJPEG) 获取
	    MESSAGE_CMD_SETENCODETYPE = 0X68,       //编码方式(H.264/MJPEG) 设置
	    MESSAGE_CMD_GETANALYSEOSD = 0x69,  				//读取智能球叠加参数
	    MESSAGE_CMD_SETANALYSEOSD = 0x6A, 		//设置智能球叠加参数
        MESSAGE_CMD_SETAUDIOBESTIR = 0x6B,                   //控制音频分析参数(AudioBestir)
        MESSAGE_CMD_SETVIDEOENCMAP = 0x6C,              //视频窄带对应关系
        MESSAGE_CMD_GETACTORS = 0x6D,                     //获取本地声音探测器映射信息
	    MESSAGE_CMD_SETDVRUSERSTATE = 0x6E,  				//设置DVR本地登陆用户
	    MESSAGE_CMD_GETDVRUSERSTATE  = 0x6F,   				//读取DVR本地登陆用户
	    MESSAGE_CMD_SETTHIRDENCODEPARA = 0x70,  			//设置第三路码流编码参数
	    MESSAGE_CMD_GETTHIRDENCODEPARA = 0x71, 	 		//获取第三路码流编码参数
	    MESSAGE_CMD_SETTHIRDENCODETYPE = 0x72,  			//设置第三路码流编码类型
	    MESSAGE_CMD_GETTHIRDENCODETYPE = 0x73, 			//获取第三路码流编码类型
	    MESSAGE_CMD_MAILTEST = 0x74,			 			//测试邮件发送
	    MESSAGE_CMD_SETPTZCTRLTIME = 0x75,			 			//控制云台动作时间
	    MESSAGE_CMD_GETPTZCTRLTIME = 0x76,			 			//获取云台控制时间
	    MESSAGE_CMD_GETDVRVOPARAM = 0x77,			 				//读取DVR音视频输出参数
	    MESSAGE_CMD_SETDVRVOPARAM = 0x78,			 				//设置DVR音视频输出参数
	    MESSAGE_CMD_GETRTSPPARAMEX = 0x79,			 			//获取RTSP参数
	    MESSAGE_CMD_SETRTSPPARAMEX = 0x7A,			 			//设置RTSP参数
	    MESSAGE_CMD_GETVLCPARAM = 0x7B,			 					//获取vlc参数
	    MESSAGE_CMD_SETVLCPARAM = 0x7C,			 					//设置vlc参数
	    MESSAGE_CMD_GETNTPPARAM = 0x7D,			 					//获取NTP参数
	    MESSAGE_CMD_SETNTPPARAM = 0x7E,			 					//设置NTP参数
	    MESSAGE_CMD_GETBKDISK = 0x7F,			 					//获取第二硬盘状态
	    MESSAGE_CMD_GETTIMEZONE = 0x80,			 					//获取时区信息
	    MESSAGE_CMD_SETTIMEZONE = 0x81,			 					//设置时区信息
	    MESSAGE_CMD_GETVCAABILITY = 0x82,			 				//获取图像智能能力集
	    MESSAGE_CMD_GETCHANNELOSD_EX = 0x83,			 			//获取编码时间osd
	    MESSAGE_CMD_SETCHANNELOSD_EX = 0x84,			 			//设置编码时间osd
	    MESSAGE_CMD_GETFLASHINFO = 0x85,			 					//获取Flash信息
	    MESSAGE_CMD_GETEXACTTIMEZONE = 0x86,			 			//获取精确时区信息
	    MESSAGE_CMD_SETEXACTTIMEZONE = 0x87,			 			//设置精确时区信息
	    MESSAGE_CMD_DIARY_DEL = 0x88, 			 				//删除日志记录
	    MESSAGE_CMD_GETUPNPPORTINFO = 0x89,			 			//获取Upnp端口映射信息
	    MESSAGE_CMD_GETRECORDSTREAMTYPE = 0x8A,			 	//获取录像码流类型
	    MESSAGE_CMD_SETRECORDSTREAMTYPE = 0x8B,			 	//设置录像码流类型
	    MESSAGE_CMD_GETWIFIMODE = 0x8C,			 					//获取Wifi模式
	    MESSAGE_CMD_SETWIFIMODE = 0x8D,			 					//设置Wifi模式
	    MESSAGE_CMD_GETALARMSHORTMSGPARAM = 0x8E,			 //获取快捷短信控制
	    MESSAGE_CMD_SETALARMSHORTMSGPARAM = 0x8F,			 //设置快捷短信控制
	    MESSAGE_CMD_GETNETERRORPARAM = 0x90,			 		//获取网络异常参数
	    MESSAGE_CMD_SETNETERRORPARAM = 0x91,			 		//设置网络异常参数
	    MESSAGE_CMD_GETDISKSELECTPARAM = 0x92,			 	//获取磁盘选择状态
	    MESSAGE_CMD_SETDISKSELECTPARAM = 0x93, 			 	//设置磁盘选择状态
	    MESSAGE_CMD_GETDAYNIGHTPARAM = 0x94,			 		//获取日夜模式参数
	    MESSAGE_CMD_SETDAYNIGHTPARAM = 0x95,			 		//设置日夜模式参数
	    MESSAGE_CMD_GETVIDEOINTYPE = 0x96,			 			//获取视频输入类型
	    MESSAGE_CMD_SETVIDEOINTYPE = 0x97,			 			//设置视频输入类型?0:模拟相机 1:网络相机
	    MESSAGE_CMD_DSPVERSION = 0x98,			 					//获取DSP版本
        /// <summary>
        /// From here on the Get and Set codes swap places in some pairs, with Set taking the lower
        /// value, so check each value rather than assuming the usual order.
        /// </summary>
        MESSAGE_CMD_SETSENSORPARAM_DEVTYPE = 0x99,           //SetSensorParams等接口中存在设备类型，V3R3版本后新添该命令
        MESSAGE_CMD_GETSENSORPARAM_DEVTYPE = 0x9A,			//GetSensorParams等接口中存在设备类型，V3R3版本后新添该命令 
        MESSAGE_CMD_SET_IPV6_CFG = 0x9B,			 //设置DVR IPv6参数
        MESSAGE_CMD_GET_IPV6_CFG = 0x9C,			 //获取DVR IPv6参数
        MESSAGE_CMD_GET_COLORPALETTE = 0x9D,			 //获取DVR 伪彩参数
        MESSAGE_CMD_SET_COLORPALETTE = 0x9E,			 //设置DVR 伪彩参数
        MESSAGE_CMD_GET_TEMPPARAM	=	0x9F,			 //获取DVR 作用温度参数
        MESSAGE_CMD_SET_TEMPPARAM	=	0xA0,			 //设置DVR 作用温度参数
        MESSAGE_CMD_GET_AGCPARAM	=	0xA1,			 //获取DVR AGC自动电平模式
        MESSAGE_CMD_SET_AGCPARAM	=	0xA2,			 //设置DVR AGC自动电平模式
        MESSAGE_CMD_SET_FFCCTRL = 0xA3, 					  //设置DVR 快门校正参数
        MESSAGE_CMD_GET_CAPTURETYPE = 0xA4,			 //获取DVR 编码类型参数
        MESSAGE_CMD_SET_CAPTURETYPE = 0xA5,			 //设置DVR 编码类型参数
        MESSAGE_CMD_GET_TEMPCALIBPARAM	=	0xA6,			 //获取DVR 温度校正参数
        MESSAGE_CMD_SET_TEMPCALIBPARAM	=	0xA7,			 //设置DVR 温度校正参数
        MESSAGE_CMD_GET_TAUGAINMODE	=	0xA8,			 //获取DVR TAU2增益切换模式
        MESSAGE_CMD_SET_TAUGAINMODE	=	0xA9,			 //设置DVR TAU2增益切换模式
        MESSAGE_CMD_GET_GETTEMPVALUE = 0xAA,					//获取DVR 温度数据值
        MESSAGE_CMD_GET_IMAGEFUSEPARAM = 0xAB,			//获取DVR 红外叠加参数
        MESSAGE_CMD_SET_IMAGEFUSEPARAM = 0xAC,			//设置DVR 红外叠加参数
        MESSAGE_CMD_GET_IMAGEFUSEOFFSET = 0xAD,			//获取DVR 红外叠加调节参数
        MESSAGE_CMD_SET_IMAGEFUSEOFFSET = 0xAE,			//设置DVR 红外叠加调节参数
        /// <summary>
        /// The MESSSGE prefix is misspelled, but it is the member name other code uses, so renaming
        /// it breaks callers.
        /// </summary>
        MESSSGE_CMD_GET_OSDPARAM = 0xAF,					//获取DVR 画面综合信息OSD参数
        MESSSGE_CMD_SET_OSDPARAM = 0xB0,					//设置DVR 画面综合信息OSD参数
        MESSSGE_CMD_GET_IROSDPARAM = 0xB1,				//获取DVR 画面红外AD的MAX,MIN,MID参数
        MESSSGE_CMD_SET_IROSDPARAM = 0xB2,				//设置DVR 画面红外AD的MAX,MIN,MID参数
        MESSSGE_CMD_GET_REGIONTEMPPARAM = 0xB3,		//获取DVR 区域测温参数
        MESSSGE_CMD_SET_REGIONTEMPPARAM = 0xB4,		//设置DVR 区域测温参数
        MESSSGE_CMD_GET_REGIONTEMPALARM = 0xB5,			//获取DVR 区域高温报警参数
        MESSSGE_CMD_SET_REGIONTEMPALARM = 0xB6,			//设置DVR 区域高温报警参数
        MESSSGE_CMD_GET_GETREGIONTEMPVALUE = 0xB7,	//获取DVR 当前区域的温度
        MESSSGE_CMD_GET_VIDEOOUTMODE = 0xB8,			//获取DVR 视频VGA模式，标清视频索引
        MESSSGE_CMD_SET_VIDEOOUTMODE = 0xB9,			//设置DVR 视频VGA模式，标清视频索引
        MESSSGE_CMD_GET_GETTEMPDATA = 0xBA,				//获取DVR 当前实时数据，(鼠标,十字,范围数据)
        MESSSGE_CMD_GET_GLOBALTEMPALARM	=	0xBB,			//读取DVR 温度报警参数
        MESSSGE_CMD_SET_GLOBALTEMPALARM	=	0xBC,			//写入DVR 温度报警参数
        MESSAGE_CMD_GET_MSXENABLE = 0xBD,			 //获取DVR db1是否支持红外融合
        MESSAGE_CMD_SET_MSXENABLE = 0xBE,			 //设置DVR db1是否支持红外融合
        MESSAGE_CMD_GET_MSXSTRENGTH = 0xBF,			 //获取DVR db1红外融合程度
        MESSAGE_CMD_SET_MSXSTRENGTH = 0xC0,			 //设置DVR db1红外融合程度
        MESSAGE_CMD_GET_MSXDISTANCE = 0xC1,			 //获取DVR db1目标距离
        MESSAGE_CMD_SET_MSXDISTANCE = 0xC2,			 //设置DVR db1目标距离
        MESSAGE_CMD_GET_PIXLECOORD = 0xC3,			 //获取DVR db1红外镜头曲线坐标
        MESSAGE_CMD_SET_PIXLECOORD = 0xC4,			 //设置DVR db1红外镜头曲线坐标
        MESSAGE_CMD_GET_ISOTHERM = 0xC5,			 //获取DVR db1等温报警参数
        MESSAGE_CMD_SET_ISOTHERM = 0xC6,			 //设置DVR db1等温报警参数
        MESSAGE_CMD_GET_REGIONTEMPINFOLIST = 0xC7,			 //获取DVR db1实时各个区域温度参数列表
    }
    #endregion
}
