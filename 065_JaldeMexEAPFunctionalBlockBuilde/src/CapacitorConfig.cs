namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Class to represent CapacitorConfig
    /// </summary>
    [XmlRoot(ElementName = "Capacitor")]
    public class CapacitorConfig : NetComponentConfig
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
