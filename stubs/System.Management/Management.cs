// Stand-in for the .NET Framework's System.Management (WMI): only the members that
// 001_NetworkApplication calls. Win32_NetworkAdapterConfiguration instances come from this
// machine's interfaces; InvokeMethod only records and prints the call, it never changes settings.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class ManagementBaseObject
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            // An unknown property name gives null in this stub, unlike WMI, which throws a
            // ManagementException.
            get { object value; properties.TryGetValue(propertyName, out value); return value; }
            set { properties[propertyName] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        // Per method: its in-parameter and the instance property it sets.
        static readonly Dictionary<string, string[][]> methods = new Dictionary<string, string[][]>
        {
            { "EnableStatic", new[] { new[] { "IPAddress", "IPAddress" }, new[] { "SubnetMask", "IPSubnet" } } },
            { "SetGateways", new[] { new[] { "DefaultIPGateway", "DefaultIPGateway" } } },
            { "SetDNSServerSearchOrder", new[] { new[] { "DNSServerSearchOrder", "DNSServerSearchOrder" } } },
        };

        readonly string adapterName;

        internal ManagementObject(string adapterName) { this.adapterName = adapterName; }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            if (!methods.ContainsKey(methodName)) throw new NotSupportedException(methodName);
            // The object returned here starts empty, whereas WMI returns one with the method's
            // in-parameters already defined.
            return new ManagementBaseObject();
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            string line = adapterName + ": " + methodName;
            foreach (string[] parameter in methods[methodName])
            {
                object value = inParameters[parameter[0]];
                this[parameter[1]] = value;
                line += " " + parameter[0] + "=" + string.Join(",", (string[])value ?? new string[0]);
            }
            Console.WriteLine(line);
            ManagementBaseObject result = new ManagementBaseObject();
            result["ReturnValue"] = 0u;
            return result;
        }
    }

    public class InvokeMethodOptions
    {
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects) { this.objects = objects; }

        public IEnumerator GetEnumerator() { return objects.GetEnumerator(); }
    }

    public class ManagementClass
    {
        public ManagementClass(string path)
        {
            if (path != "Win32_NetworkAdapterConfiguration") throw new NotSupportedException(path);
        }

        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> objects = new List<ManagementObject>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                ManagementObject mo = new ManagementObject(adapter.Name);
                // Only IPEnabled and IPAddress are set here, and IPEnabled comes from IPv4
                // support; WMI fills every property of the class, including subnets, gateways and
                // DNS servers.
                mo["IPEnabled"] = adapter.Supports(NetworkInterfaceComponent.IPv4);
                // WMI reports IPv6 addresses without their "%zone" suffix.
                mo["IPAddress"] = adapter.GetIPProperties().UnicastAddresses
                    .Select(u => u.Address.ToString().Split('%')[0]).ToArray();
                objects.Add(mo);
            }
            return new ManagementObjectCollection(objects);
        }
    }
}
