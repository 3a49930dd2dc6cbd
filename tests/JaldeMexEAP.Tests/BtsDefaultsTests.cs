using System;
using System.IO;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram;
using Xunit;

namespace JaldeMexEAP.Tests
{
    public partial class PlaceFromRunnerTests
    {
        /// <summary>A busbar trunking's defaults on a project with BTS parameters: their maximum voltage drop and air temperature.</summary>
        [Fact]
        public void ABtsTakesTheProjectsBtsMaximumVoltageDrop()
        {
            AppDomain domain = AppDomain.CreateDomain("bts", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(BtsDefaultsInDomain);
            var deltaUMax = (string)domain.GetData("DeltaUMax");
            var airTemperature = (string)domain.GetData("AmbientTemperatureAir");
            AppDomain.Unload(domain);

            Assert.Equal("4", deltaUMax);
            Assert.Equal("35", airTemperature);
        }

        private static void BtsDefaultsInDomain()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PSLD.dwg"), RunnerCommandLineTests.BlankDrawing);
            var parameters = new ProjectParameters { CablesParameters = new CablesParameters(), LoadParameters = new LoadParameters(), BTSParameters = new BTSParameters { BtsMaxDeltaU = 4, BtsAirAmbientTemperature = 35 } };
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = parameters }, false);
            var bts = new SLDBts(new NetBts());

            bts.UpdateDefaultValues();

            AppDomain.CurrentDomain.SetData("DeltaUMax", ((NetBts)bts.NetComponent).DeltaUMax);
            AppDomain.CurrentDomain.SetData("AmbientTemperatureAir", ((NetBts)bts.NetComponent).AmbientTemperatureAir);
        }
    }
}
