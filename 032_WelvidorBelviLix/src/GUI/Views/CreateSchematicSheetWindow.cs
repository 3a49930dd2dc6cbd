/*
 * Code-behind for the create schematic sheet window; it only loads its XAML content.
 */
using Welvidor.BelviLix.ViewModels;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views {
	public partial class CreateSchematicSheetWindow {

		public CreateSchematicSheetWindow() {
			InitializeComponent();
		}
	}
}
