using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JaldeMex.EAP.Plugin.Ribbon;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Plugin.ViewModels;
using Xunit;

namespace JaldeMexEAP.Tests
{
    /// <summary>
    /// "New project": the new project window's view model makes the project in the user's data folder (a temp
    /// folder here), and a passive load is placed on its diagram through the runner. Same class as the placements,
    /// so that one calculation service host serves both.
    /// </summary>
    public partial class PlaceFromRunnerTests
    {
        [Fact]
        public void ANewProjectFromItsWindowGetsTheDefaultParametersThatItsLoadsTake()
        {
            AppDomain runner = AppDomain.CreateDomain("runner", null, AppDomain.CurrentDomain.SetupInformation);
            runner.DoCallBack(CreateAndPlaceInDomain);
            string output = (string)runner.GetData("output"), eap = (string)runner.GetData("eap");
            AppDomain.Unload(runner);

            Assert.True(eap.EndsWith(Path.Combine("JaldeMex", "EAP", "Projects", "Site", "P.eap")), output);
            string projects = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(eap)), "ElmProjects.xml");
            Assert.Equal("Site", XDocument.Load(projects).Descendants("ProjectName").Single().Value);
            XElement project = XDocument.Load(eap).Root;
            Assert.Equal("Plant", project.Element("ProjectDesc").Value);
            string deltaU = project.Descendants("PassiveLoadsMaxDeltaU").Single().Value;
            Assert.Equal("5", deltaU);
            // The load placed on the project's diagram takes its voltage drop limit from the project.
            var run = ReadDrawing(Path.Combine(Path.GetDirectoryName(eap), "PSLD.dwg"));
            Assert.Equal(deltaU, run.Label("NetLoadAtt")["DeltaUMax"]);
        }

        private static void CreateAndPlaceInDomain()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            // The user's local data folder, where the plug-in keeps its projects.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            try
            {
                var window = new SaveProjectViewModel { ElmProjectName = "Site", ProjectName = "P", ProjectDescription = "Plant" };
                window.CreateCommand.Execute(null);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
                string answers = Path.Combine(folder, "answers.txt");
                File.WriteAllLines(answers, new[] { "400,100,0" });
                AcadHost.Program.Main(new[] { typeof(SERibbon).Assembly.Location, "--command", "_ECODIALPLACEPASSIVELOAD", "--drawing", Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name, "--answers", answers });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                Console.SetOut(console);
            }
            domain.SetData("output", output.ToString());
            domain.SetData("eap", ProjectHelper.Instance.FullFileName);
        }
    }
}
