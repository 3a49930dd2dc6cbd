using Welvidor.BelviLix.Common.Data.Serialization;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// Directive for a ContextualHelpCommandGroupDirective for 
    /// a command group identified by <see cref="CommandGroupId"/>.
    /// </summary>
    public class ContextualHelpCommandGroupDirective : ContextualHelpUrlDirective
    {
        /// <summary>
        /// Command group identifier for the help URL page.
        /// </summary>
        [XmlAttribute]
        public CommandGroupId Id { get; set; }
    }
}
