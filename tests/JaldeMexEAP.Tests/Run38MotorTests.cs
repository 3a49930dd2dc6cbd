using System;
using System.Linq;
using Xunit;

namespace JaldeMexEAP.Tests
{
    public partial class PlaceFromRunnerTests
    {
        /// <summary>A motor load on the open project: breaker, cable and motor, with the start-up and power the service gives.</summary>
        [Fact]
        public void AMotorLoadIsDrawnWithTheServiceDefaults()
        {
            var run = Run("_ECODIALPLACEMOTORLOAD", "300,100,0");

            Assert.Equal(0, run.Exit);
            Assert.Equal(new[] { "NetCircuitBreaker", "NetCable", "NetAsynchronousMotor" }, run.Blocks.Where(b => !b.Name.EndsWith("Att")).Select(b => b.Name));
            var motor = run.Label("NetAsynchronousMotorAtt");
            Assert.Equal("Direct", motor["StartupTypeOf"]);
            // The rated current follows the default 11 kW: Pmr / (η · √3 · 400 V · 0.86), η = 90.6 %.
            Assert.Equal("11000", motor["Pmr"]);
            Assert.Equal(20.38, double.Parse(motor["Ir"], System.Globalization.CultureInfo.InvariantCulture), 2);
        }
    }
}
