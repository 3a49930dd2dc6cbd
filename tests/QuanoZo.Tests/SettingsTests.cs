/*
 * Settings are saved to and read from a config file under a random temp directory, set as
 * SHConfigurationsPath. Start-up initialisation then copies the file's values into the static
 * SHCommonSettings, or writes those statics out when no file exists.
 */
using System.IO;
using BrabeRex;
using Xunit;
using ZalveZo;

namespace QuanoZo.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsSavedAreReadBackAndSetTheRunningSettingsAtStartUp()
        {
            // The directory name ends in a separator and is not created here, so SaveSettings
            // succeeding shows that it makes the folder itself.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            SHCommonSettings.SHConfigurationsPath = dir;
            var config = new SHSettingsConfig { distToBeam = 750, CurrentCheckCode = 2, CurrentCheckMaterial = "Q345", SeismicCalculate = false };
            Assert.True(SHSettingsLogic.SaveSettings(config, false, true, SHCommonSettings.SHConfigFileName()));

            SHSettingsConfig read = SHSettingsLogic.ReadSettings(SHCommonSettings.SHConfigFileName());
            Assert.Equal(750, read.distToBeam);
            Assert.Equal("Q345", read.CurrentCheckMaterial);
            // distToColumn was never set on the saved object, so it reads back as -1.
            Assert.Equal(-1, read.distToColumn);

            // A running value of 1000 is set before start-up; the file's -1 for this field does
            // not replace it.
            SHCommonSettings.CaptureDistToCol = 1000;
            Assert.True(SHSettingsLogic.initSHSettingsValues());
            Assert.Equal(750, SHCommonSettings.CaptureDistToBeam);
            Assert.Equal(1000, SHCommonSettings.CaptureDistToCol);
            Assert.Equal(2, SHCommonSettings.CurrentCheckCode);
            Assert.False(SHCommonSettings.SeismicCalculate);
            // These statics are shared by the whole test run, so the two values this test changed
            // are put back.
            SHCommonSettings.CurrentCheckCode = 4;
            SHCommonSettings.SeismicCalculate = true;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void StartUpWritesTheRunningSettingsWhenThereIsNoFileAndFailsOnAnUnreadableOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            Directory.CreateDirectory(dir);
            SHCommonSettings.SHConfigurationsPath = dir;
            // With no file present, ReadSettings returns null rather than throwing.
            Assert.Null(SHSettingsLogic.ReadSettings(SHCommonSettings.SHConfigFileName()));
            Assert.True(SHSettingsLogic.initSHSettingsValues());
            // Start-up wrote the running settings to the file, so reading it back returns the
            // running check code.
            Assert.Equal(SHCommonSettings.CurrentCheckCode, SHSettingsLogic.ReadSettings(SHCommonSettings.SHConfigFileName()).CurrentCheckCode);

            // Text that does not parse as settings also reads as null, and then start-up reports
            // failure instead of overwriting the file.
            File.WriteAllText(SHCommonSettings.SHConfigFileName(), "not settings");
            Assert.Null(SHSettingsLogic.ReadSettings(SHCommonSettings.SHConfigFileName()));
            Assert.False(SHSettingsLogic.initSHSettingsValues());
            Directory.Delete(dir, true);
        }
    }
}
