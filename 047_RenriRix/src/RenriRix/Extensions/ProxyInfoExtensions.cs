/*
 * Turns stored proxy settings into the pieces a .NET WebProxy needs, namely the address, the
 * bypass list and the credentials, and compares two settings objects field by field.
 * GetFullAddress rebuilds a normalized "scheme host:port/" string from the same settings, and its
 * Try variant turns any failure into false.
 */
using System;
using System.Linq;
using System.Net;
using EO.Base;
using RenriRix.Utils;

namespace RenriRix.Extensions
{
	public static class ProxyInfoExtensions
	{
		public static WebProxy ToWebProxy(this ProxyInfo proxyInfo)
		{
			var uri = proxyInfo.GetUri();
			var bypasses = proxyInfo.GetBypassArray();
			var credentials = proxyInfo.GetCredentials();

			// The second argument makes local addresses bypass the proxy; a null bypass array or
			// null credentials are passed on as they are.
			var webProxy = new WebProxy(uri, true, bypasses, credentials);

			return webProxy;
		}


		/// <summary>
		/// Splits on the first delimiter found, checked in the order ';', ',', ' '; the other
		/// delimiters stay inside the parts, so "a;b c" gives "a" and "b c". Returns null when
		/// Bypass is empty.
		/// </summary>
		public static string[] GetBypassArray(this ProxyInfo proxyInfo)
		{
			string[] bypassString = null;

			char[] delimiters = new char[] { ';', ',', ' ' };
			if (!string.IsNullOrEmpty(proxyInfo.Bypass))
			{
				foreach (char c in delimiters)
				{
					if (proxyInfo.Bypass.Contains(c))
					{
						bypassString = proxyInfo.Bypass.Split(c);
						break;
					}
				}
				if (bypassString == null)
					bypassString = new[] { proxyInfo.Bypass };
			}

			return bypassString;
		}

		public static Uri GetUri(this ProxyInfo proxyInfo)
		{
			string netType = string.Empty;
			if (proxyInfo.Type == ProxyType.HTTP)
				netType = "http://";
			if (proxyInfo.Type == ProxyType.HTTPS)
				netType = "https://";

			int port = proxyInfo.Port;
			string url = string.Format("{0}{1}:{2}/", netType, proxyInfo.HostName.TrimEnd('/'), port);

			Uri uri = new Uri(url, UriKind.Absolute);
			return uri;
		}

		public static NetworkCredential GetCredentials(this ProxyInfo proxyInfo)
		{
			if (string.IsNullOrEmpty(proxyInfo.UserName))
			{
				return null;
			}

			if (proxyInfo.UserName.Contains('\\'))
			{
				var domainUser = proxyInfo.UserName.Split('\\');
				return new NetworkCredential(domainUser[1].Trim(), proxyInfo.Password, domainUser[0].Trim());
			}

			if (proxyInfo.UserName.Contains('@'))
			{
				var domainUser = proxyInfo.UserName.Split('@');
				return new NetworkCredential(domainUser[0].Trim(), proxyInfo.Password, domainUser[1].Trim());
			}

			return new NetworkCredential(proxyInfo.UserName, proxyInfo.Password);
		}

		public static bool EqualsTo(this ProxyInfo proxyInfo, ProxyInfo other)
		{
			if (other == null)
			{
				return false;
			}

			// String fields use ordinal, case-sensitive equality, so host names that differ only
			// in case are unequal.
			return
				proxyInfo.UseDirect == other.UseDirect &&
				proxyInfo.Type == other.Type &&
				proxyInfo.HostName == other.HostName &&
				proxyInfo.Port == other.Port &&
				proxyInfo.UserName == other.UserName &&
				proxyInfo.Password == other.Password &&
				proxyInfo.Bypass == other.Bypass;
		}

		internal static bool TryGetFullAddress(this ProxyInfo proxyInfo, out string address)
		{
			try
			{
				address = proxyInfo.GetFullAddress();
				return true;
			}
			catch (Exception)
			{
				address = null;
				return false;
			}
		}

		internal static string GetFullAddress(this ProxyInfo proxyInfo)
		{
			// GetUri gives the full URI, GetFixedUrl strips its scheme and trailing slash, and
			// InternetUtils.GetHost takes the host from what remains. The scheme, port and final
			// slash are then put back, and the slash is added only together with a scheme.
			string host = InternetUtils.GetHost(GetFixedUrl(proxyInfo.GetUri().ToString()));
			string scheme = string.Empty;
			switch (proxyInfo.Type)
			{
				case ProxyType.HTTP:
					scheme = "http://";
					break;

				case ProxyType.HTTPS:
					scheme = "https://";
					break;

				default:
					break;
			}
			string last = string.IsNullOrEmpty(scheme) ? string.Empty : @"/";

			return $@"{scheme}{host}:{proxyInfo.Port}{last}";
		}

		private static string GetFixedUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return url;
			}

			if (url.ToLower().StartsWith("http") && url.Contains("//"))
			{
				url = url.Substring(url.IndexOf("//", StringComparison.Ordinal) + 2);
			}

			url = url.TrimEnd('/');

			return url;
		}
	}
}
