/*
 * A dialog view model for managing labels: it loads labels with their status, builds a list of
 * available labels and a linked list of selected labels, and runs add, edit and remove commands on
 * them. The view is signalled by setting a boolean property to true and then false, and its reply
 * is read straight afterwards from a result property. Existing labels are never removed from the
 * list; they are marked with the Deleted role and hidden by a filter. changesDone records any edit
 * so that cancelling can ask before the changes are discarded. GetLabels hands the final state
 * back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using static Welvidor.BelviLix.GUI.Utility.LocalString;

namespace Welvidor.BelviLix.ViewModels
{
	public class CrevLabelManagerVM: WindowVM, IConfirmOnExitVM
	{
		/// <summary>
		/// Source collection for both lists; it is built once in the constructor and later given to
		/// AvailableLabels as its data source.
		/// </summary>
		private ObservableCollection<SimpleItemVM> currentLabels;
		/// <summary>
		/// Set by any add, edit, remove or state change, and cleared again while the lists are
		/// built.
		/// </summary>
		private bool changesDone;
		/// <summary>
		/// Static, so every instance in the process reports the same identifier.
		/// </summary>
		private static string vmId = Guid.NewGuid().ToString();

		public CrevLabelManagerVM(List<Tuple<string, LabelStatus>> labels)
		{
			changesDone = false;
			// Each loaded label starts inactive, with Role set to its status; OriginalStatus keeps
			// the status after Role is reset.
			this.currentLabels = new ObservableCollection<SimpleItemVM>(labels.Select(item => new CRevLabelSimpleItemVM(item.Item1)
			{
				OriginalStatus = item.Item2,
				Role = (int)item.Item2,
				IsActive = false
			}));

			AddLabelItemCommand = new RelayCommand(ExecuteAddItemCommand);
			EditLabelItemCommand = new RelayCommand(ExecuteEditItemCommand, CanExecuteEditItemCommand);
			RemoveLabelItemCommand = new RelayCommand(ExecuteRemoveItemCommand, CanExecuteRemoveItemCommand);
			// The check is passed to the edit dialog, which calls it with the entered text and
			// whether the dialog is editing.
			Func<string, bool, bool> isLabelOk = IsLabelOk;
			LabelEditDlg = new CRevLabelItemEditDlgVM(isLabelOk);
			LabelEditDlg.IsEdit = false;
			LabelEditDlg.Message = Get(74303, "Label") + ":";
			// This must come last, because it reads currentLabels and clears changesDone.
			CreateLabelList();
		}

		public string MainVMIdentifier { get => vmId; }

		public CRevLabelQuickSelectionListVM AvailableLabels { get; private set; }
		public CRevQuickSelectionListVM SelectedLabels { get; private set; }
		public ListCollectionView LabelCollectionView { get; private set; }
		public bool AskLoseChangesOnCancel { get => PropertyValue(() => AskLoseChangesOnCancel); set => SetPropertyValue(() => AskLoseChangesOnCancel, value); }
		public MessageBoxResult CancelWarningResult { get => PropertyValue(() => CancelWarningResult); set => SetPropertyValue(() => CancelWarningResult, value); }
		public bool ConfirmCommand { get => PropertyValue(() => ConfirmCommand); set => SetPropertyValue(() => ConfirmCommand, value); }
		public MessageBoxResult ConfirmResult { get => PropertyValue(() => ConfirmResult); set => SetPropertyValue(() => ConfirmResult, value); }
		public string ConfirmCommandText { get => PropertyValue(() => ConfirmCommandText); set => SetPropertyValue(() => ConfirmCommandText, value); }
		public string ConfirmCommandTitle { get => PropertyValue(() => ConfirmCommandTitle); set => SetPropertyValue(() => ConfirmCommandTitle, value); }
		public CRevLabelItemEditDlgVM LabelEditDlg { get => PropertyValue(() => LabelEditDlg); private set => SetPropertyValue(() => LabelEditDlg, value); }
		public bool DuplicateCheck { get => PropertyValue(() => DuplicateCheck); set => SetPropertyValue(() => DuplicateCheck, value); }
		public bool ForbiddenCharCheck { get => PropertyValue(() => ForbiddenCharCheck); set => SetPropertyValue(() => ForbiddenCharCheck, value); }
        public RelayCommand AddLabelItemCommand { get; private set; }
        public RelayCommand EditLabelItemCommand { get; private set; }
        public RelayCommand RemoveLabelItemCommand { get; private set; }

        public bool ConfirmOnOK()
		{
			return true;
		}

		/// <summary>
		/// Cancelling closes straight away when nothing has changed; otherwise the user is asked
		/// first.
		/// </summary>
		public bool ConfirmOnCancel()
		{
			return AskLoseChanges();
		}

		/// <summary>
		/// The caller's list is cleared and then filled with the selected labels, followed by every
		/// available label that is not yet in it, plus all labels marked Deleted, even ones already
		/// added.
		/// </summary>
		public void GetLabels(List<CRevLabelSimpleItemVM> labels)
		{
			if (labels != null)
			{
				labels.Clear();
				List<CRevLabelSimpleItemVM> selectedItems = SelectedLabels.Items.Cast<CRevLabelSimpleItemVM>().ToList();

                labels.AddRange(selectedItems);

                //Clear source filter in case it has been set to hide removed labels.
                AvailableLabels.SourceFilter = item => true;
                // Add the available labels that are not yet included, and the removed ones.
                AvailableLabels.Items.SourceCollection.Cast<SimpleItemVM>().ToList().ForEach(item => {
                    if (!labels.Contains<SimpleItemVM>(item) || item.Role == (int)LabelStatus.Deleted)
                    {
                        labels.Add(item as CRevLabelSimpleItemVM);
                    }
                });
			}
		}

		private bool AskLoseChanges()
		{
			if (!changesDone)
			{
				return true;
			}

			// This signals the view to ask; the answer is read from CancelWarningResult, so it has
			// to be set before the setter returns.
			AskLoseChangesOnCancel = true;
			AskLoseChangesOnCancel = false;
			return (CancelWarningResult == MessageBoxResult.Yes);
		}

		/// <summary>
		/// Only labels that are not new need confirmation. New labels are taken out of the list,
		/// while existing ones are marked Deleted so that GetLabels can still report them.
		/// </summary>
		private void ExecuteRemoveItemCommand(object obj)
		{
			var selectedList = AvailableLabels?.Items?.SelectedItems;
            if (selectedList != null && selectedList.Count > 0)
            {
				bool okToGo = true;
				var itemInUse = selectedList.FirstOrDefault(item =>
				{
					var labelItem = item as CRevLabelSimpleItemVM;
					return labelItem?.IsNew == false;
				});
				if (itemInUse != null)
				{
					string remMsg = Get(74305, "Are you sure you want to remove the selected item(s)?");
					string warnMsg = Get(74306, "The label(s) will be deleted from all the schematic symbols and assemblies.");
					remMsg = warnMsg + " " + remMsg;
					ConfirmCommandText = remMsg;
					ConfirmCommandTitle = Get(74307, "Remove Label");
					// The same signal pattern as for cancel: ConfirmResult is read right after the
					// pulse.
					ConfirmCommand = true;
					ConfirmCommand = false;
					okToGo = (ConfirmResult == MessageBoxResult.Yes);
				}
				if (okToGo == true)
				{
					changesDone = true;
					// Remove item from available and "uncheck" it in the selected list
					selectedList.ToList().ForEach(removedItem =>
					{
						// The matching entry in the selected list is found by its text, not by
						// reference, because that list holds clones.
						var targetItem = AvailableLabels.TargetList.Items.Cast<SimpleItemVM>().ToList().FirstOrDefault(item => item.Text1.Equals(removedItem.Text1));
						if (targetItem != null)
						{
							// If the item that is being removed exists in the selected list, toggle its check state
							targetItem.IsActive = false;
						}
						var labelItem = removedItem as CRevLabelSimpleItemVM;
						if (labelItem.IsNew)
						{
							AvailableLabels.Items.Remove(removedItem);
						}
						else
						{
							removedItem.Role = (int)LabelStatus.Deleted;
						}
					});
					// The refresh lets the source filter hide the labels just marked Deleted.
					AvailableLabels.Items.Refresh();
				}
			}
		}

		private bool CanExecuteRemoveItemCommand(object obj)
		{
			if (!InUse)
			{
				return false;
			}
			// When AvailableLabels is null, comparing null with 0 gives false, so the command is
			// disabled.
			return (AvailableLabels?.Items.SelectedItems.Count > 0);
		}

		/// <summary>
		/// The dialog is opened and its result read right away. The name is trimmed and semicolons
		/// are removed, so " a;b " becomes "ab".
		/// </summary>
		private void ExecuteAddItemCommand(object obj)
		{
			LabelEditDlg.IsEdit = false;
			LabelEditDlg.IsOpen = true;
			if (LabelEditDlg.DialogResult == ModalDlgResults.OK)
			{
				changesDone = true;
				var itemToAdd = new CRevLabelSimpleItemVM(LabelEditDlg.InputValue1.Trim().Replace(";", string.Empty), true);
				// When item is added, it will not be active (ie it has no check mark)
				itemToAdd.IsActive = false;
				AvailableLabels.Items.AddNewItem(itemToAdd);
				AvailableLabels.Items.CommitNew();
				AvailableLabels.Items.Refresh();
				LabelCollectionView.Refresh();
				LabelCollectionView.MoveCurrentTo(itemToAdd);
				// New added item should be added also to the list of candidates of active/selected labels
				// Otherwise it won't be possible to check the label notation
				var newItemClone = itemToAdd.Clone() as CRevLabelSimpleItemVM;
				newItemClone.Role = (int)LabelStatus.All;
				AvailableLabels.AddToTargetList<CRevLabelSimpleItemVM>(newItemClone);
			}
		}

		/// <summary>
		/// Only existing labels need confirmation before the edit dialog opens. On OK, the label is
		/// renamed and so is the matching selected entry, which is found by the old text.
		/// </summary>
		private void ExecuteEditItemCommand(object obj)
		{
			var editableItem = AvailableLabels?.Items?.CurrentItem as CRevLabelSimpleItemVM;
			if (editableItem != null)
			{
				bool okToGo = true;
				if (!editableItem.IsNew)
				{
					string editMsg = Get(74308, "Are you sure you want to modify the selected item?");
					string warnMsg = Get(74309, "The label will be changed for all the schematic symbols and assemblies that has the label.");
					editMsg = warnMsg + " " + editMsg;
					ConfirmCommandText = editMsg;
					ConfirmCommandTitle = Get(74310, "Edit Label");
					ConfirmCommand = true;
					ConfirmCommand = false;
					okToGo = (ConfirmResult == MessageBoxResult.Yes);
				}
				if (okToGo == true)
				{
					LabelEditDlg.IsEdit = true;
					LabelEditDlg.InputValue1 = editableItem.Text1;
					LabelEditDlg.IsOpen = true;
					if (LabelEditDlg.DialogResult == ModalDlgResults.OK)
					{
						changesDone = true;
						string newValue = LabelEditDlg.InputValue1.Trim().Replace(";", string.Empty);
						string oldLabel = editableItem.Text1;
						editableItem.Text1 = newValue;
						var targetItem = AvailableLabels.TargetList.Items.Cast<SimpleItemVM>().ToList().FirstOrDefault(item => item.Text1.Equals(oldLabel));
						if (targetItem != null)
						{
							// There might be corresponding item in the selected labels, in that case just edit that also
							targetItem.Text1 = newValue;
						}
					}
				}
			}
		}

		/// <summary>
		/// The command is allowed only while in use, with a current item and fewer than two
		/// selected items, so zero or one.
		/// </summary>
		private bool CanExecuteEditItemCommand(object obj)
		{
			if (!InUse)
			{
				return false;
			}
			var editableItem = AvailableLabels?.Items?.CurrentItem as SimpleItemVM;
			bool singleSelect = (AvailableLabels?.Items.SelectedItems.Count < 2);
			if (editableItem == null || !singleSelect)
			{
				return false;
			}
			return true;
		}

        private void CreateLabelList()
		{
			// The sorted LabelCollectionView wraps a copy of the list, so it is refreshed by hand
			// after an add.
			List<SimpleItemVM> currentList = currentLabels.ToList();
			this.LabelCollectionView = new ListCollectionView(currentList);
			LabelCollectionView.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
			changesDone = false;

			string targetListTitle = Get(74311, "Available Labels");
			AvailableLabels = new CRevLabelQuickSelectionListVM(targetListTitle);
			// Filter that hides removed items. It is cleared in "GetLabels", so that a label
			// just created in the label manager is also available to the caller.
			AvailableLabels.SourceFilter = item => !(item.Role == (int)LabelStatus.Deleted);
			AvailableLabels.SetDataSource(currentLabels);
			AvailableLabels.Items.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
			AvailableLabels.CopyFunc = vmItem => vmItem.Clone() as SimpleItemVM;
			AvailableLabels.ItemStateChanged += AvailableLabelsItemStateChanged;
			targetListTitle = Get(74312, "Selected labels");
			// The selected list is created from the available list, after its filter, source, sort
			// and copy function are set, and is then initialised.
			SelectedLabels = AvailableLabels.CreateDuplicatingTargetList(targetListTitle);
			SelectedLabels.Items.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
			AvailableLabels.InitializeTargetList();

			// Set the origin state so that the list of selected labels is usable for the caller
			AvailableLabels.Items.Cast<SimpleItemVM>().ToList().ForEach(item => item.Role = 0);
		}
		/// <summary>
		/// A label containing ";" is rejected at once. While editing, keeping the current item's
		/// own name is accepted; otherwise the trimmed name must not match any label that is not
		/// Deleted. For example, if "Pump" exists, "Pump " is a duplicate but "pump" is not,
		/// because the match is case-sensitive.
		/// </summary>
		private bool IsLabelOk(string newLabel, bool isEdit)
		{
			bool newItemOk = false;
			if (newLabel.Contains(";"))
			{
				// Each failed check is signalled with its own true-then-false pulse, so the view
				// can show a matching message.
				ForbiddenCharCheck = true;
				ForbiddenCharCheck = false;
				return false;
			}

			string labelTrimmed = newLabel.Trim();
			SimpleItemVM currentSelection = null;
			if (isEdit)
			{
				currentSelection = AvailableLabels?.Items?.CurrentItem as SimpleItemVM;
			}
			if (currentSelection != null && currentSelection.Text1.Equals(labelTrimmed))
			{
				// This means that the label is editing the selected item without changing the name
				newItemOk = true;
			}
			else
			{
				// Check that the new item is not duplicate
				var itemWithSameName = AvailableLabels.Items.Cast<SimpleItemVM>().ToList().Find(item =>
				{
					if (item.Role != (int)LabelStatus.Deleted && item.Text1.Equals(labelTrimmed))
					{
						return true;
					}
					return false;
				});
				newItemOk = (itemWithSameName == null);
			}
			if (!newItemOk)
			{
				DuplicateCheck = true;
				DuplicateCheck = false;
			}
			return newItemOk;
		}

		/// <summary>
		/// Any state change in the available list, such as checking a label, counts as a change
		/// that cancel will warn about.
		/// </summary>
		private void AvailableLabelsItemStateChanged(object sender, EventArgs e)
		{
			changesDone = true;
		}
		
	}
}
