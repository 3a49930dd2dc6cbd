/*
 * Clash settings go through an XML round trip. Serialize writes the filters, configuration, view
 * ids and two flags to a file, and Deserialize fills them back through ref arguments. The second
 * test removes the closed-workset element to show that files without it still load.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace RalreRen.Tests
{
    public class SettingsFileTests
    {
        [Fact]
        public void ClashSettingsAreSavedToTheirXmlAndReadBack()
        {
            // The random directory is not created here, so Serialize succeeding shows that it
            // makes the folder itself.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "clash.xml");
            var config = new ConfigureData { m_softClashToleranceOfPiping = 0.25, m_hardClashTolerance = 0.01, m_hardClashColorG = 128, m_bIsSupportSoftClash = false };
            // The two flags are the real-time flag (true) and the closed-workset flag (false), as
            // the read-back below shows.
            Assert.True(XMLTreeFilterAndConfig.Serialize(ClashTests.VentilationAgainstPiping(), config, new List<long> { 3, 7 }, true, false, path));

            TreeFilterCollector filters = null;
            ConfigureData read = null;
            List<long> views = null;
            // The starting values are the opposite of those saved, so the asserts prove that the
            // values came from the file.
            bool realTime = false, closedWorksets = true;
            Assert.True(XMLTreeFilterAndConfig.Deserialize(path, ref filters, ref read, ref views, ref realTime, ref closedWorksets));

            Assert.Equal(new[] { ((int)Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves).ToString() },
                filters.m_allFilters[TreeIndex.SelectionBPiping].GetValuesByTreeOption(TreeOption.Category));
            // Only selection B's pipe category is returned, not selection A's duct category.
            Assert.Equal(new List<int> { (int)Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves },
                new ClashSettingData().GetTargetCategoriesByTreeFilter(filters));
            Assert.Equal(0.25, read.m_softClashToleranceOfPiping);
            Assert.Equal(0.01, read.m_hardClashTolerance);
            Assert.Equal(128, read.m_hardClashColorG);
            Assert.False(read.m_bIsSupportSoftClash);
            Assert.Equal(new List<long> { 3, 7 }, views);
            Assert.True(realTime);
            Assert.False(closedWorksets);
        }

        /// <summary>A settings file saved before the closed-workset setting existed still loads, and the caller's flag stays.</summary>
        [Fact]
        public void ASettingsFileWithoutTheClosedWorksetSettingLoads()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "clash.xml");
            Assert.True(XMLTreeFilterAndConfig.Serialize(ClashTests.VentilationAgainstPiping(), new ConfigureData(), new List<long>(), true, false, path));
            var xml = System.Xml.Linq.XDocument.Load(path);
            xml.Root.Element("IncludeClosedWorkset").Remove();
            xml.Save(path);

            TreeFilterCollector filters = null;
            ConfigureData read = null;
            List<long> views = null;
            bool realTime = false, closedWorksets = true;
            Assert.True(XMLTreeFilterAndConfig.Deserialize(path, ref filters, ref read, ref views, ref realTime, ref closedWorksets));
            // With the element gone, Deserialize still succeeds and leaves the caller's starting
            // value of true in place.
            Assert.True(closedWorksets);
        }
    }
}
