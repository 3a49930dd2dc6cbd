/*
 * Runs plug-in workflows each in an AppDomain of its own, so the plug-in's singletons
 * (ProjectHelper, PluginManager, EAPSettings) start fresh for every session. Results cross back
 * only through SetData and GetData, and are read before the domain is unloaded. Console output is
 * captured inside each domain, with any exception written into it, and comes back as the assertion
 * message. The PLM tests start a CloudServer on a free loopback port over a CloudStore with one
 * user. The outer InPlmSession creates the domain; the inner one, running in it, switches storage
 * to PLM, logs in, runs the job, and reports the project file and PLM project id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using CloudServices;
using JaldeMex.EAP.Adapter;
using JaldeMex.EAP.Adapter.StorageAdapter;
using JaldeMex.EAP.Plugin;
using JaldeMex.EAP.Plugin.Helpers;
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
            // Both values are read before the domain is unloaded.
            string output = (string)runner.GetData("output"), eap = (string)runner.GetData("eap");
            AppDomain.Unload(runner);

            // The captured output is the failure message, so an exception from the session shows
            // up here.
            Assert.True(eap.EndsWith(Path.Combine("JaldeMex", "EAP", "Projects", "Site", "P.eap")), output);
            // The .eap is at …/Projects/Site/P.eap; two GetDirectoryName calls give …/Projects,
            // where the project list is kept.
            string projects = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(eap)), "ElmProjects.xml");
            // Single also fails the test if the list holds more than one project.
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
            // A random folder name under temp; it is not created here.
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
                // Cleared once the project exists, so the process-wide variable does not stay set
                // for the rest of the run.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
                string answers = Path.Combine(folder, "answers.txt");
                // One answer line for the command's prompt: the point 400,100,0, as in the passive
                // load placement of PlaceFromRunnerTests.
                File.WriteAllLines(answers, new[] { "400,100,0" });
                // The runner opens the diagram that the project creation made active; its exit
                // code is not checked here.
                AcadHost.Program.Main(new[] { typeof(SERibbon).Assembly.Location, "--command", "_ECODIALPLACEPASSIVELOAD", "--drawing", Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name, "--answers", answers });
            }
            catch (Exception ex)
            {
                // The exception goes into the captured output instead of out of DoCallBack, so the
                // assertions report it.
                Console.WriteLine(ex);
            }
            finally
            {
                Console.SetOut(console);
            }
            domain.SetData("output", output.ToString());
            // FullFileName is read after the runner, whether or not the runner failed.
            domain.SetData("eap", ProjectHelper.Instance.FullFileName);
        }

        [Fact]
        public void AProjectMadeInPlmComesDownFromItsPlmProjectInAnotherSession()
        {
            var store = new CloudStore();
            store.AddUser("alice", "secret");
            // Binding port 0 lets the OS pick a free port; the probe stops at once so the server
            // can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var server = new CloudServer(port, store))
            {
                server.Start();
                // The PLM folder is the user's own: the project gets a name of its own, and its files go afterwards.
                string name = "P" + Path.GetRandomFileName().Replace(".", "");
                string eap = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PLM", name + ".eap");
                // Only a PLM folder made by this test is removed afterwards.
                bool hadFolder = Directory.Exists(Path.GetDirectoryName(eap));
                try
                {
                    var made = InPlmSession(CreateInPlm, server.BaseUrl, name);
                    Assert.True(made.Eap == eap && File.Exists(eap), made.Output);
                    Assert.False(string.IsNullOrEmpty(made.ProjectId));
                    // With the local copy gone, the second session can only get the file from the
                    // PLM project.
                    File.Delete(eap);

                    // Another session, where the project is not on this machine: the project file comes down from the PLM
                    // project; then ProjectHelper.Open, whose version alert is a WPF window, can't be compiled here.
                    var opened = InPlmSession(OpenFromPlm, server.BaseUrl, name);
                    // The file is back on disk before the open fails.
                    Assert.True(File.Exists(eap), opened.Output);
                    // StartsWith pins the open failure as the first thing printed in that session.
                    Assert.StartsWith("Open project failed" + Environment.NewLine + "Could not load file or assembly 'PresentationFramework", opened.Output);
                }
                finally
                {
                    File.Delete(eap);
                    File.Delete(Path.Combine(Path.GetDirectoryName(eap), name + "SLD.dwg"));
                    // Directory.Delete without recursion throws if the folder still holds other
                    // files.
                    if (!hadFolder) Directory.Delete(Path.GetDirectoryName(eap));
                }
            }
        }

        [Fact]
        public void ADiagramSavedToPlmGoesUpWithTheChangesNotYetOnDisk()
        {
            // SaveInPlm fills name with the project name it gave the session.
            var (files, output) = SaveInPlm(SaveWithABusbar, out string name);

            // The busbar was placed after the project was made, and not saved before the save to PLM.
            StoredItem sld = files.SingleOrDefault(f => f.Name == name + "SLD.dwg");
            Assert.True(sld != null, output);
            // Looks for the block name's UTF-8 bytes in the uploaded drawing's content.
            Assert.Contains("NetBusbar", System.Text.Encoding.UTF8.GetString(sld.Content));
        }

        [Fact]
        public void SavingADiagramToPlmLeavesTheDiagramOfAProjectWhoseNameEndsWithItsName()
        {
            var (files, output) = SaveInPlm(SaveTwoDiagrams, out string name);

            // Two projects of one site, "Old P…" and "P…": each diagram is a file of its own.
            Assert.True(files.Any(f => f.Name == "Old " + name + "SLD.dwg"), output);
            // Both diagrams must be in the PLM project: saving P… must not take the place of Old
            // P…, whose name ends with P….
            Assert.True(files.Any(f => f.Name == name + "SLD.dwg"), output);
        }

        /// <summary>
        /// Runs the step in a PLM session against a PLM server of its own, and gives the files of the site's PLM project.
        /// The PLM save reads the drawing from a Windows path (profile + "\\PLM"): run under MONO_IOMAP=all, as .ci/run does.
        /// </summary>
        private static (List<StoredItem> Files, string Output) SaveInPlm(CrossAppDomainDelegate step, out string name)
        {
            var store = new CloudStore();
            store.AddUser("alice", "secret");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var server = new CloudServer(port, store))
            {
                server.Start();
                // Set before the try block so the finally block can delete the project files under
                // that name.
                name = "P" + Path.GetRandomFileName().Replace(".", "");
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PLM");
                bool hadFolder = Directory.Exists(folder);
                try
                {
                    var run = InPlmSession(step, server.BaseUrl, name);
                    // A null project id, when no PLM project was made, gives an empty list, so the
                    // caller's check fails with the output rather than here.
                    return (run.ProjectId == null ? new List<StoredItem>() : store.Children(run.ProjectId, "alice"), run.Output);
                }
                finally
                {
                    // Covers both names that SaveTwoDiagrams uses; File.Delete on a missing file
                    // does nothing.
                    foreach (string project in new[] { name, "Old " + name })
                    {
                        File.Delete(Path.Combine(folder, project + ".eap"));
                        File.Delete(Path.Combine(folder, project + "SLD.dwg"));
                    }
                    // Recursive here, so a folder this test made goes with anything left in it.
                    if (!hadFolder) Directory.Delete(folder, true);
                }
            }
        }

        private static void SaveWithABusbar()
        {
            InPlmSession(() =>
            {
                // The project name comes from the domain data the outer InPlmSession set.
                var window = new SaveToPLMViewModel { ElmProjectName = "Site", ProjectName = (string)AppDomain.CurrentDomain.GetData("name"), ProjectDescription = "Plant" };
                window.CreateCommand.Execute(null);
                var busbar = new JaldeMex.EAP.FunctionalBlockBuilder.BusbarDistributionBunch();
                JaldeMex.EAP.SingleLineDiagram.ExtendedProperties.SetOrigin(busbar, new Autodesk.AutoCAD.Geometry.Point3d(100, 200, 0));
                // The busbar is drawn after the project exists, and nothing writes the drawing to
                // disk before the Save that follows.
                new JaldeMex.EAP.SingleLineDiagram.SLDGenerator(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database).Generate(busbar, false);
                PluginManager.Instance.AdapterManager.InterfaceAdapter.Save(ProjectHelper.Instance.Project.AssociatedFileInfo.SldFileName);
            });
        }

        private static void SaveTwoDiagrams()
        {
            InPlmSession(() =>
            {
                string name = (string)AppDomain.CurrentDomain.GetData("name");
                // Old P… is created and saved first, then P…, whose name is the end of the first
                // one's.
                foreach (string project in new[] { "Old " + name, name })
                {
                    var window = new SaveToPLMViewModel { ElmProjectName = "Site", ProjectName = project, ProjectDescription = "Plant" };
                    window.CreateCommand.Execute(null);
                    PluginManager.Instance.AdapterManager.InterfaceAdapter.Save(ProjectHelper.Instance.Project.AssociatedFileInfo.SldFileName);
                }
            });
        }

        /// <summary>The user has chosen PLM storage and signed in (the login window's part); the windows' view models do the rest.</summary>
        private static (string Output, string Eap, string ProjectId) InPlmSession(CrossAppDomainDelegate step, string plm, string name)
        {
            // A fresh domain per session, so the login state and open project of one session don't
            // carry into the next.
            AppDomain session = AppDomain.CreateDomain("session", null, AppDomain.CurrentDomain.SetupInformation);
            session.SetData("plm", plm);
            session.SetData("name", name);
            session.DoCallBack(step);
            // Read before Unload; a value the session never set comes back null.
            var run = ((string)session.GetData("output"), (string)session.GetData("eap"), (string)session.GetData("projectId"));
            AppDomain.Unload(session);
            return run;
        }

        /// <summary>
        /// Runs inside the session domain: reads the server address set by the outer overload, logs
        /// in, runs the job and stores the results.
        /// </summary>
        private static void InPlmSession(Action job)
        {
            AppDomain domain = AppDomain.CurrentDomain;
            string plm = (string)domain.GetData("plm");
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                // PLM storage is chosen before the login, which goes through the storage adapter
                // cast to IStorageProjectExplorer.
                LazySingleton<EAPSettings>.Instance.AdapterType = AdapterEnumeration.PLM;
                ((IStorageProjectExplorer)PluginManager.Instance.AdapterManager.StorageAdapter).ELMLogin("alice", "secret", plm + "/plm/", plm + "/ims/token");
                job();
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
            // Null when no PLM project is open, which SaveInPlm turns into an empty file list.
            domain.SetData("projectId", ProjectHelper.Instance.ElmProject?.ProjectId);
        }

        private static void CreateInPlm()
        {
            InPlmSession(() =>
            {
                var window = new SaveToPLMViewModel { ElmProjectName = "Site", ProjectName = (string)AppDomain.CurrentDomain.GetData("name"), ProjectDescription = "Plant" };
                window.CreateCommand.Execute(null);
            });
        }

        private static void OpenFromPlm()
        {
            InPlmSession(() =>
            {
                var window = new OpenPLMProjectViewModel();
                window.SelectedProject = window.ElmProjects.Single(p => p.ProjectName == "Site");
                // Exactly one file is expected in the PLM project: the .eap under the session's
                // name.
                Assert.Equal(new[] { AppDomain.CurrentDomain.GetData("name") + ".eap" }, window.ProjectFileNames);
                window.OpenCommand.Execute(null);
            });
        }
    }
}
