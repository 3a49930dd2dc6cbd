using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>
    /// Symbol groups (a modeless window with picks in
    /// Revit's view; the user turns to the window when no pick is left) and datasets new and modified, run from their commands.
    /// </summary>
    public class SymbolGroupAndDatasetCommandTests
    {
        public SymbolGroupAndDatasetCommandTests() { StartedSession.Start(); }

        private static readonly Queue<Action<System.Windows.Window>> UserActions
            = (Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null);

        /// <summary>A button of the window's view model (the manage window's is internal to the add-in).</summary>
        private static void Press(System.Windows.Window window, string command)
            => ((RelayCommand)window.DataContext.GetType().GetProperty(command).GetValue(window.DataContext)).Execute(null);

        /// <summary>The window's OK button.</summary>
        private static void Ok(System.Windows.Window window)
            => typeof(Welvidor.WPFAPI.Views.Utils.WindowBase).GetMethod("OnOkButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, null });

        /// <summary>The model's symbol groups, stored as an earlier run of the tool leaves them; returns their manager.</summary>
        private static CRevSymbolGroupManager Store(Document document, params (string name, long[] ids)[] stored)
        {
            var manager = new CRevSymbolGroupManager(document);
            var groups = manager.readGroups();
            foreach (var (name, ids) in stored)
            {
                var group = groups.AddGroup();
                group.Name = name;
                group.PartClassId = (int)BuiltInCategory.OST_DetailComponents;
                foreach (long id in ids) group.AddDevice(UniqueId(document, id));
            }
            using (var t = new Transaction(document, "Groups"))
            {
                t.Start();
                manager.saveGroups(groups);
                t.Commit();
            }
            return manager;
        }

        private static string UniqueId(Document document, long id) => document.GetElement(new ElementId(id)).UniqueId;

        /// <summary>
        /// Manage symbol groups: the user presses Add, names the group "Pumps", picks the two pump
        /// symbols, presses OK, then closes the window; the group is stored in the document.
        /// </summary>
        [Fact]
        public void ManageSymbolGroupsStoresANewGroup()
        {
            var document = StartedSession.Load("symbol-groups.txt");
            StartedSession.Pick();
            UserActions.Clear();
            UserActions.Enqueue(w => Press(w, "AddGroup"));
            UserActions.Enqueue(w => { ((EditElementGroupVM)w.DataContext).Name.Value = "Pumps"; StartedSession.Pick(20, 21); });
            UserActions.Enqueue(Ok);
            var (result, message) = AddIn.Run(new CExtManageSymbolGroups(), document);

            Assert.Equal(Result.Succeeded, result);
            var group = Assert.Single(new CRevSymbolGroupManager(document).readGroups().GroupList);
            Assert.Equal("Pumps", group.Name);
            Assert.Equal(new[] { UniqueId(document, 20), UniqueId(document, 21) }, group.DeviceList.Select(d => d.UniqueId));
        }

        /// <summary>
        /// A pick in the view makes the picked symbol's group the current one: the user picks P2
        /// and edits its group "Pumps" (remove mode, picks P2 again, OK), then picks V1 and removes
        /// its group "Valves"; "Pumps" keeps only P1.
        /// </summary>
        [Fact]
        public void ManageSymbolGroupsEditsAndRemovesThePickedGroups()
        {
            var document = StartedSession.Load("symbol-groups.txt");
            var manager = Store(document, ("Pumps", new[] { 20L, 21L }), ("Valves", new[] { 22L }));

            StartedSession.Pick(21);
            UserActions.Clear();
            UserActions.Enqueue(w => Press(w, "EditGroup"));
            UserActions.Enqueue(w => { ((CRevDomesticWaterDeviceGroupEditPanelVM)((EditElementGroupVM)w.DataContext).ToolPanels.GetItemAt(0)).ButtonClicked(14); StartedSession.Pick(21); });
            UserActions.Enqueue(w => { StartedSession.Pick(22); Ok(w); });
            UserActions.Enqueue(w => Press(w, "RemoveGroup"));
            var (result, message) = AddIn.Run(new CExtManageSymbolGroups(), document);

            Assert.Equal(Result.Succeeded, result);
            var left = Assert.Single(manager.readGroups().GroupList);
            Assert.Equal("Pumps", left.Name);
            Assert.Equal(UniqueId(document, 20), Assert.Single(left.DeviceList).UniqueId);
        }

        /// <summary>
        /// A symbol belongs to one group at most: a new group "Other" picked over P2 (in "Pumps")
        /// and V1 takes only V1.
        /// </summary>
        [Fact]
        public void ManageSymbolGroupsLeavesOutSymbolsOfOtherGroups()
        {
            var document = StartedSession.Load("symbol-groups.txt");
            var manager = Store(document, ("Pumps", new[] { 20L, 21L }));

            StartedSession.Pick();
            UserActions.Clear();
            UserActions.Enqueue(w => Press(w, "AddGroup"));
            UserActions.Enqueue(w => { ((EditElementGroupVM)w.DataContext).Name.Value = "Other"; StartedSession.Pick(21, 22); });
            UserActions.Enqueue(Ok);
            AddIn.Run(new CExtManageSymbolGroups(), document);

            var other = manager.readGroups().GroupList.Single(g => g.Name == "Other");
            Assert.Equal(UniqueId(document, 22), Assert.Single(other.DeviceList).UniqueId);
        }

        /// <summary>Runs the manage dataset command on the project, the user doing the steps on its dialog and closing it.</summary>
        private static Result ManageDataset(Document document, Action<DatasetManagementVM> user)
        {
            UserActions.Clear();
            UserActions.Enqueue(w => user((DatasetManagementVM)w.DataContext));
            ((Queue<bool?>)typeof(System.Windows.Window).GetField("Answers").GetValue(null)).Enqueue(true);
            return AddIn.Run(new CExtManageDataset(), document).result;
        }

        /// <summary>
        /// New dataset: the user presses Create, names a new file and applies; the file holds an
        /// empty dataset and the project is connected to it.
        /// </summary>
        [Fact]
        public void ManageDatasetCreatesANewDatasetFile()
        {
            var (document, dir) = StartedSession.LoadInFolder("file-dataset.txt");
            string created = System.IO.Path.Combine(dir, "new.mrv");
            var result = ManageDataset(document, vm =>
            {
                vm.ToolCommand.Execute((int)DatasetManageCommand.Create);
                ((CRevDatasetCreateVM)vm.Content).DatasetPath.TextField = created;
                vm.ToolCommand.Execute((int)DatasetManageCommand.Apply);
            });

            Assert.Equal(Result.Succeeded, result);
            Assert.Empty(CRevDataset.fromBytes(System.IO.File.ReadAllBytes(created)).products);
            Assert.Equal(created, new Welvidor.BelviLix.Common.Project.DatasetDocumentReference(document).Reference.Identifier);
        }

        /// <summary>
        /// Modify the project's dataset: the user presses Create, keeps the dataset in the project
        /// and imports a dataset file with a pump; the project's own dataset then holds the pump.
        /// </summary>
        [Fact]
        public void ManageDatasetImportsAFileIntoTheProjectsDataset()
        {
            var (document, dir) = StartedSession.LoadInFolder("file-dataset.txt");
            string source = System.IO.Path.Combine(dir, "pumps.mrv");
            var dataset = new CRevDataset();
            dataset.addProduct(new CRevDatasetProduct { id = "P1", partClass = 201, name = "Pump" });
            System.IO.File.WriteAllBytes(source, dataset.toBytes());
            var result = ManageDataset(document, vm =>
            {
                vm.ToolCommand.Execute((int)DatasetManageCommand.Create);
                var create = (CRevDatasetCreateVM)vm.Content;
                create.ExternalFile = false;
                create.Import = true;
                create.ImportPath.TextField = source;
                vm.ToolCommand.Execute((int)DatasetManageCommand.Apply);
            });

            Assert.Equal(Result.Succeeded, result);
            Assert.False(new Welvidor.BelviLix.Common.Project.DatasetDocumentReference(document).Reference.IsFileBased);
            bool exists = false;
            Assert.True(CRevDatasetUtils.productFoundFromDataset(document, "P1", 201, ref exists));
            Assert.True(exists);
        }
    }
}
