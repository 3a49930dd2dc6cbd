/*
 * Code-behind for the batch manager window; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views {
	public partial class BatchManagerWindow {

		public BatchManagerWindow() {
			InitializeComponent();
		}
	}
}
