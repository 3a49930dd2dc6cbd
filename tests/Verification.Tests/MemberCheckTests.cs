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

        [Fact]
        public void CompressedAngleWithASlenderLegGetsItsEffectiveArea()
        {
            // L160x10 of Q345: the leg's w/t = (160 - 10 - 16) / 10 = 13.4 > 15εk ≈ 12.4 (λ = 50 ≤ 80εk), so
            // ρ = (1 - 0.1/λn)/λn with λn = 13.4 / (16.8εk) ≈ 0.967, ρ ≈ 0.928, and
            // Ae = 10 · 150 · ρ + 160 · 10 ≈ 2991 mm² of the gross 3150.
            var steel = new XMLCalSteel
            {
                Code = "L",
                Specification = "L160x10",
                SectionData = new XmlSectionProperty { Area = 3150, SH = 160, SW = 160, Tw = 10, Tf = 10, R = 16 },
            };
            EffectiveSectionInfo info = CodeParameterDef.GetAxisElemEffectiveSectionInfo(VerificationCode.Check_GB50017_2017,
                new verfiSectionWrapper(steel, 1.0), true, CodeParameterDef.GetEpstionK(345), 50, 1.0);

            Assert.Equal(EnWTRClass.WTRCLASS_S5, info.enSectWTRClass);
            Assert.True(info.bEffect);
            Assert.InRange(info.dAe, 2985, 2997);
        }
    }
}
