namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Xml.Serialization;
    using System.Linq;
    /// <summary>
    /// Class to represent MVProtectionConfig
    /// </summary>
    [XmlRoot(ElementName = "MVProtection")]
    public class MVProtectionConfig : NetComponentConfig
    {
        /// <summary>
        /// overrides from base: Empty Implementation
        /// </summary>
        /// <param name="fb"></param>
        public override void HandleFunctionalBlockRules(FunctionalBunch fb)
        {
        }
    }
}
