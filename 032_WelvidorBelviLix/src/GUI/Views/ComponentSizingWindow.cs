/*
 * Code-behind for the component sizing window; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class ComponentSizingWindow
	{
		public ComponentSizingWindow()
		{
			InitializeComponent();
		}

	}
}
