/*
 * Drives three support dialogs without their windows. The steel property rows write edits back
 * into the symbol they were built from. When several supports are selected, the install rows show
 * no shared connection mode and leave a root's bolt layout in place. The numbering options are
 * written to a file under the app-data folder and read back. Each test builds its inputs in memory
 * and asserts on the resulting objects, not on any UI.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using BelviLix.Plugins.SH.UI;
using BelviLix.Plugins.SH.UI.XmlSerialization;
using BrabeRex;
using Xunit;
using ZalveZo;

namespace BelviLixPluginsSHUI.Tests
{
    // The support dialogs' work below their windows (WPF does not run here).
    public class DialogTests
    {
        public DialogTests()
        {
            // xUnit builds a new instance for each test, so the shared resource manager is set
            // again before each one; the property and install rows take their display names and
            // messages from it.
            SHCommonSettings.SHResourceManager = new ResourceManager("BelviLix.Plugins.SH.Res.SHRes", Assembly.Load("BelviLix.Plugins.SH.Res"));
        }

        [Fact]
        public void SectionEditedInThePropertyGridGoesBackIntoTheSteel()
        {
            var steel = new SHSteelSymbolProperty { SectionData = new SectionProperty { Area = 100, Tw = 5 }, UnitWeight = 2.5 };
            // The assertions below rely on the rows wrapping the steel rather than copying it:
            // setting a row's Value changes steel itself.
            var rows = CSteelPropertys.ConvertToProperties(steel);

            Property area = rows.Single(p => p.Name == CSteelPropertys.SectionAreaName);
            string failure = null;
            // The row's condition refuses a negative area, and the reason comes back through the
            // ref string, ending with the "> 0" rule.
            Assert.False(area.IsConditonMatch("-1", ref failure));
            Assert.EndsWith("> 0", failure);
            area.Value = 120.0;
            rows.Single(p => p.Name == CSteelPropertys.UnitWeightName).Value = 3.1;

            Assert.Equal(120.0, steel.SectionData.Area);
            // Tw was never edited, so its staying at 5 shows that writing the area leaves the
            // other section values alone.
            Assert.Equal(5.0, steel.SectionData.Tw);
            Assert.Equal(3.1, steel.UnitWeight);
        }

        /// <summary>
        /// Two supports of one family selected for the modify dialog: this one bolted at its root,
        /// the other welded there. The install rows show no shared mode, and this one keeps its
        /// bolts.
        /// </summary>
        [Fact]
        public void BuildingTheInstallRowsOfTwoSupportsKeepsTheBoltsOfTheBoltedOne()
        {
            var bolted = new SHInstance { InstanceID = "SH-1" };
            bolted.FamilyData.ID = "F1";
            var welded = new SHInstance { InstanceID = "SH-2" };
            welded.FamilyData.ID = "F1";
            welded.InstanceData.InstallPointsList["LT"] = new RootInstallInfo(InstallConnectionMode.Welding);
            var bolts = new RootInstallInfo(InstallConnectionMode.BoltConnection, new BoltCenterPointLayout());
            var root = new ShRootInstallInfo(bolts) { RootCode = "LT", OriConnectionMode = InstallConnectionMode.BoltConnection };

            // Only the root coded "LT" is passed. The other support is welded at that same code,
            // so its mode differs from the bolted one's. The last argument is null.
            var rows = CInstallPropertys.ConvertToProperties(bolted, new System.Collections.Generic.List<ShRootInstallInfo> { root }, new System.Collections.Generic.List<SHInstance> { welded }, null);

            // The row name is the base name with 1 appended, which is the first root's row; its
            // value is the none mode as an int.
            Assert.Equal((int)InstallConnectionMode.InstallConnectionNone, rows.Single(p => p.Name == CInstallPropertys.AvailableConnectionModeName + 1).Value);
            Assert.NotNull(bolts.CurBoltLayout);
        }

        [Fact]
        public void NumberingOptionsAreKeptForTheNextDialog()
        {
            // A fresh random folder keeps files from earlier runs out of the read, and the
            // trailing separator lets the utility append its file name.
            SHCommonSettings.SHAppDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            var chosen = new SHNumberingData
            {
                Perfix = "H-",
                StartNumberChecked = true,
                NumberByFloorChecked = true,
                SameNumberForSameSHChecked = false,
                NumberingOption1 = SHNumberingOption.Floor,
                NumberingOption2 = SHNumberingOption.Prefix,
            };

            NumberingUIXmlUtility.Serialize(chosen);
            SHNumberingData read = NumberingUIXmlUtility.Deserialize();

            Assert.Equal("H-", read.Perfix);
            Assert.True(read.StartNumberChecked && read.NumberByFloorChecked && !read.SameNumberForSameSHChecked);
            Assert.Equal(SHNumberingOption.Floor, read.NumberingOption1);
            Assert.Equal(SHNumberingOption.Prefix, read.NumberingOption2);
            // Once the folder is gone, reading back gives null rather than an exception or a
            // default object.
            Directory.Delete(SHCommonSettings.SHAppDataPath, true);
            Assert.Null(NumberingUIXmlUtility.Deserialize());
        }
    }
}
