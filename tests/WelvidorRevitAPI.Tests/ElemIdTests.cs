/*
 * Checks ElemId's conversions: a value past the int range (5000000000) survives Create and
 * GetValue, 32-bit ids round-trip, a category id maps back to its BuiltInCategory, null and
 * InvalidElementId both count as invalid, GetValueOrNull passes null through, and int arrays widen
 * to long lists.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Xunit;

namespace WelvidorRevitAPI.Tests
{
    public class ElemIdTests
    {
        [Fact]
        public void Ids_convert_between_32_and_64_bit_values_and_categories()
        {
            var big = ElemId.Create(5000000000L);
            Assert.Equal(5000000000L, ElemId.GetValue(big));
            Assert.Equal(42, ElemId.GetValue32(ElemId.Create32(42)));
            Assert.Equal(BuiltInCategory.OST_DuctCurves, ElemId.GetCategoryValue(new ElementId(BuiltInCategory.OST_DuctCurves)));
            Assert.True(ElemId.IsNullOrInvalid(null));
            Assert.True(ElemId.IsNullOrInvalid(ElementId.InvalidElementId));
            Assert.Null(ElemId.GetValueOrNull(null));
            Assert.Equal(new List<long> { 1, 2 }, ElemId.ConvertTo64List(new[] { 1, 2 }));
        }
    }
}
