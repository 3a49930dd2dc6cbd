using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data.Serialization;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>How the cable tray filling packs a slot's cables into rows.</summary>
    public class CableTrayPackerTests
    {
        [Fact]
        public void CablesFillRowsFromTheBottomWithinTheirSlot()
        {
            var item = new CableTrayFillingConfigItem("Test", "1") { EffectiveHeight = 100 };
            item.SlotItems.Add(new CableTraySlotItem { SlotInUse = true, Width = 100, ElectricalSystems = { "A" } });
            item.SlotItems.Add(new CableTraySlotItem { SlotInUse = true, Width = 100, TeleDataSystems = { "B" } });
            var cables = new Dictionary<string, List<CableData>>
            {
                { "A", new List<CableData> { new CableData("X", 1, 40, 0), new CableData("X", 1, 40, 0), new CableData("X", 1, 40, 0), new CableData("none", 1, 0, 0) } },
                { "B", new List<CableData> { new CableData("F", 1, 30, 10) } },
            };

            var placed = new CRevCableTrayPacker(item, cables).placedCables.Select(c => (c.X, c.Y)).ToList();

            // Two 40 mm cables fit side by side in the 100 mm slot, the third starts a row above;
            // the cable without a width is left out, and the flat cable lies in the second slot.
            Assert.Equal(new[] { (20.0, 20.0), (60.0, 20.0), (20.0, 60.0), (115.0, 5.0) }, placed);
        }
    }
}
