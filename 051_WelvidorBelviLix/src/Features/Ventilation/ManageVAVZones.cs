/*
 * Manages VAV zones by reusing the water device group manager for air terminals and mechanical
 * equipment in supply and return air systems. Devices can be added to a group by picking HVAC
 * zones, by walking a duct branch, or through the base class's picking modes. Cancelling a pick in
 * any of these modes yields an empty list. The OpenSchedules interrupt opens a schedules window,
 * and every other interrupt is passed to the base class.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Features.Common.BranchTools;
using Welvidor.BelviLix.Features.Piping;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils.Trace;
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.Views.Utils;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Welvidor.BelviLix.Features.Ventilation
{
    public class ManageVAVZones : ManageWaterDeviceGroups
    {
        /// <summary>
        /// Static, so every instance of this manager gives the schedules window the same
        /// configuration id.
        /// </summary>
        private static string sessionVmId = Guid.NewGuid().ToString();
        public ManageVAVZones(UIApplication uiApp) : base(uiApp, ViewDiscipline.Mechanical)
        {
            // HVAC zones in the document are read once, when the manager is built.
            RevitZones = Document.ElementInstances(BuiltInCategory.OST_HVAC_Zones);
        }

        /// <summary>
        /// Each of these getters returns a new list. Categories and PartClasses also drive the
        /// device filters in AddByZone and AddByBranch.
        /// </summary>
        public override List<BuiltInCategory> Categories
        {
            get
            {
                return new List<BuiltInCategory>()
                {
                    BuiltInCategory.OST_DuctTerminal, BuiltInCategory.OST_MechanicalEquipment
                };
            }
        }

        public override List<int> PartClasses
        {
            get
            {
                return new List<int>() { 201, 202, 401 };
            }
        }

        public override List<MEPSystemClassification> SystemClassifications
        {
            get
            {
                return new List<MEPSystemClassification>()
                {
                     MEPSystemClassification.SupplyAir, MEPSystemClassification.ReturnAir
                };
            }
        }

        protected override string PickElementsByRectangleText => CRevString.localStr(62888, "Drag to select an air terminal.");
        protected override string PickObjectText => CRevString.localStr(62890, "Pick an air terminal.");

        /// <summary>
        /// Null when Groups is not a VAVZones instance.
        /// </summary>
        private VAVZones VavZones => Groups as VAVZones;

        /// <summary>
        /// Created on the first call and cached in GroupManager; later calls return the same
        /// manager.
        /// </summary>
        protected override CRevDomesticWaterDeviceGroupMngr DeviceGroupManager()
        {
            if (GroupManager == null)
            {
                GroupManager = new CRevVAVDeviceGroupMngr(Document);
            }

            return GroupManager;
        }

        protected override void HandleInteruptOperations(WaterDeviceGroupManageInterupt oper, DomesticWaterDeviceGroup activeGroup)
        {
            if (oper == WaterDeviceGroupManageInterupt.OpenSchedules)
            {
                OpenSchedules();
            }
            else
            {
                base.HandleInteruptOperations(oper, activeGroup);
            }
        }

        /// <summary>
        /// Cancelling a pick in any mode throws OperationCanceledException. It is turned into an
        /// empty list here, so the caller adds nothing.
        /// </summary>
        protected override List<FamilyInstance> PickDevices(EditWaterDeviceGroupVM vm)
        {
            try
            {
                List<FamilyInstance>? fittings = null;
                if (vm.AddingMode == WaterDeviceGroupAddMode.PickZone)
                {
                    fittings = AddByZone(vm);
                }
                else if (vm.AddingMode == WaterDeviceGroupAddMode.PickBranch)
                {
                    fittings = AddByBranch();
                }
                else
                {
                    fittings = base.PickDevices(vm);
                }
                return fittings;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return new List<FamilyInstance>();
            }
        }

        /// <summary>
        /// Collects every instance of Categories that passes PartClasses and sits in a space whose
        /// zone was selected. The first selected zone's text becomes the group name only if the
        /// group has no name yet. The view model is reset to single-add mode whether or not zones
        /// were chosen.
        /// </summary>
        private List<FamilyInstance> AddByZone(EditWaterDeviceGroupVM vm)
        {
            List<FamilyInstance> list = new List<FamilyInstance>();
            var  newName = string.Empty;
            if (vm.SelectZones(out List<SimpleItemVM>? zones))
            {
                var zoneIds = new HashSet<ElementId>();
                zones.ForEach(item =>
                {
                    // Items that are not element-backed, or have no attachment, are skipped.
                    var selectItem = item as SimpleItemVM<Autodesk.Revit.DB.Element>;
                    var element = selectItem?.Attachment;

                    if(element != null)
                    {
                        zoneIds.Add(element.Id);
                    }
                });

                if(zones.Count > 0)
                {
                    newName = zones[0].Text1;
                }

                FilteredElementCollector filter = new FilteredElementCollector(Document);
                List<Element> elements = Document.ElementInstances(Categories);
                var partclassFilter = new CRevPartClassFilterRule(PartClasses);

                elements.ForEach(element =>
                {
                    if (partclassFilter.AllowElement(element))
                    {
                        var familyInstance = element as FamilyInstance;
                        Space? space;

                        // Instances without a space, or whose space has no zone, never match,
                        // because the zone id set holds no null.
                        if (familyInstance.TryGetSpace(out space))
                        {
                            if(zoneIds.Contains(space?.Zone?.Id))
                            {
                                list.Add(familyInstance);
                            }
                        }
                    }
                });

                if (!string.IsNullOrEmpty(newName) && string.IsNullOrEmpty(vm.Name.Value))
                {
                    vm.Name.Value = newName;
                }
            }

            vm.ResetToAddSingle();
            return list;
        }

        /// <summary>
        /// Lets the user pick duct branches, then returns the elements from the connectedDucts id
        /// lists that pass the category and part-class filter. An unsuccessful selection returns an
        /// empty list.
        /// </summary>
        private List<FamilyInstance> AddByBranch()
        {
            var list = new List<FamilyInstance>();

            // Ducts
            List<List<ElementId>>? connectedDucts = null;
            // Connected fitings, flanges, etc.
            List<List<ElementId>>? connectedFittings = null;
            // terminals
            List<List<ElementId>>? connectedTerminals = null;
            List<Connector>? firstSelecteConnectors = null;
            List<XYZ>? branchArrows = null;
            bool cancelledByUser = false;

            CRevElementFilter elemFilter = new CRevElementFilter();
            elemFilter.addRule(new CRevCategoryFilterRule(Categories));
            elemFilter.addRule(new CRevPartClassFilterRule(PartClasses));

            // Only duct curves can start a branch.
            var branchCategories = new List<BuiltInCategory>()
            {
                BuiltInCategory.OST_DuctCurves
            };

            string msg1 = CRevString.localStr(62892, "Select the first duct of a branch (the arrow shows the direction) and press Finish to gather the terminals in the branch");
            var success = BranchToolUtils.SelectBranches(UiDocument, ref connectedDucts, ref connectedFittings, ref connectedTerminals,
                ref firstSelecteConnectors, ref branchArrows, ref cancelledByUser, branchCategories, msg1);

            if (success)
            {
                connectedDucts.ForEach(idList =>
                {
                    idList.ForEach(id =>
                    {
                        var elem = Document.GetElement(id);
                        if (elemFilter.AllowElement(elem))
                        {
                            list.Add(elem as FamilyInstance);
                        }
                    });
                });
            }

            return list;
        }

        private void OpenSchedules()
        {
            var window = new VAVSchedulesWindow();

            // The schedules view model works on the current groups viewed as VAVZones.
            var vm = new ManageVAVSchedulesVM(VavZones);
            var config = WindowConfiguration.Create(vm, sessionVmId, WindowConfigurationFLags.SetOwner);

            // Closing the window without success only skips the trace message; nothing else
            // follows.
            var succ = WindowManager.Instance.ShowWindow(window, config);
            if (succ)
            {
                MTrace.WriteLine(MTrace.Note, "Schedule window closed successfully");
            }
        }

    }
}
