using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Pump
{
    /// <summary>A pump product and its variants.</summary>
    public class Pump : DBCommon
    {
        public List<PumpVariant> Variants { get; set; } = new List<PumpVariant>();
    
        /// <summary>How the product database sizes the pump.</summary>
        public short SizingMode { get; set; }
    
        public PumpVariant GetSelectedVariant() => Variants.Find(variant => variant.Selected == "1");
    
        public string GetSelectedVariantId() => GetSelectedVariant()?.ID;
    }
}
