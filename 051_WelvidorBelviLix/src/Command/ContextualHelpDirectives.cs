using Welvidor.BelviLix.Common.Data.Serialization;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// Data structure for a directive XML utilized for 
    /// enabling different contextual help targets.
    /// </summary>
    [XmlRootAttribute("ContextualHelpConfiguration", Namespace = null)]
    public class ContextualHelpDirectives : SerializeXmlBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="app">BelviLix product string</param>
        /// <param name="version">version string as given by the information managers version info</param>
        public ContextualHelpDirectives(string app, string version) : base(app, version)
        {
            // Directives and BaseUrls start out empty. Languages is not initialized, so it stays
            // null unless it is set or read from the XML.
            this.Directives = new List<ContextualHelpDirective>();
            this.BaseUrls = new List<string>();
        }

        /// <summary>
        /// Parameterless constructor for serialization purposes.
        /// </summary>
        public ContextualHelpDirectives()
        {
            this.Directives = new List<ContextualHelpDirective>();
            this.BaseUrls = new List<string>();
        }

        /// <summary>
        /// Collection of base URL(s), out of which the <see cref="Directives"/> reference
        /// by index.
        /// </summary>
        [XmlArray("BaseUrls", IsNullable = false)]
        [XmlArrayItem("Url")]
        public List<string> BaseUrls { get; set; }

        /// <summary>
        /// Languages the contextual help supports.
        /// Note: First item in the array is always the fallback language.
        /// </summary>
        [XmlArray(ElementName = "Languages", IsNullable = false)]
        [XmlArrayItem("Lang", typeof(CommandLanguage), IsNullable = false)]
        public List<CommandLanguage> Languages { get; set; }


        /// <summary>
        /// Collection of directives to associate Contextual Help to a target
        /// </summary>
        [XmlArray("HelpDirectives", IsNullable = false)]
        [XmlArrayItem("CommandDirective", typeof(ContextualHelpCommandDirective))]
        [XmlArrayItem("CommandGroupDirective", typeof(ContextualHelpCommandGroupDirective))]
        public List<ContextualHelpDirective> Directives { get; set; }

        /// <summary>
        /// Returns the full URL to the contextual help for a contextual help URL directive and a specified language.
        /// </summary>
        /// <param name="urlDirective"></param>
        /// <param name="appLngCode"></param>
        /// <returns></returns>
        public string GetFullUrlOf(ContextualHelpUrlDirective urlDirective, string appLngCode)
        {
            if (null == urlDirective)
            {
                throw new ArgumentNullException(nameof(urlDirective));
            }

            // A null or empty code means no language segment is added to the URL.
            CommandLanguage lang = string.IsNullOrEmpty(appLngCode) ? null : LanguageByApplicationCode(appLngCode);

            // A non-empty code that is not in Languages throws. There is no fallback to another
            // language here.
            if (!string.IsNullOrEmpty(appLngCode) && null == lang)
            {
                throw new InvalidOperationException($"Language not supported: {appLngCode}");
            }

            // A null base URL becomes empty, so the result then starts with "/".
            string baseUrl = urlDirective.HelpUrl.BaseUrl ?? string.Empty;

            if (urlDirective.HelpUrl.BaseUrlByIndex)
            {
                // Index-based resolution requires a non-null, non-empty BaseUrls list.
                if (!this.BaseUrls?.Any() ?? true)
                {
                    throw new InvalidOperationException($"No base URLs defined");
                }

                int idx = urlDirective.HelpUrl.BaseUrlIndex;

                // Rejects indexes at or beyond Count. A negative index is not checked here and
                // fails in the indexer below.
                if (this.BaseUrls?.Count <= idx)
                {
                    throw new InvalidOperationException($"Invalid language index: {idx}");
                }

                // The indexed base URL replaces any BaseUrl set on the directive itself.
                baseUrl = BaseUrls[idx];
            }

            string res = null;
             
            if (null == lang)
            {
                res = baseUrl + "/" + urlDirective.HelpUrl.PageUrl;
            }
            else
            {
                // The URL override takes precedence over the app language code. For example, with
                // AppLang "deu", no override, base "h" and page "p.htm", the result is
                // "h/deu/p.htm".
                string protoLangOverride = string.IsNullOrEmpty(lang.UrlOverride) ? lang.AppLang : lang.UrlOverride;
                res = baseUrl + "/" + protoLangOverride + "/" + urlDirective.HelpUrl.PageUrl;
            }

            return res;
        }

        public CommandLanguage LanguageByApplicationCode(string code)
        {
            // Matching is ordinal and case-sensitive. If languages are duplicated, the first match
            // wins. A null Languages list throws here.
            IEnumerable<CommandLanguage> result = 
                Languages.Where((l) => String.Equals(l.AppLang, code, StringComparison.Ordinal ));
            return result.FirstOrDefault();
        }
    }
}
