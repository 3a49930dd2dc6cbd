/*
 * Runs the two export commands to real files and reads the files back. Run puts an executable
 * script named explorer.exe first on PATH so that starting it finds a program. It also captures
 * the console, then restores PATH and the console and clears the shared window-step queue.
 * AnswerFileDialog arms a one-time Idle handler that fills in and confirms the next common file or
 * folder dialog. Each test queues an empty step for the range dialog and a second step that
 * presses Export in the export window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BrabeRex;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    /// <summary>The two reports run to their files: the installation points and the bill of materials.</summary>
    public class ExportTests
    {
        /// <summary>
        /// The shared static queue of window actions, read once from Window's UserActions field;
        /// queued actions are applied to windows in the order the windows open.
        /// </summary>
        private static readonly Queue<Action<System.Windows.Window>> UserSteps
            = (Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null);

        /// <summary>The command run with its picks and the dialogs' answers, the desktop's file browser (explorer.exe) on the path; what it printed.</summary>
        private static string Run(Revit revit, string command, Document doc, string picks, string dialogs, out Result result)
        {
            string bin = Path.Combine(Revit.Root, "bin");
            // The script is a shebang line only, made executable with chmod, so starting it exits
            // at once without effect.
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "explorer.exe"), "#!/bin/sh\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "explorer.exe")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Prepended with the Unix ':' separator, so this script is found before any other
            // explorer.exe on PATH.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { result = revit.Execute(command, doc, picks, dialogs); }
            finally
            {
                Console.SetOut(console);
                Environment.SetEnvironmentVariable("PATH", path);
                // Unused steps are dropped so they can't act on the windows of the next test.
                UserSteps.Clear();
            }
            return output.ToString();
        }

        /// <summary>
        /// The next file or folder dialog is answered as a user answers it: a file dialog with the
        /// name typed in and Save, a folder dialog with the folder it offers and OK.
        /// </summary>
        private static void AnswerFileDialog(string fileName = null)
        {
            // The dialog, its controls and the form's owner link are private WinForms fields
            // reached by reflection.
            const BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
            // Declared before it is assigned so the handler can remove itself.
            EventHandler answer = null;
            answer = (s, e) =>
            {
                // OpenForms is copied first because clicking a button can close a form while the
                // loop runs.
                foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                {
                    var dialog = form.GetType().GetField("owner", hidden)?.GetValue(form) as System.Windows.Forms.CommonDialog;
                    // Only visible forms owned by a common dialog are answered; all other forms
                    // are skipped.
                    if (dialog == null || !form.Visible) continue;
                    // The handler unsubscribes on the first dialog found, so later idle events
                    // answer nothing more.
                    System.Windows.Forms.Application.Idle -= answer;
                    if (dialog is System.Windows.Forms.FileDialog)
                        ((System.Windows.Forms.ComboBox)typeof(System.Windows.Forms.FileDialog).GetField("fileNameComboBox", hidden).GetValue(dialog)).Text = fileName;
                    bool file = dialog is System.Windows.Forms.FileDialog;
                    ((System.Windows.Forms.Button)(file ? typeof(System.Windows.Forms.FileDialog) : dialog.GetType()).GetField(file ? "openSaveButton" : "okButton", hidden).GetValue(dialog)).PerformClick();
                }
            };
            // Idle fires while the modal dialog's message loop waits for input, so the handler
            // meets the dialog already shown.
            System.Windows.Forms.Application.Idle += answer;
        }

        /// <summary>
        /// The picked support's weld on the slab is exported: the range dialog (picked supports)
        /// is confirmed, then in the points window Export is pressed and a file named.
        /// </summary>
        [Fact]
        public void TheInstallationPointOfThePickedSupportIsWrittenToTheFileNamed()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                // The one registered support of the document; its install data is replaced before
                // the export.
                SHInstance sh = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode()).Values.Single();
                // its rod welded to the slab's underside, right above the pipe
                sh.InstanceData.InstallPointsList = new Dictionary<string, RootInstallInfo> { { "LT", new RootInstallInfo(InstallConnectionMode.Welding) } };
                // The root plane under key LT matches the install point's key, and its normal
                // points down.
                sh.InstanceData.RootPlanes = new Dictionary<string, PlaneReference> { { "LT", new PlaneReference { GeometryPlane = new BrabeRex.Plane(new Point3D(1524, 0, 3810), new Vector3D(0, 0, -1)) } } };
                // Writes the edited data into the model so the export reads it.
                AlveVia.SHInteractionManager.GetInstance().SHInteraction.updateSHToModelInTransaction(new List<SHInstance> { sh }, null);
                string csv = Path.Combine(Revit.Root, "points") + "\\points.csv";
                Directory.CreateDirectory(Path.Combine(Revit.Root, "points"));
                // The first window, the range dialog, needs no action beyond its ok answer.
                UserSteps.Enqueue(w => { });
                UserSteps.Enqueue(w =>
                {
                    var points = (BelviLix.Plugins.SH.UI.ViewModels.ExportInstallationPointVM)w.DataContext;
                    // The loaded handler is called directly to fill the window before exporting.
                    points.Window_Loaded(w, null);
                    // Armed before the export command opens the save dialog, so the dialog is
                    // answered while it waits.
                    AnswerFileDialog(csv);
                    points.ExportInstallationPointCommand(w, null);
                });
                string output = Run(revit, "ExportInstallationPoint", doc, hanger.Id.Value.ToString(), "ok", out Result result);
                Assert.True(result == Result.Succeeded, output);

                string[] rows = File.ReadAllLines(Path.Combine(Revit.Root, "points", "points.csv"));
                var rm = SHCommonSettings.SHResourceManager;
                // The header row: point number, X, Y, Z, description and S&H ID, using the
                // resource strings' texts.
                Assert.Equal(rm.GetString("UI_InstallInfo_PointNo") + ",X,Y,Z," + rm.GetString("UI_InstallInfo_PointDescription") + ",S&H ID", rows[0]);
                // Exactly one point row: welding point 1 at the plane's origin, described by the
                // hanger's ID and P1, then the ID again.
                Assert.Equal(new[] { "Welding 1,1524,0,3810,S&H " + hanger.Id.Value + " / P1," + hanger.Id.Value }, rows.Skip(1));
            }
        }

        /// <summary>
        /// The bill of materials of the picked support (its rod, M12, one) by the installed summary
        /// template: the range dialog confirmed, then Export pressed in the report window, into
        /// the folder chosen last.
        /// </summary>
        [Fact]
        public void TheBillOfMaterialsOfThePickedSupportIsWrittenToTheChosenFolder()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                SHInstance sh = SHInstanceDB.GetDB().GetAllSHInDocument(doc.GetHashCode()).Values.Single();
                // Sub-part 1 becomes a part named Rod counted in pcs; the other arguments are left
                // empty, false or zero.
                sh.FamilyData.SubPartList[1] = new SHSubPartProperty(1, "Rod", null, "pcs", false, true, null, null, null, null, 0, false, new Dictionary<string, string>(), 0, null, 0, null);
                // Its specification M12 and count 2 give the Size and Count cells of the report
                // row.
                sh.InstanceData.SubPartSpecList[1] = new SubPartSpecProperty { ID = 1, Specification = "M12", Count = 2, UnitWeight = 0.5 };
                var template = new SytaRa.XMLTemplate { Name = "Summary", ReportType = SytaRa.XMLTemplate.SummaryType, ManufacturerCode = "M1" };
                template.Headers.Add(new SytaRa.XMLHeader { Name = "Part", Value = "[PartName]", Description = "Part" });
                template.Headers.Add(new SytaRa.XMLHeader { Name = "Size", Value = "[PartSpec]", Description = "Size" });
                // Each header names a report column and fills it from a placeholder: part name,
                // specification and count.
                template.Headers.Add(new SytaRa.XMLHeader { Name = "Count", Value = "[PartNum]", Description = "Count" });
                Directory.CreateDirectory(Revit.Root + "/Data/Configurations");
                Assert.True(SytaRa.SHBOMConfig.SaveBomTemplates(new List<SytaRa.XMLTemplate> { template }, Revit.Root + "/Data/Configurations/SH.bomcfg"));
                string dir = Path.Combine(Revit.Root, "bom");
                // The folder is emptied first, so any .xls found afterwards comes from this run.
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
                Directory.CreateDirectory(dir);
                UserSteps.Enqueue(w => { });
                UserSteps.Enqueue(w =>
                {
                    // The view-model type keeps a private static default folder; setting it to dir
                    // makes the folder dialog offer dir.
                    w.DataContext.GetType().GetField("defaultFolder", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, dir);
                    // No file name is passed: the next dialog is a folder dialog, confirmed with
                    // OK.
                    AnswerFileDialog();
                    ((System.Windows.Input.ICommand)w.DataContext.GetType().GetProperty("ExportBOMCommand").GetValue(w.DataContext)).Execute(null);
                });
                string output = Run(revit, "BOM", doc, hanger.Id.Value.ToString(), "ok,ok", out Result result);
                Assert.True(result == Result.Succeeded, output);

                // Searched recursively because the file may land in a subfolder of dir; exactly
                // one is expected.
                string[] files = Directory.GetFiles(dir, "*.xls", SearchOption.AllDirectories);
                Assert.True(files.Length == 1, output);
                string file = files[0];
                // libxl's BinBook reads the binary .xls format.
                var book = new libxl.BinBook();
                book.load(file);
                libxl.Sheet sheet = book.getSheet(0);
                // Row 0 holds a leading No. column, then the template's three headers.
                Assert.Equal(new[] { "No.", "Part", "Size", "Count" }, Enumerable.Range(0, 4).Select(c => sheet.readStr(0, c)));
                // Row 1, from column 1 on, holds the rod's name, size and count.
                Assert.Equal(new[] { "Rod", "M12", "2" }, Enumerable.Range(1, 3).Select(c => sheet.readStr(1, c)));
                // lastRow is one past the last used row, so 2 means the header plus a single item
                // row.
                Assert.Equal(2, sheet.lastRow());
            }
        }
    }
}
