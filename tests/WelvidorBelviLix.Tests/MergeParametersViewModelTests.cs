/*
 * Saves a merge-parameters selection to a temporary XML file and loads it into a fresh view model.
 * It checks that the active configurations, the range type and the selected levels survive the
 * round trip. A missing file must fail without changing anything, and a successful load raises
 * SelectionsChanged exactly once.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The feature windows' view models of the add-in assembly, driven as their windows drive them.</summary>
    public class MergeParametersViewModelTests
    {
        [Fact]
        public void MergeParametersSavedSelectionLoadsBackTheCheckedConfigurationsRangeAndLevels()
        {
            var confs = new CRevParameterConfigs { new CRevParameterConfig { name = "Room code", id = "a" }, new CRevParameterConfig { name = "System", id = "b" } };
            // The local function gives each view model its own level items, so the loaded one
            // cannot see the selection made on the saved one.
            List<SimpleItemVM> Levels() => new List<SimpleItemVM> { new SimpleItemVM("Level 1", 11), new SimpleItemVM("Level 2", 12) };
            string file = Path.Combine(Path.GetTempPath(), "merge-parameters-" + System.Guid.NewGuid() + ".xml");

            var vm = new CRevMergeParametersVM(confs, Levels(), true);
            Assert.Equal(RangeType.selected_in_platform, vm.rangeVm.Range);
            vm.configurationItems[0].IsActive = false;
            vm.rangeVm.Range = RangeType.selected_levels;
            vm.rangeVm.RangeListItems.SetSelectedItems(vm.rangeVm.RangeListItems.Cast<SimpleItemVM>().Where(l => l.Id == 12).ToList(), false);
            try
            {
                Assert.True(vm.SaveSelection(file));
                var loaded = new CRevMergeParametersVM(confs, Levels(), false);
                int changes = 0;
                loaded.SelectionsChanged += (s, e) => changes++;
                // The failed load comes first, so a change count of 1 shows it raised no event.
                Assert.False(loaded.LoadSelection(file + ".missing"));
                Assert.True(loaded.LoadSelection(file));

                Assert.Equal(new[] { "b" }, loaded.activeConfigurations().Select(c => c.id));
                Assert.Equal(RangeType.selected_levels, loaded.rangeVm.Range);
                Assert.Equal(new long[] { 12 }, loaded.rangeVm.RangeListItems.SelectedItems.Select(l => l.Id));
                Assert.Equal(1, changes);
            }
            finally
            {
                // The file has a unique name and is deleted even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
