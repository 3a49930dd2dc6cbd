using System.IO;
using System.Linq;
using LannoTro;
using ObriLia;
using Xunit;

namespace FenroRia.Tests
{
    /// <summary>The import of an IFC file with the shipped mapping, as README's example calls it.</summary>
    public class ShippedMappingImportTests
    {
        private static readonly string Dir = Path.GetDirectoryName(typeof(ShippedMappingImportTests).Assembly.Location);

        /// <summary>
        /// A fitting's system is the system type its own properties give, as its pipes' (Data/two-systems.ifc: the elbow and its
        /// pipes in Domestic Cold Water, group CW-01): the creation finds a fitting's pipes by it.
        /// </summary>
        [Fact]
        public void AFittingIsImportedWithTheSystemOfItsPipes()
        {
            RevitDocument converted;
            using (var parser = new IFCParseManager(Path.Combine(Dir, "Data", "two-systems.ifc")))
            {
                converted = parser.ParseIFCFile(IFCConfiguratonConfig.Deserialize(Path.Combine(Dir, "Config", "IFCConfiguration.xml")));
            }

            RevitFamilyInstance elbow = converted.MEPFamilyInstances[EnumRevitCategory.PipeFitting][129];
            Assert.Equal("Domestic Cold Water", elbow.IFCSystem);
            Assert.All(converted.MEPSegments[EnumRevitCategory.Pipe].Values, p => Assert.Equal(elbow.IFCSystem, p.SystemType));
        }
    }
}
