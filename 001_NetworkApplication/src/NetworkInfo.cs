/*
 * Holds one network adapter's descriptive fields and its IPv4 address, mask, gateway and DNS lists
 * as a plain mutable record. The adapter scans in Program fill it, and the setters read it when
 * they build new static address arrays. Every property is a direct get/set over its backing field,
 * with no validation.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Management;



namespace NetworkApplication
{
    public class NetworkInfo
    {
        private string description;
                        

        public string Description
        {
            get { return description; }
            set { description = value; }
        }




        private string id;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }


        /// <summary>
        /// Only the Win7 scan fills this, with one IPv6 address stripped of its "%" scope suffix;
        /// it stays null after the XP scan.
        /// </summary>
        private string ipv6;
        
        public string IPV6
        {
            get { return ipv6; }
            set { ipv6 = value; }
        }


        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string networkInterfaceType;

        public string NetworkInterfaceType
        {
            get { return networkInterfaceType; }
            set { networkInterfaceType = value; }
        }


        /// <summary>
        /// Link speed as text in megabits with an "M" suffix, e.g. "100M" for a 100000000 bit/s
        /// adapter, as written by the scan.
        /// </summary>
        private string speed;

        public string Speed
        {
            get { return speed; }
            set { speed = value; }
        }


        private string operationalStatus;

        public string OperationalStatus
        {
            get { return operationalStatus; }
            set { operationalStatus = value; }
        }

        private string macAddress;

        public string MacAddress
        {
            get { return macAddress; }
            set { macAddress = value; }
        }


        private bool isNetworkAvailable;

        public bool IsNetworkAvailable
        {
            get { return isNetworkAvailable; }
            set { isNetworkAvailable = value; }
        }



        /// <summary>
        /// Kept index-aligned with netmaskAddresses: the scans add one entry to each per IPv4
        /// address, and CheckedNewIP reads both lists at the same index.
        /// </summary>
        private List<string> ipAddresses;

        public List<string> IPAddresses
        {
            get { return ipAddresses; }
            set { ipAddresses = value; }
        }


        private List<string> netmaskAddresses;

        public List<string> NetmaskAddresses
        {
            get { return netmaskAddresses; }
            set { netmaskAddresses = value; }
        }


        /// <summary>
        /// The scans add at most one gateway, the first one the adapter reports.
        /// </summary>
        private List<string> gatewayAddresses;

        public List<string> GatewayAddresses
        {
            get { return gatewayAddresses; }
            set { gatewayAddresses = value; }
        }

        private List<string> dnsAddresses;

        public List<string> DnsAddresses
        {
            get { return dnsAddresses; }
            set { dnsAddresses = value; }
        }


        private bool isDhcpEnabled;

        public bool IsDhcpEnabled
        {
            get { return isDhcpEnabled; }
            set { isDhcpEnabled = value; }
        }

        /// <summary>
        /// Creates the four lists empty so callers can Add to them and read Count without null
        /// checks; an adapter with no IPv4 address leaves them at Count 0.
        /// </summary>
        public NetworkInfo()
        {
            ipAddresses = new List<string>();
            netmaskAddresses = new List<string>();
            gatewayAddresses= new List<string>();
            dnsAddresses = new List<string>();
        }
    }
}
