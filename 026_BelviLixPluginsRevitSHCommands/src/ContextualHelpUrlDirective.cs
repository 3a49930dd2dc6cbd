using System.Xml.Serialization;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// Contextual help directive that defines URL
    /// </summary>
    public class ContextualHelpUrlDirective : ContextualHelpDirective
    {
        /// <summary>
        /// Gets or sets the help URL
        /// </summary>
        [XmlElement("HelpUrl")]
        public CompositeUrl HelpUrl { get; set; }
    }
}
