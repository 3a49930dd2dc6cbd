// Stand-in for EO.WebEngine (embedded browser, not served): a list of cookies, indexed by name.
using System.Collections.ObjectModel;
using System.Linq;

namespace EO.WebEngine
{
	public class CookieCollection : Collection<Cookie>
	{
		public Cookie Get(string name) => this.FirstOrDefault(c => c.Name == name);
	}
}
