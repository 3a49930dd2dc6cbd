/*
 * Runs the match-properties command on a schematic with two picks, and checks that the second
 * symbol now holds the first one's Circuit and Duty values.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class MatchPropertiesCommandTests
    {
        public MatchPropertiesCommandTests() { StartedSession.Start(); }

        /// <summary>Match properties: the picked symbol gets the first symbol's circuit and duty.</summary>
        [Fact]
        public void MatchPropertiesCopiesThePrimarySymbolsValues()
        {
            var document = AddIn.Load("schematic-symbols.txt");
            // Picks are queued in order: element 20 is the source, and element 21 receives the
            // values.
            StartedSession.Pick(20, 21);
            var (result, message) = AddIn.Run(new CExtSchematicMatchProperties(), document);
            Assert.Equal(Result.Succeeded, result);
            var target = document.GetElement(new ElementId(21L));
            Assert.Equal("C-12", target.LookupParameter("Circuit").AsString());
            Assert.Equal(2.5, target.LookupParameter("Duty").AsDouble());
        }
    }
}
