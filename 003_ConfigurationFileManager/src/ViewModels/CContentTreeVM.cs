/*
 * Abstract view model that shows an XML object tree as a list of tree item view models, built only
 * when first needed, with selection, filtering, expand/collapse and removal. Setting TreeModel
 * clears the selection and calls RefreshTree, which sets Items to null. The next read of Items
 * rebuilds the list through the subclass's ItemsFromModel. Removing a node that has children first
 * asks for confirmation through ShowRemoveConfirm and MsgBoxResult. It then removes the model
 * object, refreshes the affected level and raises Modified.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using ConfigurationFileManager.Models;
using ConfigurationFileManager.Utils;

namespace ConfigurationFileManager.ViewModels
{
	public abstract class CContentTreeVM : CVMBase
	{
		//
		// * * * FIELDS * * *
		private IXmlObjectTree treeModel;
		/// <summary>
		/// Backing delegate for Modified, kept here so SendModified can invoke it directly.
		/// </summary>
		private EventHandler eventModified;

		//
		// * * * EVENTS * * *
		public event EventHandler Modified
		{
			add { eventModified += value; }
			remove { eventModified -= value; }
		}

		//
		// * * * PROPERTIES * * *
		public CVMBase EditVM
		{	// Current viewmodel for editor
			get { return PropertyValue(() => EditVM); }
			set { SetPropertyValue(() => EditVM, value); }
		}

		public List<ITreeItemVM> Items
		{	// Direct tree nodes
			get {
				var items = PropertyValue(() => Items);
				// A null list means it is stale, so it is rebuilt from TreeModel with this view
				// model as owner and no parent, then stored for later reads. With no TreeModel the
				// getter returns null, so code that loops over Items needs TreeModel to be set.
				if (items == null && TreeModel != null) {
					items = ItemsFromModel(this, null, TreeModel);
					Items = items;
				}
				return items;
			}
			set { SetPropertyValue(() => Items, value); }
		}

		public IXmlObjectTree TreeModel
		{	// Tree items model
			get { return treeModel;  }
			set
			{
				treeModel = value;
				SelectedItem = null;
				RefreshTree();
			}
		}

		public ITreeItemVM SelectedItem
		{	// Currently selected item
			get { return PropertyValue(() => SelectedItem); }
			set { SetPropertyValue(() => SelectedItem, value); }
		}

		public bool ShowStartTip
		{	// Must be true to show intro tip
			get { return PropertyValue(() => ShowStartTip); }
			set { SetPropertyValue(() => ShowStartTip, value); }
		}

		public bool ShowRemoveConfirm
		{	// Must be true to show confirm messagebox
			get { return PropertyValue(() => ShowRemoveConfirm); }
			set { SetPropertyValue(() => ShowRemoveConfirm, value); }
		}

		public MessageBoxResult MsgBoxResult
		{	// Used for messageboxes
			get { return PropertyValue(() => MsgBoxResult); }
			set { SetPropertyValue(() => MsgBoxResult, value); }
		}


		//
		// * * * PUBLIC COMMANDS * * *
		public CRelayCommand CollapseAllCmd { get; set; }

		public CRelayCommand ExpandAllCmd { get; set; }

		public CRelayCommand AddCmd { get; set; }

		public CRelayCommand EditCmd { get; set; }

		public CRelayCommand NewCmd { get; set; }

		public CRelayCommand NewCopyCmd { get; set; }

		public CRelayCommand RemoveCmd { get; set; }

		//
		// * * * METHODS * * *
		public CContentTreeVM()
		{	// Constructor
			ShowStartTip = false;

			CollapseAllCmd = new CRelayCommand(param => CollapseAllCmdExecute());
			ExpandAllCmd = new CRelayCommand(param => ExpandAllCmdExecute());
			RemoveCmd = new CRelayCommand(param => RemoveCmdExecute(), param =>
				CanTreeItemRemoveCommandExecute());
		}

		public abstract List<ITreeItemVM> ItemsFromModel(CContentTreeVM owner,
			CTreeItemVM parent, IXmlObjectTree model);

		public virtual void ApplyFilter(string filterStr)
		{
			foreach (var item in Items) { item.ApplyFilter(filterStr); }
		}

		/// <summary>
		/// Depth-first search that returns the first match. Each top-level item is checked, then,
		/// if recursive, its subtree is searched before the next sibling. Returns null when nothing
		/// matches.
		/// </summary>
		public CTreeItemVM FindTreeItemByCode(string code, bool recursive)
		{
			foreach (CTreeItemVM item in Items) {
				if (item.Code == code) {
					return item;
				} else if (recursive) {
					var subItem = item.FindNodeByCode(code, recursive);
					if (subItem != null) { return subItem; }
				}
			}
			return null;
		}

		public virtual void RefreshTree()
		{
			if (treeModel != null) {
				// The start tip shows only for an empty model; with a null model, ShowStartTip
				// keeps its previous value.
				ShowStartTip = treeModel.Items.Count == 0;
			}
			SelectedItem = null;
			// Clearing Items makes the next read of Items rebuild the whole list.
			Items = null;
		}

		public void SetSelectionByCode(string code, bool recursiveSearch)
		{
			var target = FindTreeItemByCode(code, recursiveSearch);
			if (target != null) { SetSelectionByItem(target); }
		}

		public void SetSelectionByItem(CTreeItemVM item)
		{
			if (item == null) { throw new ArgumentNullException("item"); }
			item.IsSelected = true;
			// Only the direct parent is expanded; higher ancestors keep their state.
			if (item.Parent != null && !item.Parent.IsExpanded) {
				item.Parent.IsExpanded = true;
			}
		}

		protected bool CanTreeItemCommandExecute()
		{
			return (SelectedItem != null);
		}

		protected bool CanTreeItemRemoveCommandExecute()
		{
			return AllowRemoveSelected();
		}

		/// <summary>
		/// Subclasses can override this to restrict Remove further; by default Remove only needs a
		/// selection.
		/// </summary>
		protected virtual bool AllowRemoveSelected()
		{
			return CanTreeItemCommandExecute();
		}

		protected virtual void SendModified()
		{
			if (eventModified != null) {
				var args = new EventArgs();
				eventModified(this, args);
			}
		}

		private void ExpandAllCmdExecute()
		{
			foreach (var item in Items) {
				((CTreeItemVM)item).ApplyActionToAllItems(i => i.IsExpanded = true);
			}
		}

		private void CollapseAllCmdExecute()
		{
			foreach (var item in Items) {
				((CTreeItemVM)item).ApplyActionToAllItems(i => i.IsExpanded = false);
			}
		}

		private void RemoveCmdExecute()
		{
			if (SelectedItem.Nodes.Count > 0) {
				// Setting the flag to true and then straight back to false lets a bound view show
				// the message box on every call. MsgBoxResult is read right after, so the view
				// must set it during the true assignment. Only No cancels the removal.
				ShowRemoveConfirm = true;	// Shows confirmation msgbox
				ShowRemoveConfirm = false;
				if (MsgBoxResult == MessageBoxResult.No) { return; }
			}

			// Modified is raised only if the model reports a successful removal. A top-level
			// removal rebuilds the whole tree and clears the selection; a nested one refreshes
			// only the parent's nodes.
			if (TreeModel.RemoveObject(SelectedItem.Model)) {
				if (SelectedItem.Parent == null) {
					RefreshTree();
				} else {
					SelectedItem.Parent.RefreshNodes();
				}
				SendModified();
			}
		}
	}
}
