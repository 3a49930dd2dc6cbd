// Stand-in for the BrowserControlLib product view controls (not served): the WPF product properties view.
using System.Windows.Controls;

namespace BrowserControlLib.WPF
{
	public class ProductPropertiesUC : UserControl
	{
		public Product3DGeometryUC Product3DGeometry { get; } = new Product3DGeometryUC();
	}
}
