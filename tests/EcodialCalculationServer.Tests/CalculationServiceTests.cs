using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EcodialCalculationServer;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Newtonsoft.Json;
using Xunit;

namespace EcodialCalculationServer.Tests
{
    public class CalculationServiceTests
    {
        private static ElectricalProject TinyProject()
        {
            var factory = new FunctionalBunchFactory();
            var source = (SourceBunch)factory.Create(new List<NetComponent> { new NetLvNetworkFeeder { Name = "T1", Vr = "400", Ik3max = "25000" }, new NetCable { Name = "C1", Length = "10" }, new NetCircuitBreaker { Name = "Q1" } });
            DistributionBunch board = factory.Create(new NetBusbar { Name = "B1", Ks = "1" });
            var load = (LoadBunch)factory.Create(new List<NetComponent> { new NetCircuitBreaker { Name = "Q2" }, new NetCable { Name = "C2", Length = "30" }, new NetLoad { Name = "L2", Pr = "20000", CosPhiRated = "0.8" } });
            var project = new ElectricalProject(new ModelDataInfo { Source = source, Distribution = board, Loads = new List<LoadBunch> { load } });
            project.Language = new CultureInfo("en-GB");
            return project;
        }

        [Fact]
        public void AProjectSentAsJsonIsCalculatedLikeTheProjectItself()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathFinder.Instance.NeutralFilePath));
            var service = new CalculationService();
            var json = JsonConvert.SerializeObject(TinyProject(), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });

            var fromJson = service.JsonCalculate(json);

            Assert.True(fromJson.IsCalculationSuccess);
            // The neutral file comes back in the result, with the 40 A breaker of the 20 kW load.
            Assert.Contains("MiniRange - MR25 - C - 40A", fromJson.NeutralFileXml);
            Assert.Equal(service.Calculate(TinyProject()).DefectList.Select(d => d.Message), fromJson.DefectList.Select(d => d.Message));
        }

        [Fact]
        public void ServiceControlForTheHost()
        {
            var service = new CalculationService();
            var stopped = false;
            service.StopServiceEvent = () => stopped = true;

            Assert.True(service.IsEngineServiceRunning());
            Assert.Equal("Your name is Ada", service.PrintNameFunc("Ada"));
            service.StopService();
            Assert.True(stopped);
        }
    }
}
