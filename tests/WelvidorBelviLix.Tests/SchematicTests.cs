/*
 * Each test feeds one helper hand-made input and checks the numbers that come out: a minimal IFC
 * data section, fixed GUIDs, a line against a box, and a flow value with a display format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Features.Common.Utils;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The rules of the space import, the IFC GUIDs, the box collisions and the unit display.</summary>
    public class SchematicTests
    {
        [Fact]
        public void IfcImportReadsSpacesWithTheirPropertiesAndQuantities()
        {
            var file = Path.GetTempFileName();
            // The property set and quantity set reach the space only through the
            // IFCRELDEFINESBYPROPERTIES lines #22 and #32, which both reference #10.
            File.WriteAllText(file, string.Join("\n",
                "DATA;",
                "#10=IFCSPACE('2aB$xyz',#2,'101','desc',$,#5,#6,'Office',.ELEMENT.,.INTERNAL.,$);",
                "#20=IFCPROPERTYSINGLEVALUE('SupplyAirflow',$,IFCVOLUMETRICFLOWRATEMEASURE(0.025),$);",
                "#21=IFCPROPERTYSET('pset',#2,'Airflows',$,(#20));",
                "#22=IFCRELDEFINESBYPROPERTIES('rel',#2,$,$,(#10),#21);",
                "#30=IFCQUANTITYAREA('NetFloorArea',$,$,12.5,$);",
                "#31=IFCELEMENTQUANTITY('qto',#2,'Qto_SpaceBaseQuantities',$,$,(#30));",
                "#32=IFCRELDEFINESBYPROPERTIES('rel2',#2,$,$,(#10),#31);",
                "ENDSEC;"));
            var spaces = new List<CRevSpaceRoomInformation>();
            Assert.True(new CRevIfcImporter(file).importIfc(spaces));
            File.Delete(file);

            var space = Assert.Single(spaces);
            Assert.Equal("2aB$xyz", space.guid);
            Assert.Equal("101", space.number);
            Assert.Equal("Office", space.name);
            // The flow 0.025 in the file is expected as 25.0, a factor of 1000, while the area
            // 12.5 is read unchanged.
            Assert.Equal(25.0, space.specifiedSupplyAirflowDB, 6);
            Assert.Equal(12.5, space.spaceArea, 6);
            // The file was deleted above, so a second import returns false.
            Assert.False(new CRevIfcImporter(file).importIfc(spaces));
        }

        [Fact]
        public void IfcGuidsAreTheExportGuidIn22Characters()
        {
            Assert.Equal("3$$$$$$$$$$$$$$$$$$$$$", IfcGuid.ToIfcString(new Guid("ffffffff-ffff-ffff-ffff-ffffffffffff")));
            Assert.Equal("0000000000000000000000", IfcGuid.ToIfcString(Guid.Empty));
            // Only the last group changes: 12345678000f with the suffix 0000000a gives
            // 123456780005, and 0xf XOR 0xa is 0x5.
            Assert.Equal(new Guid("12345678-1234-1234-1234-123456780005"), IfcGuid.ExportGuid("12345678-1234-1234-1234-12345678000f-0000000a"));
        }

        [Fact]
        public void AxisClipsTheBoxOrMissesIt()
        {
            double enter, leave;
            // Along x = -3 + 4t, the line reaches the box's x = -1 at t = 0.5 and x = 1 at t =
            // 1.0, while y = 0 and z = 0.5 stay inside; this gives enter 0.5 and leave 1.0.
            Assert.True(MEPCurveCollision.Clip(new XYZ(-3, 0, 0.5), new XYZ(4, 0, 0), new XYZ(-1, -1, 0), new XYZ(1, 1, 1), out enter, out leave));
            Assert.Equal(0.5, enter, 9);
            Assert.Equal(1.0, leave, 9);
            // At y = 2 the line runs outside the box's y range of -1 to 1, so there is no hit.
            Assert.False(MEPCurveCollision.Clip(new XYZ(-3, 2, 0.5), new XYZ(4, 0, 0), new XYZ(-1, -1, 0), new XYZ(1, 1, 1), out enter, out leave));
        }

        [Fact]
        public void ValuesShowInTheUnitsUnitRoundedToItsAccuracy()
        {
            var units = new Units(UnitSystem.Metric);
            units.SetFormatOptions(SpecTypeId.AirFlow, new FormatOptions(UnitTypeId.CubicMetersPerHour) { Accuracy = 1 });
            // 10.02 L/s is 36.072 m³/h, which an accuracy of 1 rounds to 36.0 for display.
            var converter = new CRevUnitValueConverter(SpecTypeId.AirFlow, UnitTypeId.LitersPerSecond, 10.02, units);
            Assert.Equal(36.0, converter.uiValue, 9);
        }
    }
}
