/*
 * Lets the user maintain groups of plumbing fixtures, or VAV zones for the Mechanical discipline,
 * inside one Revit transaction group. Do reads the groups through a cached group manager, and
 * ShowDialog then opens the list window, possibly several times. When that window reports an
 * interrupt (add or edit), a modeless edit window is shown while a pick loop lets the user select
 * devices in the model. Each pass of the loop highlights the current device, rebuilds the
 * selection filter, picks, and merges the picks into the edit view model, settling conflicts with
 * other groups. Only a confirmed list window leads to saving the groups and assimilating the
 * transaction group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Exceptions;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Views.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.Features.Piping
{
    /// <summary>
    /// Subclasses can narrow what may be picked by overriding Categories, PartClasses,
    /// SystemClassifications and the prompt texts; the pick loop reads them again on every pass.
    /// </summary>
    public class ManageWaterDeviceGroups : GuiFeatureImplementationBase, IEnterLeaveHandler
    {
        /// <summary>
        /// Passed to the list and edit view models outside the Mechanical case; the discipline
        /// constructor always sets it to false.
        /// </summary>
        private bool useAllPipingFields;
        /// <summary>
        /// One filter instance is reused by every pick; SetDevicePickFilters clears and refills its
        /// rules before each pick.
        /// </summary>
        private readonly CRevElementFilter selectionFilter = new CRevElementFilter();
        /// <summary>
        /// Static, so one identifier is generated per process and shared by all instances through
        /// MainVMIdentifier.
        /// </summary>
        private static readonly string VmIdentifier = Guid.NewGuid().ToString();

        /// <summary>
        /// Fixes the discipline to Plumbing; the flag chooses whether the view models use all
        /// piping fields.
        /// </summary>
        public ManageWaterDeviceGroups(UIApplication uiApp, bool useAllPipingData)
            : base(uiApp)
        {
            useAllPipingFields = useAllPipingData;
            Discipline = Autodesk.Revit.DB.ViewDiscipline.Plumbing;
            RevitZones = new List<Autodesk.Revit.DB.Element>();
        }

        public ManageWaterDeviceGroups(UIApplication uiApp, Autodesk.Revit.DB.ViewDiscipline discipline)
            : base(uiApp)
        {
            useAllPipingFields = false;
            Discipline = discipline;
            RevitZones = new List<Autodesk.Revit.DB.Element>();
        }

        public override string MainVMIdentifier => VmIdentifier;

        public Autodesk.Revit.DB.ViewDiscipline Discipline { set; get; }

        /// <summary>
        /// Each get returns a new list; by default only plumbing fixtures can be picked.
        /// </summary>
        public virtual List<Autodesk.Revit.DB.BuiltInCategory> Categories
        {
            get
            {
                var list = new List<Autodesk.Revit.DB.BuiltInCategory>()
                {
                    Autodesk.Revit.DB.BuiltInCategory.OST_PlumbingFixtures
                };
                return list;
            }
        }

        /// <summary>
        /// Empty by default, which makes SetDevicePickFilters skip the part class rule.
        /// </summary>
        public virtual List<int> PartClasses
        {
            get { return new List<int>(); }
        }

        public virtual List<Autodesk.Revit.DB.MEPSystemClassification> SystemClassifications
        {
            get
            {
                var list = new List<Autodesk.Revit.DB.MEPSystemClassification>
                {
                  Autodesk.Revit.DB.MEPSystemClassification.DomesticColdWater,
                  Autodesk.Revit.DB.MEPSystemClassification.DomesticHotWater
                };
                return list;
            }
        }

        protected CRevDomesticWaterDeviceGroupMngr GroupManager { set; get; }

        protected DomesticWaterDeviceGroups Groups { set; get; }

        protected List<Autodesk.Revit.DB.Element> RevitZones { set; get; }

        protected virtual string PickElementsByRectangleText
        {
            get { return CRevString.localStr(62874, "Drag to select a plumbing fixture(s)."); }
        }

        protected virtual string PickObjectText
        {
            get { return CRevString.localStr(62854, "Pick a plumbing fixture."); }
        }

        /// <summary>
        /// Serves as the flow formatting delegate for groups and view models: it wraps the value in
        /// a converter for the AirFlow spec in liters per second and returns the converter's UI
        /// string.
        /// </summary>
        public static string ConvertAirFlowValue(double flow)
        {
            var conv = new CRevUnitValueConverter(Autodesk.Revit.DB.SpecTypeId.AirFlow, Autodesk.Revit.DB.UnitTypeId.LitersPerSecond, flow);
            var uiStr = conv.uiValueStr;
            return uiStr;
        }

        public override bool Do()
        {
            // Everything done while the dialogs are open, including the temporary color overrides,
            // runs inside this group. If the dialog is not confirmed, the group is disposed
            // without Assimilate, so Revit rolls it back.
            using (var transGrp = new Autodesk.Revit.DB.TransactionGroup(Document))
            {
                transGrp.Start(CRevString.localStr(62862, "Manage water device groups"));
                // DeviceGroupManager caches the manager, and a subclass override can supply its
                // own.
                GroupManager = DeviceGroupManager();
                Groups = GroupManager.readGroups();
                if (ShowDialog())
                {
                    using (var trans = new Autodesk.Revit.DB.Transaction(Document, "Save groups"))
                    {
                        trans.Start();
                        GroupManager.saveGroups(Groups);
                        trans.Commit();
                    }

                    // Merges the inner transactions, the save included, into one undo entry.
                    transGrp.Assimilate();
                    return true;
                }
            }

            return false;
        }

        public void OnLeave(object param)
        {
            // This will remove focus from manage window -> causes value changed events in wpf fields
            CRevUtil.setFocusToRevit();
        }

        public void OnEnter(object param)
        {
            // Nothing to be done on enter
        }

        /// <summary>
        /// Creates the manager on first use and returns the same instance afterwards.
        /// </summary>
        protected virtual CRevDomesticWaterDeviceGroupMngr DeviceGroupManager()
        {
            if (GroupManager == null)
            {
                GroupManager = new CRevDomesticWaterDeviceGroupMngr(Document);
            }

            return GroupManager;
        }

        /// <summary>
        /// Runs after the list window closes with an interrupt. None does nothing and the list
        /// simply reopens; any undefined enum value throws.
        /// </summary>
        protected virtual void HandleInteruptOperations(WaterDeviceGroupManageInterupt oper, DomesticWaterDeviceGroup activeGroup)
        {
            switch (oper)
            {
                case WaterDeviceGroupManageInterupt.Edit:
                    EditGroup(activeGroup);
                    break;

                case WaterDeviceGroupManageInterupt.Add:
                    AddNewGroup();
                    break;

                case WaterDeviceGroupManageInterupt.None:
                    break;

                default:
                    throw new ArgumentOutOfRangeException("oper", oper, null);
            }
        }

        private bool ShowDialog()
        {
            // The loop repeats while showAgain is false. An interrupted window has its operation
            // handled and is then reopened with fresh view models; a window closed without an
            // interrupt ends the loop, and its result becomes confirmed. Example: Add pressed,
            // then the edit window, then the list reopens, then OK, and the method returns true.
            var showAgain = true;
            var confirmed = false;
            do
            {
                var view = new DomesticWaterDeviceGroupsWindow();
                ManageWaterDeviceGroupsVM vm = null;
                // Refreshes each group's flow display text before every opening, since an edit may
                // have changed the groups.
                Groups.GroupList.ForEach(item => { item.UpdateFlowData(ConvertAirFlowValue); });
                if (Discipline == Autodesk.Revit.DB.ViewDiscipline.Mechanical)
                {
                    // Relies on Groups being a VAVZones instance when the discipline is
                    // Mechanical.
                    var zones = Groups as VAVZones;
                    zones.UpdateScheduleZoneData();
                    vm = new ManageVAVZonesVM(Groups);
                }
                else
                {
                    vm = new ManageWaterDeviceGroupsVM(Groups, useAllPipingFields);
                }

                var show = WindowManager.Instance.ShowWindow(view, CreateDefaultWindowConfiguration(vm));
                // ShowWindow returns a nullable bool; both null and false count as not confirmed.
                confirmed = show == true;
                if (vm.Interrupted)
                {
                    // CurrentGroup may be null, in which case EditGroup returns without opening
                    // anything.
                    HandleInteruptOperations((WaterDeviceGroupManageInterupt)vm.InterruptId, vm.CurrentGroup?.Attachment);
                    showAgain = false;
                }
                else
                {
                    showAgain = true;
                }
            }
            while (!showAgain);

            return confirmed;
        }

        private void AddNewGroup()
        {
            // The new group enters Groups only when the edit window is accepted; on cancel it is
            // dropped. If AddGroup returns null, nothing is copied.
            ShowEditWindow(GroupObjectFactory.NewGroup(Discipline), (grp, flowValConverter) => { Groups.AddGroup()?.UpdateFrom(grp, flowValConverter); });
        }

        private void EditGroup(DomesticWaterDeviceGroup activeGroup)
        {
            // No current group was selected in the list, so there is nothing to edit.
            if (activeGroup == null)
            {
                return;
            }

            ShowEditWindow(activeGroup, (currGrp, flowValConv) => { activeGroup.UpdateFrom(currGrp, flowValConv); });
        }

        /// <summary>
        /// Shows the edit window modelessly, then blocks in a pick loop until the window's OK or
        /// Cancel runs exitAction.
        /// </summary>
        private void ShowEditWindow(DomesticWaterDeviceGroup grp, Action<DomesticWaterDeviceGroup, DomesticWaterDeviceGroup.FlowUIValueDelegate> okAction)
        {
            bool continuePick = true;
            var editView = new EditDomesticWaterDeviceGroupWindow(this);
            EditWaterDeviceGroupVM vm = null;
            if (Discipline == Autodesk.Revit.DB.ViewDiscipline.Mechanical)
            {
                vm = new EditVAVZoneVM(grp, RevitZones, ConvertAirFlowValue);
            }
            else
            {
                vm = new EditWaterDeviceGroupVM(grp, useAllPipingFields);
            }

            // The handler is registered for each edit window and removed in exitAction. Sending
            // Esc cancels the pending pick, so the loop goes round and highlights the newly
            // current device. Zoom shows all devices that still resolve to elements.
            Messenger.Default.Register<GenericMessage<RevitViewRefreshType>>(this, (msg) =>
            {
                if (msg.Content == RevitViewRefreshType.None || msg.Content == RevitViewRefreshType.HighLight)
                {
                    CRevUtil.setFocusToRevit();
                    CRevUtil.sendEscToRevit();
                }
                else if (msg.Content == RevitViewRefreshType.Zoom)
                {
                    var elems = vm.DevicesCollection.Select(si => si.Attachment.FetchElement(Document)).Where(e => e != null).ToList();
                    HandleShowDevice(elems);
                }
            });
            // Clearing continuePick alone would not end the loop while a pick is waiting. The Esc
            // makes PickDevices return an empty list, so the while condition is checked again.
            Action exitAction = () =>
            {
                continuePick = false;
                CRevUtil.sendEscToRevit();
                Messenger.Default.UnRegister(this);
            };
            editView.OkAction = (arg) =>
            {
                // The edited copy is passed back with the flow converter, and the caller's
                // delegate decides whether it updates an existing group or a newly added one.
                okAction(vm.EditedGroup, ConvertAirFlowValue);
                exitAction();
            };
            editView.CancelAction = (arg) =>
            {
                exitAction();
            };

            ElementsTemporaryGraphicOverride colorOverride = null;
            try
            {
                WindowManager.Instance.ShowModelessWindow(editView, vm);
                while (continuePick)
                {
                    HighLightCurrent(ref colorOverride, vm);
                    SetDevicePickFilters(vm);
                    var devicesToAdd = PickDevices(vm);
                    HandlePickedDevices(devicesToAdd, grp, vm);
                }
            }
            finally
            {
                // Removes the last highlight even when the loop ends with an exception; the
                // dispose needs its own transaction because it changes the document.
                if (colorOverride != null)
                {
                    using (var temporaryChange = new Autodesk.Revit.DB.Transaction(Document, "Rollback temporary color override"))
                    {
                        temporaryChange.Start();
                        colorOverride.Dispose();
                        temporaryChange.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Area mode picks by rectangle and keeps only family instances; otherwise one element is
        /// picked and kept if it is a family instance. Cancelling, including the Esc sent by the
        /// edit window, yields an empty list instead of an exception.
        /// </summary>
        protected virtual List<Autodesk.Revit.DB.FamilyInstance> PickDevices(EditWaterDeviceGroupVM vm)
        {
            try
            {
                List<Autodesk.Revit.DB.FamilyInstance> finalList = new List<Autodesk.Revit.DB.FamilyInstance>();
                if (vm.AddingMode == CRevResourceStrings.DeviceSelectTypeEnum.AreaDevices)
                {
                    var instances = UiDocument.Selection.PickElementsByRectangle(selectionFilter, PickElementsByRectangleText);
                    finalList.AddRange(instances.OfType<Autodesk.Revit.DB.FamilyInstance>().ToList());
                }
                else
                {
                    var instance = UiDocument.Selection.PickObject(ObjectType.Element, selectionFilter, PickObjectText);
                    if (Document.GetElement(instance?.ElementId) is Autodesk.Revit.DB.FamilyInstance device)
                    {
                        finalList.Add(device);
                    }
                }
                return finalList;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return new List<Autodesk.Revit.DB.FamilyInstance>();
            }
        }

        /// <summary>
        /// Each call first removes the previous override in its own committed step, then colors the
        /// current device red in the active view's projection. If the current device no longer
        /// resolves to a valid element, nothing is highlighted and colorOverride stays null.
        /// </summary>
        private void HighLightCurrent(ref ElementsTemporaryGraphicOverride colorOverride, EditWaterDeviceGroupVM vm)
        {
            using (var temporaryChange = new Autodesk.Revit.DB.Transaction(Document, "Set temporary color override"))
            {
                if (colorOverride != null)
                {
                    // Clear the Content
                    temporaryChange.Start();
                    colorOverride.Dispose();
                    colorOverride = null;
                    temporaryChange.Commit();
                }

                if (vm.DevicesCollection?.Count > 0 && vm.CurrentDevice != null)
                {
                    var element = vm.CurrentDevice.Attachment.FetchElement(Document);
                    if (element?.IsValidObject != true)
                    {
                        return;
                    }

                    temporaryChange.Start();
                    colorOverride = new ElementsTemporaryGraphicOverride(OverrideType.Projection, new Autodesk.Revit.DB.Color(255, 0, 0), UiDocument.ActiveView, element);
                    temporaryChange.Commit();
                }
            }
        }

        /// <summary>
        /// Picked devices that already belong to a group other than grp are conflicts, and they
        /// matter only while adding. Example: picking A (free) and B (in group G2) while adding to
        /// G1 gives one conflict. Yes moves B out of G2 and adds both, No adds only A, and any
        /// other answer adds nothing.
        /// </summary>
        private void HandlePickedDevices(List<Autodesk.Revit.DB.FamilyInstance> instances, DomesticWaterDeviceGroup grp, EditWaterDeviceGroupVM vm)
        {
            IEnumerable<Autodesk.Revit.DB.FamilyInstance> devicesToAdd = instances;
            var inGroupDevices = instances.Where(i =>
            {
                var inGroup = Groups.FindGroup(i.UniqueId);
                return inGroup != null && !inGroup.Equals(grp);
            }).ToList();

            if (vm.AddingDevices && inGroupDevices.Any())
            {
                // Setting the flag and then resetting it lets the view model ask its question; the
                // answer is read from MessageBoxResult right afterwards.
                vm.AskGroupConflickt = true;
                vm.AskGroupConflickt = false;
                if (vm.MessageBoxResult == System.Windows.MessageBoxResult.Yes)
                {
                    inGroupDevices.ForEach(inst =>
                    {
                        var previousGroup = Groups.FindGroup(inst.UniqueId);
                        var previousDeviceEntry = previousGroup?.DeviceList.Find(devi => devi.Equals(inst));
                        if (previousDeviceEntry != null)
                        {
                            previousGroup.DeviceList.Remove(previousDeviceEntry);
                        }
                    });
                }
                else if (vm.MessageBoxResult == System.Windows.MessageBoxResult.No)
                {
                    devicesToAdd = instances.Except(inGroupDevices);
                }
                else
                {
                    return;
                }
            }

            // Each picked instance becomes a new device entry of the current discipline,
            // identified by its UniqueId, and the list is handed to the view model.
            var newDevices = devicesToAdd.Select(i => CRevGroupDeviceMngr.newDevice(GroupManager.document, Discipline, i.UniqueId));
            vm.SetDevices(newDevices.ToList());
        }

        private void HandleShowDevice(List<Autodesk.Revit.DB.Element> instances)
        {
            // Null or empty lists are ignored rather than passed to ShowElements.
            if (instances?.Count > 0)
            {
                UiDocument.ShowElements(instances.Select(i => i.Id).ToList());
            }
        }

        /// <summary>
        /// Rebuilt before every pick, because the device collection and the adding mode can change
        /// between picks.
        /// </summary>
        private void SetDevicePickFilters(EditWaterDeviceGroupVM vm)
        {
            selectionFilter.clearRules();
            selectionFilter.addRule(new CRevCategoryFilterRule(Categories));
            selectionFilter.addRule(new CRevInstanceFilterRule());

            if (PartClasses.Count > 0)
            {
                selectionFilter.addRule(new CRevPartClassFilterRule(PartClasses));
            }

            selectionFilter.addRule(new CRevSystemClassificationFilterRule(SystemClassifications));

            if (vm.DevicesCollection.Count > 0)
            {
                // Built from the ids of devices already in the edited group. Its inversed flag
                // follows AddingDevices, so the rule's sense flips between adding and removing.
                var addDevFilterRule = new CRevElementIdFilterRule(vm.DevicesCollection.Select(si => ElemId.Create(si.Attachment.ElementWeakId)).ToList());
                addDevFilterRule.inversed = vm.AddingDevices;
                selectionFilter.addRule(addDevFilterRule);
            }
        }
    }
}
