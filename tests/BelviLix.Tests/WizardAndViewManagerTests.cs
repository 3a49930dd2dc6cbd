/*
 * Exercises the row models that the project wizard and the view manager build from a Revit
 * document. A loaded model of levels, grids, a scope box, a link and a space feeds the wizard's
 * level, grid, scope box and space rows. These rows are checked for values converted to
 * millimetres and square metres, for their order, and for spotting edits made in the document. The
 * find-and-replace dialog is checked for when its command is enabled and for clearing its keys
 * when the column changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.Models;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models;
using NorroVan.Models.ViewManager;
using NorroVan.ViewModels.ViewManager;
using Xunit;

namespace BelviLix.Tests
{
    public class WizardAndViewManagerTests
    {
        /// <summary>
        /// The project wizard's rows of levels, grids, scope boxes and spaces, as its pages read them from the
        /// document.
        /// </summary>
        [Fact]
        public void The_wizard_s_rows_read_levels_grids_scope_boxes_and_spaces_from_the_model_and_tell_their_edits()
        {
            // Each string gives an element id and class, then its name and parameters. Level 1's
            // scope box parameter points at element 20, and both levels use type 5, whose datum
            // parameter gives the elevation base code.
            var doc = Model.Load(
                "5 LevelType name=\"Level Head\" p:LEVEL_DATUM_PARAM=i:1",
                "6 ElementType name=\"Grid Head\"",
                "20 Element name=\"Scope 1\" category=OST_VolumeOfInterest",
                "1 Level name=\"Level 1\" elevation=0 type=5 p:LEVEL_IS_BUILDING_STORY=i:1 p:VIEWPORT_ATTACHED_SCOPEBOX=id:20",
                "2 Level name=\"Level 2\" elevation=10 type=5 p:LEVEL_IS_BUILDING_STORY=i:0",
                "10 Grid name=1 type=6 curve=0,0,0;30,0,0",
                "11 Grid name=B type=6 curve=20,0,0;20,30,0",
                "12 Grid name=A type=6 curve=0,0,0;0,30,0",
                "40 RevitLinkInstance name=Structure point=100,0,0",
                "30 Space name=Office p:ROOM_NAME=Office p:ROOM_NUMBER=R101 p:ROOM_LEVEL_ID=id:1 p:ROOM_AREA=107.639");

            var ground = new ProjectWizardLevel(doc, new ElementId(1), true);
            var upper = new ProjectWizardLevel(doc, new ElementId(2), true);
            Assert.Equal("Scope 1", ground.ScopeBox.Name);
            // Elevation 10 is stored in feet and reads back in millimetres: 10 × 304.8 = 3048.
            Assert.Equal(3048, upper.Elevation, 6);
            Assert.False(upper.Storey);
            Assert.Equal(1, upper.ElevationBaseCode);
            // Switching the base from code 1 to code 0 with 1000 leaves 3048 − 1000 = 2048.
            // restoreLevel then undoes it, so HasChanged turns false again.
            upper.SetElevationBase(0, 1000);
            Assert.Equal(2048, upper.Elevation, 6);
            Assert.True(upper.HasChanged());
            upper.restoreLevel();
            Assert.False(upper.HasChanged());
            // Copying Level 2 into a list that already holds Level 1 and Level 2 yields Level 3.
            var copy = new ProjectWizardLevel(upper, new ObservableCollection<ProjectWizardLevel> { ground, upper });
            Assert.Equal("Level 3", copy.Name);

            var grids = new[] { 10, 11, 12 }.Select(i => new GridInfo(doc, (Grid)doc.GetElement(new ElementId(i)))).ToList();
            // Sorting puts lettered grids before numbered ones, so the rows come out as A, B, 1
            // although they were built as 1, B, A.
            grids.Sort();
            Assert.Equal(new[] { "A", "B", "1" }, grids.Select(g => g.Name));
            Assert.Equal("Grid Head", grids[0].Type);
            Assert.False(grids[0].HasChanged());

            // A grid inherited from the linked model comes in moved by the link's placement, as a new row.
            var linkDoc = Model.Load("6 ElementType name=\"Link Head\"", "50 Grid name=S1 type=6 curve=0,0,0;0,30,0");
            var link = (RevitLinkInstance)doc.GetElement(new ElementId(40));
            // Sets the link's non-public field so the link instance resolves to linkDoc. The
            // default constructor and SetOtherData then build the row from that document.
            typeof(RevitLinkInstance).GetField("linked", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(link, linkDoc);
            var inherited = new GridInfo();
            inherited.SetOtherData(link, linkDoc.GetElement(new ElementId(50)));
            Assert.Equal("S1", inherited.Name);
            Assert.Equal("Link Head", inherited.Type);
            // The grid's start at X 0 moves to 100 by the link point 100,0,0. Its type name comes
            // from linkDoc's type 6, not from the host's type 6.
            Assert.Equal(100, inherited.LstCurveInfo[0].GridCurve.GetEndPoint(0).X, 9);
            Assert.True(inherited.HasChanged());

            var box = new ScopeBoxesModel(doc.GetElement(new ElementId(20)));
            var space = new SpaceModel(doc.GetElement(new ElementId(30)));
            Assert.Equal("Office R101", space.FullName);
            // ROOM_AREA is in square feet: 107.639 × 0.09290304 ≈ 10 square metres.
            Assert.Equal(10, space.Area, 3);
            Assert.Equal("Level 1", space.SelectedLevel.Name);
            Assert.False(space.IsEdited || box.IsEdited);
            // Renaming the scope box and renumbering the space after the rows were built makes
            // both rows report IsEdited.
            Model.InTransaction(doc, () =>
            {
                doc.GetElement(new ElementId(20)).Name = "Scope 2";
                return doc.GetElement(new ElementId(30)).get_Parameter(BuiltInParameter.ROOM_NUMBER).Set("R102");
            });
            Assert.True(space.IsEdited);
            Assert.True(box.IsEdited);
        }
    
        /// <summary>
        /// The view manager's find-and-replace dialog.
        /// </summary>
        [Fact]
        public void Find_and_replace_is_offered_once_something_is_to_be_found_and_a_column_change_clears_the_keys()
        {
            var name = new ViewManagerConlumnInfo { PropertyName = "Name" };
            var title = new ViewManagerConlumnInfo { PropertyName = "TitleOnSheet" };
            var vm = new FindAndReplaceVm { Datas = new List<ViewManagerConlumnInfo> { name, title } };
            // With no column chosen and no find key, the command stays disabled.
            Assert.False(vm.SaveCommand.CanExecute(null));

            vm.SelectedItem = title;
            Assert.False(vm.IsLimit);
            vm.FindKey = "Level";
            vm.ReplaceKey = "Floor";
            Assert.True(vm.SaveCommand.CanExecute(null));

            vm.SelectedItem = name;
            // Choosing the Name column sets IsLimit and empties both keys, so the command is
            // disabled again.
            Assert.True(vm.IsLimit);
            Assert.Equal("", vm.FindKey);
            Assert.Equal("", vm.ReplaceKey);
            Assert.False(vm.SaveCommand.CanExecute(null));
        }
    }
}
