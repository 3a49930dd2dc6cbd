using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// XML configuration of the contextual help directives
    /// </summary>
    [XmlRoot(ElementName = "ContextualHelpConfiguration")]
    public class ContextualHelpDirectives : SerializeXmlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContextualHelpDirectives"/> class
        /// </summary>
        /// <param name="app">The application string</param>
        /// <param name="version">The version string</param>
        public ContextualHelpDirectives(string app, string version) : base(app, version)
        {
            Directives = new List<ContextualHelpDirective>();
            BaseUrls = new List<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextualHelpDirectives"/> class
        /// </summary>
        public ContextualHelpDirectives()
        {
            // Languages is not created here and stays null unless the XML fills it; Init checks
            // for that.
            Directives = new List<ContextualHelpDirective>();
            BaseUrls = new List<string>();
        }

        /// <summary>
        /// Gets or sets the list of the base URLs
        /// </summary>
        [XmlArray("BaseUrls", IsNullable = false)]
        [XmlArrayItem("Url")]
        public List<string> BaseUrls { get; set; }

        /// <summary>
        /// Gets or sets the language configuration
        /// </summary>
        [XmlArray(ElementName = "Languages", IsNullable = false)]
        [XmlArrayItem("Lang", typeof(CommandLanguage), IsNullable = false)]
        public List<CommandLanguage> Languages { get; set; }

        /// <summary>
        /// Gets or sets the list of the help directives
        /// </summary>
        [XmlArray("HelpDirectives", IsNullable = false)]
        [XmlArrayItem("CommandDirective", typeof(ContextualHelpCommandDirective))]
        [XmlArrayItem("CommandGroupDirective", typeof(ContextualHelpCommandGroupDirective))]
        public List<ContextualHelpDirective> Directives { get; set; }

        /// <summary>
        /// Gets the full help URL for the url directive and application language.
        /// </summary>
        /// <param name="urlDirective">The url directive</param>
        /// <param name="appLngCode">The application language code</param>
        /// <returns>The full URL</returns>
        public string GetFullUrlOf(ContextualHelpUrlDirective urlDirective, string appLngCode)
        {
            if (urlDirective == null)
            {
                throw new ArgumentNullException("urlDirective");
            }

            // A null or empty code means no language segment; any other code must be listed in
            // Languages, or the call throws instead of falling back.
            CommandLanguage commandLanguage = string.IsNullOrEmpty(appLngCode) ? null : LanguageByApplicationCode(appLngCode);
            if (!string.IsNullOrEmpty(appLngCode) && commandLanguage == null)
            {
                throw new InvalidOperationException($"Language not supported: {appLngCode}");
            }

            // An explicit BaseUrl that is null becomes empty, so the URL then starts with "/"; it
            // is replaced below when the directive uses an index.
            string baseUrl = urlDirective.HelpUrl.BaseUrl ?? string.Empty;
            if (urlDirective.HelpUrl.BaseUrlByIndex)
            {
                if (BaseUrls == null || !BaseUrls.Any())
                {
                    throw new InvalidOperationException("No base URLs defined");
                }

                // The index comes from CompositeUrl.BaseUrlIndex; 0 selects the first Url element
                // under BaseUrls.
                int idx = urlDirective.HelpUrl.BaseUrlIndex;
                if (BaseUrls?.Count <= idx)
                {
                    throw new InvalidOperationException($"Invalid language index: {idx}");
                }

                baseUrl = BaseUrls[idx];
            }

            string fullUrl = null;
            if (commandLanguage == null)
            {
                // Example: base "B" and page "P" give "B/P".
                fullUrl = $"{baseUrl}/{urlDirective.HelpUrl.PageUrl}"; // use baseUrl/ without any language
            }
            else
            {
                // UrlOverride wins when the help pages use a different code than the application.
                // Example: AppLang "x", UrlOverride "y", base "B", page "P" give "B/y/P"; with no
                // override the result is "B/x/P".
                string appLangOrOverride = string.IsNullOrEmpty(commandLanguage.UrlOverride)
                    ? commandLanguage.AppLang
                    : commandLanguage.UrlOverride;
                fullUrl = $"{baseUrl}/{appLangOrOverride}/{urlDirective.HelpUrl.PageUrl}";
            }

            return fullUrl;
        }

        /// <summary>
        /// Returns the language supported by the application language code.
        /// </summary>
        /// <param name="code">The application language code</param>
        /// <returns>The command language if supported or null.</returns>
        public CommandLanguage LanguageByApplicationCode(string code)
        {
            // Matching is ordinal and case-sensitive; among duplicate AppLang entries the first
            // wins. Languages must be non-null when this is called.
            return Languages.Where(l => string.Equals(l.AppLang, code, StringComparison.Ordinal)).FirstOrDefault();
        }
    }
}
