// Stand-in for EO.WebBrowser (embedded browser, not served): one part of a request body.
namespace EO.WebBrowser
{
	public class PostDataItem
	{
		public PostDataItem(byte[] data) { Data = data; }

		public byte[] Data { get; }
	}
}
