// Stand-in for EO.Base (embedded browser, not served): kinds of proxy the engine can use.
namespace EO.Base
{
	public enum ProxyType
	{
		None = 0,
		HttpForward = 1,
		HttpConnect = 2,
		Socks4 = 3,
		Socks4a = 4,
		Socks5 = 5,
		HTTP = HttpForward,
		HTTPS = HttpConnect,
	}
}
