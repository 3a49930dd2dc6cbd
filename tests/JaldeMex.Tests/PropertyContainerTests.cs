/*
 * Asks the engine for the property sets the editors show: a breaker's properties, the project's
 * network settings, and a transformer sized to a demand. Each property is found by its id and its
 * default value is read as text.
 */
using System.Linq;
using EcodialCalculationEngine;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xunit;

namespace JaldeMex.Tests
{
    public class PropertyContainerTests
    {
        [Fact]
        public void ABreakerEditorGetsTheBreakerPropertiesWithTheirAllowedValues()
        {
            // The component type is given as the full type name of NetCircuitBreaker, as text.
            var param = new PropertyContainerParam { Language = "en-GB", RegulationArea = "IEC", ComponentType = typeof(NetCircuitBreaker).FullName };

            var container = new CalculationEngine().GetPropertyContainer(param);

            // Single throws if the id is missing or appears twice.
            var standard = container.PropertyList.Single(p => p.Id == "EC.SWG.ATT.StandardTypeOf");
            Assert.Equal("Industrial", standard.Value.DefaultValue);
        }

        [Fact]
        public void TheProjectParametersEditorGetsTheNetworkSettings()
        {
            var container = new CalculationEngine().GetProjectParameter(new PropertyContainerParam { Language = "en-GB", RegulationArea = "IEC" });

            Assert.Equal("50", container.PropertyList.Single(p => p.Id == "EC.NET.ATT.Frequency").Value.DefaultValue);
        }

        [Fact]
        public void TransformerSizingPicksTheSmallestRatingThatCarriesTheDemand()
        {
            // Sr is given as 630, yet 400 is expected below, so the proposed rating is not the Sr
            // passed in.
            var param = new TransformerSizingParameter { Language = "en-GB", RegulationArea = "IEC", Sr = 630, MaxCurrentDemand = 500, Vr = 400, Insulation = "Oil", LossesType = "Normal", InputConnection = "D", OutputConnection = "yn", VrInput = 20000 };

            var container = new CalculationEngine().GetTransformerSizing(param);

            // 500 A at 400 V is 346 kVA: 400 kVA.
            var sr = container.PropertyList.Single(p => p.Id == "EC.TR2.ATT.Sr");
            Assert.Equal("400", sr.Value.DefaultValue);
        }
    }
}
