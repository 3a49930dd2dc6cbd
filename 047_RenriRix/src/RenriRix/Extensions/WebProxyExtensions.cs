/*
 * Converts a WebProxy or IWebProxy back into ProxyInfo settings. Host, port and proxy type come
 * from the proxy address, and user name and password come from its credentials for Basic
 * authentication. The Try variants turn any exception into false with a null result.
 */
using System;
using System.Net;
using EO.Base;
using RenriRix.Utils;

namespace RenriRix.Extensions
{
	public static class WebProxyExtensions
	{
		public static bool TryConvertToProxyInfo(this WebProxy webProxy, out ProxyInfo proxyInfo)
		{
			try
			{
				proxyInfo = webProxy.ConvertToProxyInfo();
				return true;
			}
			catch (Exception)
			{
				proxyInfo = null;
				return false;
			}
		}

		public static ProxyInfo ConvertToProxyInfo(this WebProxy webProxy)
		{
			string address = webProxy.Address.ToString();
			string host = InternetUtils.GetHost(address);
			int port = ProxyUtils.GetPortOrDefault(address);
			// Without credentials, or when they hold none for that address and scheme, the
			// ProxyInfo is built with no user name or password.
			NetworkCredential netCred = webProxy.Credentials?.GetCredential(webProxy.Address, "Basic");
			return webProxy.Credentials != null && netCred != null
				? new ProxyInfo(ProxyUtils.GetProxyTypeOrDefault(address), host, port, netCred.UserName, netCred.Password)
				: new ProxyInfo(ProxyUtils.GetProxyTypeOrDefault(address), host, port);
		}

		public static bool TryConvertToProxyInfo(this IWebProxy webProxy, out ProxyInfo proxyInfo)
		{
			try
			{
				proxyInfo = webProxy.ConvertToProxyInfo();
				return true;
			}
			catch (Exception)
			{
				proxyInfo = null;
				return false;
			}
		}

		public static ProxyInfo ConvertToProxyInfo(this IWebProxy webProxy)
		{
			var url = ConfigManager.Endpoint.GetUrl(Enums.DalneNexUrl.DalneNexSearch);
			// GetProxy reports the proxy used for the search endpoint URL. When no proxy applies,
			// it returns the URL itself, so its host is found inside that URL and null is
			// returned, and the Try variant then reports true with a null proxyInfo.
			Uri address = webProxy.GetProxy(new Uri(url));
			string host = InternetUtils.GetHost(address.ToString());

			//Case: Proxy server is not set
			if (url.Contains(host))
			{
				return null;
			}
			
			int port = ProxyUtils.GetPortOrDefault(address.ToString());
			NetworkCredential netCred = webProxy.Credentials?.GetCredential(address, "Basic");
			return webProxy.Credentials != null && netCred != null
				? new ProxyInfo(ProxyUtils.GetProxyTypeOrDefault(address.ToString()), host, port, netCred.UserName, netCred.Password)
				: new ProxyInfo(ProxyUtils.GetProxyTypeOrDefault(address.ToString()), host, port);
		}
	}
}
