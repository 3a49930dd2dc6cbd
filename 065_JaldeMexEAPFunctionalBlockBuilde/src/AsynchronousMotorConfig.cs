namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System.Linq;
    using System.Xml.Serialization;
    
    /// <summary>
    /// Class representing AsynchronousMotor
    /// </summary>
    [XmlRoot(ElementName = "AsynchronousMotor")]
    public class AsynchronousMotorConfig : NetComponentConfig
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
