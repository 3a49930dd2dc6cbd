/*
 * Runs each support-hanger command through the host runner and checks what it printed, its result
 * and the model afterwards. Installs go through Run on the model file, which returns the printed
 * text. Edits use Support.WithAHanger to get a document with one registered hanger, then Execute,
 * with Printed capturing the console where message boxes and dialog answers are written. Picks are
 * passed as comma-separated element IDs, and dialog answers as comma-separated ok or cancel, taken
 * in the order the dialogs open.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    /// <summary>
    /// The support-hanger buttons' jobs, run as the host runner runs them: the installs from the runner
    /// itself on the model file; the edits on the same model once a support stands on its pipe (the
    /// model file can't hold the support's stored data), through the runner's steps.
    /// </summary>
    public class CommandTests
    {
        private static int Supports(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).GetElementCount();

        /// <summary>
        /// Console.Out is swapped for a buffer while run executes and restored in finally, so a
        /// throwing command doesn't leave later output redirected; the command's result comes back
        /// through the out parameter.
        /// </summary>
        private static string Printed(Func<Result> run, out Result result)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { result = run(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void ARodHangerIsOfferedForThePickedPipeAndNothingIsPlacedWhenItsDialogIsClosed()
        {
            // Each test builds its own runner in a using block, so it is disposed when the test
            // ends.
            using (var revit = new Revit(33))
            {
                // a library with no family (the shipped one's sizes fit no DN100 pipe)
                File.Delete(Revit.Root + "/Data/Products/M1.qsh");
                // Element 10 is picked and the install dialog is cancelled; the printed lines must
                // then show the cancel, a Succeeded result and zero model changes.
                string output = revit.Run("InstallSingleRodHanger", Support.Model, "10", "cancel");
                Assert.Contains("dialog: InstallAndModifySH: Cancel", output);
                Assert.Contains("Result: Succeeded", output);
                Assert.Contains("Changes: 0", output);
                // a pick the hanger's conditions refuse (the slab) ends the command before the dialog
                Assert.DoesNotContain("dialog:", revit.Run("InstallSingleRodHanger", Support.Model, "20", "cancel"));
            }
        }

        [Fact]
        public void ASupportOnTwoPipesOpensTheInstallDialogForBoth()
        {
            using (var revit = new Revit(33))
            {
                File.Delete(Revit.Root + "/Data/Products/M1.qsh");
                // Both pipes, 10 and 11, are picked in one run and the dialog is answered OK.
                string output = revit.Run("InstallMultilayerHanger", Support.Model, "10,11", "ok");
                // the library holds no family for them: OK is refused and nothing is placed
                Assert.Contains("message box: Warning: No suitable family", output);
                Assert.Contains("dialog: InstallAndModifySH: Cancel", output);
                Assert.Contains("Result: Succeeded", output);
            }
        }

        [Fact]
        public void ACopiedSupportStandsOnThePipePickedForIt()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                // The first pick is the support to copy, the second the pipe the copy goes on.
                Assert.Equal(Result.Succeeded, revit.Execute("CopySH", doc, hanger.Id.Value + ",11"));
                // Single fails unless exactly one instance other than the original exists.
                var copy = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(e => e.Id != hanger.Id);
                Assert.Equal(hanger.Name, copy.Name);
                // The support database is keyed by the document's hash code; two entries mean the
                // copy was registered with data of its own.
                Assert.Equal(2, BrabeRex.SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode()).Count);
            }
        }

        [Fact]
        public void ADeletedSupportGoesAndItsMessageIsAnswered()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                // Deleting answers with a message box, so the output is captured to find its
                // title.
                string output = Printed(() => revit.Execute("DeleteSH", doc, hanger.Id.Value.ToString()), out Result result);
                Assert.Equal(Result.Succeeded, result);
                Assert.Null(doc.GetElement(hanger.Id));
                // The title comes from the resource manager the command uses, so the check holds
                // in any UI language.
                Assert.Contains("message box: " + BrabeRex.SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"), output);
            }
        }

        [Fact]
        public void APickedSupportOpensInTheModifyDialogWithItsData()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                // The modify dialog is cancelled, which must leave the support in place.
                string output = Printed(() => revit.Execute("ModifySH", doc, hanger.Id.Value.ToString(), "cancel"), out Result result);
                Assert.Equal(Result.Succeeded, result);
                Assert.Contains("dialog: " + BrabeRex.SHCommonSettings.SHResourceManager.GetString("UI_ModifySH") + ": Cancel", output);
                Assert.NotNull(doc.GetElement(hanger.Id));
            }
        }

        [Fact]
        public void ARefreshedSupportIsLaidAgainOnItsPipe()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                // Document's non-public Changes list records each edit as text; its length before
                // the command marks where this command's entries start.
                var changes = (System.Collections.Generic.IList<string>)typeof(Document).GetProperty("Changes", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(doc);
                int before = changes.Count;
                Assert.Equal(Result.Succeeded, revit.Execute("RefreshSH", doc, hanger.Id.Value.ToString()));
                // At least one new entry must be a modification of the hanger that mentions
                // SHInstanceSchema, the support's stored data.
                Assert.Contains(changes.Skip(before), c => c.StartsWith("modified " + hanger.Id) && c.Contains("SHInstanceSchema"));
            }
        }

        [Fact]
        public void NumberingGoesOnToTheSupportsOnceItsDialogIsConfirmed()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                // The single dialog, SHNumbering, is confirmed with ok.
                string output = Printed(() => revit.Execute("NumberingSH", doc, hanger.Id.Value.ToString(), "ok"), out Result result);
                Assert.Equal(Result.Succeeded, result);
                Assert.Contains("dialog: SHNumbering: OK", output);
                // the dialog's OK adds the numbers: the picked support is the first, in its part number parameter
                Assert.EndsWith("1", hanger.get_Parameter(new Guid("6509b509-cc20-4bb2-8526-c82d9f39a03c")).AsString());
            }
        }

        [Fact]
        public void TheBillOfMaterialsOfThePickedSupportsIsShownByTheInstalledTemplate()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                // A summary template for manufacturer M1 with one Part column is saved where the
                // BOM command reads its templates; the folder is created first for the save.
                var template = new SytaRa.XMLTemplate { Name = "Summary", ReportType = SytaRa.XMLTemplate.SummaryType, ManufacturerCode = "M1" };
                template.Headers.Add(new SytaRa.XMLHeader { Name = "Part", Value = "[PartName]", Description = "Part" });
                Directory.CreateDirectory(Revit.Root + "/Data/Configurations");
                Assert.True(SytaRa.SHBOMConfig.SaveBomTemplates(new System.Collections.Generic.List<SytaRa.XMLTemplate> { template }, Revit.Root + "/Data/Configurations/SH.bomcfg"));
                // the range dialog (picked supports), then the report
                string output = Printed(() => revit.Execute("BOM", doc, hanger.Id.Value.ToString(), "ok,ok"), out Result result);
                Assert.Equal(Result.Succeeded, result);
                Assert.Contains("dialog: ReportPropWnd: OK", output);
                Assert.Contains("dialog: OutputBOM: OK", output);
            }
        }

        [Fact]
        public void InstallationPointsOfThePickedSupportsGoToTheExportDialog()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                // Two dialogs open in turn, the support selector and then the export window, and
                // both are confirmed.
                string output = Printed(() => revit.Execute("ExportInstallationPoint", doc, hanger.Id.Value.ToString(), "ok,ok"), out Result result);
                Assert.Equal(Result.Succeeded, result);
                Assert.Contains("dialog: SHSelector: OK", output);
                Assert.Contains("dialog: ExportInstallationPoints: OK", output);
            }
        }

        [Fact]
        public void AnArrayedSupportStandsOnThePickedPipeAtTheOffsetOfTheArrayWindow()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                // the support, then its pipe for the direction; the modeless array window keeps its values (one copy, 1000 mm)
                Assert.Equal(Result.Succeeded, revit.Execute("ArraySH", doc, hanger.Id.Value + ",10"));
                var copy = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(e => e.Id != hanger.Id);
                XYZ from = ((LocationPoint)hanger.Location).Point, to = ((LocationPoint)copy.Location).Point;
                // Revit lengths are in feet, so the 1000 mm offset is 1000 / 304.8 ≈ 3.281 ft,
                // compared to three decimals.
                Assert.Equal(1000 / 304.8, from.DistanceTo(to), 3);
                // The copy keeps the original's elevation to six decimals.
                Assert.Equal(from.Z, to.Z, 6);
            }
        }
    }
}
