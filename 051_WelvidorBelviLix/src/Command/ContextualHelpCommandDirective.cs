using Welvidor.BelviLix.Common.Data.Serialization;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// Directive for a ContextualHelpCommandDirective for 
    /// a command identified by <see cref="CommandId"/>.
    /// </summary>
    public class ContextualHelpCommandDirective : ContextualHelpUrlDirective
    {
        /// <summary>
        /// Command identifier for the help URL page.
        /// </summary>
        [XmlAttribute]
        public CommandId Id { get; set; }
    }
}
