/*
 * Static helpers that read the local machine's network identity: an IPv4 address found through DNS
 * for this host's name, and the hardware address of each network interface.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;

namespace BradeLin.Net
{
    public class Utilities
    {
        public static string GetLocalIp()
        {
            IPHostEntry host;
            string localIP = "";
            host = Dns.GetHostEntry(Dns.GetHostName());
            IPAddress[] ips = host.AddressList;
            // The first IPv4 entry in the resolver's order wins and IPv6 entries are skipped; a
            // DNS failure propagates, since nothing here catches it.
            foreach (IPAddress ip in ips)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();
                    break;
                }
            }
            // With no IPv4 address found, a fixed literal is returned instead of an empty string.
            if (localIP == "")
            {
                //last resort
                return "192.168.1.100";
            }
            return localIP;
        }

        public static string[] GetMacAddresses()
        {
            List<string> addresses = new List<string>();
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nics)
            {
                // There is one entry per interface, in the order returned, with no filtering or
                // removal of duplicates.
                addresses.Add(adapter.GetPhysicalAddress().ToString());
            }
            return addresses.ToArray();
        }
    }
}
