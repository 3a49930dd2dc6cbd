using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Modify.UI;
using BelviLix.Modify.UI.Serialization;
using BelviLix.Plugins.Features1.UI.ViewModels;
using BelviLix.Plugins.Features1.UI.Views;
using SelvaLin;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Project;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The air handling unit, segment adjustment, project wizard and view manager tools, each run from its add-in command.</summary>
    public class AhuSegmentWizardAndViewManagerTests
    {
        /// <summary>Revit's part before a command: the add-in started on the document's application.</summary>
        private static Document Open(string model)
        {
            Document document = AddIn.Load(model);
            // the start's last step binds the WPF windows' owner, which WPF alone does (see StartTests)
            Record.Exception(() => new BelviLixforRevit().OnStartup(AddIn.Controlled(document.Application)));
            return document;
        }

        /// <summary>The runner's picks (--pick) and the WPF dialogs' answers (--dialog), for a command run on an open document.</summary>
        private static void Answer(string dialogs, params long[] picks)
        {
            var queue = (Queue<ElementId>)typeof(Autodesk.Revit.UI.Selection.Selection).GetField("Picks", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            queue.Clear();
            foreach (long id in picks) queue.Enqueue(new ElementId(id));
            RevitHost.Program.AnswerDialogs(dialogs);
        }

        /// <summary>
        /// Generic AHU: its dialog accepted, the unit's family is made from the template family in the content folder,
        /// the unit placed at the picked point and its data kept on the instance; run again on the selected unit,
        /// the dialog opens on that unit's data.
        /// </summary>
        [Fact]
        public void TheUnitIsPlacedWithItsDataAndIdentifiedWhenSelected()
        {
            string design = Path.Combine(Welvidor.BelviLix.Interop.Utils.CRevAppUtils.contentFolder(), "Design");
            Directory.CreateDirectory(design);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "ahu-template.rfa"), Path.Combine(design, "MC Generic AHU.rfa"), true);
            var document = Open("ahu-plant-room.txt");
            using (var transaction = new Transaction(document, "New dataset"))
            {
                transaction.Start();
                CRevDatasetUtils.createNewDataset(IntPtr.Zero, document, DatasetReference.GetDatasetReference(document, false));
                transaction.Commit();
            }

            Answer("ok", 5);
            var (result, message) = AddIn.Run(new CExtGenericAHU(), document);
            Assert.Equal(Result.Succeeded, result);
            var unit = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(fi => fi.Id.Value != 5);
            Assert.True(((LocationPoint)unit.Location).Point.IsAlmostEqualTo(new XYZ(10, 5, 0)));
            GenericAHUData data = GAHUDataUtility.GetGenericAHUData(unit);
            Assert.Equal(3000, data.Length);
            Assert.Equal(unit.Id.Value, data.RevitID);
            Assert.True(GAHUUtility.IsGAHUInstance(unit));

            // The unit renamed in its stored data and selected (the runner keeps the selection in the active document):
            // the dialog opens on it, and its type takes the name.
            data.UnitName = "AHU-7";
            using (var transaction = new Transaction(document, "Rename"))
            {
                transaction.Start();
                GAHUDataUtility.SaveGenericAHUData(unit, data);
                transaction.Commit();
            }
            var active = new UIDocument(document);
            active.Selection.SetElementIds(new List<ElementId> { unit.Id });
            Answer("ok");
            var commandData = (ExternalCommandData)Activator.CreateInstance(typeof(ExternalCommandData), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { active.Application }, null);
            Assert.Equal(Result.Succeeded, new CExtGenericAHU().Execute(commandData, ref message, new ElementSet()));
            Assert.Equal(unit.Id, new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Single(e => e.Id.Value != 5).Id);
            Assert.Equal("AHU-7_3000x1000x1500", unit.Symbol.Name);
            Assert.StartsWith("AHU-7_", unit.Symbol.Family.Name);
        }

        /// <summary>
        /// Segment adjustment: the command reads the saved settings (spacing, 500 mm centre to centre), spaces the
        /// picked duct from the picked reference, and saves the settings again when its picking is cancelled.
        /// </summary>
        [Fact]
        public void SegmentsAreSpacedAsTheSavedSettingsSayAndTheSettingsSavedAgain()
        {
            SerializationUtil.Instance.Folder = Path.Combine(Path.GetTempPath(), "segment-adjustment-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SerializationUtil.Instance.Folder);
            string settings = Path.Combine(SerializationUtil.Instance.Folder, "SegmentAdjustmentData.xml");
            File.WriteAllText(settings, "<SegmentAdjustmentData><IsCheckedAlignment>false</IsCheckedAlignment><IsCheckedSpacing>true</IsCheckedSpacing>"
                + "<IsCenterToCenterChecked>true</IsCenterToCenterChecked><CenterToCenterValue>500</CenterToCenterValue></SegmentAdjustmentData>");
            SegmentAdjustmentDirector.segmentAdjustmentData = null;
            var document = Open("segment-adjustment.txt");

            Answer(null, 10, 11);
            var (result, message) = AddIn.Run(new CExtSegmentAdjustment(), document);

            Assert.Equal(Result.Succeeded, result);
            Line spaced = (Line)((LocationCurve)document.GetElement(new ElementId(11L)).Location).Curve;
            Assert.Equal(500 / 304.8, spaced.GetEndPoint(0).Y, 6);
            string written = File.ReadAllText(settings);
            Assert.Contains("<CenterToCenterValue>500</CenterToCenterValue>", written);
            Assert.Contains("<EdgeToEdgeValue>100</EdgeToEdgeValue>", written);
        }

        /// <summary>
        /// Segment adjustment, alignment at the bottom: a 500 mm duct picked after a 250 mm reference duct is moved so
        /// that its bottom meets the reference's bottom (its centre 0.41 ft above the reference's).
        /// </summary>
        [Fact]
        public void BottomAlignmentMeetsTheBottomsOfSegmentsOfDifferentSizes()
        {
            SerializationUtil.Instance.Folder = Path.Combine(Path.GetTempPath(), "segment-adjustment-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SerializationUtil.Instance.Folder);
            File.WriteAllText(Path.Combine(SerializationUtil.Instance.Folder, "SegmentAdjustmentData.xml"), "<SegmentAdjustmentData><IsCheckedAlignment>true</IsCheckedAlignment>"
                + "<AlignmentOption>BottomAlignment</AlignmentOption><IsCheckedSpacing>false</IsCheckedSpacing></SegmentAdjustmentData>");
            SegmentAdjustmentDirector.segmentAdjustmentData = null;
            var document = Open("segment-alignment.txt");

            Answer(null, 10, 11);
            var (result, message) = AddIn.Run(new CExtSegmentAdjustment(), document);

            Assert.Equal(Result.Succeeded, result);
            Line aligned = (Line)((LocationCurve)document.GetElement(new ElementId(11L)).Location).Curve;
            Assert.Equal(9 - 0.41 + 0.82, aligned.GetEndPoint(0).Z, 6);
        }

        /// <summary>
        /// Project wizard: the command opens the wizard on the model at its first page; the project page's tab clicked,
        /// the page reads the base points in millimetres; the base point moved and the survey point pinned there, then
        /// applied, change the model when the host next goes idle (the page's external event), and the page reads them back.
        /// </summary>
        [Fact]
        public void TheWizardMovesTheProjectBasePointOnTheHostsTurn()
        {
            var (document, window, wizard, page) = OpenWizardAtProjectPage();
            object settings = page.BaseVm;
            Assert.Equal(3048, (double)settings.GetType().GetProperty("SurveyPointNS").GetValue(settings), 6);
            Assert.Equal(1524, (double)settings.GetType().GetProperty("BasePointEW").GetValue(settings), 6);

            settings.GetType().GetProperty("BasePointNS").SetValue(settings, 1000.0);
            ((System.Windows.Input.ICommand)settings.GetType().GetProperty("PinSurveyPointCommand").GetValue(settings)).Execute(null);
            Assert.True(page.BaseVm.IsEdited);
            page.BaseVm.ApplyChangesCommand.Execute(window);
            Parameter northSouth = document.GetElement(new ElementId(61L)).get_Parameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM);
            Assert.Equal(0, northSouth.AsDouble());

            HostIdles(document);
            Assert.Equal(1000 / 304.8, northSouth.AsDouble(), 6);
            Assert.Equal(5, document.GetElement(new ElementId(61L)).get_Parameter(BuiltInParameter.BASEPOINT_EASTWEST_PARAM).AsDouble(), 6);
            Assert.True(document.GetElement(new ElementId(60L)).Pinned);
            Assert.False(document.GetElement(new ElementId(61L)).Pinned);
            Assert.False(page.BaseVm.IsEdited);
            wizard.OK.Execute(window);
            Assert.DoesNotContain(window, System.Windows.Application.Current.Windows.OfType<ProjectWizardWindow>());
        }

        /// <summary>
        /// Project wizard: a page left with edits not applied asks first (the box answered Yes): the edits are dropped,
        /// the other page shown, and nothing reaches the model.
        /// </summary>
        [Fact]
        public void TheWizardDropsAPagesUnappliedEditsWhenItIsLeft()
        {
            var (document, window, wizard, page) = OpenWizardAtProjectPage();
            page.BaseVm.GetType().GetProperty("BasePointNS").SetValue(page.BaseVm, 1000.0);
            MainInfo first = wizard.Datas.First();

            Assert.True(first.CanChangePredicate(first));

            Assert.Same(first, wizard.SelectedItem);
            Assert.False(page.BaseVm.IsEdited);
            Assert.Equal(0, (double)page.BaseVm.GetType().GetProperty("BasePointNS").GetValue(page.BaseVm));
            HostIdles(document);
            Assert.Equal(0, document.GetElement(new ElementId(61L)).get_Parameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM).AsDouble());
            window.Close();
        }

        /// <summary>The wizard run from its command on base-points.txt (60 the survey point), its project page's tab clicked.</summary>
        private static (Document, ProjectWizardWindow, ProjectWizardVm, MainInfo) OpenWizardAtProjectPage()
        {
            var document = Open("base-points.txt");
            typeof(BasePoint).GetProperty("IsShared").SetValue(document.GetElement(new ElementId(60L)), true);
            Answer(null);
            Assert.Equal(Result.Succeeded, AddIn.Run(new CExtProjectWizard(), document).result);
            var window = System.Windows.Application.Current.Windows.OfType<ProjectWizardWindow>().Last();
            var wizard = (ProjectWizardVm)window.DataContext;
            Assert.Equal("BelviLix Settings", wizard.SelectedItem.ExtraInfo.Name);
            MainInfo page = wizard.Datas.Single(p => p.ExtraInfo.Name == "Project Settings");
            // the tab's click asks the wizard, which readies the page; the list box then selects it
            Assert.True(page.CanChangePredicate(page));
            wizard.SelectedItem = page;
            return (document, window, wizard, page);
        }

        /// <summary>The host runner's part after a command: it runs the external events raised meanwhile when it is idle.</summary>
        private static void HostIdles(Document document)
        {
            typeof(ExternalEvent).GetField("application", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new UIDocument(document).Application);
            typeof(ExternalEvent).GetMethod("RunPending", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>
        /// View manager: the command opens its window on the model's views; accepted with nothing edited, no view changes.
        /// </summary>
        [Fact]
        public void TheViewManagerOpensOnTheViewsAndWritesNothingUnedited()
        {
            var document = Open("plan-and-section.txt");
            Answer("ok");
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            Result result;
            try { result = AddIn.Run(new CExtViewManager(), document).result; }
            finally { Console.SetOut(console); }

            Assert.Equal(Result.Succeeded, result);
            Assert.Contains("dialog: View Manager: OK", output.ToString());
            Assert.Equal(new[] { "Level 1 plan", "Section 1" }, new FilteredElementCollector(document).OfClass(typeof(View)).Select(v => v.Name).OrderBy(n => n));
        }
    }
}
