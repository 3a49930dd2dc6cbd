using System.Xml.Serialization;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// Directive of the contextual help for each command
    /// </summary>
    public class ContextualHelpCommandDirective : ContextualHelpUrlDirective
    {
        /// <summary>
        /// Gets or sets the ID
        /// </summary>
        [XmlAttribute]
        public CommandId Id { get; set; }
    }
}
