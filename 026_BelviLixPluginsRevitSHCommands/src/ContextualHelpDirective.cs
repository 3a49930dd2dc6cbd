using System.Xml.Serialization;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// Contextual help directive to translate command id to help URL
    /// </summary>
    public abstract class ContextualHelpDirective
    {
        /// <summary>
        /// Default constructor for serialization
        /// </summary>
        protected ContextualHelpDirective() { }
    }
}
