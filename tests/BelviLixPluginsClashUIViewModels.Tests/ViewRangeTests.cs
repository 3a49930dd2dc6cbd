/*
 * Checks that the clash view-range view model lists a model's floor plans under one root in
 * natural numeric order and ticks the plans whose ids it was given.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using BelviLix.Plugins.Clash.UI.ViewModels;
using Xunit;

namespace BelviLixPluginsClashUIViewModels.Tests
{
    public class ViewRangeTests
    {
        [Fact]
        public void TheViewRangeTreeListsThePlansInNaturalOrderWithTheStoredRangeChecked()
        {
            // Application is created through its non-public constructor, since the model loader
            // takes an instance.
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, new[]
            {
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "5 ViewFamilyType name=\"Floor Plan\"",
                "10 ViewPlan name=\"Level 10\" level=1 type=5",
                "11 ViewPlan name=\"Level 2\" level=1 type=5 active",
            });
            var doc = RevitHost.ModelFile.Load(application, path);

            var vm = new ClashViewRangeVM(new System.Collections.Generic.List<long> { 10 }, doc);

            var plans = Assert.Single(vm.RootNode).Children;
            // Natural order puts "Level 2" before "Level 10", which plain ordinal sorting would
            // reverse.
            Assert.Equal(new[] { "Level 2", "Level 10" }, plans.Select(n => n.Name));
            Assert.Equal(new bool?[] { false, true }, plans.Select(n => n.IsSelected));
        }
    }
}
