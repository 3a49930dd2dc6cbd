// Part of the plain stand-in for the product database's family builder (see CFamilyCreator.cs): a product family made into a family type.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    public partial class CFamilyCreator
    {
        /// <summary>The family type made for the product family; null when it could not be made.</summary>
        public FamilySymbol CreateFamily(CProductFamily productFamily, Transaction transaction)
        {
            FamilySymbol symbol = null;
            var result = CreateFamily(productFamily, transaction, ref symbol);
            return result.result == COperationResult.ResultType.Success ? symbol : null;
        }
    }
}
