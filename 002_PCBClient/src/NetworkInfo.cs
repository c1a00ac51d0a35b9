/*
 * Holds details for one network interface as plain strings, a bool and four string lists, without
 * change notification or checks. Callers fill it through the setters. The constructor creates the
 * four address lists, so a new instance exposes empty lists rather than null.
 */
using System.Collections.Generic;

namespace PCB_Client
{
    public class NetworkInfo
    {

        private string description;
        private string id;
        private string name;
        private string networkInterfaceType;
        /// <summary>
        /// Speed and the other details are held as text, so nothing here parses or checks their
        /// format.
        /// </summary>
        private string speed;
        private string operationalStatus;
        private string macAddress;
        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        private bool isNetworkAvailable;

        /// <summary>
        /// These lists are created empty by the constructor, but their setters accept any
        /// reference, including null, which then replaces the list.
        /// </summary>
        private List<string> ipAddresses;
        private List<string> netmaskAddresses;
        private List<string> gatewayAddresses;
        private List<string> dnsAddresses;

        public NetworkInfo()
        {
            ipAddresses = new List<string>();
            netmaskAddresses = new List<string>();
            gatewayAddresses = new List<string>();
            dnsAddresses = new List<string>();
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

         public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string NetworkInterfaceType
        {
            get
            {
                return networkInterfaceType;
            }
            set
            {
                networkInterfaceType = value;
            }
        }

        public string Speed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
            }
        }

        public string OperationalStatus
        {
            get
            {
                return operationalStatus;
            }
            set
            {
                operationalStatus = value;
            }
        }

        public string MacAddress
        {
            get
            {
                return macAddress;
            }
            set
            {
                macAddress = value;
            }
        }
        public bool IsNetworkAvailable
        {
            get
            {
                return isNetworkAvailable;
            }
            set
            {
                isNetworkAvailable = value;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, not a copy, so adding an address to it
        /// changes this object. The setter keeps the caller's list reference.
        /// </summary>
        public List<string> IPAddresses
        {
            get
            {
                return ipAddresses;
            }
            set
            {
                ipAddresses = value;
            }
        }

        public List<string> NetmaskAddresses
        {
            get
            {
                return netmaskAddresses;
            }
            set
            {
                netmaskAddresses = value;
            }
        }

        public List<string> GatewayAddresses
        {
            get
            {
                return gatewayAddresses;
            }
            set
            {
                gatewayAddresses = value;
            }
        }

        public List<string> DnsAddresses
        {
            get
            {
                return dnsAddresses;
            }
            set
            {
                dnsAddresses = value;
            }
        }
    }
}
