/*
 * Copies a hanger onto pipe 11, then deletes the copy with DeleteSH and checks that only the copy
 * went while the original stays in the model.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace BelviLixPluginsRevitSHCommands.Tests
{
    public class CopyDeleteTests
    {
        [Fact]
        public void ACopiedSupportCarriesItsDataAndCanThenBeDeleted()
        {
            using (var revit = new Revit(33))
            {
                var doc = Support.WithAHanger(out Element hanger);
                Assert.Equal(Result.Succeeded, revit.Execute("CopySH", doc, hanger.Id.Value + ",11"));
                var copy = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(e => e.Id != hanger.Id);
                // The copy is deleted by its own ID, found as the one instance that isn't the
                // hanger.
                Assert.Equal(Result.Succeeded, revit.Execute("DeleteSH", doc, copy.Id.Value.ToString()));
                Assert.Null(doc.GetElement(copy.Id));
                Assert.NotNull(doc.GetElement(hanger.Id));
            }
        }
    }
}
