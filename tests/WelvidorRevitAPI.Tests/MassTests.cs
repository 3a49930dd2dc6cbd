using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.FamilyDocument;
using Xunit;

namespace WelvidorRevitAPI.Tests
{
    public class MassTests
    {
        /// <summary>
        /// A placed selection area stands between the highest levels at or below its bottom and its top; the offsets from
        /// them are in millimetres. An area without extent gives no levels.
        /// </summary>
        [Fact]
        public void A_mass_stands_between_the_levels_below_its_bottom_and_its_top()
        {
            var document = Model.Load(
                "1 Level name=\"L1\" elevation=0",
                "2 Level name=\"L2\" elevation=10",
                "3 Level name=\"L3\" elevation=20",
                "4 FamilyInstance name=\"Area\" category=OST_Mass box=0,0,1;5,5,12");
            var levels = new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>().Reverse().ToList();
            var mass = (FamilyInstance)document.GetElement(new ElementId(4L));

            Assert.Equal(0, Mass.DetermineLevelsAndOffsets(mass, levels, out Level top, out Level bottom, out double topOffset, out double bottomOffset));
            Assert.Equal("L1", bottom.Name);
            Assert.Equal("L2", top.Name);
            Assert.Equal(304.8, bottomOffset, 6);
            Assert.Equal(609.6, topOffset, 6);

            Assert.Equal(1, Mass.DetermineLevelsAndOffsets(null, levels, out top, out bottom, out topOffset, out bottomOffset));
        }
    }
}
