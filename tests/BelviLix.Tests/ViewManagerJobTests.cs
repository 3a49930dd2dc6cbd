/*
 * Checks the dialog that creates drafting views. It lists only view family types of the drafting
 * family and hides the level picker. It builds one result per selected type, named from the type
 * and the extra name, and flags the result when that name is already taken.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using NorroVan.Models;
using NorroVan.ViewModels.ViewManager;
using Xunit;

namespace BelviLix.Tests
{
    public class ViewManagerJobTests
    {
        [Fact]
        public void The_drafting_view_dialog_offers_the_drafting_types_and_names_the_views_to_make()
        {
            var doc = Model.Load("70 ViewFamilyType name=Detail", "71 ViewFamilyType name=\"Floor Plan\"");
            var detail = (ViewFamilyType)doc.GetElement(new ElementId(70));
            // ViewFamily is set by reflection, so of the two loaded types only Detail counts as
            // drafting, and Floor Plan stays out of the list.
            typeof(ViewFamilyType).GetProperty("ViewFamily").SetValue(detail, ViewFamily.Drafting);
            // The view manager keeps the document's view types in StaticData for its dialogs.
            StaticData.ViewTypes = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                .Select(t => new SimpleItemData<ViewFamilyType>(t)).ToList();

            var vm = new CreateDraftingViewVm { RepeatNamePredicate = name => name == "Detail - A" };

            Assert.Equal(System.Windows.Visibility.Collapsed, vm.VisibilityLevel);
            var type = Assert.Single(vm.ViewFamilyTypes);
            Assert.Equal("Detail", type.Text1);
            // No result is built until a type is selected.
            Assert.Empty(vm.Results());
            type.IsSelected = true;
            vm.AdditionalName = "A";
            var result = Assert.Single(vm.Results());
            // The type name Detail plus the extra name A gives "Detail - A", which the predicate
            // reports as a repeat.
            Assert.Equal("Detail - A", result.Name);
            Assert.True(result.IsRepeat);
        }
    }
}
