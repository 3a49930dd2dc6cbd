using EO.Base;
using System;

namespace RenriRix.Utils
{
    public static class ProxyUtils
    {
        public const ProxyType DefaultProxyType = ProxyType.HttpConnect;

        public static ProxyType GetProxyTypeOrDefault(string url)
        {
            return TryGetProxyType(url, out var value) ? value : DefaultProxyType;
        }

        public static bool TryGetProxyType(string url, out ProxyType type)
        {
            // When false is returned the out value is still HttpForward, but GetProxyTypeOrDefault
            // ignores it.
            type = ProxyType.HttpForward;
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    url = url.ToLower();
                    if (url.StartsWith("https://"))
                        type = ProxyType.HttpConnect;
                    else if (url.StartsWith("http://"))
                        type = ProxyType.HttpForward;
                    else return false;
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        public static int GetPortOrDefault(string url)
        {
            if (InternetUtils.TryGetPort(url, out int port))
            {
                return port;
            }
            return GetDefaultPort(url);
        }

        public static int GetDefaultPort(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // "https" is checked first because every https URL also starts with "http".
                if (url.StartsWith("https")) return 4433;
                else if (url.StartsWith("http")) return 8080;
            }
            return 80;
        }

        public static int GetDefaultPort(ProxyType type)
        {
            switch (type)
            {
                case ProxyType.HttpForward:
                    return 8080;
                case ProxyType.HttpConnect:
                    return 4433;
                case ProxyType.Socks4:
                case ProxyType.Socks4a:
                case ProxyType.Socks5:
                    return 1080;
                default:
                    // Any ProxyType not listed above throws.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
