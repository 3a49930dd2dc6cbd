// Stand-in for the BrowserControlLib product view controls (not served): a WPF search parameter editor; its view model is its DataContext.
using System.Windows.Controls;

namespace BrowserControlLib
{
	public class ShapeSizeParamUC : UserControl
	{
	}
}
