/*
 * Checks three panel view models: the select-all check box against its items, the dataset-create
 * paths and their validation, and the list of warning tips, which keeps only the latest messages.
 */
using System.Collections.Generic;
using System.IO;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Xunit;

namespace WelvidorBelviLixGUI.Tests
{
    public class PanelTests
    {
        [Fact]
        public void SelectAllBoxFollowsTheItemsAndSetsThemAll()
        {
            var items = new List<SimpleItemVM> { new SimpleItemVM("Level 1") { IsSelected = true }, new SimpleItemVM("Level 2") };
            var selectAll = new CRevCheckBoxSelectAllVM(items);
            // With one item checked and one not, the box is in its third state, null.
            Assert.Null(selectAll.CheckAllBoxes);

            selectAll.CheckAllItems(true);
            Assert.True(selectAll.CheckAllBoxes);
            Assert.True(items.TrueForAll(i => i.IsSelected));
        }

        [Fact]
        public void DatasetCreateAddsTheExtensionAndRefusesImportingItsOwnFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dataset-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // The path check always passes here, so validation depends only on the paths
                // themselves.
                var create = new CRevDatasetCreateVM("...", null, path => true);
                // A path typed without an extension gets ".mrv" appended.
                create.DatasetPath.TextField = Path.Combine(folder, "plant");
                Assert.Equal(Path.Combine(folder, "plant.mrv"), create.DatasetPath.TextField);
                Assert.True(create.ValidateContent());

                // The file must exist for importing it onto the same path to be seen as a
                // conflict, not as an overwrite.
                File.WriteAllText(create.DatasetPath.TextField, "dataset");
                create.Import = true;
                create.ImportPath.TextField = create.DatasetPath.TextField;
                Assert.False(create.ValidateContent());
                Assert.True(create.ShowFileConflictError);
                Assert.False(create.ShowFileOverWriteWarning);
            }
            finally
            {
                // The temp folder is removed even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WarningTipsKeepTheFiveLatest()
        {
            var tips = new CRevBranchToolsWarningTipsVM();
            // Six messages go into five slots: the newest comes first, and "warning 1" drops out.
            for (int i = 1; i <= 6; i++)
                tips.AddNewWarningMessage("warning " + i);

            Assert.Equal("warning 6", tips.FirstWarningTips);
            Assert.Equal("warning 2", tips.FifthWarningTips);
        }
    }
}
