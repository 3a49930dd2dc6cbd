// BelviLix element and calculation layer (Welvidor.BelviLix): whether a product comes from outside the dataset.
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement
    {
        /// <summary>A product whose instance and type name no dataset reference: a family made or brought in outside the dataset.</summary>
        public bool isNonDataset3rdPartyProduct()
        {
            string reference = null;
            return !(Parameters.tryGetValue(CSharedParamId.Dataset_ReferenceString.ToString(), ref reference) && !string.IsNullOrEmpty(reference))
                && !(TypeParameters != null && TypeParameters.tryGetValue(CSharedParamId.Dataset_ReferenceString.ToString(), ref reference) && !string.IsNullOrEmpty(reference));
        }
    }
}
