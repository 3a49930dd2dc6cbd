/*
 * Checks that a fluid's specific heat capacity is interpolated linearly between two temperatures
 * stored in the fluid type's extensible storage, extrapolated beyond them, and 0 when there is no
 * fluid.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using BelviLix.Plugins.Revit.Fluid;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;
using Xunit;

namespace BelviLixPluginsRevit.Tests
{
    public class FluidTests
    {
        [Fact]
        public void AFluidsSpecificHeatCapacityIsInterpolatedBetweenItsStoredEnds()
        {
            var document = Model.Load("40 FluidType name=\"Water\"");
            var water = (FluidType)document.GetElement(new ElementId(40L));
            // Settings are written inside a transaction because saving them changes the document.
            using (var t = new Transaction(document, "fluid"))
            {
                t.Start();
                var settings = new ElementSettings(water, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
                settings.SetValue("MinTemp", "0");
                settings.SetValue("MinTempValue", "4.2");
                settings.SetValue("MaxTemp", "100");
                settings.SetValue("MaxTempValue", "4.0");
                settings.SaveSettings();
                t.Commit();
            }

            Assert.Equal(4.1, FluidTypeHeatCapacityUtils.ReadFluidSpecificHeatCapacity(water, 50), 6);
            // The slope is (4.0 − 4.2) / 100 = −0.002 per degree, so 120 gives 4.2 − 0.24 = 3.96,
            // and 50 gives 4.1.
            Assert.Equal(3.96, FluidTypeHeatCapacityUtils.ReadFluidSpecificHeatCapacity(water, 120), 6);
            Assert.Equal(0, FluidTypeHeatCapacityUtils.ReadFluidSpecificHeatCapacity(null, 50));
        }
    }
}
