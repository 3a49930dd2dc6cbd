/*
 * Runs the plug-in's commands in a separate AutoCAD host process under mono, each on a fresh
 * drawing file with a file of scripted prompt answers, then checks the exit code, the console text
 * and the block references left in model space. Run builds the host command line from the plug-in
 * assembly's folder, NewDrawing writes BlankDrawing to a random temp path, Answers writes one line
 * per prompt reply, and ModelSpaceBlocks reopens the drawing afterwards to list its block names.
 * One case instead runs in-process inside a throw-away AppDomain, passing the drawing path in and
 * the rebuild flag out through domain data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Plugin.Ribbon;
using Xunit;

namespace JaldeMexEAP.Tests
{
    /// <summary>
    /// The plug-in's commands that need no open project, run from the command line of the AutoCAD runner
    /// (mono AcadHost.exe) on a drawing made here.
    /// </summary>
    public class RunnerCommandLineTests
    {
        /// <summary>A drawing with nothing in it: the block table with model space, and the group dictionary.</summary>
        internal const string BlankDrawing = "<Drawing BlockTable=\"1\" NamedObjects=\"3\" Groups=\"4\" CurrentSpace=\"2\">"
            + "<Object type=\"BlockTable\" handle=\"1\"><Field name=\"records\">2</Field></Object>"
            + "<Object type=\"BlockTableRecord\" handle=\"2\"><Field name=\"name\">*Model_Space</Field><Field name=\"ownerId\">1</Field></Object>"
            + "<Object type=\"DBDictionary\" handle=\"3\"><Field name=\"entries\"><Entry key=\"ACAD_GROUP\">4</Entry></Field></Object>"
            + "<Object type=\"DBDictionary\" handle=\"4\"><Field name=\"ownerId\">3</Field></Object></Drawing>";

        [Fact]
        public void TheRunnerListsTheRibbonsAndTheExperimentersCommands()
        {
            // With no arguments the runner only lists the commands it found, each as its name
            // followed by the declaring type and method in parentheses.
            var (exit, output) = Run();

            Assert.Equal(0, exit);
            Assert.Contains("command _ECODIALPLACESWITCHBOARD (JaldeMex.EAP.Plugin.Ribbon.SERibbon.EditPanelCall_PlaceSwitchBoardCommand)", output);
            Assert.Contains("command ECODIALCALCULATION (JaldeMex.EAP.Plugin.Ribbon.SERibbon.CalculatePanelCall_CalculationCommand)", output);
            Assert.Contains("command SEEAPTRACER (JaldeMex.EAP.Plugin.Ribbon.Experimenter.Call_TestTracer)", output);
        }

        [Fact]
        public void TheExperimentersTracerRunsAndEndsWhenThePickIsCancelled()
        {
            string drawing = NewDrawing();
            // Answers() with no lines gives an empty answer file, so the first pick prompt gets no
            // reply and is cancelled; the drawing must still hold no blocks afterwards.
            var (exit, output) = Run("--command", "SEEAPTRACER", "--drawing", drawing, "--answers", Answers());

            Assert.DoesNotContain("Command SEEAPTRACER failed", output);
            Assert.Equal(0, exit);
            Assert.Empty(ModelSpaceBlocks(drawing));
        }

        [Fact]
        public void ASwitchboardCancelledAfterItsPointPlacesNothing()
        {
            string drawing = NewDrawing();
            // The single answer supplies the insertion point; the next prompt, for the load kind,
            // finds no reply and shows *Cancel*, so nothing is appended to model space.
            var (exit, output) = Run("--command", "_ECODIALPLACESWITCHBOARD", "--drawing", drawing, "--answers", Answers("100,200,0"));

            Assert.Equal(0, exit);
            Assert.Contains("Drag: 100,200,0", output);
            Assert.Contains("[Passive/Socket/Motor] *Cancel*", output);
            Assert.Empty(ModelSpaceBlocks(drawing));
        }

        [Fact]
        public void TheCalculationIsRefusedWithoutTheProductRegistration()
        {
            string drawing = NewDrawing();
            var (exit, output) = Run("--command", "ECODIALCALCULATION", "--drawing", drawing, "--answers", Answers());

            // No one is registered: the registration is asked for (a WPF window, which can't load here) and nothing is calculated.
            Assert.Equal(0, exit);
            Assert.Contains("Calculation failed", output);
            // The exception text in the output names the registration step, which shows the
            // calculation stopped there rather than somewhere later.
            Assert.Contains("PrmRegistrationManager.ManagePrmRegistration", output);
            Assert.Empty(ModelSpaceBlocks(drawing));
        }

        [Fact]
        public void AComponentErasedAfterTheCalculationFlagsTheDiagramForRebuild()
        {
            string drawing = NewDrawing();
            // A separate domain gives the document manager and the ribbon's state a fresh start
            // and can be discarded afterwards; values cross its boundary only through SetData and
            // GetData.
            AppDomain session = AppDomain.CreateDomain("session", null, AppDomain.CurrentDomain.SetupInformation);
            session.SetData("drawing", drawing);
            session.DoCallBack(CalculateThenErase);
            // The flag has to be read before Unload, because the domain's data is gone once it is
            // unloaded.
            bool rebuild = (bool)session.GetData("rebuild");
            AppDomain.Unload(session);

            Assert.True(rebuild);
        }

        /// <summary>The calculation command on a drawing with one block (refused here, as above), then the block erased as ERASE does.</summary>
        private static void CalculateThenErase()
        {
            // The second argument is the read-only flag; false opens the drawing writable so a
            // block can be appended to it.
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Open((string)AppDomain.CurrentDomain.GetData("drawing"), false).Database;
            ObjectId id;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // A reference to no block definition is enough here: the block only has to exist
                // in model space so that it can be erased.
                var block = new BlockReference(Point3d.Origin, ObjectId.Null);
                id = ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite)).AppendEntity(block);
                tr.AddNewlyCreatedDBObject(block, true);
                tr.Commit();
            }
            var ribbon = new SERibbon();
            ribbon.CalculatePanelCall_CalculationCommand();
            // Cleared after the calculation so that only the erase below can set it; a true left
            // over from the calculation would otherwise pass the assertion by itself.
            ribbon.IsTopologyBuildRequired = false;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                tr.GetObject(id, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
            // Read inside this domain, where the ribbon instance lives, and handed back to the
            // caller as domain data.
            AppDomain.CurrentDomain.SetData("rebuild", ribbon.IsTopologyBuildRequired);
        }

        private static string NewDrawing()
        {
            // A random name in the temp folder keeps concurrent runs apart; the same file is later
            // read back by ModelSpaceBlocks.
            string drawing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dwg");
            File.WriteAllText(drawing, BlankDrawing);
            return drawing;
        }

        private static string Answers(params string[] lines)
        {
            // GetTempFileName already creates the file, so with no lines it stays empty and every
            // prompt finds no reply.
            string answers = Path.GetTempFileName();
            File.WriteAllLines(answers, lines);
            return answers;
        }

        private static (int, string) Run(params string[] args)
        {
            string plugin = typeof(SERibbon).Assembly.Location;
            string host = Path.Combine(Path.GetDirectoryName(plugin), "AcadHost.exe");
            // Only the host and plug-in paths are quoted so that they may contain spaces; the
            // other arguments are joined with single spaces.
            var start = new ProcessStartInfo("mono", "\"" + host + "\" \"" + plugin + "\" " + string.Join(" ", args)) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process runner = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps the runner from blocking on a full
                // output pipe.
                string output = runner.StandardOutput.ReadToEnd();
                runner.WaitForExit();
                return (runner.ExitCode, output);
            }
        }

        private static List<string> ModelSpaceBlocks(string drawing)
        {
            var names = new List<string>();
            // An empty database with no document attached, which ReadDwgFile then fills from the
            // file.
            using (var db = new Database(false, true))
            {
                db.ReadDwgFile(drawing, FileShare.Read, true, "");
                using (Transaction tr = db.TransactionManager.StartTransaction())
                    foreach (ObjectId id in (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                        if (tr.GetObject(id, OpenMode.ForRead) is BlockReference block)
                            names.Add(block.Name);
            }
            // Only block references count, so an empty list means nothing was placed.
            return names;
        }
    }
}
