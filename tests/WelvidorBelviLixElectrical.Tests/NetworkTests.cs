/*
 * Builds an ElecNetwork from main panel MP (element 10) of the distribution model with
 * ElecNWElementFactory and checks the panels, circuits, sub-panels and parameters it holds. The
 * first test goes through SaveToFile and FromXmlFile, so every field it asserts must survive the
 * XML round trip; the second inspects the built network directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.Electrical.ElectricalNetwork;
using Xunit;

namespace WelvidorBelviLixElectrical.Tests
{
    public class NetworkTests
    {
        [Fact]
        public void The_exported_network_file_reads_back_with_its_panels_circuits_and_parameters()
        {
            var doc = Electrical.Load("distribution.txt");
            var path = Path.Combine(Path.GetTempPath(), "network-" + Path.GetRandomFileName() + ".xml");

            // Only MP is passed in, yet DB2 appears as one of its sub-panels, reached from MP.
            var network = new ElecNWElementFactory(doc).CreateNetwork(new List<ElectricalPanel> { new ElectricalPanel(doc.GetElement(new Autodesk.Revit.DB.ElementId(10L))) });
            network.SaveToFile(path);
            var read = SerializeXmlBase.FromXmlFile<ElecNetwork>(path);

            var mp = read.Panels.Single();
            Assert.Equal(new[] { "MP", "SwitchBoard" }, new[] { mp.Name, mp.Type });
            Assert.Equal("0.8", mp.Parameters.Single(p => p.Name == "Diversity").Value);
            // Circuits come in the order of their numbers, so circuit 2's cable is at index 1.
            Assert.Equal(new[] { "1", "2" }, mp.Circuits.Select(c => c.CircuitNumber));
            Assert.Equal("MCMK 4x10", mp.Circuits[1].Cable.Parameters.Single(p => p.Name == "CableDescription").Value);
            var db2 = mp.SubPanels.Single();
            // DB2 records its upstream panel and the number of the circuit that feeds it.
            Assert.Equal(new[] { "DB2", "MP", "2" }, new[] { db2.Name, db2.UpstreamPanel, db2.CircuitNumber });
        }

        [Fact]
        public void A_distribution_board_exports_the_panel_parameters()
        {
            var doc = Electrical.Load("distribution.txt");

            var network = new ElecNWElementFactory(doc).CreateNetwork(new List<ElectricalPanel> { new ElectricalPanel(doc.GetElement(new Autodesk.Revit.DB.ElementId(10L))) });

            var db2 = network.Panels.Single().SubPanels.Single();
            Assert.Equal("PanelBoard", db2.Type);
            // Names are sorted first, so the test does not depend on the order the panel
            // parameters are exported in.
            Assert.Equal(new[] { "Diversity", "ExpansionSurplus", "Max1PhaseShortCircuitCurrent", "Max3PhaseShortCircuitCurrent", "Min1PhaseShortCircuitCurrent", "Voltage" }, db2.Parameters.Select(p => p.Name).OrderBy(n => n));
        }
    }
}
