using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram;
using Xunit;

namespace JaldeMexEAP.Tests
{
    /// <summary>
    /// The placement commands run through the AutoCAD runner on a project's diagram, with the calculation service's
    /// host answering the component defaults at the plug-in's setting (this machine).
    /// </summary>
    public partial class PlaceFromRunnerTests : IClassFixture<PlaceFromRunnerTests.ServiceHost>
    {
        [Fact]
        public void ASwitchboardWithOnePassiveLoadIsDrawnWithTheServiceDefaults()
        {
            var run = Run("_ECODIALPLACESWITCHBOARD", "100,200,0", "1", "1");

            Assert.Equal(0, run.Exit);
            // The busbar sits 5 below the drop point, its feeder (breaker, cable, load) hangs from it.
            Assert.Equal(new Point3d(100, 195, 0), run.Blocks.Single(b => b.Name == "NetBusbar").Position);
            Assert.Equal(new[] { "NetCircuitBreaker", "NetCable", "NetLoad" }, run.Blocks.Where(b => b.Position.X == 20).Select(b => b.Name));
            // The labels carry the defaults the service gave: the busbar's rating (no solution yet), the load's power.
            Assert.Equal("0 A", run.Label("NetBusbarAtt")["Rating"]);
            Assert.Equal("Pr:10000", run.Label("NetLoadAtt")["Pr"]);
        }

        [Fact]
        public void APassiveLoadIsDrawnAndItsEditorFailsForWantOfWpf()
        {
            var run = Run("_ECODIALPLACEPASSIVELOAD", "400,100,0");

            Assert.Equal(new[] { "NetCircuitBreaker", "NetCircuitBreakerAtt", "NetCable", "NetCableAtt", "NetLoad", "NetLoadAtt" }, run.Blocks.Select(b => b.Name));
            Assert.Equal(new Point3d(400, 60, 0), run.Blocks.Single(b => b.Name == "NetLoad").Position);
            Assert.Equal("Multi", run.Label("NetCableAtt")["LiveConductorType"]);
            // Once the load is placed the component editor opens: a WPF view in a palette, which can't load here.
            Assert.Contains("Placement of passive load failed" + Environment.NewLine + "Could not load file or assembly 'WindowsFormsIntegration", run.Output);
        }

        private class Placement
        {
            public int Exit;
            public string Output;
            public List<(string Name, Point3d Position, Dictionary<string, string> Attributes)> Blocks = new List<(string, Point3d, Dictionary<string, string>)>();
            public Dictionary<string, string> Label(string name) => Blocks.Single(b => b.Name == name).Attributes;
        }

        /// <summary>Runs the command in the runner with the answers, in a domain of its own as in its own process, and reads the drawing back.</summary>
        private static Placement Run(string command, params string[] answers)
        {
            AppDomain runner = AppDomain.CreateDomain("runner", null, AppDomain.CurrentDomain.SetupInformation);
            runner.SetData("command", command);
            runner.SetData("answers", answers);
            runner.DoCallBack(RunInDomain);
            string drawing = (string)runner.GetData("drawing");
            var run = ReadDrawing(drawing);
            run.Exit = (int)runner.GetData("exit");
            run.Output = (string)runner.GetData("output");
            AppDomain.Unload(runner);
            return run;
        }

        /// <summary>The block references of the drawing's model space, with their attributes.</summary>
        private static Placement ReadDrawing(string drawing)
        {
            var run = new Placement();
            using (var db = new Database(false, true))
            {
                db.ReadDwgFile(drawing, FileShare.Read, true, "");
                using (Transaction tr = db.TransactionManager.StartTransaction())
                    foreach (ObjectId id in (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                        if (tr.GetObject(id, OpenMode.ForRead) is BlockReference block)
                            run.Blocks.Add((block.Name, block.Position, Utils.Instance.Dwg.GetAttributes(db, id)));
            }
            return run;
        }

        /// <summary>
        /// A project is open: the plug-in opens and creates projects only through WPF windows, so it is made in-process
        /// by the plug-in's ProjectHelper.New, which opens a blank drawing made here as its diagram; the runner places on it.
        /// </summary>
        private static void RunInDomain()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PSLD.dwg"), RunnerCommandLineTests.BlankDrawing);
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = new ProjectParameters { CablesParameters = new CablesParameters(), LoadParameters = new LoadParameters() } }, false);
            string drawing = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name;
            string answers = Path.Combine(folder, "answers.txt");
            File.WriteAllLines(answers, (string[])domain.GetData("answers"));
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                domain.SetData("exit", AcadHost.Program.Main(new[] { typeof(SERibbon).Assembly.Location, "--command", (string)domain.GetData("command"), "--drawing", drawing, "--answers", answers }));
            }
            finally
            {
                Console.SetOut(console);
            }
            domain.SetData("output", output.ToString());
            domain.SetData("drawing", drawing);
        }

        /// <summary>The calculation service's host, started for these tests and stopped after them.</summary>
        public sealed class ServiceHost : IDisposable
        {
            private readonly Process host;

            public ServiceHost()
            {
                string exe = Path.Combine(Path.GetDirectoryName(typeof(ServiceHost).Assembly.Location), "EcodialServiceHost.exe");
                // The plug-in's setting CalculationServiceAddress.
                host = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" http://127.0.0.1:8733/CalculationService") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
                host.StandardOutput.ReadLine();
            }

            public void Dispose()
            {
                host.StandardInput.WriteLine();
                if (!host.WaitForExit(10000)) host.Kill();
            }
        }
    }
}
