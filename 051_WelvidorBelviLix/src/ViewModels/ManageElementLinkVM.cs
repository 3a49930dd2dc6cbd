/*
 * Abstract view model for a window that lists pairs of linked Revit elements and the linked
 * projects, and lets the user pick, show or unlink elements. The constructor builds both lists
 * with their filtered collection views and binds the commands, while derived classes supply
 * element picking and the project update. Picking and removing change pair items in place and
 * record the results in FixedItems and RemovedElements. Accepting is blocked while two projects
 * share an id under different names.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Xml.Linq;

namespace Welvidor.BelviLix.ViewModels
{
	internal abstract class ManageElementLinkVM : ElementLinkVM
	{
		/// <summary>
		/// Returns the newly picked side of the pair; the caller treats null as a cancelled pick.
		/// </summary>
		protected abstract LinkedElementItemVM PickElement(UIDocument uiDoc, LinkedElementPairItemVM pairItem);
		/// <summary>
		/// Bound to both UpdateProjectCmd and AcceptCmd; the two differ only in that AcceptCmd is
		/// gated by CanAccept.
		/// </summary>
		protected abstract void UpdateProjectData(object obj);

		public ManageElementLinkVM(UIApplication uiApp, List<LinkedElementPairItemVM> linkedPairs, List<LinkedProjectItemVM> projects, ILinkErrorTextTranslator translator) : base(translator)
		{
			UiApplication = uiApp;
			InitLinkedElementList(linkedPairs);
			InitProjectList(projects);

			// The Action<object> delegate selects the private one-argument PickElement overload,
			// not the abstract two-argument one.
			PickElementCmd = new RelayCommand(new Action<object>(this.PickElement));
			ShowElementCmd = new RelayCommand(new Action<object>(this.ShowElement));
            RemoveElementCmd = new RelayCommand(new Action<object>(this.RemoveLink));
            UpdateProjectCmd = new RelayCommand(new Action<object>(this.UpdateProjectData));            
			AcceptCmd = new RelayCommand(new Action<object>(this.UpdateProjectData), new Func<object, bool>(this.CanAccept));

			// These start empty for each window and are filled only by CollectFixLink and
			// RemoveLink.
			FixedItems = new LinkedList<LinkedElementPairItemVM>();
			EditedItems = new List<LinkedElementPairItemVM>();
			RemovedElements = new List<Element>();
		}

		public LinkedList<LinkedElementPairItemVM> FixedItems { get; set; }
		public List<LinkedElementPairItemVM> EditedItems { get; set; }
		public List<Element> RemovedElements { get; set; }
		public List<LinkedElementPairItemVM> LinkedItems { get; set; }
		public ListCollectionView LinkedItemsLcv { get; private set; }
		public List<LinkedProjectItemVM> ProjectItems { get; set; }
		public ListCollectionView ProjectItemsLcv { get; private set; }
		/// <summary>
		/// The setter refreshes the view so that NodeFilter runs again over every row.
		/// </summary>
		public bool ShowOnlyBrokenLinks {
			get {
				return PropertyValue((Expression<Func<bool>>)(() => ShowOnlyBrokenLinks));
			}
			set {
				SetPropertyValue((Expression<Func<bool>>)(() => ShowOnlyBrokenLinks), value);
				LinkedItemsLcv.RefreshSafe();
			}
		}
		/// <summary>
		/// Set once by InitProjectList and read by CanAccept.
		/// </summary>
		public bool IsProjectIdConflict {
			get {
				return PropertyValue((Expression<Func<bool>>)(() => IsProjectIdConflict));
			}
			set {
				SetPropertyValue((Expression<Func<bool>>)(() => IsProjectIdConflict), value);
			}
		}
		public RelayCommand PickElementCmd { get; private set; }
		public RelayCommand ShowElementCmd { get; private set; }
		public RelayCommand RemoveElementCmd { get; private set; }
        public RelayCommand UpdateProjectCmd { get; private set; }
        public RelayCommand AcceptCmd { get; private set; }

		protected UIApplication UiApplication { get; set; }

        public override void OnWindowClosed(bool result)
        {
            CRevUtil.sendEscToRevit();
            base.OnWindowClosed(result);
        }

        private bool CanAccept(object obj)
		{
			if (this.IsProjectIdConflict) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Flags every element that takes part in more than one pair. For example, if element E
		/// sits in pairs A and B, FindPairs returns two pairs for E, so E's item in each pair gets
		/// ShowWarning.
		/// </summary>
		private void InitLinkedElementList(List<LinkedElementPairItemVM> linkedPairs)
		{
			foreach (LinkedElementPairItemVM pairItem in linkedPairs)
			{
				if (pairItem.FirstLinkItem != null && pairItem.FirstLinkItem.Element != null)
				{
					List<LinkedElementPairItemVM> pairs = LinkedElementPairItemVM.FindPairs(linkedPairs, pairItem.FirstLinkItem);
					if (pairs.Count > 1)
					{
						pairItem.FirstLinkItem.ShowWarning = true;
					}
				}

				if (pairItem.SecondLinkItem != null && pairItem.SecondLinkItem.Element != null)
				{
					List<LinkedElementPairItemVM> pairs = LinkedElementPairItemVM.FindPairs(linkedPairs, pairItem.SecondLinkItem);
					if (pairs.Count > 1)
					{
						pairItem.SecondLinkItem.ShowWarning = true;
					}
				}
			}

			// The caller's list is kept by reference, so the placeholder below is added to it as
			// well.
			LinkedItems = linkedPairs;
			if (LinkedItems.Count == 0)
			{
				// An empty input still yields one row, made of two empty items with noLinks
				// status, so the grid is never empty.
				LinkedElementPairItemVM newSystem = new LinkedElementPairItemVM();
				newSystem.FirstLinkItem = new LinkedElementItemVM();
				newSystem.SecondLinkItem = new LinkedElementItemVM();
				newSystem.SetCellStatus(LinkedCellStatus.noLinks);
				LinkedItems.Add(newSystem);
			}
			LinkedItemsLcv = new ListCollectionView(LinkedItems);
			LinkedItemsLcv.Filter = new Predicate<object>(this.NodeFilter);
		}

		/// <summary>
		/// Compares every project with every other project that has a non-empty id. The same id
		/// under different names is a conflict: projects "A" and "B" that both carry id X are both
		/// flagged. An id match under the same name, including a project compared with itself, is
		/// not a conflict.
		/// </summary>
		private void InitProjectList(List<LinkedProjectItemVM> projects)
		{
			bool isConflict = false;
			foreach (LinkedProjectItemVM project in projects)
			{
				if (String.IsNullOrEmpty(project.ProjectId))
					continue;

				foreach (LinkedProjectItemVM otherProject in projects)
				{
					if (String.IsNullOrEmpty(otherProject.ProjectId))
						continue;

					if (!project.ProjectName.Equals(otherProject.ProjectName) &&
					    project.ProjectId.Equals(otherProject.ProjectId, StringComparison.Ordinal))
					{
						project.IsProjectConflict = true;
						otherProject.IsProjectConflict = true;
						// Automatically make conflicting items updatable
						project.IsAllowUpdateProjectId = true;
						otherProject.IsAllowUpdateProjectId = true;

						// Updating is enabled only if all linked projects are opened
						project.IsAllowUpdateProjectIdEnabled = project.IsAllLinkedProjectOpened();
						otherProject.IsAllowUpdateProjectIdEnabled = otherProject.IsAllLinkedProjectOpened();

						isConflict = true;
					}
				}
			}

			IsProjectIdConflict = isConflict;
			ProjectItems = projects;
			ProjectItemsLcv = new ListCollectionView((IList)ProjectItems);
		}

        /// <summary>
        /// Rows that are not pair items are always hidden. With ShowOnlyBrokenLinks set, only pairs
        /// whose IsLinked is false stay visible.
        /// </summary>
        private bool NodeFilter(object node)
        {
            LinkedElementPairItemVM item = node as LinkedElementPairItemVM;
            if (item == null)
            {
                return false;
            }

            bool resultVal = true;			// show all items

            if (ShowOnlyBrokenLinks)
            {
                // filter only broken links
                if (!item.IsLinked)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return resultVal;
        }

        /// <summary>
        /// The argument is one side of a pair, and the cast throws for any other type. If that side
        /// has no connection element, the pair is only marked unlinked and the side is reset.
        /// </summary>
        private void RemoveLink(object obj)
        {
            LinkedElementItemVM item = (LinkedElementItemVM)obj;
            LinkedElementPairItemVM pairItem = LinkedElementPairItemVM.FindPair(LinkedItems, item);
            if (pairItem == null)
                return;

			// If no connection, just remove link directly.
			if (item.ConnectionElement == null)
			{
				pairItem.IsLinked = false;
				item.Reset();
				item.SetCellStatus(LinkedCellStatus.repairLink);
				return;
			}

			// A side that matches on connection element id also has that connection element
			// recorded in RemovedElements.
			if (pairItem.FirstLinkItem != null &&
				pairItem.FirstLinkItem.ConnectionElement != null &&
				pairItem.FirstLinkItem.ConnectionElement.Id == item.ConnectionElement.Id)
			{
				RemovedElements.Add(item.ConnectionElement);		// no change action on element
				pairItem.FirstLinkItem.Reset();
				pairItem.FirstLinkItem?.SetCellStatus(LinkedCellStatus.repairLink);
			}
			else if (pairItem.SecondLinkItem != null &&
				pairItem.SecondLinkItem.ConnectionElement != null &&
				pairItem.SecondLinkItem.ConnectionElement.Id == item.ConnectionElement.Id)
			{
				RemovedElements.Add(item.ConnectionElement);		// no change action on element
				pairItem.SecondLinkItem.Reset();
				pairItem.SecondLinkItem?.SetCellStatus(LinkedCellStatus.repairLink);
			}
			else if (pairItem.FirstLinkItem != null &&
				pairItem.FirstLinkItem.Element != null &&
				pairItem.FirstLinkItem.Element.Id == item.Element.Id)
			{
				// Connection element placed in same model as current element
				pairItem.FirstLinkItem.Reset();
				pairItem.FirstLinkItem?.SetCellStatus(LinkedCellStatus.repairLink);
			}
			else if (pairItem.SecondLinkItem != null &&
					pairItem.SecondLinkItem.Element != null &&
					pairItem.SecondLinkItem.Element.Id == item.Element.Id)
			{
				// Connection element placed in same model as current element
				pairItem.SecondLinkItem.Reset();
				pairItem.SecondLinkItem?.SetCellStatus(LinkedCellStatus.repairLink);
			}

			// If both items are empty, remove row
			pairItem.IsLinked = false;
			// The row is removed only when both sides end up in repairLink or notAccessible
			// status, so a row with one valid side stays visible for repair.
			if (pairItem.FirstLinkItem != null && pairItem.SecondLinkItem != null)
			{
				if (pairItem.FirstLinkItem.GetCellStatus() == LinkedCellStatus.repairLink ||
					pairItem.FirstLinkItem.GetCellStatus() == LinkedCellStatus.notAccessible)
				{
					if (pairItem.SecondLinkItem.GetCellStatus() == LinkedCellStatus.repairLink ||
						pairItem.SecondLinkItem.GetCellStatus() == LinkedCellStatus.notAccessible)
					{
						LinkedItems.Remove(pairItem);
						LinkedItemsLcv.RefreshSafe();
					}
				}
			}
		}

		// show the element in revit
		private void ShowElement(object obj)
		{
			// An invalid object here means the element was deleted, so there is nothing to zoom
			// to.
			LinkedElementItemVM item = (LinkedElementItemVM)obj;
			if (item == null)
				return;

			Element element = item.Element;
			if (element == null)
				return;

			if (!element.IsValidObject)
				return;

			// if the element is not on the active document, open a new one
			CRevZoomManager.showElementsAndChangeDocumentOnDemand(element, true);
		}

		private void PickElement(object obj)
		{
			LinkedElementPairItemVM pairItem = (LinkedElementPairItemVM)obj;
			// The window is disabled while the derived PickElement runs, because Revit's selection
			// happens outside it.
			pairItem.SetCellStatus(LinkedCellStatus.selectionOngoing);

			IsWindowEnabled = false;
			LinkedElementItemVM item = PickElement(UiApplication.ActiveUIDocument, pairItem);
			IsWindowEnabled = true;

			// On cancel, the Revit selection is cleared and the cell goes back to repairLink.
			if (item == null)
			{
				UiApplication.ActiveUIDocument.Selection.ClearSelection();
				pairItem.SetCellStatus(LinkedCellStatus.repairLink);
				return;
			}

			LinkedElementItemVM existedItem = null;
			// If the first side already holds an element, the pick fills the second side.
			// Otherwise the pick becomes the first side, and the former second side, if any, is
			// treated as the existing item.
			if (pairItem.FirstLinkItem != null && pairItem.FirstLinkItem.Element != null)
			{
				existedItem = pairItem.FirstLinkItem;
				pairItem.SecondLinkItem = item;
			}
			else
			{
				if (pairItem.SecondLinkItem != null)
				{
					existedItem = pairItem.SecondLinkItem;
				}
				pairItem.FirstLinkItem = item;
			}

			if (pairItem.IsLinkCreationAllowed)
			{
				// The new side takes the existing side's ParameterLinkId, so both ends share one
				// link id.
				item.ParameterLinkId = existedItem.ParameterLinkId;
				item.Comments = String.Empty;
				CollectFixLink(pairItem);
			}
		}

		// Collection of fixed items
		private void CollectFixLink(LinkedElementPairItemVM pairItem)
		{
			pairItem.IsLinked = true;
			for (var itemNode = FixedItems.First; itemNode != null; itemNode = itemNode.Next)
			{
				if (!(itemNode.Value.FirstLinkItem?.Equals(pairItem.FirstLinkItem) ?? false) ||
					!(itemNode.Value.SecondLinkItem?.Equals(pairItem.SecondLinkItem) ?? false))
				{
					if (!(itemNode.Value.FirstLinkItem?.Equals(pairItem.SecondLinkItem) ?? false)) continue;
					if (!(itemNode.Value.SecondLinkItem?.Equals(pairItem.FirstLinkItem) ?? false)) continue;
				}

				FixedItems.Remove(itemNode);
				break;
			}

			FixedItems.AddLast(pairItem);
		}
	}
}
