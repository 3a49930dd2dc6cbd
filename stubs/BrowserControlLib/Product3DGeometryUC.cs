// Stand-in for the BrowserControlLib product view controls (not served): the WPF frame holding the 3D geometry view.
using System.Windows.Controls;

namespace BrowserControlLib.WPF
{
	public class Product3DGeometryUC : UserControl
	{
		public CGeometryControl GeometryControl { get; } = new CGeometryControl();
	}
}
