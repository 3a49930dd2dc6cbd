// Stand-in for EO.WebEngine (embedded browser, not served): one cookie.
namespace EO.WebEngine
{
	public class Cookie
	{
		public Cookie(string name, string value) { Name = name; Value = value; }

		public string Name { get; }
		public string Value { get; set; }
		public string Url { get; set; }
		public bool HttpOnly { get; set; }
	}
}
