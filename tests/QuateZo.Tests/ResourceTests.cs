/*
 * Generated resource classes are checked to return a localized string and a ribbon image through
 * their properties.
 */
using System.Globalization;
using Xunit;

namespace QuateZo.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void LocalizedTextIsFoundByItsProperty()
        {
            // With the invariant culture, lookup uses the neutral resources whatever the machine's
            // UI culture is.
            ElectricalLocalizations.Culture = CultureInfo.InvariantCulture;
            Assert.Equal("LOCKED", ElectricalLocalizations.Ecodial_LockOption);
        }

        [Fact]
        public void RibbonImageIsFoundByItsProperty()
        {
            RibbonImages.Culture = CultureInfo.InvariantCulture;
            var image = RibbonImages.a_gas_sizing_32x32_dark;
            Assert.NotNull(image);
            // The width matches the 32x32 size given in the property's name.
            Assert.Equal(32, image.Width);
        }
    }
}
