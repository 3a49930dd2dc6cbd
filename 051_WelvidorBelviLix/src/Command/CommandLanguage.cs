/*
 * Pairs an application language with a URL override, both serialized as XML attributes.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command
{
    public class CommandLanguage
    {
        [XmlAttribute]
        public string AppLang { get; set; }

        [XmlAttribute]
        public string UrlOverride { get; set; }
    }
}
