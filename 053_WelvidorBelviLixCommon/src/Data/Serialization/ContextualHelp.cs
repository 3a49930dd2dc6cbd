/*
 * Serializable help directives; the URL form carries its help link as a HelpUrl element.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  public class ContextualHelpUrlDirective : ContextualHelpDirective
  {
    [XmlElement("HelpUrl")]
    public CompositeUrl HelpUrl { set; get; }
  }

  public abstract class ContextualHelpDirective
  {
  }
}
