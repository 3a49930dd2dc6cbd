/*
 * Checks connectivity and pulls hosts and ports out of loose URL text. HasNetworkConnection is the
 * gate used by CanConnectToHost and, in other files, by the connect and permalink code. DNS
 * lookups go through TryGetIPs, which never throws. GetHost turns many input forms into a host
 * name, and GetPort looks for the port text that follows that host.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace RenriRix.Utils
{
    public static class InternetUtils
    {
        /// <summary>
        /// Each octet is limited to 0-255, as in 192.168.0.1. There are no anchors, so it also
        /// matches inside longer text.
        /// </summary>
        public const string IPAddressRegex = @"((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)";

        /// <summary>
        /// Ping timeout for each address tried by CanConnectToHost.
        /// </summary>
        public static int TimeoutMilliseconds = 10000;

        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        public static bool HasNetworkConnection()
        {
            // The configured offline flag overrides both system checks.
            if (ConfigManager.Registry.ForceOffline) return false;
            int desc;
            // Both the .NET network check and the wininet state must report a connection; the
            // description flags are ignored.
            return NetworkInterface.GetIsNetworkAvailable() && InternetGetConnectedState(out desc, 0);
        }

        public static bool DnsHasHost(string host)
        {
            return DnsHasHost(host, out IPAddress[] addresses);
        }

        public static bool DnsHasHost(string host, out IPAddress[] addresses)
        {
            return TryGetIPs(host, out addresses) && addresses != null && addresses.Length > 0;
        }

        public static bool TryGetIPs(string host, out IPAddress[] addresses)
        {
            try
            {
                // Any lookup failure becomes false with null addresses.
                addresses = GetIPs(host);
                return true;
            }
            catch (Exception)
            {
                addresses = null;
                return false;
            }
        }

        public static IPAddress[] GetIPs(string host)
        {
            return Dns.GetHostAddresses(host);
        }

        public static bool CanConnectToHost(string host)
        {
            if (string.IsNullOrEmpty(host))
                throw new ArgumentNullException(nameof(host), "Argument is null or empty.");

            host = GetHost(host);
            if (HasNetworkConnection() && DnsHasHost(host, out IPAddress[] addresses))
            {
                bool res = false;
                // Addresses are pinged in order and the loop stops at the first success; if every
                // ping fails the result is false.
                foreach (var addr in addresses)
                {
                    var p = new Ping();
                    PingReply reply = p.Send(addr, TimeoutMilliseconds);
                    res |= reply.Status == IPStatus.Success;
                    if (res) break;
                }
                return res;
            }
            else return false;
        }

        public static bool TryGetHost(string url, out string host)
        {
            try
            {
                host = GetHost(url);
                return true;
            }
            catch (Exception)
            {
                host = null;
                return false;
            }
        }

        public static string GetHost(string url)
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException(nameof(url), "Argument is null or empty.");
            // Paths, file URLs and about:blank all count as "localhost".
            if (url.Contains('\\') || url.Contains("file://") || url.Contains("about:blank"))
                return "localhost";
            if (url.StartsWith("*."))
            {
                // Wildcard entries keep their "*." form, so "*.foo.com/x" returns "*.foo.com". If
                // nothing matches, the text is parsed as a URL.
                var regexMatch = Regex.Match(url, @"\*\.([a-zA-Z][a-zA-Z0-9\-]*\.)+[a-zA-Z0-9]*");
                if (regexMatch != null && regexMatch.Success)
                {
                    return regexMatch.Value;
                }
            }
            // A scheme is added so UriBuilder reads the text as a host; "example.org:8080/p" gives
            // "example.org".
            if (!url.ToLower().StartsWith("http")) url = "http://" + url;
            var uri = new UriBuilder(url);
            return uri.Host;
        }

        public static bool TryGetPort(string url, out int port)
        {
            try
            {
                port = GetPort(url);
                // GetPort returns -1 when the URL has no explicit port, which is reported as
                // false.
                return port >= 0;
            }
            catch (Exception)
            {
                port = -1;
                return false;
            }
        }

        public static int GetPort(string url)
        {
            var host = GetHost(url);
            var portPattern = @":[0-9]*";
            var hostPattern = host + portPattern;
            var hostMatch = Regex.Match(url, hostPattern);
            if (hostMatch != null && hostMatch.Success)
            {
                var test = Regex.Match(hostMatch.Value, portPattern);
                var portStr = test.Value.Remove(0, 1);
                return int.Parse(portStr);
            }
            return -1;
        }
    }
}
