// Stand-in for the outside OAUS.Core update service client: asks the update server for its newest
// version over one plain TCP line ("VERSION" sent, a version such as "1.2.0.0" answered).
using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;

namespace OAUS.Core
{
    public static class VersionHelper
    {
        /// <summary>
        /// True when the server's version is newer than the running program's. Throws like any
        /// network call when no server answers.
        /// </summary>
        public static bool HasNewVersion(string serverIP, int serverPort)
        {
            using (TcpClient client = new TcpClient())
            {
                client.ReceiveTimeout = 5000;
                client.Connect(serverIP, serverPort);
                NetworkStream stream = client.GetStream();
                StreamWriter writer = new StreamWriter(stream);
                writer.WriteLine("VERSION");
                writer.Flush();
                string line = new StreamReader(stream).ReadLine();
                Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                return Version.Parse(line.Trim()) > program.GetName().Version;
            }
        }
    }
}
