namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Class to represent MVSourceConfig
    /// </summary>
    [XmlRoot(ElementName = "HVNetworkFeeder")]
    public class MVSourceConfig : NetComponentConfig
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
