using Autodesk.Revit.UI;

using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Interop.Utils;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// Open Contextual Help in Web Browser via Revit's
    /// built in mechanism.
    /// </summary>
    internal class ContextualHelpManager
    {
        /// <summary>
        /// Created on the first access to Instance. Init runs only once, so a failed read is never
        /// retried for the lifetime of the process.
        /// </summary>
        private static ContextualHelpManager manager;

        private ContextualHelpDirectives helpDirectives;

        private bool initialized;

        private ContextualHelpManager()
        {
            this.ActiveLanguage = null;
        }

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static ContextualHelpManager Instance
        {
            get
            {
                if (null == manager)
                {
                    manager = new ContextualHelpManager();
                    manager.Init();
                }

                return manager;
            }
        }

        /// <summary>
        /// Determines the active language the contextual help has been
        /// resolved in.
        /// </summary>
        /// <remarks>
        /// Result is always in supported languages.
        /// </remarks>
        public CommandLanguage ActiveLanguage { get; private set; }

        public bool TryGetContextualHelp(CommandId cmd, out ContextualHelp ch)
        {
            ch = null;

            try
            {
                // Returns false when the configuration could not be read, so buttons are created
                // without help.
                if (!this.initialized)
                {
                    return false;
                }

                // If several directives share the same id, only the first one is used.
                ContextualHelpCommandDirective directive = helpDirectives.Directives.OfType<ContextualHelpCommandDirective>().Where((dir) => dir.Id == cmd).FirstOrDefault();

                return this.TryGetContextualHelp(directive, out ch);
            }
            catch (Exception) // Much do not fail if there are configuration issues
            {
                return false;
            }
        }

        public bool TryGetContextualHelp(CommandGroupId groupId, out ContextualHelp ch)
        {
            ch = null;

            try
            {
                if (!this.initialized)
                {
                    return false;
                }

                // Only group directives are searched. A command directive with a matching enum
                // value is ignored here.
                ContextualHelpCommandGroupDirective directive = helpDirectives.Directives.OfType<ContextualHelpCommandGroupDirective>().Where((dir) => dir.Id == groupId).FirstOrDefault();

                if (null != directive)
                {
                    string url = helpDirectives.GetFullUrlOf(directive, ActiveLanguage?.AppLang);
                    
                    ch = new ContextualHelp(ContextualHelpType.Url, url);

                    return true;
                }

            }
            catch (Exception) // Much do not fail if there are configuration issues
            {
                // Errors are swallowed for the same reason as in the command overload.
                return false;
            }

            return false;
        }

        private bool TryGetContextualHelp(ContextualHelpUrlDirective directive, out ContextualHelp ch)
        {
            if (null != directive)
            {
                // ActiveLanguage comes from Init. When it is null, the URL is built without a
                // language segment.
                string url = helpDirectives.GetFullUrlOf(directive, ActiveLanguage?.AppLang);

                ch = new ContextualHelp(ContextualHelpType.Url, url);

                return true;
            }

            ch = null;
            return false;
        }

        private void Init()
        {
            // The languages are only read if the XML was deserialized successfully.
            this.initialized = ReadXML();

            if (this.initialized)
            {
                // Contextual help will not function is language setting is not
                // found in list.
                if (this.helpDirectives.Languages?.Any() ?? false)
                {
                    // Language settings only makes sense if language is supported.
                    string lngCode = CRevAppUtils.activeLngId();

                    // Looks up the host application's active language code in the configured list.
                    CommandLanguage lngResource = this.helpDirectives.LanguageByApplicationCode(lngCode);

                    // Falls back to the first listed language when the active one is not
                    // configured. If Languages is null or empty, ActiveLanguage stays null.
                    this.ActiveLanguage = lngResource ?? this.helpDirectives.Languages[0];
                }
            }
        }

        /// <summary>
        /// Init contextual help from an embedded xml resource
        /// </summary>
        private bool ReadXML()
        {
            // The configuration is embedded in the assembly that contains RibbonImages.
            Assembly assembly = Assembly.GetAssembly(typeof(QuateZo.RibbonImages));

            try
            {
                // The resource name must match exactly. A missing resource gives a null stream,
                // which makes StreamReader throw; this is caught below and leaves the manager
                // uninitialized.
                using (Stream stream = assembly.GetManifestResourceStream("QuateZo.ContextualHelpConfig.xml"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    helpDirectives = SerializeXmlBase.FromReader<ContextualHelpDirectives>(reader);
                }

            }
            catch (Exception) // Much do not fail if there are configuration issues
            {
                // Somehow we got to a point where the configuration could not be read.
                return false;
            }

            return true;
        }
    }
}
