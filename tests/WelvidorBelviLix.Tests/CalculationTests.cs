using Welvidor.BelviLix.Interop.Calculation;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class CalculationTests
    {
        /// <summary>The duct sound calculation's flow noise: 7 + 50 lg v + 10 lg A (5 m/s through 0.1 m²: about 31.9 dB).</summary>
        [Fact]
        public void FlowNoiseGrowsWithVelocityAndSection()
        {
            Assert.Equal(31.95, CRevDuctWorkSoundCalc.flowNoise(5, 0.1), 2);
            Assert.Equal(CRevDuctWorkSoundCalc.flowNoise(5, 0.1) + 15.05, CRevDuctWorkSoundCalc.flowNoise(10, 0.1), 2);
        }
    }
}
