// Stand-in for EO.WebBrowser (embedded browser, not served): a request the view loads.
namespace EO.WebBrowser
{
	public class Request
	{
		public Request(string url) { Url = url; }

		public string Url { get; }
		public string Method { get; set; } = "GET";
		public string ContentType { get; set; }
		public string ContentEncoding { get; set; }
		public System.Collections.Specialized.NameValueCollection Headers { get; } = new System.Collections.Specialized.NameValueCollection();
		public PostData PostData { get; } = new PostData();
	}
}
