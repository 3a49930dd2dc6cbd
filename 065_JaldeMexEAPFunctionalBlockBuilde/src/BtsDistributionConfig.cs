namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Class to represent BtsDistributionConfig
    /// </summary>
    [XmlRoot(ElementName = "BtsDistribution")]
    public class BtsDistributionConfig : NetComponentConfig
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
