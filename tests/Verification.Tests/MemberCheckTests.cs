using System.Linq;
using Xunit;

namespace Verification.Tests
{
    public class MemberCheckTests
    {
        private static XMLCheckResult BeamStrength(double beamMy)
        {
            var manager = new verfiSHCheckManager(SmallFrame.Model(), SmallFrame.Result(-1e5, beamMy), SmallFrame.Setting());
            manager.PreInitCheck(false);
            var checks = manager.CheckByConfig(null);
            Assert.NotNull(checks);
            Assert.Equal(2, checks.Count);
            // The column (element 0) gets a column strength result, the beam (element 1) a bending one (type 1).
            Assert.Contains(checks[0].GetCheckResultList().Values, r => r.iCheckType == 11 || r.iCheckType == 12);
            return checks[1].GetCheckResultList().Values.Single(r => r.iCheckType == 1);
        }

        [Fact]
        public void BeamPassesUnderSmallMomentAndFailsStrengthUnderLargeOne()
        {
            // σ = M / (γx·Wx) = 2e7 / (1.05·4.61e5) ≈ 41 N/mm² against f = 215.
            XMLCheckResult pass = BeamStrength(2e7);
            Assert.True(pass.bValid);
            Assert.Equal(215, pass.LimitValue, 0);
            Assert.InRange(pass.ResultValue, 40, 43);

            // Ten times the moment gives ≈ 413 N/mm² > 215.
            XMLCheckResult fail = BeamStrength(2e8);
            Assert.False(fail.bValid);
            Assert.True(fail.ResultValue > fail.LimitValue);
        }

        [Fact]
        public void ColumnFixedAtTheBaseAndFreeAtTheTopGetsTheSwayLengthFactor()
        {
            // The column alone: fixed at node 0, nothing meets its top, so K1 = 10 and K2 = 0, and the
            // sway equation gives μ ≈ 2.03.
            XmlCalModel model = SmallFrame.Model();
            model.m_calElements.RemoveAt(1);
            var manager = new verfiSHCheckManager(model, SmallFrame.Result(-1e5, 0), SmallFrame.Setting());
            manager.PreInitCheck(true);
            Assert.InRange(model.m_calElements[0].ux, 2.0, 2.1);
            Assert.InRange(model.m_calElements[0].uy, 2.0, 2.1);
        }
    }
}
