using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>Part numbering and dataset selection, run from their commands.</summary>
    public class PartNumberingAndDatasetSelectionTests
    {
        public PartNumberingAndDatasetSelectionTests() { StartedSession.Start(); }

        /// <summary>
        /// Part numbering: the user picks "Part Number" as the first term, keeps the other choices
        /// (the whole project, all categories, add numbers from 1) and presses OK; the parts get numbers.
        /// </summary>
        [Fact]
        public void PartNumberingWritesNumbers()
        {
            var document = StartedSession.Load("part-numbering.txt");
            CommandUser.Answer(w => { var vm = (PartNumberingVM)w.DataContext; vm.SelectedOption1 = vm.Options[1]; });
            ((Queue<bool?>)typeof(System.Windows.Window).GetField("Answers").GetValue(null)).Enqueue(true);
            var (result, message) = AddIn.Run(new CExtPartNumbering(), document);

            Assert.Equal(Result.Succeeded, result);
            Assert.NotEqual("", document.GetElement(new Autodesk.Revit.DB.ElementId(21L)).LookupParameter("FabricationProductCode").AsString());
        }

        /// <summary>
        /// Manage dataset: the user presses Select, gives another dataset file and applies; the
        /// project is then connected to that file.
        /// </summary>
        [Fact]
        public void ManageDatasetSelectsAnotherFile()
        {
            var (document, dir) = StartedSession.LoadInFolder("file-dataset.txt");
            string other = Path.Combine(dir, "other.mrv");
            File.WriteAllBytes(other, new CRevDataset().toBytes());

            var window = typeof(System.Windows.Window);
            ((Queue<Action<System.Windows.Window>>)window.GetField("UserActions").GetValue(null)).Enqueue(w =>
            {
                var vm = (DatasetManagementVM)w.DataContext;
                vm.ToolCommand.Execute((int)DatasetManageCommand.Select);
                ((CRevDatasetSelectVM)vm.Content).DatasetPath.TextField = other;
                vm.ToolCommand.Execute((int)DatasetManageCommand.Apply);
            });
            ((Queue<bool?>)window.GetField("Answers").GetValue(null)).Enqueue(true);
            var (result, message) = AddIn.Run(new CExtManageDataset(), document);

            Assert.Equal(Result.Succeeded, result);
            var reference = new DatasetDocumentReference(document);
            Assert.True(reference.IsConnected);
            Assert.Equal(other, reference.Reference.Identifier);
        }
    }
}
