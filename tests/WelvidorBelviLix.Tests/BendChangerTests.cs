using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Utils;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>Which elbows the bend changer takes for a scenario.</summary>
    public class BendChangerTests
    {
        private static CRevProductElement Elbow(Document document, long id) => new CRevProductElement(document.GetElement(new ElementId(id)));

        /// <summary>An elbow bending by 89 degrees is a 90-degree elbow to split.</summary>
        [Fact]
        public void An89DegreeElbowIsSplitIntoTwo45s()
        {
            var document = AddIn.Load("elbows.txt");
            Assert.True(BendChangerUtils.IsBendAllowed(Elbow(document, 30L), ReplacementScenario.replace90To2x45));
        }

        /// <summary>
        /// The split scenario's pick takes the 89-degree elbow and refuses the 91-degree one, which its angle check would
        /// skip without a word.
        /// </summary>
        [Fact]
        public void TheSplitScenarioPicksOnlyElbowsItsAngleCheckTakes()
        {
            var document = AddIn.Load("elbows.txt");
            var selection = new CRevSelection(new UIDocument(document));
            BendChangerUtils.SetSelectionFilters(selection, ReplacementScenario.replace90To2x45);
            var angleRule = selection.filter.rules.OfType<CRevFittingAngleFilterRule>().Single();

            Assert.True(angleRule.allowElement(Elbow(document, 30L)));
            Assert.False(BendChangerUtils.IsBendAllowed(Elbow(document, 31L), ReplacementScenario.replace90To2x45));
            Assert.False(angleRule.allowElement(Elbow(document, 31L)));
        }
    }
}
