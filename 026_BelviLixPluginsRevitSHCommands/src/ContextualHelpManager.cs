namespace BelviLix.Plugins.Revit.SH.Commands
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Autodesk.Revit.UI;

    /// <summary>
    /// The contextual help directives manager
    /// </summary>
    internal class ContextualHelpManager
    {
        /// <summary>
        /// The single shared instance, created lazily by Instance.
        /// </summary>
        private static ContextualHelpManager manager;

        private ContextualHelpDirectives helpDirectives;
        private bool initialized;

        /// <summary>
        /// Prevents a default instance of the <see cref="ContextualHelpManager" /> class from being created
        /// </summary>
        private ContextualHelpManager()
        {
            ActiveLanguage = null;
        }

        /// <summary>
        /// Gets the instance of the help manager
        /// </summary>
        public static ContextualHelpManager Instance
        {
            get
            {
                // Init runs once with the instance. If reading the configuration fails,
                // initialized stays false and is never retried, so both lookups keep returning
                // false.
                if (manager == null)
                {
                    manager = new ContextualHelpManager();
                    manager.Init();
                }

                return manager;
            }
        }

        /// <summary>
        /// Gets the active language
        /// </summary>
        public CommandLanguage ActiveLanguage { get; private set; }

        /// <summary>
        /// Method that is called when we need to get contextual help for Revit command
        /// </summary>
        /// <param name="cmd">The command</param>
        /// <param name="ch">The contextual help</param>
        /// <returns>True if the contextual help was set</returns>
        public bool TryGetContextualHelp(CommandId cmd, out ContextualHelp ch)
        {
            // ch is null whenever false is returned.
            ch = null;
            try
            {
                if (!initialized)
                {
                    return false;
                }

                // Only command directives are searched; if several share this ID, the first in
                // file order wins.
                ContextualHelpCommandDirective commandDirective = helpDirectives.
                    Directives.
                    OfType<ContextualHelpCommandDirective>().
                    Where(dir => dir.Id == cmd).
                    FirstOrDefault();

                if (commandDirective != null)
                {
                    // Any failure here, such as an unsupported language or a missing HelpUrl, is
                    // caught below and reported as false.
                    string fullUrl = this.helpDirectives.GetFullUrlOf(commandDirective, this.ActiveLanguage?.AppLang);
                    ch = new ContextualHelp(ContextualHelpType.Url, fullUrl);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Method that is called when we need to get contextual help for Revit command group
        /// </summary>
        /// <param name="groupId">The command group</param>
        /// <param name="ch">The contextual help</param>
        /// <returns>True if the contextual help was set</returns>
        public bool TryGetContextualHelp(CommandGroupId groupId, out ContextualHelp ch)
        {
            ch = null;
            try
            {
                if (!initialized)
                {
                    return false;
                }

                // Same lookup as for commands, restricted to group directives.
                ContextualHelpCommandGroupDirective groupDirective = helpDirectives.
                    Directives.
                    OfType<ContextualHelpCommandGroupDirective>().
                    Where(dir => dir.Id == groupId).
                    FirstOrDefault();

                if (groupDirective != null)
                {
                    string fullUrl = this.helpDirectives.GetFullUrlOf(groupDirective, this.ActiveLanguage?.AppLang);
                    ch = new ContextualHelp(ContextualHelpType.Url, fullUrl);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Initializes the contextual help directive manager.
        /// </summary>
        private void Init()
        {
            this.initialized = this.ReadXML();
            if (this.initialized)
            {
                // With no languages configured, ActiveLanguage stays null and URLs are built
                // without a language segment.
                if (this.helpDirectives.Languages == null || !this.helpDirectives.Languages.Any())
                {
                    // no languages configured
                    return;
                }

                string shVpCommonSetLngID = BrabeRex.SHCommonSettings.CurrentLngId;
                CommandLanguage activeLanguage = this.helpDirectives.LanguageByApplicationCode(shVpCommonSetLngID);
                // An application language without a matching entry falls back to the first
                // configured language, so GetFullUrlOf never gets an unsupported code from here.
                this.ActiveLanguage = activeLanguage ?? this.helpDirectives.Languages[0];
            }
        }

        /// <summary>
        /// Reads the contextual help directives from XML configuration
        /// </summary>
        /// <returns>True on success</returns>
        private bool ReadXML()
        {
            string docFile = "BelviLix.Plugins.SH.Res.ContextualHelpConfig_SH.xml";
            Assembly asmResources = Assembly.Load("BelviLix.Plugins.SH.Res");
            try
            {
                // A missing resource yields a null stream; the StreamReader constructor then
                // throws and the catch returns false.
                using (Stream docStream = asmResources.GetManifestResourceStream(docFile))
                {
                    using (StreamReader reader = new StreamReader(docStream))
                    {
                        // FromReader closes the reader itself; the later close from the using
                        // block has no further effect.
                        helpDirectives = SerializeXmlBase.FromReader<ContextualHelpDirectives>(reader);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
