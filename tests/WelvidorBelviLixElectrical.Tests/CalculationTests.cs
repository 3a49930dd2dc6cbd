/*
 * Checks the electrical calculation, validation and exports that EcodialCalculation runs on the
 * main panels read from a loaded switchboard model. Each variant comes from passing
 * Electrical.Load a function that rewrites or blanks lines of the model text before loading, so
 * one model file serves every case. Tests that calculate or export start the calculation service
 * first, while the validation tests call Validate without starting it. One test builds an engine
 * result by hand to check defect reporting with no model at all.
 */
using System.IO;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Welvidor.BelviLix.Electrical.Ecodial;
using Xunit;

namespace WelvidorBelviLixElectrical.Tests
{
    public class CalculationTests
    {
        /// <summary>
        /// Finds the one parameter set whose element id is the circuit's and reads its breaker
        /// rating as a string; Single throws if the circuit has no set or more than one.
        /// </summary>
        private static string Rating(EcodialResult result, long circuitId)
        {
            return result.Parameters.Single(p => p.ElemId.Value == circuitId)
                .ParametersOfComponent(EcodialParameterGroupId.ProtectiveDevice, ComponentTypeId.NetCircuitBreaker)["Rating"];
        }

        [Fact]
        public void The_service_sizes_each_circuits_breaker_by_its_load()
        {
            Electrical.StartService();
            var doc = Electrical.Load("switchboard.txt");

            var result = new EcodialCalculation(doc).Calculate(Electrical.MainPanels(doc));

            Assert.True(result.IsSuccess);
            // 20 kW and 10 kW three-phase heaters at 400 V.
            Assert.Equal(new[] { "40", "20" }, new[] { Rating(result, 30), Rating(result, 31) });

            // The first heater halved to 10 kW gets the smaller breaker.
            doc = Electrical.Load("switchboard.txt", l => l.Replace("RBS_ELEC_TRUE_LOAD=215278.2", "RBS_ELEC_TRUE_LOAD=107639.1"));
            result = new EcodialCalculation(doc).Calculate(Electrical.MainPanels(doc));
            Assert.Equal("20", Rating(result, 30));
        }

        [Fact]
        public void A_switchboard_without_circuits_gives_no_network_to_validate()
        {
            // Blanking every line that mentions ElectricalSystem leaves the panel with no
            // circuits, which validation reports as a network creation failure.
            var doc = Electrical.Load("switchboard.txt", l => l.Contains("ElectricalSystem") ? "" : l);

            var result = new EcodialCalculation(doc).Validate(Electrical.MainPanels(doc));

            Assert.False(result.IsSuccess);
            Assert.Equal(QuateZo.ElectricalLocalizations.Error_NetworkCreationFailure, result.Messages.Single().Message);
        }

        [Fact]
        public void By_estimated_loads_a_switchboard_without_its_estimated_demand_is_an_error()
        {
            var doc = Electrical.Load("switchboard.txt");

            // The same model that calculates in the first test fails here only because the panels
            // are read by estimated loads; the first message names the estimated-demand parameter
            // followed by a colon.
            var result = new EcodialCalculation(doc).Validate(Electrical.MainPanels(doc, method: CalculationMethod.EstimatedLoads));

            Assert.False(result.IsSuccess);
            Assert.StartsWith(QuateZo.ElectricalLocalizations.EcodialParam_Pr_Estimated + ":", result.Messages.First().Message);
        }

        [Fact]
        public void A_circuit_without_its_cable_length_is_reported_and_not_calculated()
        {
            Electrical.StartService();
            // The second circuit's path gives no length.
            var doc = Electrical.Load("switchboard.txt", l => l.Replace("RBS_ELEC_CIRCUIT_LENGTH_PARAM=65.6167979", "RBS_ELEC_CIRCUIT_LENGTH_PARAM=0"));

            var result = new EcodialCalculation(doc).Calculate(Electrical.MainPanels(doc));

            Assert.False(result.IsSuccess);
            var message = result.Messages.Single();
            Assert.Equal(31, message.ElementId.Value);
            Assert.Equal(QuateZo.ElectricalLocalizations.EcodialParam_Length + ": " + QuateZo.ElectricalLocalizations.ParameterOperationStatus_ValueNotDefined, message.Message);
            Assert.Empty(result.Parameters);
        }

        [Fact]
        public void Without_a_running_service_the_calculation_reports_the_connection_failure()
        {
            var doc = Electrical.Load("switchboard.txt");
            // These panels are given their own service address, where this test expects nothing to
            // answer, so the single message is the connection failure.
            var panels = Electrical.MainPanels(doc, "http://127.0.0.1:9/EcodialCalculationService");

            var result = new EcodialCalculation(doc).Calculate(panels);

            Assert.Equal(QuateZo.ElectricalLocalizations.Error_ConnectionFailure, result.Messages.Single().Message);
        }

        /// <summary>An engine defect on one of two main panels' networks is reported once, linked to its component.</summary>
        [Fact]
        public void A_defect_is_reported_once_when_there_are_two_main_panel_networks()
        {
            var project = new ElectricalProject();
            // The second busbar's name begins with the first's, so the single-message check fails
            // if a defect is matched to every network whose name contains the component's.
            foreach (var busbar in new[] { "WC MP", "WC MP2" })
            {
                var network = new BusbarDistributionBunch();
                network.Distribution.Name = busbar;
                project.Networks.Add(network);
            }
            var engine = new EngineResult();
            engine.DefectList.Add(new NetworkDefect { Criticality = CriticalityEnumeration.Warning, Type = TypeEnumeration.Sizing, Component = "WC MP", Message = "Voltage drop too high" });
            var result = new EcodialResult();

            // The manager gets null for its constructor argument; this path needs only the project
            // and the engine result.
            new EcodialNetworkManager(null).GetCalculationDefects(project, engine, result);

            Assert.Equal("WC MP", Assert.Single(result.Messages).ComponentName);
        }

        [Fact]
        public void The_exports_write_the_files_the_service_streams()
        {
            Electrical.StartService();
            var doc = Electrical.Load("switchboard.txt");
            var path = Path.GetTempFileName();

            // The report and the project file go to temporary files, and each check only looks for
            // the busbar's component name in the written text.
            var result = new EcodialCalculation(doc).ExportReport(Electrical.MainPanels(doc), path);

            Assert.True(result.IsSuccess);
            // The report lists the switchboard (busbar named after panel MP) and its feeder.
            Assert.Contains("WC MP", File.ReadAllText(path));

            var eac = Path.GetTempFileName();
            Assert.True(new EcodialCalculation(doc).ExportEAC(Electrical.MainPanels(doc), eac).IsSuccess);
            // The desktop project file holds the busbar as a component.
            Assert.Contains("Type=\"NetBusbar\" Name=\"WC MP\"", File.ReadAllText(eac));
        }
    }
}
