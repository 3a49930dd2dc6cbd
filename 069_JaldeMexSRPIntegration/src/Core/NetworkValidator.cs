/*
 * Reports whether the machine has an internet connection by calling the WinINet
 * InternetGetConnectedState function and discarding the connection-description flags.
 */
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace JaldeMex.SRP.Integration.Core
{
    class NetworkValidator
    {
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int description, int reservedValue);

        public static bool IsInternetAvailable()
        {
            int _;
            return InternetGetConnectedState(out _, 0);
        }
    }
}
