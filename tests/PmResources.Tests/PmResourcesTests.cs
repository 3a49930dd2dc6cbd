/*
 * Checks that text ids resolve through the resource assembly named in init for the language set,
 * and that language numbers map to culture codes, with en for any unlisted number.
 */
using Xunit;

namespace PmResources.Tests
{
    public class PmResourcesTests
    {
        [Fact]
        public void TextIsLookedUpByIdInTheLoadedResourceAssembly()
        {
            PmResources.init("PmResources.Tests");
            PmResources.setLang(1512);
            Assert.Equal("Pipe", PmResources.getResText(42));
        }

        [Fact]
        public void LanguageNumbersMapToCultureCodesWithEnglishAsDefault()
        {
            Assert.Equal("de", PmResources.getLanguageCode(1513));
            Assert.Equal("zh-CN", PmResources.getLanguageCode(1539));
            Assert.Equal("en", PmResources.getLanguageCode(9999));
        }
    }
}
