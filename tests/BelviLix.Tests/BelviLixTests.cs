/*
 * Runs the add-in's settings, command and unit-data code against in-memory Revit models built by
 * Model.Load, calling it the way the host would and checking what is saved, posted or changed.
 * Each test builds its own model, temporary folder or ribbon tab. Some host hooks are private, so
 * the tests reach them by reflection: the posted command list, the external event's application
 * and its pending-event runner. SerializationUtil.Instance and the ribbon are shared by all tests,
 * so each test sets its own folder and takes out the tab it adds.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Modify.UI;
using BelviLix.Modify.UI.Serialization;
using BelviLix.Modify.UI.ViewModels;
using BelviLix.Plugins.Features1.UI;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Utils;
using SelvaLin;
using Xunit;

namespace BelviLix.Tests
{
    public class BelviLixTests
    {
        [Fact]
        public void Segment_adjustment_options_changed_in_the_window_are_saved_and_read_back_as_the_director_does()
        {
            // SegmentAdjustmentDirector itself holds its WPF window, which Mono cannot load: its two calls are made here.
            SerializationUtil.Instance.Folder = Path.Combine(Path.GetTempPath(), "056-" + Guid.NewGuid().ToString("N"));
            // A fresh, empty folder holds no saved file, so the read yields the defaults: ducts
            // checked and bottom alignment.
            SerializationUtil.Instance.Deserialize(out SegmentAdjustmentData data);
            Assert.True(data.IsCheckDucts);
            Assert.Equal(AlignmentOptionEnum.BottomAlignment, data.AlignmentOption);

            // The view model writes its properties through to the data object it wraps, which is
            // why the data, not the view model, is serialized next; Top on the view model is
            // stored as TopAlignment.
            var vm = new SegmentAdjustmentVM(data)
            {
                IsCheckDucts = false,
                AlignmentOption = AlignmentOptionEnum.Top,
                CenterToCenterValue = "250",
            };
            SerializationUtil.Instance.Serialize(data);

            SerializationUtil.Instance.Deserialize(out SegmentAdjustmentData read);
            Assert.False(read.IsCheckDucts);
            Assert.Equal(AlignmentOptionEnum.TopAlignment, read.AlignmentOption);
            Assert.Equal("250", read.CenterToCenterValue);
            // Pipes were never changed, so they keep their default of true.
            Assert.True(read.IsCheckPipes);
        }

        [Fact]
        public void The_settings_pages_post_the_add_in_commands_run_host_buttons_and_change_the_model_on_the_host_s_turn()
        {
            var doc = Model.Load("1 Level name=\"Level 1\" elevation=0");
            UIApplication app = new UIDocument(doc).Application;

            // Posting by module name and command name yields one command id whose name joins the
            // two with a dot, here BelviLix.CExtManageDataset.
            InvokeCommand.Invoke(app, new List<string> { "BelviLix" }, new List<string> { "CExtManageDataset" });
            // UIApplication keeps posted ids in a private field, and reading it is how the test
            // sees what was posted.
            var posted = (List<RevitCommandId>)typeof(UIApplication).GetField("posted", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app);
            Assert.Equal("BelviLix.CExtManageDataset", Assert.Single(posted).Name);

            int clicks = 0;
            // The handler counts its runs so that the later assertion can tell the button ran
            // exactly once.
            var button = new Autodesk.Windows.RibbonButton { Id = "ID_ACQUIRE_COORDINATES", CommandHandler = new Command(() => clicks++) };
            var tab = new Autodesk.Windows.RibbonTab { Id = "Manage" };
            tab.Panels.Add(new Autodesk.Windows.RibbonPanel());
            tab.Panels[0].Source.Items.Add(button);
            Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(tab);
            // Invoke by id looks through the ribbon's tabs for a button with that id and runs its
            // handler; an unknown id returns false and must not add a click.
            Assert.True(InvokeCommand.Invoke("ID_ACQUIRE_COORDINATES"));
            Assert.False(InvokeCommand.Invoke("ID_NO_SUCH_COMMAND"));
            Assert.Equal(1, clicks);
            // The ribbon is shared by all tests, so the tab is taken out again.
            Autodesk.Windows.ComponentManager.Ribbon.Tabs.Remove(tab);

            var helper = new ExternalEventHelper(app);
            // Invoke only raises an external event, so the rename has not run yet when the next
            // line checks the name.
            helper.Invoke(a => Model.InTransaction(a.ActiveUIDocument.Document, () => ((Level)a.ActiveUIDocument.Document.GetElement(new ElementId(1))).Name = "Ground"), "rename");
            Assert.Equal("Level 1", doc.GetElement(new ElementId(1)).Name);
            // The host runner's part: it runs the raised events with its application when it is idle.
            typeof(ExternalEvent).GetField("application", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, app);
            typeof(ExternalEvent).GetMethod("RunPending", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // The model changes only once the pending events have run.
            Assert.Equal("Ground", doc.GetElement(new ElementId(1)).Name);
        }

        [Fact]
        public void The_unit_dialog_starts_from_the_selected_unit_and_exports_its_report_with_the_captions_in_the_user_s_language()
        {
            var doc = Model.Load(
                "1 ProjectInfo name=\"Plant room\"",
                "10 FamilyInstance name=AHU category=OST_MechanicalEquipment");
            var unit = (FamilyInstance)doc.GetElement(new ElementId(10));
            // The name and the Front extract side stored here are what the dialog must later read
            // and export.
            var stored = new GenericAHUData { UnitName = "AHU-7", Height = 1200 };
            stored.ExtractAirConnection.AHUSide = AHUSideEnum.Front;
            Model.InTransaction(doc, () => GAHUDataUtility.SaveGenericAHUData(unit, stored));
            string folder = Path.Combine(Path.GetTempPath(), "056-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string template = Path.Combine(folder, "template.xlsx");
            using (var package = new OfficeOpenXml.ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Content");
                // Bracketed placeholders are filled at export, both with data values such as the
                // unit name and side and with captions such as the report title and the
                // extract-air label.
                sheet.Cells["A1"].Value = "[ReportTitle]: [AHUName]";
                sheet.Cells["A2"].Value = "[LabelExtractAir] [ExtractAirSide]";
                package.SaveAs(new FileInfo(template));
            }
            var uiDoc = new UIDocument(doc);

            // With nothing selected, the director starts from empty data whose RevitID is -1.
            Assert.Equal(-1, new GenericAHUDirector(uiDoc, template, new ExternalEventHelper(uiDoc.Application)).GetGenericAHUData().RevitID);
            uiDoc.Selection.SetElementIds(new List<ElementId> { unit.Id });
            var director = new GenericAHUDirector(uiDoc, template, new ExternalEventHelper(uiDoc.Application));
            Assert.Equal("AHU-7", director.GetGenericAHUData().UnitName);
            // Once the unit is selected, its stored data is read back along with its element id,
            // 10.
            Assert.Equal(10, director.GetGenericAHUData().RevitID);

            string output = Path.Combine(folder, "report.xlsx");
            Assert.True(director.ExportExcel(output));
            using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(output)))
            {
                var sheet = package.Workbook.Worksheets["Report"];
                // The export writes a sheet named Report, with the placeholders replaced by the
                // English captions and the stored name and side.
                Assert.Equal("Generic Air Handling Unit: AHU-7", sheet.Cells["A1"].Text);
                Assert.Equal("Extract air Front", sheet.Cells["A2"].Text);
            }
            // A template that does not exist makes ExportExcel return false instead of throwing.
            Assert.False(new GenericAHUDirector(uiDoc, Path.Combine(folder, "missing.xlsx"), null).ExportExcel(output + "2"));
        }

        /// <summary>
        /// A minimal ICommand for a ribbon button: it can always execute, never raises
        /// CanExecuteChanged, and runs the given action.
        /// </summary>
        private class Command : System.Windows.Input.ICommand
        {
            private readonly Action m_run;
            public Command(Action run) { m_run = run; }
            public event EventHandler CanExecuteChanged { add { } remove { } }
            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter) => m_run();
        }

        [Fact]
        public void The_unit_data_is_kept_on_the_unit_in_extensible_storage_and_read_back_with_its_id()
        {
            var doc = Model.Load(
                "10 FamilyInstance name=AHU category=OST_MechanicalEquipment",
                "11 FamilyInstance name=Box category=OST_GenericModel");
            var data = new GenericAHUData { UnitName = "AHU-1", Length = 2000 };
            data.SupplyAirConnection.AHUSide = AHUSideEnum.Back;
            data.ExhaustAirConnection.IfCanModified = false;
            var unit = (FamilyInstance)doc.GetElement(new ElementId(10));
            var box = (FamilyInstance)doc.GetElement(new ElementId(11));
            // A unit with no stored entity reads as null.
            Assert.Null(GAHUDataUtility.GetGenericAHUData(unit));

            // Saving returns true on the mechanical-equipment unit and false on the generic-model
            // box, so only the unit gets data.
            Assert.True(Model.InTransaction(doc, () => GAHUDataUtility.SaveGenericAHUData(unit, data)));
            Assert.False(Model.InTransaction(doc, () => GAHUDataUtility.SaveGenericAHUData(box, data)));

            GenericAHUData read = GAHUDataUtility.GetGenericAHUData(unit);
            Assert.Equal("AHU-1", read.UnitName);
            Assert.Equal(2000, read.Length);
            Assert.Equal(AHUSideEnum.Back, read.SupplyAirConnection.AHUSide);
            // RevitID comes back as the unit's element id, 10.
            Assert.Equal(10, read.RevitID);
            // After reading back, the test expects true here, even though false was set before
            // saving.
            Assert.True(read.ExhaustAirConnection.IfCanModified);

            // Two supply-air connectors: the one taking air in is the outdoor air, the other the supply air.
            Model.AddDuctConnector(unit, Autodesk.Revit.DB.Mechanical.DuctSystemType.SupplyAir, FlowDirectionType.In, 1, 0.5, 0);
            // Connector sizes are in feet, so the inward supply connector of 1 by 0.5 becomes
            // outdoor air of 304.8 by 152.4 mm, and the outward one a supply width of 2 x 304.8 =
            // 609.6 mm.
            Model.AddDuctConnector(unit, Autodesk.Revit.DB.Mechanical.DuctSystemType.SupplyAir, FlowDirectionType.Out, 2, 1, 0);
            // A radius above zero makes this connector round; this return-air connector is read as
            // extract air with diameter 2 x 0.5 x 304.8 = 304.8 mm.
            Model.AddDuctConnector(unit, Autodesk.Revit.DB.Mechanical.DuctSystemType.ReturnAir, FlowDirectionType.In, 0, 0, 0.5);
            read = GAHUDataUtility.GetGenericAHUData(unit);
            Assert.Equal(304.8, read.OutdoorAirConnection.Width, 6);
            Assert.Equal(152.4, read.OutdoorAirConnection.Height, 6);
            Assert.Equal(609.6, read.SupplyAirConnection.Width, 6);
            Assert.Equal(304.8, read.ExtractAirConnection.Diameter, 6);
            // There is no connector for exhaust air, so its diameter stays 0.
            Assert.Equal(0, read.ExhaustAirConnection.Diameter);
        }

        [Fact]
        public void Unit_data_bytes_holding_another_type_are_refused()
        {
            var doc = Model.Load("10 FamilyInstance name=AHU category=OST_MechanicalEquipment");
            var unit = (FamilyInstance)doc.GetElement(new ElementId(10));
            var stream = new MemoryStream();
            // Bytes of a List<string>, not of GenericAHUData, are written into the schema's Data
            // field as though the utility had saved them.
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new List<string> { "AHU-1" });
            var schema = GAHUSchemaUtility.getInstanceSchema();
            var entity = new Autodesk.Revit.DB.ExtensibleStorage.Entity(schema);
            entity.Set<IList<byte>>(schema.GetField("Data"), new List<byte>(stream.ToArray()));
            Model.InTransaction(doc, () => { unit.SetEntity(entity); return true; });

            // Reading refuses the foreign type with a SerializationException instead of returning
            // data.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => GAHUDataUtility.GetGenericAHUData(unit));
        }

        [Fact]
        public void A_property_backed_by_its_own_field_is_validated_at_its_current_value()
        {
            // Range(1, 10) on Count makes 0 invalid, so the IDataErrorInfo indexer returns a
            // non-empty message.
            var vm = new CountVM { Count = 0 };
            var errors = (System.ComponentModel.IDataErrorInfo)vm;
            Assert.NotEqual(string.Empty, errors[nameof(CountVM.Count)]);

            vm.Count = 5;
            // Once the setter has changed the field, validation reads 5 through the getter and
            // reports no error.
            Assert.Equal(string.Empty, errors[nameof(CountVM.Count)]);
        }

        private class CountVM : NorroVan.Models.VMBase
        {
            private int count;

            [System.ComponentModel.DataAnnotations.Range(1, 10)]
            public int Count
            {
                get { return count; }
                set { count = value; NotifyPropertyChanged(nameof(Count)); }
            }
        }
    }
}
