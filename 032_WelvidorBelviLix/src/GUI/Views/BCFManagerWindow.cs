/*
 * Code-behind that turns gestures in this window into the view model's commands by finding named
 * buttons in the visual tree and executing their commands. A double-click on a list entry edits a
 * comment or a topic. Activating the window refreshes it once a data context is set.
 */
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views {
	public partial class BCFManagerWindow {

		public BCFManagerWindow() {
			InitializeComponent();
		}

		/// <summary>
		/// The clicked entry's data context becomes the command parameter. Entries of other types
		/// and buttons that cannot be found are ignored.
		/// </summary>
		private void OnListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
			if(e.Source is ListBoxItem) {
				ListBoxItem item = e.Source as ListBoxItem;
				if(item.DataContext is CRevBcfCommentItemVM) {
					Button editCommentButton = StaticDialogUtils.FindVisualChild<Button>(this, "EditCommentButton");
					if(editCommentButton != null) {
						CRevBcfCommentItemVM cvm = item.DataContext as CRevBcfCommentItemVM;
						editCommentButton.Command.Execute(cvm);
					}
				} else if(item.DataContext is CRevBcfTopicItemVM) {
					Button editTopicButton = StaticDialogUtils.FindVisualChild<Button>(this, "EditTopicButton");
					if(editTopicButton != null) {
						CRevBcfTopicItemVM cvm = item.DataContext as CRevBcfTopicItemVM;
						editTopicButton.Command.Execute(cvm);
					}

				}
			}
		}

		/// <summary>
		/// This runs on every activation. Nothing happens while the data context is null or no
		/// RefreshButton is found.
		/// </summary>
		private void BCFManagerWindow_Activated(object sender, EventArgs e) {
			if(DataContext != null) {
				Button refreshButton = StaticDialogUtils.FindVisualChild<Button>(this,"RefreshButton");
				if(refreshButton != null) {
					refreshButton.Command.Execute(null);
				}
			}
		}
	}
}
