/*
 * Support numbering is checked here through a mocked host: the mock answers floor names by
 * instance id and records the dictionary passed to UpdateSHNumberingData. NumberSHs groups
 * identical supports per floor and gives each group one number, restarting the count on every
 * floor.
 */
using System.Collections.Generic;
using System.Linq;
using AlveVia;
using BrabeRex;
using Moq;
using Xunit;
using ZalveZo;

namespace QuanoZo.Tests
{
    public class NumberingTests
    {
        /// <summary>
        /// Only the id, x position, code and install mode vary. The symbol name is fixed at "S1",
        /// so floor, code and mode alone decide which supports share a number.
        /// </summary>
        private static SHInstance At(string id, double x, string code, SHInstallMode mode)
        {
            var sh = new SHInstance { InstanceID = id, InstancePlacement = new Placement { Location = new Point3D(x, 0, 0) } };
            sh.FamilyData.Code = code;
            sh.FamilyData.InstallMode = mode;
            sh.SymbolData.Name = "S1";
            return sh;
        }

        [Fact]
        public void SameSupportsOnAFloorShareANumberAndEachFloorStartsAgain()
        {
            // The host (Revit through 027) gives the floors and takes the numbers.
            var host = new Mock<ISHInteraction>();
            var levels = new Dictionary<string, string> { ["A"] = "L1", ["B"] = "L1", ["C"] = "L2" };
            // The lookup indexes the dictionary, so asking for any id other than A, B or C would
            // throw KeyNotFoundException.
            host.Setup(h => h.GetLevelName(It.IsAny<string>())).Returns((string id) => levels[id]);
            Dictionary<List<string>, string> handedOver = null;
            host.Setup(h => h.UpdateSHNumberingData(It.IsAny<Dictionary<List<string>, string>>(), It.IsAny<bool>()))
                .Callback((Dictionary<List<string>, string> d, bool tag) => handedOver = d);
            // The host is set on the shared singleton manager, which is how NumberSHs reaches the
            // mock; the setting stays in place for later tests.
            SHInteractionManager.GetInstance().SHInteraction = host.Object;

            var data = new SHNumberingData { Perfix = "SH", TypeOfHanger = "H", TypeOfSupport = "S" };
            var shs = new List<SHInstance>
            {
                At("B", 1000, "h1", SHInstallMode.Hanger), At("C", 500, "s2", SHInstallMode.Support), At("A", 0, "h1", SHInstallMode.Hanger),
            };
            Dictionary<List<string>, string> numbers = data.NumberSHs(shs);

            // Assert.Same requires the very dictionary that was returned to be the one handed to
            // the host.
            Assert.Same(numbers, handedOver);
            // Sorting the strings makes the check independent of dictionary order. "B+A" shows the
            // group's ids in input order, not x order. The hanger and support on different floors
            // each get number 1.
            Assert.Equal(new[] { "B+A=SH-L1-H-1", "C=SH-L2-S-1" },
                numbers.Select(n => string.Join("+", n.Key) + "=" + n.Value).OrderBy(s => s));
        }
    }
}
