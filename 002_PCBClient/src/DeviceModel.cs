/*
 * Holds one device's identity, network settings and view adjustments as bindable properties for
 * the client UI. Each setter passes its matching name constant to MvvmLight's Set with broadcast
 * false. Set raises PropertyChanged only when the new value differs from the stored one, and it
 * sends no Messenger message. The zoom and X/Y offset values each have a minimum and maximum
 * property beside them, but no setter here checks or clamps against those bounds. The static
 * GetLogin is separate from the instance state: it reads the login pair from the XML configuration
 * file each time it is called.
 */
using GalaSoft.MvvmLight;
using System;
using System.Xml.Linq;

namespace PCB_Client
{
    public class DeviceModel : ViewModelBase
    {
        /// <summary>
        /// Each constant is the name passed to Set for the raising of PropertyChanged, so its text
        /// must match the C# property name exactly or bound controls will not refresh.
        /// </summary>
        public const string NamePropertyName = "Name";
        public const string UrlPropertyName = "Url";
        public const string PortPropertyName = "Port";
        public const string DevTypePropertyName = "DevType";
        public const string MACPropertyName = "MAC";
        public const string WebPortPropertyName = "WebPort";
        public const string NetMaskPropertyName = "NetMask";
        public const string DNSPropertyName = "DNS";
        public const string GateWayPropertyName = "GateWay";
        public const string MultiIpPropertyName = "MultiIp";
        public const string MultiPortPropertyName = "MultiPort";
        public const string ChannelPropertyName = "Channel";
        public const string ZoomValuePropertyName = "ZoomValue";
        public const string ZoomMaximumPropertyName = "ZoomMaximum";
        public const string ZoomMinimumPropertyName = "ZoomMinimum";
        public const string XDistancePropertyName = "XDistance";
        public const string XDistanceMaximumPropertyName = "XDistanceMaximum";
        public const string XDistanceMinimumPropertyName = "XDistanceMinimum";
        public const string YDistancePropertyName = "YDistance";
        public const string YDistanceMaximumPropertyName = "YDistanceMaximum";
        public const string YDistanceMinimumPropertyName = "YDistanceMinimum";

        /// <summary>
        /// 设备登录用户名和密码，取自 ConfigureFile.xml 的 DeviceInformation
        /// </summary>
        public static void GetLogin(out string userName, out string password)
        {
            // The path is built by joining strings onto the application base directory, which is
            // expected to end in a separator. XElement.Load throws if the file is missing or is
            // not well-formed XML. If the root has no DeviceInformation child, Element returns
            // null and the next line throws a NullReferenceException.
            XElement deviceInformation = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + "ConfigureFile\\ConfigureFile.xml").Element("DeviceInformation");
            // A missing UserName or Password child likewise gives null and a
            // NullReferenceException. An element that is present but empty yields an empty string.
            userName = deviceInformation.Element("UserName").Value;
            password = deviceInformation.Element("Password").Value;
        }

        /// <summary>
        /// Starts empty rather than null, so bindings and string operations on a fresh model see ""
        /// instead of null.
        /// </summary>
        private string name = string.Empty;
        /// <summary>
        /// 设备名
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Set stores the value and notifies only on a real change: assigning "A" twice
                // raises PropertyChanged once. The false argument keeps it from also broadcasting
                // a PropertyChangedMessage through the Messenger.
                Set(NamePropertyName, ref name, value, false);
            }
        }

        private string url = string.Empty;
        /// <summary>
        /// 设备IP
        /// </summary>
        public string Url
        {
            get
            {
                return url;
            }

            set
            {
                Set(UrlPropertyName, ref url, value, false);
            }
        }

        /// <summary>
        /// Being a ushort, the port is limited to 0..65535 by the type itself, and it starts at 0
        /// until assigned.
        /// </summary>
        private ushort port;
        /// <summary>
        /// 设备端口
        /// </summary>
        public ushort Port
        {
            get
            {
                return port;
            }

            set
            {
                Set(PortPropertyName, ref port, value, false);
            }
        }

        /// <summary>
        /// Stored as a plain int; nothing in this class maps it to named device kinds.
        /// </summary>
        private int devType;
        /// <summary>
        /// 设备类型
        /// </summary>
        public int DevType
        {
            get
            {
                return devType;
            }

            set
            {
                Set(DevTypePropertyName, ref devType, value, false);
            }
        }

        private string mac = string.Empty;
        /// <summary>
        /// 设备MAC
        /// </summary>
        public string MAC
        {
            get
            {
                return mac;
            }

            set
            {
                Set(MACPropertyName, ref mac, value, false);
            }
        }

        /// <summary>
        /// Kept separate from Port, so the web port and the port held in Port can differ.
        /// </summary>
        private ushort webPort;
        /// <summary>
        /// Web访问端口
        /// </summary>
        public ushort WebPort
        {
            get
            {
                return webPort;
            }

            set
            {
                Set(WebPortPropertyName, ref webPort, value, false);
            }
        }

        private string netmask = string.Empty;
        /// <summary>
        /// 子网掩码
        /// </summary>
        public string NetMask
        {
            get
            {
                return netmask;
            }

            set
            {
                Set(NetMaskPropertyName, ref netmask, value, false);
            }
        }

        private string dns = string.Empty;
        /// <summary>
        /// DNS设置
        /// </summary>
        public string DNS
        {
            get
            {
                return dns;
            }

            set
            {
                Set(DNSPropertyName, ref dns, value, false);
            }
        }

        private string gateway = string.Empty;
        /// <summary>
        /// 网关设置
        /// </summary>
        public string GateWay
        {
            get
            {
                return gateway;
            }

            set
            {
                Set(GateWayPropertyName, ref gateway, value, false);
            }
        }

        /// <summary>
        /// The multicast address is held as free text; no format check is made here.
        /// </summary>
        private string multiIp = string.Empty;
        /// <summary>
        /// 多播IP
        /// </summary>
        public string MultiIp
        {
            get
            {
                return multiIp;
            }

            set
            {
                Set(MultiIpPropertyName, ref multiIp, value, false);
            }
        }

        private ushort multiPort;
        /// <summary>
        /// 多播端口
        /// </summary>
        public ushort MultiPort
        {
            get
            {
                return multiPort;
            }

            set
            {
                Set(MultiPortPropertyName, ref multiPort, value, false);
            }
        }

        /// <summary>
        /// The summary gives 0 to 3, but the setter accepts any int, so a range check must happen
        /// wherever the value is used.
        /// </summary>
        private int channel;
        /// <summary>
        /// 默认通道数0,1,2,3
        /// </summary>
        public int Channel
        {
            get
            {
                return channel;
            }

            set
            {
                Set(ChannelPropertyName, ref channel, value, false);
            }
        }

        /// <summary>
        /// Starts at 0, which equals the default ZoomMinimum, so a new model sits at the bottom of
        /// its zoom range.
        /// </summary>
        private double _zoomValue;
        /// <summary>
        /// 缩放倍数
        /// </summary>
        public double ZoomValue
        {
            get
            {
                return _zoomValue;
            }

            set
            {
                Set(ZoomValuePropertyName, ref _zoomValue, value, false);
            }
       }

        /// <summary>
        /// 5.0f is a float literal widened to double. 5.0 is exact in both types, so the stored
        /// value is exactly 5.
        /// </summary>
        private double _zoomMaximum = 5.0f;
        /// <summary>
        /// 缩放倍数最大值
        /// </summary>
        public double ZoomMaximum
        {
            get
            {
                return _zoomMaximum;
            }

            set
            {
                Set(ZoomMaximumPropertyName, ref _zoomMaximum, value, false);
            }
        }

        /// <summary>
        /// Defaults to 0, giving an initial zoom range of 0..5. Changing either bound does not move
        /// ZoomValue back inside the range.
        /// </summary>
        private double _zoomMinimum;
        /// <summary>
        /// 缩放倍数最小值
        /// </summary>
        public double ZoomMinimum
        {
            get
            {
                return _zoomMinimum;
            }

            set
            {
                Set(ZoomMinimumPropertyName, ref _zoomMinimum, value, false);
            }
        }

        /// <summary>
        /// Starts at 0, the midpoint of the default range from -300 to 300.
        /// </summary>
        private double xDistance;
        /// <summary>
        /// X轴偏移量
        /// </summary>
        public double XDistance
        {
            get
            {
                return xDistance;
            }

            set
            {
                Set(XDistancePropertyName, ref xDistance, value, false);
            }
        }

        /// <summary>
        /// Like the other bounds, this float literal converts to double without loss. A control
        /// bound to these limits would clamp the offset, but assigning XDistance in code is not
        /// limited by them.
        /// </summary>
        private double xDistanceMaximum = 300.0f;
        /// <summary>
        /// X轴偏移量最大值
        /// </summary>
        public double XDistanceMaximum
        {
            get
            {
                return xDistanceMaximum;
            }

            set
            {
                Set(XDistanceMaximumPropertyName, ref xDistanceMaximum, value, false);
            }
        }

        /// <summary>
        /// Paired with XDistanceMaximum, it gives a symmetric span of 600 units. The code does not
        /// check that minimum stays below maximum.
        /// </summary>
        private double xDistanceMinimum = -300.0f;
        /// <summary>
        /// X轴偏移量最小值
        /// </summary>
        public double XDistanceMinimum
        {
            get
            {
                return xDistanceMinimum;
            }

            set
            {
                Set(XDistanceMinimumPropertyName, ref xDistanceMinimum, value, false);
            }
        }

        private double yDistance;
        /// <summary>
        /// Y轴偏移量
        /// </summary>
        public double YDistance
        {
            get
            {
                return yDistance;
            }

            set
            {
                Set(YDistancePropertyName, ref yDistance, value, false);
            }
        }

        /// <summary>
        /// The default Y span, -50..50, is much narrower than the X span of -300..300.
        /// </summary>
        private double yDistanceMaximum = 50.0f;
        /// <summary>
        /// Y轴偏移量最大值
        /// </summary>
        public double YDistanceMaximum
        {
            get
            {
                return yDistanceMaximum;
            }

            set
            {
                Set(YDistanceMaximumPropertyName, ref yDistanceMaximum, value, false);
            }
        }

        /// <summary>
        /// Setting this above YDistanceMaximum is accepted unchanged. Any ordering of the bounds
        /// has to be enforced by the caller.
        /// </summary>
        private double yDistanceMinimum = -50.0f;
        /// <summary>
        /// Y轴偏移量最小值
        /// </summary>
        public double YDistanceMinimum
        {
            get
            {
                return yDistanceMinimum;
            }

            set
            {
                Set(YDistanceMinimumPropertyName, ref yDistanceMinimum, value, false);
            }
        }
    }
}
