/*
 * Builds and refreshes named device groups from electrical circuits in a Revit document. Every
 * group name is panel name, circuit number and device mark joined by a hyphen. Do resolves the
 * selection to circuits, FetchGroupsToUpdate walks them and any downstream panels into
 * groupsToUpdate, UpdateExistingDeviceGroups reconciles groups that already carry those names,
 * AddNewGroups creates the rest, and the list is then saved. The run's state lives in shared
 * fields: updatedGroups stops a name being handled twice, and Result gathers the messages for the
 * report. Existing group names are decoded by matching real circuit names at fixed offsets rather
 * than by splitting on the hyphen.
 */
using System.Collections.Generic;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using System.Linq;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.Features;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;
using GUI_Utils = Welvidor.BelviLix.Interop.Utils.CRevUIUtils;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Each instance keeps per-run state in its fields, so one object is meant to serve a single Do
    /// or Update pass.
    /// </summary>
    public class UpdateDeviceGroupList : FeatureImplementationBase
    {
        #region Variables & Properties

        /// <summary>
        /// Collects the messages for the report and is shown by Do when it holds any; it may be
        /// shared with a caller through the constructor.
        /// </summary>
        public CRevOperationResult Result;
        /// <summary>
        /// Reads and saves the persisted group list and prepares new group items.
        /// </summary>
        private CRevGroupManager groupManager;
        /// <summary>
        /// The group list being edited; Do loads it before Update, and Update loads it itself when
        /// it is still null.
        /// </summary>
        private ElementGroups groups;
        /// <summary>
        /// Names of groups already edited, created or refused in this run; AddNewGroups skips
        /// these, and FilterNonGroupedDevices refuses to steal devices from them.
        /// </summary>
        private List<string> updatedGroups;
        /// <summary>
        /// Snapshot of every electrical system in the document, taken at construction and used to
        /// decode the names of existing groups.
        /// </summary>
        private HashSet<ElectricalSystem> allCircuits;
        /// <summary>
        /// Circuit ids as strings that have already been walked, so a circuit reached twice, for
        /// instance through a panel and directly, is scanned once.
        /// </summary>
        private List<string> circuitsToUpdate;
        /// <summary>
        /// Desired state per group name, built by FetchGroupsToUpdate and consumed by both the
        /// update and the creation passes.
        /// </summary>
        private Dictionary<string, VirtualDeviceGroup> groupsToUpdate;

        /// <summary>
        /// The target state of one group: the circuit and three name parts it belongs to, plus the
        /// unique ids of the devices that should be in it.
        /// </summary>
        public struct VirtualDeviceGroup
        {
            /// <summary>
            /// False means no device in the circuit matches the group's name any more, which makes
            /// EditGroup remove the group.
            /// </summary>
            public bool InUse;
            public ElectricalSystem Circuit;
            public string PanelName;
            public string CircuitNumber;
            public string DeviceDes;
            /// <summary>
            /// Device unique ids. The set is a reference shared by every copy of the struct, so
            /// changes made through a copy are seen by all of them.
            /// </summary>
            public HashSet<string>? Devices;

            /// <summary>
            /// A default struct, as built by IsAutoCreatedGroup, has null name parts;
            /// IsRemoveExistingDevice treats that as the signal to decode the group name instead.
            /// </summary>
            public VirtualDeviceGroup(bool inUse, 
                                      ElectricalSystem circuit, 
                                      string panelName, 
                                      string circuitNumber, 
                                      string deviceDes, 
                                      HashSet<string>? devices)
            {
                InUse = inUse;
                Circuit = circuit;
                PanelName = panelName;
                CircuitNumber = circuitNumber;
                DeviceDes = deviceDes;
                Devices = devices;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A null result is replaced with a fresh collector, so Result is never null after
        /// construction.
        /// </summary>
        public UpdateDeviceGroupList(UIApplication uiApp, CRevGroupManager grpMngr, CRevOperationResult result) : base(uiApp)
        {
            updatedGroups = new List<string>();
            // Captured once, so circuits created later in the same run are not used when decoding
            // names.
            allCircuits = ElementIter.ElectricalSystems(Document).ToHashSet();
            circuitsToUpdate = new List<string>();
            groupsToUpdate = new Dictionary<string, VirtualDeviceGroup>();
            groupManager = grpMngr;
            if (result == null)
            {
                Result = new CRevOperationResult();
            }
            else
            {
                Result = result;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Command entry point: uses the current selection, marks the run as user-driven so an
        /// error dialog can be shown, then displays the collected report if anything was recorded.
        /// </summary>
        public override bool Do()
        {
            // The true flag means an empty or non-electrical selection is reported to the user
            // with an error message rather than only traced.
            bool operationSuccessful = Do(UiDocument.Selection.SelectionElements(Document), true);

            if (Result.Count > 0)
            {
                CRevResultReportView.show(UiApplication, Result, true);
            }

            return operationSuccessful;
        }

        /// <summary>
        /// Wraps the whole run in one TransactionGroup. Each early return leaves the using block
        /// without Assimilate, and in Revit that rolls the group back.
        /// </summary>
        public bool Do(IEnumerable<Element>? elements, bool IsPreSelection)
        {
            using var transGroup = new TransactionGroup(Document);
            MTrace.WriteLine(MTrace.Note, "Start transaction: Create & Update Device Groups");
            transGroup.Start("Create & Update Device Group");

            // A null or empty result means the selection held nothing that leads to a circuit.
            var circuits = FetchCircuits(elements);
            if (circuits == null || !circuits.Any())
            {
                if (IsPreSelection)
                {
                    GUI_Utils.errMsg(74706, "Invalid selection. Please select elements from circuits.");
                }

                MTrace.WriteLine(MTrace.Error, "Invalid selection");
                return false;
            }

            MTrace.WriteLine(MTrace.Note, "Read existing device group list");
            // Groups are loaded only after the selection has been checked, so an invalid selection
            // never touches the stored list.
            groups = groupManager.readGroups();
            if (groups is null)
            {
                MTrace.WriteLine(MTrace.Error, "Cannot load device groups");
                return false;
            }

            Update(circuits);

            // Merges the inner save transaction into a single undoable step named after the group.
            transGroup.Assimilate();
            MTrace.WriteLine(MTrace.Note, "End: Create & Update Device Groups");
            return true;
        }

        /// <summary>
        /// Can also be called directly with circuits. It returns false only for null or empty
        /// input; finding nothing to change still counts as success.
        /// </summary>
        public bool Update(IEnumerable<ElectricalSystem>? circuits)
        {
            if (circuits == null || !circuits.Any())
            {
                return false;
            }

            // Lets callers that skip Do still work, because Do is the only other place the list is
            // loaded.
            if (groups is null)
            {
                groups = groupManager.readGroups();
            }

            // Must run first: both the update pass and the creation pass read groupsToUpdate.
            FetchGroupsToUpdate(circuits);
            if (groupsToUpdate.Count < 1)
            {
                MTrace.WriteLine(MTrace.Note, "No Groups to update or create new");
                return true;
            }

            // Existing groups are reconciled before new ones are created. Names handled here land
            // in updatedGroups, and AddNewGroups then skips them.
            if (groups.GroupList?.Count > 0)
            {
                UpdateExistingDeviceGroups();
            }

            AddNewGroups();

            // A nested transaction is required because saveGroups writes to the document, and
            // changes can only be committed inside a started transaction.
            using var trans = new Transaction(Document, "Save device groups");
            MTrace.WriteLine(MTrace.Note, "Save updated device group list");
            trans.Start();
            groupManager.saveGroups(groups!);
            trans.Commit();

            return true;
        }

        /// <summary>
        /// Visits every queued name. Names with no stored group fall through untouched and are
        /// later created by AddNewGroups.
        /// </summary>
        private void UpdateExistingDeviceGroups()
        {
            MTrace.WriteLine(MTrace.Note, "Start updating existing device groups");

            foreach (var grpsToUpdate in groupsToUpdate)
            {
                UpdateExistingDeviceGroup(grpsToUpdate.Key, grpsToUpdate.Value);
            }
            
            MTrace.WriteLine(MTrace.Note, "End updating existing device groups");
        }

        /// <summary>
        /// Looks up every stored group with this name. No match returns silently, leaving creation
        /// to AddNewGroups.
        /// </summary>
        private void UpdateExistingDeviceGroup(string grpName, VirtualDeviceGroup groupData)
        {
            var existingGroup = groups!.FindGroups(grpName);
            if (existingGroup == null || existingGroup.Count < 1)
            {
                return;
            }

            // Duplicate names are refused, and the name is still added to updatedGroups so
            // AddNewGroups does not create yet another group with the same name.
            if (existingGroup.Count >= 2)
            {
                updatedGroups.Add(grpName);
                Result.addResultMessage(grpName + ": " + CRevString.localStr(74708, "Failed to update the group. Multiple groups have the same name"), 
                                        0, 
                                        CRevResultMessage.ResultType.ERROR);
                MTrace.WriteLine(MTrace.Error, grpName + ": Multiple groups have the same name");
                return;
            }

            EditExistingGroup(existingGroup[0], groupData);
        }

        /// <summary>
        /// Guards against editing a group twice. FilterNonGroupedDevices can reach a group early,
        /// while another group is being edited.
        /// </summary>
        private void EditExistingGroup(ElementGroup group, VirtualDeviceGroup groupData)
        {
            // Without this guard, a group edited early through FilterNonGroupedDevices would be
            // edited again by the main loop.
            if (updatedGroups.Contains(group.Name))
            {
                return;
            }

            EditGroup(group, groupData);
            updatedGroups.Add(group.Name);
        }

        /// <summary>
        /// Applies the target state to one group: drop groups that are no longer used, prune stray
        /// members, add missing devices, and remove the group if nothing is left.
        /// </summary>
        private void EditGroup(ElementGroup group, VirtualDeviceGroup groupData)
        {
            if (group == null)
            {
                return;
            }

            // Set by IsAutoCreatedGroup when the name still decodes to a circuit but none of that
            // circuit's devices carries the mark.
            if (!groupData.InUse)
            {
                RemoveGroup(group);
                MTrace.WriteLine(MTrace.Note, group.Name + ": Group has no valid devices, removed from the list");
                return;
            }

            // Also prunes members. A false result, such as two or more linked elements, leaves the
            // group otherwise unchanged.
            if (!CheckExistingDevices(group, groupData, out int numberOfLinkedElements))
            {
                return;
            }

            // CheckExistingDevices has taken the current members out of the shared Devices set, so
            // an empty set here means nothing new to add.
            if (groupData.Devices == null || groupData.Devices.Count < 1)
            {
                if (group.DeviceList.Count < 1)
                {
                    RemoveGroup(group);
                    MTrace.WriteLine(MTrace.Note, group.Name + ": Group is empty, removed from the list");
                    return;
                }
                UpdatedMsgToDialog(group.Name);
                return;
            }

            // Only devices outside every group, or freed from another queued group, come back. The
            // linked-element count keeps at most one linked element per group.
            var addingItems = FilterNonGroupedDevices(groupData.Devices, group, group.Name, numberOfLinkedElements);
            if (addingItems != null && addingItems.Count > 0)
            {
                group.DeviceList.AddRange(addingItems.Keys.ToList());
                GroupNewDevicesToDialog(group.Name, addingItems.Values.ToList());
                UpdatedMsgToDialog(group.Name);
                return;
            }

            // Nothing could be added, so an empty group is dropped rather than kept.
            if (group.DeviceList.Count < 1)
            {
                RemoveGroup(group);
                MTrace.WriteLine(MTrace.Note, group.Name + ": Group is empty, removed from the list");
                return;
            }
            
            UpdatedMsgToDialog(group.Name);
        }

        /// <summary>
        /// Creates groups for queued names not already handled. Iteration follows the dictionary's
        /// order, so names are processed in the order they were queued.
        /// </summary>
        private void AddNewGroups()
        {
            MTrace.WriteLine(MTrace.Note, "Start adding new groups");

            foreach (var grpsToUpdate in groupsToUpdate)
            {
                // Skips names that were edited, refused as duplicates, or already created while
                // another group was being filled.
                if (updatedGroups.Contains(grpsToUpdate.Key))
                {
                    continue;
                }
                AddNewGroup(grpsToUpdate.Key, grpsToUpdate.Value.Devices);
            }
            
            MTrace.WriteLine(MTrace.Note, "End adding new groups");
        }

        /// <summary>
        /// Creates one group only if at least one device can be added and a part class can be read.
        /// </summary>
        private void AddNewGroup(string name, HashSet<string>? uniqueIds)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            if (uniqueIds == null || uniqueIds.Count < 1)
            {
                return;
            }

            // A null group and zero linked elements: nothing is excluded as already present, and
            // at most one linked element can be taken.
            var addingItems = FilterNonGroupedDevices(uniqueIds, null, name, 0);
            if (addingItems == null || addingItems.Count < 1)
            {
                Result.addResultMessage(name + ": " + CRevString.localStr(74728, "Group was not created, no elements to be added to the group"), 
                                        0, 
                                        CRevResultMessage.ResultType.INFO);
                MTrace.WriteLine(MTrace.Note, name + ": Group was not created, no elements to be added to the group");
                return;
            }

            // Scans the whole id set, not only the items being added. It takes the first element
            // whose PartTypeQpd is positive, and -1 means none has one.
            int partClassId = GetPartClassId(uniqueIds);
            if (partClassId < 0)
            {
                Result.addResultMessage(name + ": " + CRevString.localStr(74730, "Group was not created, Part class reading failed"), 
                                        0, 
                                        CRevResultMessage.ResultType.INFO);
                MTrace.WriteLine(MTrace.Note, name + ": Group was not created, Part class reading failed");
                return;
            }

            var grp = new ElementGroup();
            grp.Name = name;
            grp.PartClassId = partClassId;
            grp.DeviceList.AddRange(addingItems.Keys.ToList());
            // The populated ElementGroup is copied into the entry that groups.AddGroup returns.
            groups!.AddGroup()?.UpdateFrom(grp);
            
            GroupNewDevicesToDialog(name, addingItems.Values.ToList());
            Result.addResultMessage(name + ": " + CRevString.localStr(74732, "Group created"), 0, CRevResultMessage.ResultType.END_OK);
            MTrace.WriteLine(MTrace.Note, name + ": Group created");
            // Marks the name so it is not created again if a later loop or edit reaches it.
            updatedGroups.Add(name);
        }

        /// <summary>
        /// Removes the group from the in-memory list; the change is stored only when Update saves.
        /// </summary>
        private void RemoveGroup(ElementGroup group)
        {
            if (group == null)
            {
                return;
            }

            groups!.GroupList!.Remove(group);
            Result.addResultMessage(group.Name + ": " + CRevString.localStr(74710, "Group is empty, removed from the list"), 
                                    0, 
                                    CRevResultMessage.ResultType.INFO);
        }

        /// <summary>
        /// Entry for a set of circuits. It is also called recursively for circuits fed from a
        /// panel, so circuitsToUpdate is what ends the recursion when a circuit comes up again.
        /// </summary>
        private void FetchGroupsToUpdate(IEnumerable<ElectricalSystem>? circuits)
        {
            if (circuits == null || !circuits.Any())
            {
                return;
            }

            foreach (var circuit in circuits)
            {
                // Ids are compared as strings produced by ElemId.ValueToStr, so the same circuit
                // reached by two paths is walked once.
                if (!circuitsToUpdate.Contains(ElemId.ValueToStr(circuit.Id)))
                {
                    circuitsToUpdate.Add(ElemId.ValueToStr(circuit.Id));
                    FetchGroupsToUpdate(circuit);
                }
            }
        }

        /// <summary>
        /// Walks the elements connected to one circuit. Panels are followed into their own
        /// circuits, and every other element is tried as a device.
        /// </summary>
        private void FetchGroupsToUpdate(ElectricalSystem circuit)
        {
            if (circuit == null)
            {
                return;
            }

            foreach (Element element in circuit.Elements)
            {
                // A panel fed by this circuit sends the walk down to the circuits ElementIter
                // returns for that panel, so selecting an upstream circuit also covers the groups
                // below it.
                if (ElectricalPanel.IsElectricalPanel(element))
                {
                    FetchGroupsToUpdate(ElementIter.ElectricalSystems(Document, element, false));
                    continue;
                }
                FetchGroupToUpdate(element, circuit);
            }
        }

        /// <summary>
        /// Queues the group that this device belongs in. Only valid family instances with a type
        /// are considered.
        /// </summary>
        private void FetchGroupToUpdate(Element elem, ElectricalSystem circuit)
        {
            if (circuit == null)
            {
                return;
            }

            if (elem == null || !elem.IsValidObject)
            {
                return;
            }

            if (elem is not FamilyInstance device)
            {
                return;
            }

            if (device.Symbol == null)
            {
                return;
            }

            // Null when the panel name, circuit number or mark is empty. Example: panel LP1,
            // circuit 12 and mark A give LP1-12-A.
            var grpName = CreateDeviceGroupName(circuit, device);
            if (string.IsNullOrEmpty(grpName))
            {
                MTrace.WriteLine(MTrace.Error, "Group name creation Failed");
                // When no name can be built, for example because the mark was cleared, the
                // device's current group is still queued if its name decodes against the
                // document's circuits, so the group can be rechecked and pruned.
                var existingGrp = groups!.FindGroup(elem.UniqueId);
                if (existingGrp == null || string.IsNullOrEmpty(existingGrp.Name))
                {
                    return;
                }

                if (groupsToUpdate.ContainsKey(existingGrp.Name))
                {
                    return;
                }

                // A name that cannot be decoded is treated as a manual group and left alone.
                if (IsAutoCreatedGroup(existingGrp, out VirtualDeviceGroup virtualGrp))
                {
                    groupsToUpdate.Add(existingGrp.Name, virtualGrp);
                }
                return;
            }

            // The indexer returns a copy of the struct, but Devices is the shared set, so Add
            // updates the stored entry.
            if (groupsToUpdate.ContainsKey(grpName))
            {
                groupsToUpdate[grpName].Devices!.Add(device.UniqueId);
            }
            else
            {
                // The first device for a name fixes the circuit and the three name parts stored in
                // the entry.
                groupsToUpdate.Add(grpName,
                                   new VirtualDeviceGroup(true,
                                                          circuit,
                                                          DefineFirstPartForGroupName(circuit),
                                                          DefineSecondPartForGroupName(circuit),
                                                          DefineThirdPartForGroupName(device),
                                                          new HashSet<string> { device.UniqueId }));
            }
        }

        /// <summary>
        /// Decodes a stored group name against every circuit in the document. It returns true
        /// whenever a circuit matches the first two parts, even if no device matches the mark; in
        /// that case InUse stays false, which tells EditGroup to remove the group.
        /// </summary>
        private bool IsAutoCreatedGroup(ElementGroup existingGrp, out VirtualDeviceGroup virtualGrp)
        {
            virtualGrp = new VirtualDeviceGroup();
            virtualGrp.InUse = false;
            
            if (existingGrp == null || string.IsNullOrEmpty(existingGrp.Name))
            {
                return false;
            }

            // Also returns the offset at which the mark part starts, used for the device check
            // below.
            if (!SelectCctMatchedToGrpName(existingGrp.Name, allCircuits, out var indexStartToCheck, out var circuit))
            {
                return false;
            }

            if (circuit == null)
            {
                return false;
            }

            // Only devices of the decoded circuit are candidates, and the first match fills in the
            // name parts.
            foreach (Element circuitElement in circuit.Elements)
            {
                if (IsInstanceMatchedToThirdPrtOfGrpName(circuitElement as FamilyInstance, existingGrp.Name, indexStartToCheck))
                {
                    // Later matches only add their id, because the name parts are already set from
                    // the first match.
                    if (virtualGrp.InUse)
                    {
                        virtualGrp.Devices?.Add(circuitElement.UniqueId);
                        continue;
                    }
                    virtualGrp.InUse = true;
                    virtualGrp.PanelName = DefineFirstPartForGroupName(circuit);
                    virtualGrp.CircuitNumber = DefineSecondPartForGroupName(circuit);
                    virtualGrp.DeviceDes = DefineThirdPartForGroupName(circuitElement as FamilyInstance);
                    virtualGrp.Circuit = circuit;
                    virtualGrp.Devices = new HashSet<string> { circuitElement.UniqueId };
                }
            }
            // True here means the name followed the generated pattern, not that any device still
            // matches it.
            return true;
        }

        /// <summary>
        /// Prunes a group's current members. As a side effect it removes members that are already
        /// present from the shared groupData.Devices, leaving only devices still to be added. It
        /// returns false when two or more members carry a schematic link.
        /// </summary>
        private bool CheckExistingDevices(ElementGroup group, VirtualDeviceGroup groupData, out int numberOfLinkedElements)
        {
            if (group == null || group.DeviceList == null)
            {
                numberOfLinkedElements = 0;
                return false;
            }

            var linkedElements = new HashSet<Element>();

            // A copy is iterated because RemoveDevice changes DeviceList inside the loop.
            var groupItems = group.DeviceList.ToHashSet();
            foreach (var item in groupItems)
            {
                if (item is ElementGroupItem)
                {
                    // Members are stored by unique id. An id that no longer resolves means the
                    // element was deleted.
                    var ele = Document.GetElement(item.UniqueId);
                    if (ele == null)
                    {
                        group.RemoveDevice(item.UniqueId);
                        Result.addResultMessage(group.Name + ": " + CRevString.localStr(74716, "The element is missing. It has been removed from the group"), 
                                                0, 
                                                CRevResultMessage.ResultType.INFO);
                        MTrace.WriteLine(MTrace.Note, group.Name + ": The element is missing. It has been removed from the group");
                        continue;
                    }

                    if (!ele.IsValidObject)
                    {
                        group.RemoveDevice(item.UniqueId);
                        Result.addResultMessage(group.Name + ": " + CRevString.localStr(74718, "Invalid device. It has been removed from the group"), 
                                                0, 
                                                CRevResultMessage.ResultType.INFO);
                        MTrace.WriteLine(MTrace.Note, group.Name + ": Invalid device. It has been removed from the group");
                        continue;
                    }

                    // Taking the id out of the shared set means EditGroup later sees only devices
                    // that are not yet members.
                    if (groupData.Devices is not null && groupData.Devices.Contains(ele.UniqueId))
                    {
                        groupData.Devices.Remove(ele.UniqueId);
                    }
                    else if (IsRemoveExistingDevice(group, ele, groupData, out var errMsg))
                    {
                        // Removal happens only when a reason was given. A true result with a null
                        // message, for example when the name parts are missing, keeps the member.
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            group.RemoveDevice(item.UniqueId);
                            Result.addResultMessage(group.Name + ": " + errMsg, 0, CRevResultMessage.ResultType.INFO, ele);
                            MTrace.WriteLine(MTrace.Note, group.Name + ": " + errMsg);
                            continue;
                        }
                    }
                    // Pruned members never reach this point, so only members that stay are counted
                    // as linked elements.
                    if (!string.IsNullOrEmpty(CRevSchematicUtils.linkIdFromElement(ele).UniqueId))
                    {
                        linkedElements.Add(ele);
                    }
                }
            }

            // Zero or one linked member is allowed, and the count is passed on so that adding
            // devices cannot push it past one.
            numberOfLinkedElements = linkedElements.Count;
            // Every linked member is reported, with the element attached, so the user can find the
            // conflict.
            if (numberOfLinkedElements < 2)
            {
                return true;
            }

            foreach (Element linkedElement in linkedElements)
            {
                Result.addResultMessage(group.Name + ": " + CRevString.localStr(74714, "The Group contains too many linked elements. It should contain one linked element"), 
                                        0, 
                                        CRevResultMessage.ResultType.ERROR, 
                                        linkedElement);
                MTrace.WriteLine(MTrace.Error, group.Name + ": The Group contains too many linked elements. It should contain one linked element");
            }
            return false;
        }

        /// <summary>
        /// Returns true when a member should leave the group, with errorMsg as the reason. A device
        /// with no circuit is always reported for removal.
        /// </summary>
        private bool IsRemoveExistingDevice(ElementGroup group, Element elem, VirtualDeviceGroup groupData, out string errorMsg)
        {
            errorMsg = null;
            if (group == null || elem == null || !elem.IsValidObject)
            {
                return true;
            }
            
            // Uses every circuit the device is connected to, so a device on several circuits is
            // kept if any of them fits.
            if (!FetchCircuitsFromDevice(elem as FamilyInstance, out var circuits))
            {
                errorMsg = CRevString.localStr(74720, "Element not part of the circuit has been removed from the group");
                return true;
            }

            // Missing name parts mean the entry came from IsAutoCreatedGroup without a matching
            // device, so the stored group name is decoded instead.
            if (string.IsNullOrEmpty(groupData.PanelName) || string.IsNullOrEmpty(groupData.CircuitNumber) || string.IsNullOrEmpty(groupData.DeviceDes))
            {
                return !IsAllowToGroup(elem, group.Name, circuits, groupData, out errorMsg);
            }

            return !IsAllowToGroup(elem, circuits, groupData, out errorMsg);
        }

        /// <summary>
        /// Checks a device against a decoded group name. errorMsg says which part failed: the
        /// circuit parts or the mark.
        /// </summary>
        private bool IsAllowToGroup(Element? elem, string groupName, IEnumerable<ElectricalSystem>? circuits, VirtualDeviceGroup groupData, out string errorMsg)
        {
            errorMsg = null;
            if (elem == null || string.IsNullOrEmpty(groupName))
            {
                return false;
            }

            if (circuits == null || !circuits.Any())
            {
                return false;
            }

            // Only the device's own circuits are searched, so a name pointing at another circuit
            // gives the not-in-circuit reason.
            if (!SelectCctMatchedToGrpName(groupName, circuits, out var indexToStartChecking, out var circuitMatchedToDeviceGrp))
            {
                errorMsg = CRevString.localStr(74720, "Element not part of the circuit has been removed from the group");
                return false;
            }

            if (circuitMatchedToDeviceGrp == null)
            {
                errorMsg = CRevString.localStr(74720, "Element not part of the circuit has been removed from the group");
                return false;
            }

            // The mark must end the name exactly at the computed offset, as described for
            // IsInstanceMatchedToThirdPrtOfGrpName.
            if (IsInstanceMatchedToThirdPrtOfGrpName(elem as FamilyInstance, groupName, indexToStartChecking))
            {
                groupData.InUse = true;
                groupData.PanelName = DefineFirstPartForGroupName(circuitMatchedToDeviceGrp);
                groupData.CircuitNumber = DefineSecondPartForGroupName(circuitMatchedToDeviceGrp);
                groupData.DeviceDes = DefineThirdPartForGroupName(elem as FamilyInstance);
                groupData.Circuit = circuitMatchedToDeviceGrp;
                return true;
            }
            errorMsg = CRevString.localStr(74722, "Element with different object type has been removed from the group");
            return false;
        }
        
        /// <summary>
        /// Compares a device with the stored name parts across all of its circuits. errorMsg keeps
        /// the reason from the last circuit that failed, and any full match returns true with an
        /// empty message.
        /// </summary>
        private bool IsAllowToGroup(Element elem, IEnumerable<ElectricalSystem> circuits, VirtualDeviceGroup groupData, out string errorMsg)
        {
            errorMsg = null;
            if (elem == null)
            {
                return false;
            }

            if (!groupData.InUse)
            {
                return false;
            }

            if (circuits == null || !circuits.Any())
            {
                return false;
            }

            // Panel and circuit number come from each circuit, and the mark comes from the
            // device's type.
            foreach (var circuit in circuits)
            {
                if (!groupData.PanelName.Equals(DefineFirstPartForGroupName(circuit)))
                {
                    errorMsg = CRevString.localStr(74720, "Element not part of the circuit has been removed from the group");
                    continue;
                }

                if (!groupData.CircuitNumber.Equals(DefineSecondPartForGroupName(circuit)))
                {
                    errorMsg = CRevString.localStr(74720, "Element not part of the circuit has been removed from the group");
                    continue;
                }

                if (!groupData.DeviceDes.Equals(DefineThirdPartForGroupName(elem as FamilyInstance)))
                {
                    errorMsg = CRevString.localStr(74722, "Element with different object type has been removed from the group");
                    continue;
                }

                // The empty string, not null, signals a match to callers that test the message.
                errorMsg = string.Empty;
                return true;
            }
            // Reached when the device has no circuit that fits; errorMsg holds the last mismatch
            // found.
            return false;
        }

        /// <summary>
        /// Decodes panel and circuit number from the front of a name by trying real circuit names,
        /// which works even when parts contain hyphens. Example with LP1-12-A: LP1- matches at 0,
        /// giving offset 3+1=4; 12- matches at 4, giving offset 4+2+1=7, where the mark starts.
        /// </summary>
        private bool SelectCctMatchedToGrpName(string groupName, IEnumerable<ElectricalSystem>? circuits, out int indexToStartChecking, out ElectricalSystem? circuitMatchedToDeviceGrp)
        {
            indexToStartChecking = 0;
            circuitMatchedToDeviceGrp = null;

            if (string.IsNullOrEmpty(groupName))
            {
                return false;
            }

            if (circuits == null || !circuits.Any())
            {
                return false;
            }

            // Name has three parts. The first part is the Distribution panel name i.e. the name of the Panel where 
            // the circuits are linked. The second part is the circuit number. Third part is device instance mark.
            // We need to select the circuit where the first part of the group name matches.
            var matchedCircuits = SelectCctsMatchedToFirstPrtOfGrpName(groupName, indexToStartChecking, circuits);
            if (matchedCircuits == null || matchedCircuits.Count < 1)
            {
                return false;
            }

            // The offset comes from the first matched circuit's panel name. Every match found its
            // panel name plus hyphen at index 0.
            indexToStartChecking = DefineFirstPartForGroupName(matchedCircuits[0]).Length + StringConnector().Length;
            if (!SelectCctsMatchedToSecondPrtOfGrpName(groupName, indexToStartChecking, matchedCircuits, out circuitMatchedToDeviceGrp))
            {
                return false;
            }

            if (circuitMatchedToDeviceGrp == null)
            {
                return false;
            }

            // Leaves indexToStartChecking at the first character of the mark.
            indexToStartChecking = indexToStartChecking + DefineSecondPartForGroupName(circuitMatchedToDeviceGrp).Length + StringConnector().Length;
            return true;
        }

        /// <summary>
        /// Panels are matched from the start of the name, offset 0.
        /// </summary>
        private List<ElectricalSystem> SelectCctsMatchedToFirstPrtOfGrpName(string groupName, int startIndex, IEnumerable<ElectricalSystem> circuits)
        {
            return SelectCctsMatchedWithGroupName(groupName, startIndex, true, circuits);
        }

        /// <summary>
        /// Several circuits can share a number under the same panel name; the first match is taken.
        /// </summary>
        private bool SelectCctsMatchedToSecondPrtOfGrpName(string groupName, int startIndex, IEnumerable<ElectricalSystem> circuits, out ElectricalSystem? circuitMatchedToDeviceGrp)
        {
            List<ElectricalSystem> matchingCircuits = SelectCctsMatchedWithGroupName(groupName, startIndex, false, circuits);

            if (matchingCircuits == null || matchingCircuits.Count < 1)
            {
                circuitMatchedToDeviceGrp = null;
                return false;
            }

            circuitMatchedToDeviceGrp = matchingCircuits[0];
            return true;
        }

        /// <summary>
        /// Returns the circuits whose chosen part, followed by a hyphen, sits exactly at startIndex
        /// in the name. It returns null for bad input and an empty list when nothing matches.
        /// </summary>
        private List<ElectricalSystem> SelectCctsMatchedWithGroupName(string grpName, int startIndex, bool IsFirstPart, IEnumerable<ElectricalSystem> circuits)
        {
            if (string.IsNullOrEmpty(grpName))
            {
                return null;
            }

            if (startIndex < 0)
            {
                return null;
            }

            if (circuits == null || !circuits.Any())
            {
                return null;
            }

            var selectedCircuits = new List<ElectricalSystem>();
            foreach (var circuit in circuits)
            {
                // Skips null entries, because a type test is false for null.
                if (circuit is not ElectricalSystem)
                {
                    continue;
                }
                string groupNamePart;
                if (IsFirstPart)
                {
                    groupNamePart = DefineFirstPartForGroupName(circuit);
                }
                else
                {
                    groupNamePart = DefineSecondPartForGroupName(circuit);
                }

                if (string.IsNullOrEmpty(groupNamePart))
                {
                    continue;
                }

                // IndexOf finds the first hit at or after startIndex, so requiring it to equal
                // startIndex makes this an anchored prefix test.
                var indexHit = grpName.IndexOf(groupNamePart + StringConnector(), startIndex);

                if (indexHit >= 0 && indexHit == startIndex)
                {
                    selectedCircuits.Add(circuit);
                }
            }
            return selectedCircuits;
        }

        /// <summary>
        /// Checks that the instance's mark is the whole tail of the name. With LP1-12-A and a start
        /// of 7, the mark A passes; mark 2-A ends the name too but fails the length check, since
        /// 7+3 is not 8.
        /// </summary>
        private bool IsInstanceMatchedToThirdPrtOfGrpName(FamilyInstance instance, string grpName, int startIndexOfThirdPrt)
        {
            if (instance == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(grpName))
            {
                return false;
            }

            if (startIndexOfThirdPrt < 0)
            {
                return false;
            }

            var instanceMark = DefineThirdPartForGroupName(instance);
            if (string.IsNullOrEmpty(instanceMark))
            {
                return false;
            }

            // The hyphen is included, so the mark must be a whole part, not just the end of a
            // longer part.
            if (!grpName.EndsWith(StringConnector() + instanceMark))
            {
                return false;
            }

            // Pins the mark to the decoded position, so extra text between the circuit number and
            // the mark is rejected.
            if (grpName.Length != startIndexOfThirdPrt + instanceMark.Length)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns candidate ids into new group items paired with their elements. Free devices are
        /// taken, devices in this group are skipped, and devices held by another group are taken
        /// only if editing that group releases them. The linked-element counter is threaded through
        /// by ref.
        /// </summary>
        private Dictionary<ElementGroupItem, Element> FilterNonGroupedDevices(HashSet<string> uniqueIds, ElementGroup? group, string grpName, int numberOfLinkedElements)
        {
            if (uniqueIds == null || uniqueIds.Count < 1)
            {
                return null;
            }

            if (string.IsNullOrEmpty(grpName))
            {
                return null;
            }

            var items = new Dictionary<ElementGroupItem, Element>();
            foreach (var uniqueId in uniqueIds)
            {
                if (string.IsNullOrEmpty(uniqueId))
                {
                    continue;
                }

                // Membership is checked across all groups, so a device never ends up in two
                // groups.
                var existGrp = groups!.FindGroup(uniqueId);
                if (existGrp == null)
                {
                    if (CreateNewGrpItem(grpName, uniqueId, ref numberOfLinkedElements, 
                                         out var item, out var ele))
                    {
                        items.Add(item, ele);
                    }
                    continue;
                }

                // Already a member, so nothing is added and nothing is reported.
                if (group is not null && existGrp.Equals(group))
                {
                    continue;
                }

                // A group that has already been processed is not reopened, so the device stays
                // there and a warning is recorded.
                if (updatedGroups.Contains(existGrp.Name))
                {
                    DeviceAddingFailedMsgToDialog(grpName, uniqueId);
                    continue;
                }

                // The owning group is edited when it is queued in this run, or when its name still
                // decodes as a generated name, so a device that no longer fits it can move.
                if (groupsToUpdate.TryGetValue(existGrp.Name, out var grpData) || 
                    IsAutoCreatedGroup(existGrp, out grpData))
                {
                    EditExistingGroup(existGrp, grpData);

                    // Looked up again because the edit may have pruned the device or removed the
                    // whole group.
                    existGrp = groups!.FindGroup(uniqueId);
                    if (existGrp == null)
                    {
                        if (CreateNewGrpItem(grpName, uniqueId, ref numberOfLinkedElements, 
                                             out var item, out var ele))
                        {
                            items.Add(item, ele);
                        }
                        continue;
                    }
                }
                // Reached when the other group is manual or kept the device after its edit.
                DeviceAddingFailedMsgToDialog(grpName, uniqueId);
            }
            return items;
        }

        /// <summary>
        /// Records a warning with the element attached, so the user can select it from the report;
        /// ids that no longer resolve are skipped.
        /// </summary>
        private void DeviceAddingFailedMsgToDialog(string groupName, string eleUniqueId)
        {
            if (string.IsNullOrEmpty(groupName) || string.IsNullOrEmpty(eleUniqueId))
            {
                return;
            }

            var ele = Document.GetElement(eleUniqueId);
            if (ele == null || !ele.IsValidObject)
            {
                return;
            }

            Result.addResultMessage(groupName + ": " + CRevString.localStr(74726, "Failed to add the element to the group. The element is already in another group"),
                                    0, CRevResultMessage.ResultType.WARNING, ele);
            MTrace.WriteLine(MTrace.Note, groupName + ": Failed to add the element to the group. The element is already in another group");
        }

        /// <summary>
        /// Records an info line that the group was kept and checked, whether or not its membership
        /// changed.
        /// </summary>
        private void UpdatedMsgToDialog(string grpName)
        {
            if (string.IsNullOrEmpty(grpName))
            {
                return;
            }

            Result.addResultMessage(grpName + ": " + CRevString.localStr(74712, "Group updated"),
                                    0, CRevResultMessage.ResultType.INFO);
            MTrace.WriteLine(MTrace.Note, grpName + ": Group updated");
        }

        /// <summary>
        /// Records one message per added element, each carrying the element so the report can point
        /// at it.
        /// </summary>
        private void GroupNewDevicesToDialog(string grpName, IEnumerable<Element>? elements)
        {
            if (string.IsNullOrEmpty(grpName))
            {
                return;
            }

            foreach (var element in elements)
            {
                Result.addResultMessage(grpName + ": " + CRevString.localStr(74734, "The element has been added to the group"),
                                        0, CRevResultMessage.ResultType.INFO, element);
                MTrace.WriteLine(MTrace.Note, grpName + ": The element has been added to the group");
            }
        }

        #region LowLevelMethods

        /// <summary>
        /// Builds one group item for an id. The element must resolve, and a linked element is
        /// refused once the group already counts one. The ref counter is increased for each linked
        /// element accepted.
        /// </summary>
        private bool CreateNewGrpItem(string grpname, string uniqueId, ref int numberOfLinkedElements, out ElementGroupItem dev, out Element ele)
        {
            dev = null;
            ele = null;

            if (string.IsNullOrEmpty(grpname) || string.IsNullOrEmpty(uniqueId))
            {
                return false;
            }

            ele = Document.GetElement(uniqueId);
            if (ele == null || !ele.IsValidObject)
            {
                return false;
            }

            // A non-empty link id from linkIdFromElement means the element carries a schematic
            // link.
            if (!string.IsNullOrEmpty(CRevSchematicUtils.linkIdFromElement(ele).UniqueId))
            {
                // Example: the group already holds one linked member, so the count is 1 and a
                // second linked device is refused with a warning.
                if (numberOfLinkedElements > 0)
                {
                    Result.addResultMessage(grpname + ": " + CRevString.localStr(74724, "Failed to add the element to the group. The element already has a link to some other element"),
                                            0, CRevResultMessage.ResultType.WARNING, ele);
                    MTrace.WriteLine(MTrace.Error, grpname + ": Failed to add the element to the group. The element already has a link to some other element");
                    return false;
                }
                // Increasing the counter here means a later linked id in the same call is refused.
                numberOfLinkedElements++;
            }
            dev = new ElementGroupItem(uniqueId);
            // Lets the group manager fill the item's data from the current element before it is
            // stored.
            groupManager.updateChangingDeviceData(dev);
            return true;
        }

        /// <summary>
        /// The panel part is the name of the circuit's BaseEquipment, the panel feeding the
        /// circuit; an unconnected circuit gives null.
        /// </summary>
        private string? DefineFirstPartForGroupName(ElectricalSystem circuit)
        {
            if (circuit == null)
            {
                return null;
            }

            if (circuit.BaseEquipment == null)
            {
                return null;
            }

            return circuit.BaseEquipment.Name;
        }

        /// <summary>
        /// The circuit number as Revit reports it for the circuit.
        /// </summary>
        private string? DefineSecondPartForGroupName(ElectricalSystem circuit)
        {
            if (circuit == null)
            {
                return null;
            }

            return circuit.CircuitNumber;
        }

        /// <summary>
        /// Reads the DOOR_NUMBER parameter from the family type, not the instance, so every
        /// instance of one type shares the same mark. It returns an empty string when the parameter
        /// cannot be read.
        /// </summary>
        private string? DefineThirdPartForGroupName(FamilyInstance device)
        {
            if (device == null)
            {
                return null;
            }

            string instanceMark = String.Empty;
            // The out value is used only on success, leaving the empty-string default otherwise.
            if (CElementParameters.tryGetValue<string>(device.Symbol, BuiltInParameter.DOOR_NUMBER, out var mark)) instanceMark = mark;
            return instanceMark;
        }

        /// <summary>
        /// Returns null when any part is empty, so every generated name has three non-empty parts;
        /// FetchGroupToUpdate then falls back to the device's existing group.
        /// </summary>
        private string? CreateDeviceGroupName(ElectricalSystem circuit, FamilyInstance device)
        {
            // Create new group name. The group name will be the sum of the panel name, circuit number and 
            // device instance mark joined by the StringConnector.
            var distPanelName = DefineFirstPartForGroupName(circuit);
            if (string.IsNullOrEmpty(distPanelName))
            {
                return null;
            }

            var circuitNumber = DefineSecondPartForGroupName(circuit);
            if (string.IsNullOrEmpty(circuitNumber))
            {
                return null;
            }

            var instanceMark = DefineThirdPartForGroupName(device);
            if (string.IsNullOrEmpty(instanceMark))
            {
                return null;
            }

            // Example: panel DP-2, circuit 5 and mark L1 give DP-2-5-L1. Splitting on hyphens
            // would be ambiguous, which is why names are decoded by matching real circuit names.
            return distPanelName + StringConnector() + circuitNumber + StringConnector() + instanceMark;
        }

        /// <summary>
        /// Returns the first positive PartTypeQpd among the ids in set order. Unresolved or invalid
        /// ids are skipped, and -1 means none qualified.
        /// </summary>
        private int GetPartClassId(HashSet<string> uniqueIds)
        {
            if (uniqueIds == null)
            {
                return -1;
            }

            foreach(var uniqueId in uniqueIds)
            {

                var cctElement = Document.GetElement(uniqueId);
                if (cctElement != null && cctElement.IsValidObject)
                {
                    var detailedElement = new CRevElement(cctElement);
                    // Zero or negative values are treated as unknown, and the loop moves on to the
                    // next element.
                    int partType = detailedElement.PartTypeQpd;
                    if (partType > 0)
                    {
                        return partType;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Maps a selection to circuits: panels give the circuits ElementIter returns for them,
        /// circuits stand for themselves, and devices give every circuit their MEP model is
        /// connected to. Elements outside the electrical categories are ignored.
        /// </summary>
        private IEnumerable<ElectricalSystem>? FetchCircuits(IEnumerable<Element>? elements)
        {
            MTrace.WriteLine(MTrace.Note, "Fetch circuits");
            if (elements == null || !elements.Any())
            {
                return null;
            }

            var elementFilter = ElectricalFilter();
            var circuits = new List<ElectricalSystem>();

            foreach (var element in elements)
            {
                // The category filter drops non-electrical elements before the heavier CRevElement
                // wrapper is built.
                if (element is null || !element.IsValidObject || !elementFilter.AllowElement(element))
                {
                    continue;
                }

                var detailedElement = CRevElementFactory.instance.createDetailedElement(element);
                if (detailedElement == null)
                {
                    continue;
                }

                // Panels are checked before circuits and devices, so a panel contributes its
                // circuits and not its own supply circuits.
                if (detailedElement.isElectricalPanel())
                {
                    var cctsFromPanel = ElementIter.ElectricalSystems(Document, element, false);
                    if (cctsFromPanel != null && cctsFromPanel.Count >= 1)
                    {
                        circuits.AddRange(cctsFromPanel);
                    }
                    continue;
                }
                
                // The Revit type check makes sure only real ElectricalSystem objects are added.
                if (detailedElement.isElectricalCircuit())
                {
                    if (element is ElectricalSystem circuit)
                    {
                        circuits.Add(circuit);
                    }
                    continue;
                }

                // The bool result is not needed, because the out value is checked directly;
                // non-instances pass as null and yield nothing.
                FetchCircuitsFromDevice(element as FamilyInstance, out var cctsFormDevices);
                if (cctsFormDevices != null && cctsFormDevices.Any())
                {
                    circuits.AddRange(cctsFormDevices);
                }
            }

            // Removes duplicates by element id, keeping the first occurrence, when a circuit is
            // reached through several selected elements. The query is lazy and runs again on every
            // enumeration.
            return circuits.GroupBy(x => x.Id).Select(x => x.First());
        }

        /// <summary>
        /// True only when the instance has an MEP model connected to at least one electrical
        /// system; callers treat false as the device not being part of a circuit.
        /// </summary>
        private bool FetchCircuitsFromDevice(FamilyInstance instance, out IEnumerable<ElectricalSystem>? circuits)
        {
            circuits = null;

            if (instance == null)
            {
                return false;
            }

            if (instance.MEPModel == null)
            {
                return false;
            }

            // Covers every system the model reports, so a device fed by several circuits can be
            // checked against each one.
            circuits = ElectricalUtils.GetAllElectricalSystems(instance.MEPModel);
            if (circuits == null || !circuits.Any())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts electrical device categories plus circuits, so a selection may mix devices,
        /// panels and circuits.
        /// </summary>
        private CRevElementFilter ElectricalFilter()
        {
            var cats = CRevCategoryGroupUtils.allElectricalDevices;
            cats.Add(BuiltInCategory.OST_ElectricalCircuit);

            var electricalFilter = new CRevElementFilter();
            electricalFilter.addRule(new CRevCategoryFilterRule(cats));
            return electricalFilter;
        }

        /// <summary>
        /// Separator between the three name parts. Offsets in the decoding code add its length, so
        /// they follow any change to this value.
        /// </summary>
        private string StringConnector() 
        { 
            return "-";
        }

        #endregion

        #endregion
    }
}
