using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitCommonUtils;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>
    /// The feature windows whose view models the add-in's commands create: the command runs on a model, the
    /// window's user does the steps given, and what the feature computes from the answer is checked.
    /// </summary>
    public class FeatureWindowCommandTests
    {
        public FeatureWindowCommandTests() { StartedSession.Start(); }

        private static void UserDoes(Action<System.Windows.Window> steps, bool? answer)
        {
            var window = typeof(System.Windows.Window);
            var actions = (Queue<Action<System.Windows.Window>>)window.GetField("UserActions").GetValue(null);
            var answers = (Queue<bool?>)window.GetField("Answers").GetValue(null);
            actions.Clear();
            answers.Clear();
            actions.Enqueue(steps);
            answers.Enqueue(answer);
        }

        private static object Property(object vm, string name) => vm.GetType().GetProperty(name).GetValue(vm);

        private static IEnumerable<string> Texts(object vm, string list)
            => ((System.Windows.Data.ListCollectionView)Property(vm, list)).Cast<Welvidor.WPFAPI.ViewModels.SimpleItemVM>().Select(i => i.Text1);

        /// <summary>Does the user's steps on the modeless window the command shows, then closes it, as its user would.</summary>
        private static void UserDoesOnModeless<TWindow>(Action<TWindow> steps) where TWindow : System.Windows.Window
            => System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                var window = System.Windows.Application.Current.Windows.OfType<TWindow>().Single();
                steps(window);
                window.Close();
            }));

        private static int IntValue(Document document, long id, CSharedParamId param)
            => document.GetElement(new ElementId(id)).LookupParameter(param.ToString()).AsInteger();

        /// <summary>
        /// The eKlimax export of the whole project orders the two equal unexported boxes as one position of
        /// quantity 2, named from the prefix, skips the box already exported, and marks the exported ones.
        /// </summary>
        [Fact]
        public void EKlimaxExportOrdersEqualPartsOnceAndMarksThem()
        {
            var (document, dir) = StartedSession.LoadInFolder("eklimax-ducts.txt");
            string target = Path.Combine(dir, "order.xml");
            UserDoes(w =>
            {
                var vm = (EKlimaxExportVM)w.DataContext;
                vm.Range = 6;
                vm.TargetFileBrowser.TextField = target;
                vm.NamePrefix = "A";
            }, true);

            var (result, message) = AddIn.Run(new CExtEKlimaxExport(), document);

            Assert.Equal(Result.Succeeded, result);
            var position = XDocument.Load(target).Root.Elements("position").Single();
            Assert.Equal("A-1", (string)position.Attribute("name"));
            Assert.Equal("ExportBoxEndswiched", (string)position.Attribute("partShortName"));
            Assert.Equal(2, (int)position.Attribute("quantity"));
            Assert.Equal(new[] { 1, 1 }, new long[] { 40, 41 }.Select(id => IntValue(document, id, CSharedParamId.MKS_LVI_elementExported_2336)));
            Assert.Equal(new[] { "A-1", "A-1", "none" }, new long[] { 40, 41, 42 }.Select(id => document.GetElement(new ElementId(id)).LookupParameter(nameof(CSharedParamId.MKS_SYSTEM_eKlimaxComponentCode_2688)).AsString()));
        }

        /// <summary>
        /// Exported under their MC part numbers, a part number holding a character the export file cannot hold
        /// cancels the whole export: no file is written and no element is marked, the ones before it included.
        /// </summary>
        [Fact]
        public void EKlimaxExportWithAForbiddenPartNumberWritesAndMarksNothing()
        {
            var (document, dir) = StartedSession.LoadInFolder("eklimax-ducts.txt");
            string target = Path.Combine(dir, "order.xml");
            UserDoes(w =>
            {
                var vm = (EKlimaxExportVM)w.DataContext;
                vm.Range = 6;
                vm.TargetFileBrowser.TextField = target;
                vm.UsePartNumbers = true;
            }, true);

            var (result, message) = AddIn.Run(new CExtEKlimaxExport(), document);

            Assert.Equal(Result.Succeeded, result);
            Assert.False(File.Exists(target));
            Assert.Equal(new[] { 0, 0 }, new long[] { 40, 41 }.Select(id => IntValue(document, id, CSharedParamId.MKS_LVI_elementExported_2336)));
        }

        /// <summary>
        /// The ventilation errors and warnings lists the elements of the active view that the calculation left
        /// warnings on, offers their levels by rising elevation and their warnings once each, and filters the list.
        /// </summary>
        [Fact]
        public void ErrorsAndWarningsListsTheWarnedElementsAndFiltersThem()
        {
            var (document, dir) = StartedSession.LoadInFolder("duct-warnings.txt");
            using (var transaction = new Transaction(document, "calculation"))
            {
                transaction.Start();
                void Warn(long id, string lines)
                {
                    var settings = new CRevElementSettings(document.GetElement(new ElementId(id)));
                    settings.setValue(Welvidor.BelviLix.Interop.Calculation.CRevWarningElementData.HvacWarningsStorageName, lines);
                    settings.saveWithoutCommit();
                }
                Warn(40, "101|1|Velocity too high");
                Warn(41, "101|1|Velocity too high\n102|0|Pressure drop high");
                Warn(42, "103|0|No flow");
                transaction.Commit();
            }
            int all = 0, onLevel1 = 0, onLevel1WithNoFlow = 0;
            IEnumerable<string> levels = null, warnings = null;
            UserDoesOnModeless<Welvidor.BelviLix.GUI.Views.ManageErrorsAndWarningsWindow>(w =>
            {
                object vm = w.DataContext;
                all = (int)Property(vm, "ElementCount");
                levels = Texts(vm, "LevelList").ToList();
                warnings = Texts(vm, "WarningFilterList").ToList();
                ((System.Windows.Data.ListCollectionView)Property(vm, "LevelList")).MoveCurrentToPosition(1);
                onLevel1 = (int)Property(vm, "ElementCount");
                ((System.Windows.Data.ListCollectionView)Property(vm, "WarningFilterList")).MoveCurrentToPosition(3);
                onLevel1WithNoFlow = (int)Property(vm, "ElementCount");
            });

            var (result, message) = AddIn.Run(new CExtErrorsAndWarningsVentilation(), document);

            Assert.Equal(Result.Succeeded, result);
            Assert.Equal(3, all);
            Assert.Equal(new[] { "All", "Level 1", "Level 2" }, levels);
            Assert.Equal(new[] { "All", "101", "102", "103" }, warnings);
            Assert.Equal(2, onLevel1);
            Assert.Equal(1, onLevel1WithNoFlow);
        }
    
        /// <summary>
        /// The batch manager lists the configuration's normal processes by name and the batchable commands; a
        /// command the user moves into the current process is in that process of the configuration file saved.
        /// </summary>
        [Fact]
        public void BatchManagerSavesTheCommandAddedToTheCurrentProcess()
        {
            var (document, dir) = StartedSession.LoadInFolder("duct-warnings.txt");
            string path = Path.Combine(dir, "BelviLix", "BATCH_INFO.xml");
            var config = new Welvidor.BelviLix.Command.Batch.BatchProcessConfiguration();
            config.BatchProcesses.Add(new Welvidor.BelviLix.Command.Batch.BatchProcess { Name = "Weekly" });
            config.BatchProcesses.Add(new Welvidor.BelviLix.Command.Batch.BatchProcess { Name = "Nightly" });
            config.SaveToFile(path);
            IEnumerable<string> processes = null, commands = null;
            string command = null, current = null;
            UserDoes(w =>
            {
                object vm = w.DataContext;
                processes = Texts(vm, "BatchProcessList").ToList();
                var available = (CRevQuickSelectionListVM)Property(vm, "AvailableCommands");
                commands = available.Items.Cast<Welvidor.WPFAPI.ViewModels.SimpleItemVM>().Select(i => i.Text1).ToList();
                var item = available.Items.Cast<Welvidor.WPFAPI.ViewModels.SimpleItemVM>().First();
                command = item.Text1;
                available.ToggleItemStateCommand.Execute(item);
                current = ((Welvidor.WPFAPI.ViewModels.SimpleItemVM)((System.Windows.Data.ListCollectionView)Property(vm, "BatchProcessList")).CurrentItem).Text1;
                ((System.Windows.Input.ICommand)Property(vm, "SaveCommand")).Execute(null);
            }, false);

            AddIn.Run(new CExtBatchManager(), document);

            Assert.Equal(new[] { "Nightly", "Weekly" }, processes);
            // the processes are offered to reactive processes only
            Assert.NotEmpty(commands);
            Assert.DoesNotContain("Nightly", commands);
            Assert.DoesNotContain("Weekly", commands);
            var saved = Welvidor.BelviLix.Common.Data.Serialization.SerializeXmlBase.FromXmlFile<Welvidor.BelviLix.Command.Batch.BatchProcessConfiguration>(path);
            Assert.Equal(new[] { command }, saved.BatchProcesses.Single(p => p.Name == current).Items.Select(i => i.Name));
            Assert.Empty(saved.BatchProcesses.Single(p => p.Name != current && (p.Name == "Nightly" || p.Name == "Weekly")).Items);
        }
    
        /// <summary>
        /// Two processes that run each other are expanded, as the batch manager's post-run and the reactors expand a process
        /// before running it, into each one's own commands once.
        /// </summary>
        [Fact]
        public void BatchProcessesThatRunEachOtherExpandOnce()
        {
            var config = new Welvidor.BelviLix.Command.Batch.BatchProcessConfiguration();
            var a = new Welvidor.BelviLix.Command.Batch.BatchProcess { Name = "Weekly" };
            var b = new Welvidor.BelviLix.Command.Batch.BatchProcess { Name = "Nightly" };
            a.Items.Add(new Welvidor.BelviLix.Command.Batch.BatchItem(new Welvidor.BelviLix.Command.Batch.BatchCommand(Guid.NewGuid(), "Sizing", "")));
            a.Items.Add(new Welvidor.BelviLix.Command.Batch.BatchItem(b.Name, b.GlobalId));
            b.Items.Add(new Welvidor.BelviLix.Command.Batch.BatchItem(new Welvidor.BelviLix.Command.Batch.BatchCommand(Guid.NewGuid(), "Balancing", "")));
            b.Items.Add(new Welvidor.BelviLix.Command.Batch.BatchItem(a.Name, a.GlobalId));
            config.BatchProcesses.Add(a);
            config.BatchProcesses.Add(b);

            var runnable = config.CreateRunnableProcesses(a);

            Assert.Equal(new[] { "Sizing", "Balancing" }, runnable.SelectMany(p => p.Items).Select(i => i.Name));
        }
    
        private static void LinkNode(Element node, string toProject, string toUniqueId)
        {
            new Welvidor.BelviLix.Common.Data.Serialization.LinkedElement { ProjectId = toProject, UniqueId = toUniqueId }.SaveToString(out var xml);
            var settings = new Welvidor.RevitAPI.ExtStorage.ElementSettings(node, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
            settings.SetValue(Welvidor.BelviLix.Common.Utility.Misc.ConnectionNodeLinkUtils.ConnectionNodeLinkElementStorageName, xml);
            settings.SaveSettings();
        }

        /// <summary>
        /// Managing the ventilation connection node links lists each link once: the node linked both ways to a
        /// node of another open project as linked, the node whose project is not open as not accessible, with
        /// that project's path; showing only broken links leaves the latter.
        /// </summary>
        [Fact]
        public void ConnectionNodeLinksAreListedOnceWithTheirState()
        {
            var (a, dirA) = StartedSession.LoadInFolder("connection-nodes-a.txt");
            var (b, dirB) = StartedSession.LoadInFolder("connection-nodes-b.txt");
            Element nodeA = a.GetElement(new ElementId(20)), nodeC = a.GetElement(new ElementId(21)), nodeB = b.GetElement(new ElementId(20));
            string storage = Welvidor.BelviLix.Common.Utility.Misc.ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName;
            string pa = Guid.NewGuid().ToString(), pb = Guid.NewGuid().ToString(), pc = Guid.NewGuid().ToString();
            using (var transaction = new Transaction(a, "links"))
            {
                transaction.Start();
                new Welvidor.BelviLix.Common.Project.DocumentLinkManager(a, storage).CreateLink(pa, pb, b.PathName);
                new Welvidor.BelviLix.Common.Project.DocumentLinkManager(a, storage).CreateLink(pa, pc, "/models/c.rvt");
                LinkNode(nodeA, pb, nodeB.UniqueId);
                LinkNode(nodeC, pc, Guid.NewGuid().ToString());
                transaction.Commit();
            }
            using (var transaction = new Transaction(b, "links"))
            {
                transaction.Start();
                new Welvidor.BelviLix.Common.Project.DocumentLinkManager(b, storage).CreateLink(pb, pa, a.PathName);
                LinkNode(nodeB, pa, nodeA.UniqueId);
                transaction.Commit();
            }
            List<LinkedElementPairItemVM> pairs = null;
            List<LinkedElementPairItemVM> broken = null;
            UserDoesOnModeless<Welvidor.BelviLix.GUI.Views.ManageConnectionNodeLinkWindow>(w =>
            {
                object vm = w.DataContext;
                pairs = ((List<LinkedElementPairItemVM>)Property(vm, "LinkedItems")).Where(p => p.FirstLinkItem.Element?.Document == a || p.FirstLinkItem.Element?.Document == b).ToList();
                vm.GetType().GetProperty("ShowOnlyBrokenLinks").SetValue(vm, true);
                broken = ((System.Windows.Data.ListCollectionView)Property(vm, "LinkedItemsLcv")).Cast<LinkedElementPairItemVM>().ToList();
            });

            AddIn.Run(new CExtManageConnectionNodeLink(), a);

            Assert.Equal(2, pairs.Count);
            var linked = pairs.Single(p => p.FirstLinkItem.Element == nodeA);
            Assert.True(linked.IsLinked);
            Assert.Same(nodeB, linked.SecondLinkItem.Element);
            var lost = pairs.Single(p => p.FirstLinkItem.Element == nodeC);
            Assert.False(lost.IsLinked);
            Assert.Null(lost.SecondLinkItem.Element);
            Assert.Contains("/models/c.rvt", lost.SecondLinkItem.Text4);
            Assert.Contains(broken, p => ReferenceEquals(p, lost));
            Assert.DoesNotContain(broken, p => ReferenceEquals(p, linked));
        }
    
        /// <summary>
        /// Adding a connection node link to the picked duct's open end offers one row for it, with the first link id
        /// that no connection node of the open projects holds, and no other end yet.
        /// </summary>
        [Fact]
        public void ConnectionNodeLinkOffersTheFirstFreeLinkId()
        {
            var (document, dir) = StartedSession.LoadInFolder("connection-node-link.txt");
            List<LinkedElementPairItemVM> rows = null;
            UserDoesOnModeless<Welvidor.BelviLix.GUI.Views.ConnectionNodeLinkWindow>(w => rows = ((List<LinkedElementPairItemVM>)Property(w.DataContext, "SelectedItems")).ToList());
            StartedSession.Pick(40);

            AddIn.Run(new CExtConnectionNodeLink(), document);

            var row = rows.Single();
            Assert.Equal(40, row.FirstLinkItem.Element.Id.Value);
            Assert.Equal("2", row.FirstLinkItem.ParameterLinkId);
            Assert.Null(row.SecondLinkItem.Element);
        }
    
        /// <summary>
        /// Two preselected ducts, each with one open end, get a row each with a link id of its own: the first two that no
        /// connection node holds.
        /// </summary>
        [Fact]
        public void ConnectionNodeLinkOffersEachPreselectedEndItsOwnFreeLinkId()
        {
            var (document, dir) = StartedSession.LoadInFolder("connection-node-link-pair.txt");
            var uiDocument = new UIDocument(document);
            uiDocument.Selection.SetElementIds(new List<ElementId> { new ElementId(40L), new ElementId(41L) });
            List<LinkedElementPairItemVM> rows = null;
            UserDoesOnModeless<Welvidor.BelviLix.GUI.Views.ConnectionNodeLinkWindow>(w => rows = ((List<LinkedElementPairItemVM>)Property(w.DataContext, "SelectedItems")).ToList());

            CommandUser.Run(new CExtConnectionNodeLink(), uiDocument);

            Assert.Equal(new[] { "2", "4" }, rows.Select(r => r.FirstLinkItem.ParameterLinkId).OrderBy(id => id));
        }

        /// <summary>A link row whose element has no connectors (an air terminal placed without any) has an undefined discipline.</summary>
        [Fact]
        public void LinkRowOfAnElementWithoutConnectorsHasAnUndefinedDiscipline()
        {
            var (document, _) = StartedSession.LoadInFolder("bill-of-materials.txt");
            var row = new LinkedElementPairItemVM { FirstLinkItem = new LinkedElementItemVM(document.GetElement(new ElementId(30L))) };

            Assert.Equal(Domain.Undefined, row.Discipline);
        }

        /// <summary>
        /// An edited selection area's bottom offset, kept in the dialog as the edit reads it (12.5 mm, with a point),
        /// places the area 12.5 mm above its bottom level also for a user whose decimal separator is a comma.
        /// </summary>
        [Fact]
        public void SelectionAreaBottomOffsetIsReadAsWrittenInACommaCulture()
        {
            var document = StartedSession.Load("tee.txt");
            var area = new Welvidor.BelviLix.Features.Common.SelectionArea(new UIDocument(document).Application);
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var dialog = (SelectionAreaVM)area.GetType().GetField("viewModel", flags).GetValue(area);
            dialog.BottomLevel = (Level)document.GetElement(new ElementId(1L));
            dialog.BottomOffset = 12.5.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(12.5 / 304.8, (double)area.GetType().GetMethod("GetHeightPosition", flags).Invoke(area, null), 9);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    
        /// <summary>
        /// Managing the electrical connection nodes lists a mechanical object's power connector that has no node,
        /// and for which the dataset offers none, as one whose node the user has to choose.
        /// </summary>
        [Fact]
        public void ElectricalConnectionNodesListAFreeConnectorAsNeedingANode()
        {
            var (document, dir) = StartedSession.LoadInFolder("electrical-nodes.txt");
            List<(long host, int status)> nodes = null;
            UserDoes(w => nodes = ((System.Collections.IEnumerable)Property(w.DataContext, "Nodes")).Cast<object>()
                .Select(n => Property(n, "Attachment")).Select(n => (((Element)Property(n, "HostInstance")).Id.Value, (int)Property(n, "StatusFlags"))).ToList(), false);

            AddIn.Run(new CExtManageElecConnNodes(), document);

            Assert.Equal(new[] { (20L, 64) }, nodes);
        }
    }
}
