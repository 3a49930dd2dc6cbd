using System.IO;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>What the family creator needs to build a product family: the product database stream, variant, dictionary and 2D symbols.</summary>
    public class CProductDataSettings
    {
        public MemoryStream SourceQb { get; set; }
    
        public string ProductID { get; set; }
    
        public string VariantID { get; set; }
    
        public int SizingMode { get; set; }
    
        public string RfaName { get; set; }
    
        public string Dictionary { get; set; }
    
        public string SymbolPath { get; set; }
    
        public string SymbolId { get; set; }
    
        public string AdditionalSymbolId { get; set; }
    
        public string ParametricSymbolRfaPath { get; set; }

        /// <summary>
        /// Makes the product's database stream ready to be read for its dimensions, from the start.
        /// </summary>
        public void GetProductDimensions()
        {
            if (SourceQb != null && SourceQb.CanSeek)
                SourceQb.Position = 0;
        }
    }
}
