using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views {
	public partial class ClassificationWindow {

		public ClassificationWindow() {
			InitializeComponent();
			// The panel's visibility is read on Loaded, once its content is set up. 150 matches
			// the row height in the XAML.
			this.Loaded += (a, b) => {
				// This is for the free text field. We want to make the info row taller if the free text field needs to be displayed.
				if(classifInfoPanel.ScrollDetails2.Visibility == Visibility.Visible) {
					InfoRow.Height = new GridLength(220);
				} else {
					InfoRow.Height = new GridLength(150);
				}
			};
		}

		/// <summary>
		/// Handler for the MouseDoubleClick in the Classification window
		/// </summary>
		/// <param name="sender"> is the source of the event </param>
		/// <param name="e"> the event </param>
		protected void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
			// If this is a non-leaf, do no editing
			if(e.Source is TreeViewItem) {
				TreeViewItem item = e.Source as TreeViewItem;
				if(item.Items.Count > 0) {
					// This is a non-leaf, stop here 
					return;
				}
			}

			// Leaves and clicks outside a TreeViewItem reach here. The edit command runs only if
			// it exists and can execute with a null parameter.
			object obj = FindName("editButton");
			if(obj != null) {
				Button button = obj as Button;
				if(button.Command != null && button.Command.CanExecute(null)) {
					button.Command.Execute(null);
				}
			}
		}


	}
}
