/*
 * Builds a schematic network from panel MP with SchematicNetworkBuilder, puts it into a Diagram
 * and draws it into the active view through DiagramMultiNetworkDecorator, then checks the placed
 * panel symbols and the wire. Drawing runs inside a transaction because it creates family
 * instances, and the built network records the wire instance each panel got.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.Electrical.RiserDiagram;
using Xunit;
using Settings = Welvidor.BelviLix.Electrical.RiserDiagram.Settings;

namespace WelvidorBelviLixElectrical.Tests
{
    public class RiserDiagramTests
    {
        [Fact]
        public void The_riser_diagram_draws_each_panel_above_its_feeder_with_a_wire_between()
        {
            var doc = Electrical.Load("distribution.txt");
            // Family symbol 9 serves all three panel roles, so every drawn panel is found by this
            // one type id.
            var panelSymbol = (FamilySymbol)doc.GetElement(new ElementId(9L));
            var symbols = new SymbolSettings();
            foreach (var type in new[] { SchematicSymbolType.MainPanel, SchematicSymbolType.SubPanelParent, SchematicSymbolType.SubPanelChildOnly })
            {
                symbols.SetSymbol(new SchematicSymbol(panelSymbol, type));
            }
            // Wire family symbol 13 draws the connecting wires; gaps are in the same units as the
            // point coordinates, so DefaultPanelVerticalGap 2.0 gives the board's Y of 2.0.
            var settings = new Settings { SchematicSymbols = symbols, WireFamilySymbolId = new ElementId(13L), DefaultCircuitGap = 1.0, DefaultPanelVerticalGap = 2.0 };

            // As 051's riser diagram command does for a diagram that is not ELV.
            var network = new SchematicNetworkBuilder().Build(new ElectricalPanel(doc.GetElement(new ElementId(10L))), settings);
            var diagram = new Diagram();
            diagram.AddFigure(network);
            using (var t = new Transaction(doc, "Draw Riser"))
            {
                t.Start();
                new DiagramMultiNetworkDecorator(diagram, settings).Draw(doc.ActiveView);
                t.Commit();
            }

            Assert.Equal(new[] { "MP", "DB2" }, network.AllPanels.Select(p => p.ElcPanel.Name));
            // Only instances owned by the active view are collected.
            var drawn = new FilteredElementCollector(doc, doc.ActiveView.Id).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            var panels = drawn.Where(f => f.GetTypeId() == panelSymbol.Id).Select(f => ((LocationPoint)f.Location).Point).Select(p => (p.X, p.Y)).ToList();
            // The main panel at the start point, the board one vertical gap above it.
            Assert.Equal(new[] { (0.0, 0.0), (0.0, 2.0) }, panels);
            var wire = drawn.Single(f => f.GetTypeId().Value == 13L);
            // The id stored on DB2's panel entry is the drawn wire, compared by UniqueId.
            Assert.Equal(network.AllPanels[1].WireLineInstanceId.UniqueId, wire.UniqueId);
        }
    }
}
