namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Class to represent CableConfig
    /// </summary>
    [XmlRoot(ElementName = "Cable")]
    public class CableConfig : NetComponentConfig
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
