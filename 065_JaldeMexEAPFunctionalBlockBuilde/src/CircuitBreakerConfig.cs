using System.Linq;
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Class to represent CircuitBreakerConfig
    /// </summary>
    [XmlRoot(ElementName = "CircuitBreaker")]
    public class CircuitBreakerConfig : NetComponentConfig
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
