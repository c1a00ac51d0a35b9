using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using Xunit;

public class NetworkApplicationTests
{
    [Theory]
    [InlineData(@"PCI\VEN_8086", true)]
    [InlineData(@"USB\VID_0BDA", false)]
    public void AddsSubnetOnlyToPciAdapters(string pnpInstanceId, bool expectCalls)
    {
        // First throws when no Ethernet adapter is up with both an IPv4 and an IPv6 address, so
        // the test needs such an adapter on the machine.
        NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().First(a =>
            a.NetworkInterfaceType == NetworkInterfaceType.Ethernet && a.OperationalStatus == OperationalStatus.Up
            && a.GetIPProperties().UnicastAddresses.Any(u => u.Address.AddressFamily == AddressFamily.InterNetwork)
            && a.GetIPProperties().UnicastAddresses.Any(u => u.Address.AddressFamily == AddressFamily.InterNetworkV6));
        IPInterfaceProperties props = adapter.GetIPProperties();
        var v4 = props.UnicastAddresses.Where(u => u.Address.AddressFamily == AddressFamily.InterNetwork).ToList();

        string registry = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // Mono's registry keeps each key as a folder of lowercased names under the hive, with the
        // key's values in values.xml.
        string key = Path.Combine(registry, "LocalMachine", "system", "currentcontrolset", "control", "network",
            "{4d36e972-e325-11ce-bfc1-08002be10318}", adapter.Id.ToLowerInvariant(), "connection");
        Directory.CreateDirectory(key);
        File.WriteAllText(Path.Combine(key, "values.xml"),
            "<values><value name=\"PnpInstanceID\" type=\"string\">" + pnpInstanceId + "</value></values>");

        // The exe path comes from swapping tests/bin for 001_NetworkApplication/bin in this test's
        // output folder, so both projects must share the same build layout below bin.
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "bin"),
            Path.Combine("001_NetworkApplication", "bin")), "NetworkApplication.exe");
        var start = new ProcessStartInfo("mono", "\"" + exe + "\"")
        {
            UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8,
        };
        start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
        // Together with reading the output as UTF-8, this keeps the non-ASCII message intact.
        start.EnvironmentVariables["LC_ALL"] = "C.UTF-8";
        string output;
        using (Process process = Process.Start(start))
        {
            // Reading to the end before WaitForExit keeps a full output pipe from stalling the
            // child process.
            output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
        }
        Directory.Delete(registry, true);

        string name = adapter.Name + ": ";
        if (!expectCalls)
        {
            Assert.Equal("未发现可用网卡，无法添加相应网段", output.Trim());
            return;
        }
        Assert.Contains(name + "EnableStatic IPAddress=" + string.Join(",", v4.Select(u => u.Address)) + ",192.168.2.20"
            + " SubnetMask=" + string.Join(",", v4.Select(u => u.IPv4Mask)) + ",255.255.255.0", output);
        // Only the first gateway is expected; indexing throws when the adapter has no gateway.
        Assert.Contains(name + "SetGateways DefaultIPGateway=" + props.GatewayAddresses[0].Address, output);
        // Only IPv4 DNS servers are expected in the list.
        Assert.Contains(name + "SetDNSServerSearchOrder DNSServerSearchOrder="
            + string.Join(",", props.DnsAddresses.Where(d => d.AddressFamily == AddressFamily.InterNetwork)), output);
    }
}
