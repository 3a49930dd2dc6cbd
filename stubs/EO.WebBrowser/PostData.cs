// Stand-in for EO.WebBrowser (embedded browser, not served): the body of a request.
using System.Collections.ObjectModel;

namespace EO.WebBrowser
{
	public class PostData : Collection<PostDataItem>
	{
		public void SetRawData(byte[] data)
		{
			Clear();
			Add(new PostDataItem(data));
		}
	}
}
