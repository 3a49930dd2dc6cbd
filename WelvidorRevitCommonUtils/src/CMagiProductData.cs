using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The product database's ids that a product family carries on itself.
    /// </summary>
    public partial class CMagiProductData
    {
        public CMagiProductData(Family family)
        {
            productFamilyId = family?.LookupParameter("magiProductFamilyId")?.AsString();
            this.family = family;
        }

        /// <summary>The product family's id; null when the family has none.</summary>
        public string productFamilyId { get; }
    }
}
