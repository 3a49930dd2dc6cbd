// Stand-in for EO.WebEngine (embedded browser, not served): the cookies an engine holds.
using System;
using System.Linq;

namespace EO.WebEngine
{
	/// <summary>
	/// Only cookies stored under the very same URL text match here (all of them when url is null),
	/// where a Chromium-based engine matches a cookie by its domain and path.
	/// </summary>
	public class CookieManager
	{
		private readonly CookieCollection cookies = new CookieCollection();

		public void SetCookie(string url, Cookie cookie)
		{
			cookie.Url = url;
			cookies.Add(cookie);
		}

		public CookieCollection GetCookies(string url, bool includeHttpOnly)
		{
			var result = new CookieCollection();
			foreach (var cookie in cookies.Where(c => (url == null || string.Equals(c.Url, url, StringComparison.OrdinalIgnoreCase)) && (includeHttpOnly || !c.HttpOnly)))
				result.Add(cookie);
			return result;
		}
	}
}
