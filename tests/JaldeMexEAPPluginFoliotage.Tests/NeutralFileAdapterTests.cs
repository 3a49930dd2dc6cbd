/*
 * Converts neutral-file XML from SmallNeutralFile into a ModelDataInfo through the adapter that
 * ModelDataFactory returns for NeutralFile, then checks the busbar tree it builds. The edits
 * passed to SmallNeutralFile.Xml change ids or insert a breaker or cable on the source line. One
 * test also runs the conversion under a German culture. Together these pin down id matching, the
 * order of the source line and number formatting.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.NeutralFileModel.XSD;
using JaldeMex.EAP.Plugin.Foliotage;
using Xunit;

namespace JaldeMexEAPPluginFoliotage.Tests
{
    public class NeutralFileAdapterTests
    {
        [Fact]
        public void ConvertBuildsTheBusbarNetworkWithItsSourceAndLoad()
        {
            ModelDataInfo model = new ModelDataFactory().Create(ModelDataAdapterEnumeration.NeutralFile).Convert(SmallNeutralFile.Xml());

            var board = Assert.IsType<BusbarDistributionBunch>(Assert.Single(model.Networks));
            var busbar = Assert.IsType<NetBusbar>(board.Distribution);
            Assert.Equal("B1", busbar.Name);
            Assert.Equal("0.5", busbar.Deltau);
            // The busbar's maximum fault current becomes one display string, with its label and
            // unit, instead of a bare number.
            Assert.Equal("Ik3M: 24 kA", busbar.Ikmax);
            var source = Assert.IsType<LVSourceBunch>(Assert.Single(board.Upstream));
            var feeder = Assert.IsType<NetLvNetworkFeeder>(source.Source);
            Assert.Equal("S1", feeder.Name);
            Assert.Equal("1A", feeder.Handle);
            Assert.Equal("TN-S", feeder.Sea);
            var load = Assert.IsType<PassiveLoadBunch>(Assert.Single(board.Downstream));
            var netLoad = Assert.IsType<NetLoad>(load.Load);
            Assert.Equal("L1", netLoad.Name);
            Assert.Equal("14.43", netLoad.Ir);
        }

        [Fact]
        public void ConvertKeepsALoadWhoseIdIsPartOfTheSourcesId()
        {
            // The load's id "1" is contained in the source's id "S1".
            ModelDataInfo model = new ModelDataFactory().Create(ModelDataAdapterEnumeration.NeutralFile).Convert(SmallNeutralFile.Xml(project =>
            {
                // The function lists its components by id, so the component and its function entry
                // must change together for the load to stay linked.
                project.Network.Components.Component.Single(c => c.id == "L1").id = "1";
                project.Network.Functions.Function.Single(f => f.id == "F-L1").Components[0] = "1";
            }));

            var board = Assert.IsType<BusbarDistributionBunch>(Assert.Single(model.Networks));
            var load = Assert.IsType<PassiveLoadBunch>(Assert.Single(board.Downstream));
            // The single downstream load keeps the name "L1", even though its id is now "1".
            Assert.Equal("L1", load.Load.Name);
        }

        [Fact]
        public void ConvertOnACommaDecimalCultureKeepsTheDecimals()
        {
            var product = new ProductPackProductCircuitBreaker();
            product.CircuitBreaker.Rating = 40;
            product.CircuitBreaker.Settings.Ti = "0.05";
            // InsertBeforeBusbar places Q1 and its product data on the source line, where it
            // becomes the source bunch's Switchgear below.
            string xml = SmallNeutralFile.Xml(project => SmallNeutralFile.InsertBeforeBusbar(project,
                new ElectricalComponent { id = "Q1", FunctionalName = "Q1|1B", SwitchComponent = new ElectricalComponentSwitch { Item = new ElectricalComponent_Switch { Rating = 40 } } }, product));
            // The culture is restored in finally, so a failing Convert cannot leave de-DE on the
            // thread for later tests.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            ModelDataInfo model;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                model = new ModelDataFactory().Create(ModelDataAdapterEnumeration.NeutralFile).Convert(xml);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            var board = Assert.IsType<BusbarDistributionBunch>(Assert.Single(model.Networks));
            var source = Assert.IsType<LVSourceBunch>(Assert.Single(board.Upstream));
            var breaker = Assert.IsType<NetCircuitBreaker>(source.Switchgear);
            // Under de-DE the comma is the decimal separator: Ti "0.05" in the file becomes "0,05"
            // and the load's 14.43 becomes "14,43". The values are therefore re-formatted with the
            // current culture, not copied as text.
            Assert.Equal("0,05", breaker.Ti);
            var load = Assert.IsType<PassiveLoadBunch>(Assert.Single(board.Downstream));
            Assert.Equal("14,43", ((NetLoad)load.Load).Ir);
        }

        [Fact]
        public void ConvertTakesTheVoltageDropOfACableThatEndsTheSourceLine()
        {
            var product = new ProductPackProductCable();
            // The cable has three phase conductors, a neutral and a PE, all 16 mm², with an empty
            // PEN entry.
            product.Cable.Phase = new CableConductors { ConductorCount = 3, ConductorCrossSection = 16 };
            product.Cable.Neutral = new CableConductors { ConductorCount = 1, ConductorCrossSection = 16 };
            product.Cable.PE = new CableConductors { ConductorCount = 1, ConductorCrossSection = 16 };
            product.Cable.PEN = new CableConductors();

            ModelDataInfo model = new ModelDataFactory().Create(ModelDataAdapterEnumeration.NeutralFile).Convert(SmallNeutralFile.Xml(project => SmallNeutralFile.InsertBeforeBusbar(project,
                new ElectricalComponent { id = "C1", FunctionalName = "C1|1C", TransmissionComponent = new ElectricalComponentTransmission { Item = new ElectricalComponent_Cable() } }, product)));

            var board = Assert.IsType<BusbarDistributionBunch>(Assert.Single(model.Networks));
            var source = Assert.IsType<LVSourceBunch>(Assert.Single(board.Upstream));
            // The cable inserted before the busbar becomes the source bunch's Wiring, the last
            // piece of the source line.
            var cable = Assert.IsType<NetCable>(source.Wiring);
            Assert.Equal("C1", cable.Name);
            // The busbar's 0.5 % at the cable's end.
            Assert.EndsWith(" : 0.5 %", cable.Deltau);
        }
    }
}
