// The product family a product hands the family creator: the family and type names with the product's database data (CProductDataSettings).
using System;

namespace Welvidor.RevitCommonUtils
{
    public class CProductFamily : CProductDataSettings, IDisposable
    {
        /// <summary>Closes the product's database stream.</summary>
        public void Dispose()
        {
            SourceQb?.Dispose();
            SourceQb = null;
        }
    }
}
