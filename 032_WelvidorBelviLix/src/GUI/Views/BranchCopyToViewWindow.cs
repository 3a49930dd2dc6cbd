/*
 * Code-behind for the branch copy-to-view window, which only loads its XAML-defined content.
 */
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.UserControls;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views {
	public partial class BranchCopyToViewWindow {

		public BranchCopyToViewWindow() {
			InitializeComponent();
		}
	}
}
