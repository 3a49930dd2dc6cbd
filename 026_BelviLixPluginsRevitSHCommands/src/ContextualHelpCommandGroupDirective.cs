using System.Xml.Serialization;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// Directive of the contextual help for each command group
    /// </summary>
    public class ContextualHelpCommandGroupDirective : ContextualHelpUrlDirective
    {
        /// <summary>
        /// Gets or sets the ID
        /// </summary>
        [XmlAttribute]
        public CommandGroupId Id { get; set; }
    }
}
