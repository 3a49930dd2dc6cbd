/*
 * Saves a device group list holding a VAVZone and a plain DomesticWaterDeviceGroup to XML and
 * reads it back, checking that each item keeps its own type, description and id. SaveToFile
 * reports failure as a FileStatus and does not throw.
 */
using System.IO;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Utility.IO;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void Device_groups_are_saved_and_read_back_as_zones_and_groups()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            var zones = new DomesticWaterDeviceGroups("MRV", "211", ViewDiscipline.Mechanical);
            // AddGroup creates the group itself, and the cast shows this list makes VAVZone items.
            var zone = (VAVZone)zones.AddGroup();
            zone.Name = "Zone 1";
            zone.Description = "Office";
            zones.GroupList.Add(new DomesticWaterDeviceGroup(System.Guid.NewGuid()) { Name = "Plain" });

            Assert.Equal(FileStatus.Success, zones.SaveToFile(path));
            var read = SerializeXmlBase.FromXmlFile<DomesticWaterDeviceGroups>(path);

            var readZone = Assert.IsType<VAVZone>(read.GroupList[0]);
            Assert.Equal("Office", readZone.Description);
            Assert.Equal(zone.Id, readZone.Id);
            Assert.IsType<DomesticWaterDeviceGroup>(read.GroupList[1]);
            // The target sits under the file just written, which cannot be a folder, so the save
            // gives LocationInaccessible.
            Assert.Equal(FileStatus.LocationInaccessible, zones.SaveToFile(Path.Combine(path, "x.xml")));
        }
    }
}
