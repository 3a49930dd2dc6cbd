namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Xml.Serialization;
    using System.Linq;
    /// <summary>
    /// Class to represent PassiveLoadConfig
    /// </summary>
    [XmlRoot(ElementName = "PassiveLoad")]
    public class PassiveLoadConfig : NetComponentConfig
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
