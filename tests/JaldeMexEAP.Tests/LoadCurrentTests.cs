using System;
using System.Collections.Generic;
using System.IO;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using Xunit;

namespace JaldeMexEAP.Tests
{
    public partial class PlaceFromRunnerTests
    {
        /// <summary>A single-phase load of 100 VA on a 400 V busbar draws 100 / (400 / √3) = 0.433 A.</summary>
        [Fact]
        public void ASmallSinglePhaseLoadsCurrentKeepsItsDecimals()
        {
            AppDomain domain = AppDomain.CreateDomain("current", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(LoadCurrentInDomain);
            var current = (string)domain.GetData("current");
            AppDomain.Unload(domain);

            Assert.Equal(0.433, double.Parse(current), 3);
        }

        private static void LoadCurrentInDomain()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PSLD.dwg"), RunnerCommandLineTests.BlankDrawing);
            ProjectHelper.Instance.New(folder, new PluginProject { ProjectName = "P", ProjectParameters = new ProjectParameters { CablesParameters = new CablesParameters(), LoadParameters = new LoadParameters() } }, false);
            var busbar = new SLDBusbar(new NetBusbar { Ks = "1" });
            var load = new SLDLoad(new NetLoad { Sr = "100", Ku = "1", LoadsNumber = "1", Polarity = "OnePhase" });
            busbar.Terminals.Add(1, load);
            load.Terminals.Add(1, busbar);

            string current = ((SLDCurrentPropagator)load).GetCurrentValue("400", new List<SLDComponent> { load });

            AppDomain.CurrentDomain.SetData("current", current);
        }
    }
}
