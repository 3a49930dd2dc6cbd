/*
 * A catalogue H section is wrapped with a 0.85 net factor. The test checks its elastic moduli and
 * checks that the net modulus and net area are the gross values times that factor.
 */
using Verification;
using Xunit;

namespace QuanoZo.Tests
{
    public class SectionTests
    {
        [Fact]
        public void CatalogueSectionGivesItsTypeModuliAndNetValues()
        {
            var section = new SHSectionWrapper(Support.Steel(), 0.85);
            Assert.Equal(verfiSectionType.Sec_H, section.SecType);
            // W = I / distance to the outer fibre: 1.87e6 / 50 and 1.48e5 / 25.
            Assert.Equal(37400, section.Wx1, 6);
            Assert.Equal(5920, section.Wy1, 6);
            // 37400 · 0.85 = 31790 and 1160 · 0.85 = 986.
            Assert.Equal(37400 * 0.85, section.Wnx1, 6);
            Assert.Equal(1160 * 0.85, section.An, 6);
        }
    }
}
