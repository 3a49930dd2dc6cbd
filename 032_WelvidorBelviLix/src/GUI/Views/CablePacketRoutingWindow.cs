/*
 * Code-behind for the cable packet routing window; it only loads its XAML content.
 */
using Welvidor.WPFAPI.Views.UserControls;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views {
	public partial class CablePacketRoutingWindow {

		public CablePacketRoutingWindow() {
			InitializeComponent();
		}

	}
}
