using System.Xml.Serialization;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// The language of the contextual help.
    /// </summary>
    public class CommandLanguage
    {
        /// <summary>
        /// Gets or sets the application engine language code
        /// </summary>
        [XmlAttribute]
        public string AppLang { get; set; }


        /// <summary>
        /// Gets or sets the url override if the language pages (html) has a different language code
        /// </summary>
        [XmlAttribute]
        public string UrlOverride { get; set; }
    }
}
