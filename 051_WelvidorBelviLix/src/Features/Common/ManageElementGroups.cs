/*
 * Lets the user keep named groups of Revit elements through a modeless window, then saves them to
 * the document in one undoable step. Do reads the groups, runs ShowDialog's loop and saves on
 * return. ShowDialog runs a state machine on the Revit thread: while idle it waits in an element
 * pick, and window events cancel that pick by sending Esc and setting `state`. Adding or editing a
 * group opens a second window with its own pick loop, which feeds picked elements into the edit
 * view model. Red surface-colour overrides mark the current group or device, and each change to
 * them runs in its own transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.Views.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Runs the group-management command. It shares the `state` field, the group list and the
    /// highlight override between the window event handlers and the pick loops running on the Revit
    /// thread.
    /// </summary>
    public class ManageElementGroups : GuiFeatureImplementationBase, IEnterLeaveHandler
    {
        /// <summary>
        /// Reads and saves the groups, and fills data for newly added group items.
        /// </summary>
        private CRevGroupManager groupManager;
        /// <summary>
        /// View model of the main window, created anew on each ShowDialog call.
        /// </summary>
        private ManageElementGroupsVM manageDeviceVm;
        /// <summary>
        /// Controls ShowDialog's loop. Window handlers set it and the loop reads it after each pick
        /// returns or is cancelled.
        /// </summary>
        private ManageGroupState state;
        /// <summary>
        /// Highlight of the group selected in the main window. It is non-null only while an
        /// override is active and is disposed inside a transaction before being replaced.
        /// </summary>
        private ElementsTemporaryGraphicOverride colorOverrideCurrentGroupElements = null;
        /// <summary>
        /// Part class ids offered to the user. When null, the group pick filter has no rules.
        /// </summary>
        private List<int> supportedPartClasses;

        /// <summary>
        /// AllowedViews is collected once here, but each edit window gets a fresh Views() list.
        /// </summary>
        public ManageElementGroups(UIApplication uiApp, CRevGroupManager grpMngr, List<int> partClasses)
            : base(uiApp)
        {
            groupManager = grpMngr;
            supportedPartClasses = partClasses;
            AllowedViews = Views();
            AllowAddBySpace = true;
            SelectionFilter = new CRevElementFilter();
        }

        protected CRevElementFilter SelectionFilter { get; set; }

        protected BuiltInCategory SupportedCategory { get; set; }

        protected string CategoryName { get; set; }

        protected List<View> AllowedViews { get; set; }

        protected bool AllowAddBySpace { get; set; }

        protected ElementGroups Groups { get; set; }

        public override string MainVMIdentifier => ManageElementGroups.VmIdentifier;

        public virtual string EditVMIdentifier => ManageElementGroups.EditVmId;

        /// <summary>
        /// Id of the part class selected in the main window, or 0 when the view model, its view or
        /// its current item is null. The "All" entry yields AllPartClass.
        /// </summary>
        public int PartClassId => (int)(((SimpleItemVM)this?.manageDeviceVm?.PartClassView?.CurrentItem)?.Id ?? 0);

        /// <summary>
        /// Id of the "All" entry in the part class selector. ShowEditWindow treats it as having no
        /// part class and asks the user to pick one.
        /// </summary>
        public static readonly int AllPartClass = -999999;

        /// <summary>
        /// Each identifier is a new GUID made once per process, so window settings stored under it
        /// apply within one session only.
        /// </summary>
        private static readonly string VmIdentifier = Guid.NewGuid().ToString();
        private static readonly string EditVmId = Guid.NewGuid().ToString(); 

        /// <summary>
        /// Returns true when the groups were saved. The group is assimilated, so the read, the
        /// temporary overrides and the save become a single undo entry. If an exception escapes,
        /// the group is disposed without being assimilated, which rolls its transactions back.
        /// </summary>
        public override bool Do()
        {
            bool isModified;
            using (var tGroup = new TransactionGroup(Document))
            {
                tGroup.Start(CRevString.localStr(72008, "Manage groups"));

                // Groups must be loaded before ShowDialog, because its view model and the filters
                // read them.
                Groups = groupManager.readGroups();

                if (this.ShowDialog())
                {
                    using (Transaction t = new Transaction(this.Document, "Save groups"))
                    {
                        t.Start();

                        // Saves the in-memory Groups that the edit windows changed through
                        // AddGroupFrom and UpdateFrom.
                        groupManager.saveGroups(Groups);

                        t.Commit();
                    }

                    tGroup.Assimilate();
                    isModified = true;
                }
                else
                {
                    isModified = false;
                }
            }
            return isModified;
        }

        /// <summary>
        /// Gives focus back to Revit when the window is left, so a pending pick can take mouse
        /// input.
        /// </summary>
        public void OnLeave(object param)
        {
            CRevUtil.setFocusToRevit();

        }

        public void OnEnter(object param)
        {

        }

        /// <summary>
        /// Builds the filter for picking an element while browsing groups. Categories come from
        /// each supported part class without duplicates. For example, part classes [5, 7] give one
        /// category list and a part class rule for [5, 7, 0]. Adding 0 also lets elements with part
        /// class 0 pass.
        /// </summary>
        protected virtual CRevElementFilter GetGroupPickFilters()
        {
            var ef = new CRevElementFilter();
            if (supportedPartClasses == null)
                return ef;

            // Add requested categories
            List<BuiltInCategory> allCategories = new List<BuiltInCategory>();
            foreach (int pc in this.supportedPartClasses)
            {
                var partsCat = CRevCategory.allowedCategoriesByPartClass((MagiQpdSrv.partClassId)pc);
                IEnumerable<BuiltInCategory> filtered = from cat in partsCat
                                                        where !(allCategories.Contains(cat))
                                                        select cat;
                allCategories.AddRange(filtered);
            }
            ef.addRule(new CRevCategoryFilterRule(allCategories));

            // Add requested part classes
            List<int> supportedParts = new List<int>(this.supportedPartClasses);
            supportedParts.Add(0);
            ef.addRule(new CRevPartClassFilterRule(supportedParts));
            return ef;
        }

        /// <summary>
        /// Rebuilds the shared SelectionFilter from the edit window's current mode. It is called
        /// before every pick because the user can switch modes between picks. Rules from the
        /// previous pick are cleared first, otherwise they would stack.
        /// </summary>
        protected virtual void SetElementPickFilters(EditElementGroupVM vm)
        {
            SelectionFilter.clearRules();

            int partClassId = vm.PartClassId;

            var categories = new List<BuiltInCategory>();
            // Pick by space
            if (vm.AddingSpace)
            {
                categories.Add(BuiltInCategory.OST_MEPSpaces);
            }
            else
            {
                // Pick single component
                categories = CRevCategory.allowedCategoriesByPartClass((MagiQpdSrv.partClassId)partClassId);
                List<int> partClasses = new List<int>();
                partClasses.Add(partClassId);
                partClasses.Add(0);
                SelectionFilter.addRule(new CRevPartClassFilterRule(partClasses));
            }
            SelectionFilter.addRule(new CRevCategoryFilterRule(categories));

            // Uniqueid filter
            if (!vm.AddingSpace)
            {
                // The excluded ids are the current group's devices plus devices held by other
                // groups. The rule is added only when this list is non-empty.
                var alreadyAdded = vm.DevicesCollection.Select(s => s.Attachment.UniqueId).ToList();
                var excludedItems = new List<string>();
                excludedItems.AddRange(alreadyAdded);
                // If editing the existing group, filter out devices which are on other groups
                excludedItems.AddRange(this.Groups.OtherDeviceUniqueIds(vm.CurrentGroup));

                if (excludedItems.Count > 0)
                {
                    var uniqueIdFilter = new CRevUniqueIdFilterRule(excludedItems);
                    // The inversion flag follows AddingDevices, so the same id list acts
                    // differently in the adding mode than in the others.
                    uniqueIdFilter.inversed = vm.AddingDevices;
                    SelectionFilter.addRule(uniqueIdFilter);
                }
            }
        }

        /// <summary>
        /// Makes selector items from the supported part classes, sorted by SimpleItemVM's ordering.
        /// With addAll, the "All" entry is inserted after sorting so it stays first.
        /// </summary>
        protected virtual List<SimpleItemVM> SupportedPartClassItems(bool addAll)
        {
            var pcNameIds = supportedPartClasses.Select(pc =>
            {
                string name = CRevSchematicUtils.getPartClassName((int)pc);
                return new SimpleItemVM(name, pc);
            });

            var itemList = pcNameIds.ToList();
            itemList.Sort();

            if (addAll)
            {
                itemList.Insert(0, new SimpleItemVM(CRevString.localStr(72034, "All"), AllPartClass));
            }
            return itemList;
        }

        /// <summary>
        /// Collects non-template floor plan, ceiling plan, section and 3D views. Any other view
        /// type is left out.
        /// </summary>
        protected virtual List<View> Views()
        {
            var allowedViews = new List<View>();
            var views = ElementIter.ElementInstances(this.UiDocument.Document, BuiltInCategory.OST_Views);
            foreach (View view in views)
            {
                // Skip view templates etc.
                if (view.IsTemplate)
                    continue;

                if (view.ViewType == ViewType.FloorPlan ||
                    view.ViewType == ViewType.CeilingPlan ||
                    view.ViewType == ViewType.Section ||
                    view.ViewType == ViewType.ThreeD)
                    allowedViews.Add(view);
            }
            return allowedViews;
        }

        /// <summary>
        /// Shows the main window modelessly and loops until the window is closed, which sets state
        /// to End. Adding and editing hide the main window while the edit window runs, then refresh
        /// the lists. Any other state falls through to an element pick. Once the loop ends it
        /// returns true.
        /// </summary>
        private bool ShowDialog()
        {
            var pickingFilter = this.GetGroupPickFilters();

            var wnd = new ManageElementGroupsWindow();
            wnd.Closed += ManageElementWinwdowClosed;

            List<SimpleItemVM> itemList = SupportedPartClassItems(true);
            // The view model gets the full group list and the part class items with "All" first.
            manageDeviceVm = new ManageElementGroupsVM(UiApplication.ActiveUIDocument.Document, Groups.GroupList, itemList);

            manageDeviceVm.GroupEdited += Vm_groupEdited;
            manageDeviceVm.GroupAdded += Vm_groupAdded;
            // These handlers run while the pick below is waiting. Each one sends Esc to Revit,
            // which cancels the pick so the loop can read the new state.
            manageDeviceVm.PartClassView.CurrentChanged += PartClassView_CurrentChanged;
            manageDeviceVm.GroupListView.CurrentChanged += GroupListView_CurrentChanged;
            manageDeviceVm.GroupZoomActivated += Vm_groupZoomActivated;

            WindowManager.Instance.ShowModelessWindow(wnd, CreateDefaultWindowConfiguration(manageDeviceVm));

            try
            {
                while (state != ManageGroupState.End)
                {
                    if (state == ManageGroupState.NewGroup)
                    {
                        wnd.Hide();
                        this.AddNewGroup();
                        wnd.Show();
                        // The part class list is refreshed too, because the new group may use a
                        // part class the user chose in the edit window.
                        manageDeviceVm.RefreshGroups(Groups.GroupList);
                        manageDeviceVm.RefreshPartClasses();
                    }
                    else if (state == ManageGroupState.EditGroup)
                    {
                        wnd.Hide();
                        this.EditGroup(manageDeviceVm.CurrentGroup?.Attachment);
                        wnd.Show();
                        manageDeviceVm.RefreshGroups(Groups.GroupList);
                    }
                    else
                    {
                        // Pick elements
                        try
                        {
                            // Blocks until the user picks or presses Esc. Esc throws
                            // OperationCanceledException, which is caught below, and the loop
                            // checks state again.
                            Reference pickedRef = this.UiDocument.Selection.PickObject(ObjectType.Element, pickingFilter, CRevString.localStr(72022, "Pick a element in the group."));

                            if (pickedRef == null)
                                continue;

                            var elem = Document.GetElement(pickedRef.ElementId);
                            if (elem != null)
                            {
                                var cRevElement = new CRevElement(elem);
                                ClearGroupHighLight();
                                // If the picked element's part class differs from the selector,
                                // the selector switches and the list shows only that class's
                                // groups. Then the group holding the element is selected.
                                if (this.supportedPartClasses != null && this.PartClassId != cRevElement.PartTypeQpd)
                                {
                                    manageDeviceVm.UpdatePartClass(cRevElement.PartTypeQpd);
                                    manageDeviceVm.RefreshGroups(Groups.GroupListByPartClass(cRevElement.PartTypeQpd));
                                }

                                var grp = Groups.FindGroup(elem.UniqueId);
                                if (grp != null)
                                    manageDeviceVm.SelectGroup(grp);
                            }

                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                        }
                    }
                }
            }
            finally
            {
                manageDeviceVm.GroupEdited -= Vm_groupEdited;
                manageDeviceVm.GroupAdded -= Vm_groupAdded;
                manageDeviceVm.PartClassView.CurrentChanged -= PartClassView_CurrentChanged;
                manageDeviceVm.GroupListView.CurrentChanged -= GroupListView_CurrentChanged;

                if (colorOverrideCurrentGroupElements != null)
                {
                    using (Transaction t2 = new Transaction(Document, "Rollback temporary color override"))
                    {
                        t2.Start();

                        colorOverrideCurrentGroupElements.Dispose();

                        t2.Commit();
                    }
                }
            }

            return true;
        }

        private void Vm_groupZoomActivated(object sender, EventArgs e)
        {
            ShowHighLightCurrentGroup();
        }

        /// <summary>
        /// Closing the window cancels any pending pick and sets End, which ends ShowDialog's loop.
        /// </summary>
        private void ManageElementWinwdowClosed(object sender, EventArgs e)
        {
            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
            state = ManageGroupState.End;
        }

        private void GroupListView_CurrentChanged(object sender, EventArgs e)
        {
            ShowHighLightCurrentGroup();
        }

        /// <summary>
        /// Does nothing when no group is selected or it has no devices. Devices whose unique id no
        /// longer resolves are dropped. The view zooms to the rest only when ZoomToSelectedGroup is
        /// set, and they are always highlighted.
        /// </summary>
        private void ShowHighLightCurrentGroup()
        {
            if (manageDeviceVm.CurrentGroup == null)
                return;

            if (manageDeviceVm.CurrentGroup.Attachment.DeviceList.Count == 0)
                return;

            var deviceList = manageDeviceVm.CurrentGroup.Attachment.DeviceList.Select(si => this.Document.GetElement(si.UniqueId));
            var instances = deviceList.Where(d => d != null).ToList();

            if (manageDeviceVm.ZoomToSelectedGroup == true)
                ShowDevices(instances);

            HighLightDevices(instances);
        }

        private void PartClassView_CurrentChanged(object sender, EventArgs e)
        {
            manageDeviceVm.RefreshGroups(Groups.GroupList);
        }

        private void Vm_groupEdited(object sender, EventArgs e)
        {
            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
            state = ManageGroupState.EditGroup;
        }

        private void Vm_groupAdded(object sender, EventArgs e)
        {
            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
            state = ManageGroupState.NewGroup;
        }

        private void AddNewGroup()
        {
            ShowEditWindow(new ElementGroup(), AddGroupFrom);
        }

        /// <summary>
        /// The edited copy reaches Groups only through this callback, which runs on OK. A cancelled
        /// new group therefore leaves Groups unchanged. If AddGroup returns null, nothing is
        /// copied.
        /// </summary>
        private void AddGroupFrom(ElementGroup grp) 
        {
            this.Groups.AddGroup()?.UpdateFrom(grp);
        }

        /// <summary>
        /// Without a selected group no window opens and the loop goes back to picking.
        /// </summary>
        private void EditGroup(ElementGroup activeGroup)
        {
            if (activeGroup == null)
            {
                this.state = ManageGroupState.PickElement;
                return;
            }

            ShowEditWindow(activeGroup, activeGroup.UpdateFrom);
        }

        /// <summary>
        /// Opens the edit window for grp and loops over picks until OK or Cancel clears
        /// continuePick. okAction receives the edited group only on OK. Every exit sets state to
        /// PickElement, so ShowDialog resumes browsing.
        /// </summary>
        private void ShowEditWindow(ElementGroup grp, Action<ElementGroup> okAction)
        {
            var continuePick = true;
            int partClassId = grp.PartClassId;
            // A group with part class 0 takes the selector's part class. For example, a new group
            // added while the selector shows "All" gets AllPartClass, which leads to the selection
            // dialog below.
            if (partClassId == 0)
            {
                var grpPc = ((SimpleItemVM)manageDeviceVm.PartClassView.CurrentItem);
                partClassId = (int)grpPc.Id;
            }

            if (partClassId == AllPartClass)
            {
                var selectListWnd = new SimpleSelectionListWindow();

                List<SimpleItemVM> itemList = this.SupportedPartClassItems(false);
                itemList.Sort();

                var vmList = new SimpleSelectionListVM(itemList, CRevString.localStr(72036, "Select part class"), CRevString.localStr(72038, "Part classes"));
                bool okPressed = WindowManager.Instance.ShowWindow(selectListWnd, CreateDefaultWindowConfiguration(vmList));
                // Cancelling the part class choice, or choosing nothing, returns to browsing
                // without opening the edit window.
                if (!okPressed || vmList.SelectedItem == null)
                {
                    this.state = ManageGroupState.PickElement;
                    return;
                }

                partClassId = (int)vmList.SelectedItem.Id;
            }

            var win = new EditElementGroupWindow(this);
            var vm = new EditElementGroupVM(grp, partClassId, AllowAddBySpace, this.Views());

            // A deferred query that resolves each device's element id when a zoom message
            // enumerates it.
            IEnumerable<Element> deviceList = vm.DevicesCollection.Select(si => this.Document.GetElement(ElemId.Create(si.Attachment.ElementId)));

            // While the edit window is open, refresh requests arrive as messages. Undefined and
            // HighLight cancel the current pick with Esc, so the pick loop runs again and
            // re-applies the highlight and filters. Zoom shows either the sender's single element
            // or every group device that still exists.
            Messenger.Default.Register<GenericMessage<RevitViewRefreshType>>(this, (msg) =>
            {
                if (msg.Content == RevitViewRefreshType.Undefined || msg.Content == RevitViewRefreshType.HighLight)
                {
                    CRevUtil.setFocusToRevit();
                    CRevUtil.sendEscToRevit();
                }
                else if (msg.Content == RevitViewRefreshType.Zoom)
                {
                    var vmItem = msg.Sender as SimpleItemVM<ElementGroupItem>;
                    if (vmItem != null)
                    {
                        var elem = this.Document.GetElement(vmItem.Attachment.UniqueId);
                        if (elem != null)
                        {
                            List<Element> deviceInstances = new List<Element>();
                            deviceInstances.Add(elem);
                            if (deviceInstances.Count > 0)
                                ShowDevices(deviceInstances);
                        }
                    }
                    else
                    {
                        var instances = deviceList.Where(e => e != null).ToList();
                        ShowDevices(instances);
                    }
                }
            });


            // Exit action
            Action exitAction = (() =>
            {
                continuePick = false;
                CRevUtil.setFocusToRevit();
                CRevUtil.sendEscToRevit();
                state = ManageGroupState.PickElement;
                Messenger.Default.UnRegister(this);
            });

            win.OkAction = (o =>
            {
                // The edited group is applied before exitAction, so on OK the data is already in
                // Groups when ShowDialog refreshes its list.
                okAction.Invoke(vm.EditedGroup);
                exitAction();
            });

            win.CancelAction = (o =>
            {
                exitAction();
            });

            // The main window's group highlight is removed so it does not hide the highlight of
            // the current device in the group being edited.
            ClearGroupHighLight();

            ElementsTemporaryGraphicOverride colorOverrideElement = null;
            try
            {
                var wc = WindowConfiguration.Create(vm, EditVMIdentifier, WindowConfigurationFLags.SavePosition);
                WindowManager.Instance.ShowModelessWindow(win, wc);

                while (continuePick)
                {
                    // On each pass the current device is highlighted again, the filter is rebuilt
                    // from the current mode, and the picked elements are merged. A cancelled pick
                    // yields an empty list.
                    HighLightCurrent(ref colorOverrideElement, vm);

                    SetElementPickFilters(vm);
                    var instances = PickElements(vm.AddingMultiDevices, vm.AddingSpace, vm.PartClassId);

                    this.HandlePickedDevices(win, instances, grp, vm);
                }
            }
            finally
            {
                if (colorOverrideElement != null)
                {
                    using (Transaction t2 = new Transaction(Document, "Rollback temporary color override"))
                    {
                        t2.Start();

                        colorOverrideElement.Dispose();

                        t2.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the highlight of the edit window's current device. Any previous override is
        /// always disposed first. A new red override is made in the active view only when the group
        /// has devices, a current device is set and its element still exists. Otherwise
        /// colorOverride stays null.
        /// </summary>
        private void HighLightCurrent(ref ElementsTemporaryGraphicOverride colorOverride, EditElementGroupVM vm)
        {
            using (Transaction t = new Transaction(Document, "Set temporary color override"))
            {
                if (colorOverride != null)
                {
                    t.Start();

                    colorOverride.Dispose();
                    colorOverride = null;

                    t.Commit();
                }

                if (vm.DevicesCollection?.Count > 0 && vm.CurrentDevice != null)
                {
                    var instance = this.Document.GetElement(vm.CurrentDevice.Attachment.UniqueId);
                    if (instance?.IsValidObject != true)
                        return;

                    t.Start();

                    colorOverride = new ElementsTemporaryGraphicOverride(OverrideType.SurfaceColor,
                                                                               new Autodesk.Revit.DB.Color(255, 0, 0),
                                                                               this.UiDocument.ActiveView, instance);

                    t.Commit();
                }
            }
        }

        /// <summary>
        /// Checks the picked elements and hands the new items to the view model. alreadyExists
        /// holds the picked elements that belong to a group other than grp.
        /// </summary>
        private void HandlePickedDevices(EditElementGroupWindow wnd, List<Element> instances, ElementGroup grp, EditElementGroupVM vm)
        {
            IEnumerable<Element> newItems = instances;
            List<Element> alreadyExists = instances.Where(i =>
            {
                var otherGrp = Groups.FindGroup(i.UniqueId);
                return otherGrp != null && !otherGrp.Equals(grp);
            }).ToList();

            List<Element> existingElements = new List<Element>();
            foreach (var si in vm.DevicesCollection)
            {
                var el = this.Document.GetElement(si.Attachment.UniqueId);
                if (el != null)
                    existingElements.Add(el);
            }

            var allElements = new List<Element>();
            allElements.AddRange(instances);
            allElements.AddRange(existingElements);

            // Picks and existing members are merged without duplicates only to count linked
            // elements. For example, a group that already has one linked element plus one newly
            // picked linked element gives two, so the pick is rejected with no change.
            var uniqueElements = allElements.Distinct(new ElementEqualityComparer());

            var linkedElements = uniqueElements.Where(fi => !string.IsNullOrEmpty(CRevSchematicUtils.linkIdFromElement(fi).UniqueId)).ToList();

            // The window handle makes the error messages children of the edit window.
            var hwnd = new WindowInteropHelper(wnd).Handle;

            if (linkedElements.Count > 1)
            {
                CRevUIUtils.errMsg(hwnd, 72010, "The selected elements contains too many linked elements. The group can contains only one linked element.");
                return;
            }

            // Only in the adding mode are elements from other groups reported and removed from the
            // new items. In the other modes they pass through.
            if (vm.AddingDevices && alreadyExists.Any())
            {
                // Error message, don't add elements which are already in group
                CRevUIUtils.errMsg(hwnd, 72012, "The selected elements already belong to the group. Only those elements are added new group which are not belong to the group.");
                newItems = instances.Except(alreadyExists);
            }

            var sis = newItems.Select(i =>
            {
                var si = new ElementGroupItem(i.UniqueId);
                this.groupManager.updateChangingDeviceData(si);
                return si;
            });

            // ToList runs the projection here, so updateChangingDeviceData is called once for each
            // new item.
            vm.SetDevices(sis.ToList());
        }

        /// <summary>
        /// Zooms the view to the given elements by their ids.
        /// </summary>
        private void ShowDevices(List<Element> instances)
        {
            CRevZoomManager.showElements(this.UiDocument, instances.Select(i => i.Id).ToList(), false);
        }

        /// <summary>
        /// Starts a transaction only when a group highlight exists, then disposes it and clears the
        /// field.
        /// </summary>
        private void ClearGroupHighLight()
        {
            using (Transaction t1 = new Transaction(Document, "Set temporary color override"))
            {
                if (colorOverrideCurrentGroupElements != null)
                {
                    t1.Start();

                    colorOverrideCurrentGroupElements.Dispose();
                    colorOverrideCurrentGroupElements = null;

                    t1.Commit();
                }
            }
        }

        /// <summary>
        /// Disposes any existing group highlight, then marks in red every device of the selected
        /// group that still resolves, in the active view.
        /// </summary>
        private void HighLightDevices(List<Element> instances)
        {
            using (Transaction t1 = new Transaction(Document, "Set temporary color override"))
            {
                if (colorOverrideCurrentGroupElements != null)
                {
                    t1.Start();

                    colorOverrideCurrentGroupElements.Dispose();
                    colorOverrideCurrentGroupElements = null;

                    t1.Commit();
                }

                if (manageDeviceVm.CurrentGroup != null)
                {
                    var deviceList = manageDeviceVm.CurrentGroup.Attachment.DeviceList.Select(si => this.Document.GetElement(si.UniqueId)).Where(e => e != null).ToList();
                    var instancesTemp = from e in deviceList where e != null select e;

                    t1.Start();

                    colorOverrideCurrentGroupElements = new ElementsTemporaryGraphicOverride(OverrideType.SurfaceColor,
                                                                       new Autodesk.Revit.DB.Color(255, 0, 0),
                                                                       this.UiDocument.ActiveView, instancesTemp.ToList());

                    t1.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the elements chosen with the current SelectionFilter. multi uses a rectangle
        /// pick, selectSpace picks a space and takes its family instances of the given part class,
        /// and otherwise one element is picked. Pressing Esc throws OperationCanceledException,
        /// which returns an empty list, so exitAction's Esc lets the edit loop end.
        /// </summary>
        private List<Element> PickElements(bool multi, bool selectSpace, int partClassId)
        {
            try
            {
                var instances = new List<Element>();

                if (multi)
                {
                    IList<Element> picked = this.UiDocument.Selection.PickElementsByRectangle(SelectionFilter, CRevString.localStr(72002, "Drag to select element."));
                    instances.AddRange((from Element e in picked
                                        where e != null
                                        select e).ToList());
                }
                else
                {
                    if (selectSpace)
                    {
                        Reference pickedRef2 = this.UiDocument.Selection.PickObject(ObjectType.Element, SelectionFilter, CRevString.localStr(72004, "Select elements by selecting space."));
                        Element elem = Document.GetElement(pickedRef2?.ElementId);
                        if (elem != null)
                        {
                            // The space-only category filter makes the picked element a space
                            // here.
                            var space = elem as Space;
                            var families = ElementIter.FamilyInstances(this.Document, space);
                            // Only instances whose part class equals partClassId are kept. For
                            // example, with part class 5, other part classes in the space are
                            // skipped.
                            var familesOfSpec = from e in families
                                                where new CRevElement(e).PartTypeQpd == partClassId
                                                select e;
                            instances.AddRange(familesOfSpec);
                        }
                    }
                    else
                    {
                        var select = new CRevSelection(this.UiDocument);
                        select.filter = SelectionFilter;
                        Element picked = select.selectElement(false, CRevString.localStr(72006, "Pick a element."));
                        if (picked != null)
                            instances.Add(picked);
                    }
                }


                return instances;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return new List<Element>();
            }
        }
    }
}
