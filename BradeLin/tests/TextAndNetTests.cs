/*
 * Checks IndentedTextWriter's indentation rules and compares Utilities' answers with values read
 * directly from DNS and the network interfaces.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using BradeLin.Net;
using Xunit;

namespace BradeLin.Tests
{
    public class TextAndNetTests
    {
        [Fact]
        public void LevelIndentsLineStartsByFiveSpacesAndPersists()
        {
            StringWriter text = new StringWriter();
            IndentedTextWriter writer = new IndentedTextWriter(text);
            writer.WriteLine(2, "a");
            writer.WriteLine("b");
            writer.Write(0, "c");
            writer.Write(1, "d");
            writer.WriteLine();
            writer.WriteLine("e");
            // Level 2 gives "a" 10 spaces, and "b" keeps level 2. "c" starts a line at level 0,
            // and "d" continues the same line, so its level 1 adds no spaces. "e" then starts at
            // level 1 with 5 spaces. The Replace call makes the check independent of the
            // platform's line ending.
            Assert.Equal("          a\n          b\ncd\n     e\n", text.ToString().Replace("\r\n", "\n"));
        }

        [Fact]
        public void UtilitiesReportThisMachine()
        {
            // GetLocalIp is expected to give the first IPv4 address of this host's DNS entry.
            Assert.Equal(Dns.GetHostEntry(Dns.GetHostName()).AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork).ToString(), Utilities.GetLocalIp());
            Assert.Equal(NetworkInterface.GetAllNetworkInterfaces().Length, Utilities.GetMacAddresses().Length);
        }
    }
}
