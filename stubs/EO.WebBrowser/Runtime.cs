// Stand-in for EO.WebBrowser (embedded browser, not served): the browser library's runtime settings and licence registration.
using System.Collections.Generic;
using EO.WebEngine;

namespace EO.WebBrowser
{
	public static class Runtime
	{
		private static readonly List<string> licenses = new List<string>();

		public static EngineOptions DefaultEngineOptions { get; } = new EngineOptions();

		/// <summary>Keeps the key; the stand-in renders nothing, so no key unlocks anything here.</summary>
		public static void AddLicense(string license)
		{
			licenses.Add(license);
		}
	}
}
