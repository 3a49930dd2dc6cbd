using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The spaces' link to the switchboards that feed them.</summary>
    public class UnlinkSpacesCommandTests
    {
        /// <summary>The spaces the user picks lose their switchboard and phases (the user confirms); the others keep theirs.</summary>
        [Fact]
        public void UnlinkClearsThePickedSpacesSwitchboard()
        {
            var document = AddIn.Load("linked-spaces.txt");
            CommandUser.Picks(40);

            var (result, message) = AddIn.Run(new CExtUnlinkSpacesToSwitchboards(), document);

            Assert.True(result == Result.Succeeded, message);
            string Value(long id, string name) => document.GetElement(new ElementId(id)).LookupParameter(name).AsString();
            Assert.Equal("", Value(40, "MCPanelCode"));
            Assert.Equal("", Value(40, "MCPhases"));
            Assert.Equal("PK1", Value(41, "MCPanelCode"));
        }
    }
}
