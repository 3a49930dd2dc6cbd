using Autodesk.Revit.DB;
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
    }
}
