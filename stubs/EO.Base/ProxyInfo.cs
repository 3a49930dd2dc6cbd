// Stand-in for EO.Base (embedded browser, not served): a proxy setting of the engine.
namespace EO.Base
{
	public class ProxyInfo
	{
		public static readonly ProxyInfo Direct = new ProxyInfo { UseDirect = true };

		private ProxyInfo() { }

		public ProxyInfo(ProxyType type, string hostName, int port)
		{
			Type = type;
			HostName = hostName;
			Port = port;
		}

		public ProxyInfo(ProxyType type, string hostName, int port, string userName, string password) : this(type, hostName, port)
		{
			UserName = userName;
			Password = password;
		}

		public bool UseDirect { get; private set; }
		public ProxyType Type { get; }
		public string HostName { get; }
		public int Port { get; }
		public string UserName { get; }
		public string Password { get; }
		public string Bypass { get; set; }
	}
}
