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

        /// <summary>A motor fed by a variable speed drive: breaker, cable, drive and motor.</summary>
        [Fact]
        public void AMotorWithAVariableSpeedDriveIsDrawnWithTheDrivesValues()
        {
            var run = Run("_ECODIALPLACEVSDMOTORLOAD", "500,100,0");

            Assert.Equal(0, run.Exit);
            Assert.DoesNotContain("Object reference not set", run.Output);
            Assert.Equal(new[] { "NetCircuitBreaker", "NetCable", "NetVariableSpeedDrive", "NetAsynchronousMotor" }, run.Blocks.Where(b => !b.Name.EndsWith("Att")).Select(b => b.Name));
            // The drive's defaults are read from the service (its protection degree and transient overtorque).
            var drive = run.Label("NetVariableSpeedDriveAtt");
            Assert.Equal("IP21", drive["IP"]);
            Assert.Equal("Standard", drive["PermissibleTransient0vertorque"]);
        }
    }
}
