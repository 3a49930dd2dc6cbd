/*
 * Sets up a general element-group manager for schematic symbols, which are elements of the detail
 * components category. The constructor fixes the supported category and its localized name, and it
 * turns off adding by space. The pick filters restrict both group picking and element picking to
 * detail components. While a group is being edited, the element picker also gets a unique-id rule
 * built from the group's own devices and the devices held by other groups. Views are limited to
 * drafting views that are not templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.Features.Common
{
    public class ManageSchematicSymbolGroups : ManageElementGroups
    {
        /// <summary>
        /// Both identifiers are fresh GUIDs created once per process, so all instances share them,
        /// but they change from one session to the next.
        /// </summary>
        private static readonly string VmIdentifier = Guid.NewGuid().ToString();
        private static readonly string EditVmId = Guid.NewGuid().ToString();

        public ManageSchematicSymbolGroups(Autodesk.Revit.UI.UIApplication uiApp, CRevSymbolGroupManager grpMngr) : base(uiApp, grpMngr, null)
        {
            SupportedCategory = BuiltInCategory.OST_DetailComponents;
            CategoryName = CRevString.localStr(66192, "Schematic Symbol");
            AllowAddBySpace = false;
        }

        public override string MainVMIdentifier => VmIdentifier;

        public override string EditVMIdentifier => EditVmId;

        protected override CRevElementFilter GetGroupPickFilters()
        {
            var filter = new CRevElementFilter();
            filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_DetailComponents));

            return filter;
        }

        protected override void SetElementPickFilters(EditElementGroupVM vm)
        {
            // SelectionFilter outlives this call and is rebuilt for each edit, so the old rules
            // are cleared first; without this, category and id rules from earlier edits would pile
            // up.
            SelectionFilter.clearRules();

            List<BuiltInCategory> bics = new List<BuiltInCategory>();
            bics.Add(BuiltInCategory.OST_DetailComponents);
            SelectionFilter.addRule(new CRevCategoryFilterRule(bics));

            // The exclusion list joins the unique ids of the devices in the edited group with the
            // ids that Groups reports for other groups. When both are empty, no id rule is added
            // and only the category rule applies.
            List<string> uniqueIds = vm.DevicesCollection.Select(s => s.Attachment.UniqueId).ToList();
            List<string> excIds = new List<string>();
            excIds.AddRange(uniqueIds);
            excIds.AddRange(Groups.OtherDeviceUniqueIds(vm.CurrentGroup));
            if (excIds.Count > 0)
            {
                CRevUniqueIdFilterRule idFilter = new CRevUniqueIdFilterRule(excIds);
                // The rule's inversed flag follows AddingDevices, so the same id list acts one way
                // while devices are being added and the other way while they are being removed.
                idFilter.inversed = vm.AddingDevices;
                SelectionFilter.addRule(idFilter);
            }
        }

        protected override List<SimpleItemVM> SupportedPartClassItems(bool addAll)
        {
            var list = new List<SimpleItemVM>();
            // This returns exactly one item, whose id is the integer value of the category enum;
            // addAll is ignored.
            list.Add(new SimpleItemVM(CategoryName, (int)SupportedCategory));
            return list;
        }

        protected override List<View> Views()
        {
            List<View> views = new List<View>();

            List<Element> elements = ElementIter.ElementInstances(UiDocument.Document, BuiltInCategory.OST_Views);
            foreach (View v in elements)
            {
                // Only non-template drafting views are kept, because schematic symbols are placed
                // in drafting views here.
                if (!v.IsTemplate && v.ViewType == ViewType.DraftingView)
                    views.Add(v);
            }

            return views;
        }
    }
}
