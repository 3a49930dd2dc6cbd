// Stand-in for the BrowserControlLib product view controls (not served): the frame around one search parameter's control.
using System.Windows.Controls;

namespace BrowserControlLib
{
	public class SearchParamContainerUC : UserControl
	{
		public SearchParamContainerUC(Control searchControl)
		{
			Content = searchControl;
		}
	}
}
