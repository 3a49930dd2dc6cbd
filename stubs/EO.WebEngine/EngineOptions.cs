// Stand-in for EO.WebEngine (embedded browser, not served): options of an engine.
using EO.Base;

namespace EO.WebEngine
{
	public class EngineOptions
	{
		public string CachePath { get; set; }
		public ProxyInfo Proxy { get; set; }
	}
}
