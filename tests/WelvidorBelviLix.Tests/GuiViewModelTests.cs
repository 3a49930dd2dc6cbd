/*
 * Drives the feature view models without windows. Each test builds a view model from plain data
 * and callbacks, then sets the properties and runs the commands a window would bind to. It then
 * checks what the view model hands back through its properties, its callbacks or the shared
 * messenger.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The feature windows' view models, driven as their windows drive them.</summary>
    public class GuiViewModelTests
    {
        [Fact]
        public void SelectionFilterHandsBackTheItemOfTheCheckedBranch()
        {
            var valve = new SelectionFilterItem(null) { Family = "Valve" };
            var pump = new SelectionFilterItem(null) { Family = "Pump" };
            var vm = new GenericSelectionFilterVM(new List<SelectionFilterItem> { valve, pump }, "Schematic 1", true, false);

            // View > Category (none here, so "Unknown") > Family, sorted by name.
            TreeItemVM view = vm.SelectionTree.Items.Single();
            TreeItemVM category = view.Nodes.Single();
            Assert.Equal("Unknown", category.Text1);
            Assert.Equal(new[] { "Pump", "Valve" }, category.Nodes.Select(n => n.Text1));

            // The category is ticked before its leaf. Nodes[1] is Valve because the families are
            // sorted, Pump before Valve.
            category.IsChecked = true;
            category.Nodes[1].IsChecked = true;
            vm.OkCommand.Execute(null);

            var picked = vm.SelectedFilterItems.Single();
            Assert.Same(valve, picked.Item1);
            // Item2 holds the picked branch's descriptors: the test expects two, an empty text
            // first and then the family.
            Assert.Equal(new[] { "", "Valve" }, picked.Item2.Select(d => d.Text1));
        }

        [Fact]
        public void SelectionFilterHandsBackTheItemOfAnUnknownLeaf()
        {
            // An item with no Family set lands under a leaf shown as Unknown, the same label used
            // for the missing category.
            var unnamed = new SelectionFilterItem(null);
            var pump = new SelectionFilterItem(null) { Family = "Pump" };
            var vm = new GenericSelectionFilterVM(new List<SelectionFilterItem> { unnamed, pump }, "Schematic 1", true, false);

            TreeItemVM category = vm.SelectionTree.Items.Single().Nodes.Single();
            category.IsChecked = true;
            category.Nodes.Single(n => n.Text1 == "Unknown").IsChecked = true;
            vm.OkCommand.Execute(null);

            Assert.Same(unnamed, vm.SelectedFilterItems.Single().Item1);
        }

        [Fact]
        public void CableTrayFillingBuildsTheLayoutFromTheSlots()
        {
            var config = new CableTrayFillingConfig();
            var standard = new CableTrayFillingConfigItem("Standard", "1") { EffectiveWidth = 300 };
            standard.SlotItems.Add(new CableTraySlotItem { SlotInUse = true, Width = 300 });
            config.Items.Add(standard);
            // Counts the calls of the preview callback, which returns null here.
            int previews = 0;
            var vm = new CableTrayFillingVM(null, config, null,
                new List<CRevSystemData> { new CRevSystemData { code = "L1", name = "Lighting" } },
                new List<CRevSystemData> { new CRevSystemData { code = "D1", name = "Data" } },
                (item, cables) => { previews++; return null; }, () => true, null, null, 3, 1.0);
            // The packet count passed as 3 shows up in the summary text.
            Assert.Equal("Selected cable packets: 3", vm.SelectedCablePacketsText);

            Assert.Equal(300, vm.EffectiveWidth.Value);
            // The test expects 500 = 300 + 200 once slot 1 is in use with width 200. The width is
            // set through its text, as a text box would set it.
            vm.Slots[1].SlotInUse = true;
            vm.Slots[1].Width.Text = "200";
            Assert.Equal(500, vm.EffectiveWidth.Value);
            // Ticking the L1 system in slot 0 must trigger at least one preview.
            vm.Slots[0].SystemTree.Items[0].Nodes.Single(n => n.Text2 == "L1").IsChecked = true;
            Assert.True(previews > 0);

            // SelectedConfigItem reflects the slots' current state: the 500 width, L1 in the first
            // slot, and no system codes in the second.
            CableTrayFillingConfigItem layout = vm.SelectedConfigItem;
            Assert.Equal(500, layout.EffectiveWidth);
            Assert.Equal(new[] { "L1" }, layout.SlotItems[0].ElectricalSystems);
            Assert.Empty(layout.SlotItems[1].SelectedSystemCodes);

            vm.SelectCablePacketsCommand.Execute(null);
            Assert.True(vm.Interrupted);
            Assert.Equal(1, vm.InterruptId);
        }

        [Fact]
        public void SchematicSheetDialogSavesTheStoredSettingsOnOk()
        {
            var stored = new SchematicSheetCreationSettings();
            SchematicSheetCreationSettings saved = null;
            // The load callback returns stored, which replaces the settings passed in; the save
            // callback records the settings only when the key it receives is "key".
            var vm = new CreateSchematicSheetVM(null, "Sheets", "key", new SchematicSheetCreationSettings(),
                new List<SimpleItemVM>(), new List<SimpleItemVM>(), new List<SimpleItemVM>(),
                (doc, key, settings) => saved = key == "key" ? settings : null, (doc, key) => stored);
            Assert.Same(stored, vm.Settings);

            // Closing without OK must not save; OKCloseCommand calls the save callback with the
            // stored settings.
            vm.CloseCommand.Execute(null);
            Assert.Null(saved);
            vm.OKCloseCommand.Execute(null);
            Assert.Same(stored, saved);
        }

        [Fact]
        public void ProductAttachmentsSendTheTickedRowsForAttachAndAllRowsForApply()
        {
            var pump = CRevAttachableProductItemVM.create(null, null);
            pump.Text1 = "Pump";
            var valve = CRevAttachableProductItemVM.create(null, null);
            valve.Text1 = "Valve";
            var vm = new ManageProductAttachmentsVM(new List<CRevAttachableProductItemVM> { pump, valve });
            var sent = new List<System.Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>>();
            // Messenger.Default is shared across tests, so the registration is removed in the
            // finally block even when an execute throws.
            Messenger.Default.Register<GenericMessage<System.Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>>>(this, m => sent.Add(m.Content));
            try
            {
                // Only valve is ticked, so Attach sends just valve, while Apply sends every row in
                // list order.
                valve.IsSelected = true;
                // The command takes its parameter as a string here and as an enum value on the
                // next line; the test expects this string to come out as Attach.
                vm.AttachmentCommand.Execute("11");
                vm.AttachmentCommand.Execute(ProductAttachmentCommands.Apply);
            }
            finally
            {
                Messenger.Default.UnRegister(this);
            }

            Assert.Equal(ProductAttachmentCommands.Attach, sent[0].Item1);
            Assert.Equal(new[] { valve }, sent[0].Item2);
            Assert.Equal(ProductAttachmentCommands.Apply, sent[1].Item1);
            Assert.Equal(new[] { pump, valve }, sent[1].Item2);
        }

        [Fact]
        public void SpaceUpdateOffersATickedColumnForEachValueChangedInAnySpace()
        {
            var model = new SpaceParameterUpdateModel(null);
            // Supply changes in both spaces give a single Flow column, and the heat change in the
            // second space adds a Heat column after it.
            model.AllSpaces.Add(new SpaceParameterUpdateModel.ModelIfcMapping(null, null, new SpaceChangeColumns { ChangedSupply = true }, ""));
            model.AllSpaces.Add(new SpaceParameterUpdateModel.ModelIfcMapping(null, null, new SpaceChangeColumns { ChangedHeat = true, ChangedSupply = true }, ""));

            var vm = new SpaceParameterUpdateVM(model);

            Assert.Equal(new[] { (int)SpaceColumnType.Flow, (int)SpaceColumnType.Heat }, vm.ColumnDefinitions.Select(c => (int)c.ColType));
            Assert.Equal(new[] { "Supply air flow", "Heating load" }, vm.ColumnDefinitions.Select(c => c.HeaderText1));
            Assert.All(vm.ColumnDefinitions, c => Assert.True(c.IsChecked));
        }

        [Fact]
        public void SchematicDiagramUpdateRunsUpdateAllOnce()
        {
            int updates = 0;
            // With no diagram elements and one item named No circuit, ErrorInfo reports one error.
            var vm = new UpdateSchematicDiagramVM(new List<RiserDiagramSchematicElementData>(),
                new List<Welvidor.WPFAPI.ViewModels.Generic.SimpleItemVM<Autodesk.Revit.DB.Element>> { new Welvidor.WPFAPI.ViewModels.Generic.SimpleItemVM<Autodesk.Revit.DB.Element>("No circuit", (Autodesk.Revit.DB.Element)null) },
                o => { }, () => updates++, 4, 2, true);
            Assert.Equal("Errors: 1", vm.ErrorInfo);

            // UpdateAll calls the update callback once and then disables itself.
            vm.UpdateAll.Execute(null);
            Assert.Equal(1, updates);
            Assert.False(vm.IsEnableUpdateAll);
        }
    }
}
