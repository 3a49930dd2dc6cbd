/*
 * Drives a modeless window that lists element groups filtered by a chosen part class. The part
 * class list is a filtered view over the supported part classes, and RefreshGroups rebuilds the
 * group rows for the selected class from the group list given to the constructor. Editing and
 * adding are passed on as the GroupEdited and GroupAdded events, while removal and FixGroup change
 * the shared group list and its items directly. The last used part class, the zoom choice and the
 * hide-unused choice are restorable properties; ConfirmOnOK saves the part class selection and
 * OnWindowLoaded restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

using Autodesk.Revit.DB;

using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;

using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Viewmodel for manage element groups functionality
    /// </summary>
    class ManageElementGroupsVM : ModelessWindowVM, IConfirmOnExitVM
    {
        /// <summary>
        /// Row view models behind GroupListView; RefreshGroups clears and refills this collection
        /// rather than replacing it.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ElementGroupVM<ElementGroup>> groupItems;
        private Document document;
        private List<SimpleItemVM> partClassesItems;
        /// <summary>
        /// The same list object the caller passed in, so removals made through RemoveGroup are seen
        /// by the part class filter.
        /// </summary>
        private List<ElementGroup> elementGroupList;
        /// <summary>
        /// Event fired when new edit is triggered
        /// </summary>
        public event EventHandler GroupEdited;
        /// <summary>
        /// Event fired when new group is triggered
        /// </summary>
        public event EventHandler GroupAdded;
        /// <summary>
        /// Event fired when new zoom is triggered
        /// </summary>
        public event EventHandler GroupZoomActivated;
        /// <summary>
        /// View of the element groups
        /// </summary>
        public ListCollectionView GroupListView { get; private set; }
        public ListCollectionView PartClassView { get; private set; }
        /// <summary>
        /// False only when exactly one part class is supported; with none, the list stays enabled.
        /// </summary>
        public bool PartClassListEnabled { get; private set; }

        /// <summary>
        /// Saved by ConfirmOnOK and applied in OnWindowLoaded; zero means no selection is restored.
        /// </summary>
        [RestorableProperty]
        public int LastUsedPartClassId
        {
            get { return PropertyValue(() => LastUsedPartClassId); }
            set { SetPropertyValue(() => LastUsedPartClassId, value); }
        }
        public ElementGroupVM<ElementGroup> CurrentGroup
        {
            get { return PropertyValue(() => CurrentGroup); }
            set { SetPropertyValue(() => CurrentGroup, value); }
        }

        [RestorableProperty]
        public bool ZoomToSelectedGroup
        {
            get { return PropertyValue(() => ZoomToSelectedGroup); }

            // Every assignment of true raises GroupZoomActivated after the value is stored;
            // assigning false raises nothing.
            set {  SetPropertyValue(() => ZoomToSelectedGroup, value);
                if (value && this != null)
                {
                    GroupZoomActivated?.Invoke(this, EventArgs.Empty);
                }
            }
                   
        }
        #region Public properties

        [RestorableProperty]
        public bool HideUnusedPartClasses
        {
            get { return PropertyValue(() => HideUnusedPartClasses); }
            set { SetPropertyValue(() => HideUnusedPartClasses, value);
                // The filter reads this flag, so the view is re-filtered at once to show or hide
                // part classes without groups.
                PartClassView.RefreshSafe();
            }
        }
        public bool IsHideUnusedVisible
        {
            get { return PropertyValue(() => IsHideUnusedVisible); }
            set { SetPropertyValue(() => IsHideUnusedVisible, value); }
        }

        #endregion
        public RelayCommand EditGroup { get; private set; }
        public RelayCommand AddGroup { get; private set; }
        public RelayCommand RemoveGroup { get; private set; }
        public RelayCommand ZoomGroup { get; private set; }
        public RelayCommand CloseCmd { get; private set; }

        public RelayCommand RefreshGroupItemCmd { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="groupList"></param>
        /// <param name="supportedPartClasses"></param>
        public ManageElementGroupsVM(Document doc, List<ElementGroup> groupList, List<SimpleItemVM> supportedPartClasses)
        {
            document = doc;
            elementGroupList = groupList;
            // The hide-unused option is offered only when there is more than one part class to
            // filter.
            if(supportedPartClasses.Count <= 1)
            {
                IsHideUnusedVisible = false;
            }
            else
            {
                IsHideUnusedVisible = true;
            }
            partClassesItems = supportedPartClasses;
            PartClassView = new ListCollectionView(partClassesItems);
            PartClassView.Filter = PartClassItemVisibility;
            if(supportedPartClasses.Count == 1)
            {
                PartClassListEnabled = false;
            }
            else
            {
                PartClassListEnabled = true;
            }

            groupItems = new System.Collections.ObjectModel.ObservableCollection<ElementGroupVM<ElementGroup>>(); ;
            // Runs before GroupListView exists, which the null-conditional refresh inside
            // RefreshGroups allows for; with no current part class, the list starts empty.
            RefreshGroups(groupList);
            GroupListView = new ListCollectionView(groupItems);
            GroupListView.CustomSort = new CRevSimpleItemByText1Comparer();

            EditGroup = new RelayCommand(EditGroupExec, CanEditGroupExec);
            AddGroup = new RelayCommand(AddGroupExec, CanAddGroupExec);
            // Removes the group from the shared list and the view, then re-filters the part
            // classes so a class whose last group was removed can disappear when hiding is on.
            RemoveGroup = new RelayCommand((object p) => { groupList.Remove(CurrentGroup.Attachment); GroupListView.Remove(CurrentGroup); RefreshPartClasses();  }, CanRemoveGroupExec);
            ZoomGroup = new RelayCommand(ZoomGroupExec, CanZoomGroupExec);
            RefreshGroupItemCmd = new RelayCommand(FixGroup);
        }
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
            // Only items passing the current filter are searched; if the stored ID is hidden or
            // unknown, the current selection is kept.
            if (LastUsedPartClassId != 0)
            {
                foreach (SimpleItemVM item in PartClassView)
                {
                    if (item.Id == LastUsedPartClassId)
                    {
                        PartClassView.MoveCurrentTo(item);
                        break;
                    }
                }
            }
        }

        public void UpdatePartClass(int newPartClassId)
        {
            // A part class that is unknown or filtered out leaves the selection unchanged.
            foreach (SimpleItemVM item in PartClassView)
            {
                if (item.Id == newPartClassId)
                {
                    PartClassView.MoveCurrentTo(item);
                    return;
                }
            }
        }
        public void SelectGroup(ElementGroup group)
        {
            // Only the currently listed rows are searched, so a group of another part class leaves
            // CurrentGroup unchanged.
            foreach (ElementGroupVM<ElementGroup> item in groupItems)
            {
                if (item.Attachment.Id == group.Id)
                {
                    CurrentGroup = item;
                    return;
                }
            }
        }

        public bool IsMissingElement(ElementGroup group)
        {
            // True as soon as any device's UniqueId no longer resolves in the document; a group
            // without devices never counts as missing elements.
            if (group.DeviceList.Count > 0)
            {
                foreach (ElementGroupItem itemElement in group.DeviceList)
                {
                    Element element = document.GetElement(itemElement.UniqueId);
                    if (element == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public void RefreshGroups(List<ElementGroup> groupList)
        {
            // Clearing first means that with no selected part class the window shows no groups at
            // all.
            groupItems.Clear();
            SimpleItemVM viewItem = (SimpleItemVM)PartClassView?.CurrentItem;
            if(viewItem == null)
            {
                return;
            }
            int partClassId = (int)viewItem.Id;

            foreach (ElementGroup group in groupList)
            {
                // The AllPartClass ID shows groups of every part class.
                if (group.PartClassId == partClassId || partClassId == ManageElementGroups.AllPartClass)
                {
                    ElementGroupVM<ElementGroup> item = new ElementGroupVM<ElementGroup>(group.Name, group.DeviceList.Count.ToString(), CRevSchematicUtils.getPartClassName(group.PartClassId), group.IntId, group);
                    if(IsMissingElement(group))
                    {
                        item.IsMissingElement = true;
                    }
                    if(CRevSchematicUtils.isGroupLinked(document, group))
                    {
                        item.IsLinked = true;
                    }
                    groupItems.Add(item);
                }
            }
            
            if(this != null)
            {
                GroupListView?.RefreshSafe();
            }
        }


        /// <summary>
        /// Always allows closing and records the selected part class for the next session.
        /// </summary>
        public bool ConfirmOnOK()
        {
            if (PartClassView.CurrentItem != null)
            {
                SimpleItemVM item = (SimpleItemVM)PartClassView.CurrentItem;
                if (item != null)
                {
                    LastUsedPartClassId = (int)item.Id;
                }
            }
            return true;
        }

        public bool ConfirmOnCancel()
        {
            return true;
        }

        /// <summary>
        /// Re-filtering is needed only when hiding is on, because otherwise every part class is
        /// shown anyway.
        /// </summary>
        public void RefreshPartClasses()
        {
            if (HideUnusedPartClasses)
            {
                PartClassView.RefreshSafe();
            }
        }
        private bool CanEditGroupExec(Object p)
        {
            return CurrentGroup != null ? true : false;
        }
        private bool CanAddGroupExec(Object p)
        {
            if(this == null)
            {
                return false;
            }
            // Adding needs a selected part class.
            return PartClassView?.CurrentItem != null ? true : false;
        }

        private bool CanRemoveGroupExec(Object p)
        {
            return CurrentGroup != null ? true : false;
        }
        private bool CanZoomGroupExec(Object p)
        {

            return false;
        }

        private void EditGroupExec(Object p)
        {
            if(GroupEdited != null)
            {
                GroupEdited(this, EventArgs.Empty); 
            }
        }
        private void AddGroupExec(Object p)
        {
            if (GroupAdded != null)
            {
                GroupAdded(this, EventArgs.Empty);
            }
        }
        private void ZoomGroupExec(Object p)
        {

        }

        private void FixGroup(object p)
        {
            // A null parameter is ignored.
            if(p == null)
            {
                return;
            }
            ElementGroupVM<ElementGroup> groupVM = (ElementGroupVM<ElementGroup>)p;
            ElementGroup group = groupVM.Attachment;
            if (group.DeviceList.Count > 0)
            {
                // Keeps only devices that still resolve in the document; the list is refilled in
                // place so the group keeps the same list object. With 5 devices of which 2 are
                // gone, Text2 becomes "3".
                List<ElementGroupItem> list = group.DeviceList?.Where(d => document.GetElement(d.UniqueId) != null).ToList();
                if(list != null)
                {
                    group.DeviceList.Clear();
                    group.DeviceList.AddRange(list);
                    groupVM.Text2 = list.Count.ToString();
                }

            }
            // The warning flag is cleared in every case, including for a group without devices.
            groupVM.IsMissingElement = false;
        }
 
        private bool PartClassItemVisibility(Object obj)
        {
            // With hiding off, every part class is visible; the AllPartClass entry is always
            // visible.
            if(HideUnusedPartClasses == false)
            {
                return true;
            }
            SimpleItemVM item = (SimpleItemVM)obj;
            if (item == null)
            {
                return false;
            }
            if(item.Id == ManageElementGroups.AllPartClass)
            {
                return true;
            }
            // Any other part class is shown only if at least one group in the shared group list
            // belongs to it.
            ElementGroup foundItem = elementGroupList.Where(g => g.PartClassId == item.Id).FirstOrDefault();
            if(foundItem != null)
            {
                return true;
            }
            return false;
        }
    }
}
