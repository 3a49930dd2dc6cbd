/*
 * Looks up localized text through one static ResourceManager that all callers share. init loads
 * the named assembly once and builds the manager on its "<name>.Resources" base. The setLang
 * overloads store the culture that lookups pass in. Numeric text ids become "QBASE_" keys, and
 * numeric language numbers become culture names.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace PmResources
{
    public class PmResources
    {
        private static CultureInfo m_culture;
        private static ResourceManager m_resourceManager;

        public static string getResText(string resourceKey)
        {
            // m_culture stays null until a setLang call. Until init has loaded a resource
            // assembly there is no text, and callers fall back to their default text.
            return m_resourceManager?.GetString(resourceKey, m_culture);
        }

        public static string getResText(int textId)
        {
            // Text id 42, for example, is looked up as the key "QBASE_42".
            return getResText("QBASE_" + textId);
        }

        public static void setLang(CultureInfo ci)
        {
            m_culture = ci;
        }
        public static void setLang(String cultureName)
        {
            CultureInfo ci = new CultureInfo(cultureName);

            if (ci != null)
            {
                setLang(ci);
            }
        }

        public static void setLang(int langNo)
        {
            // 1513, for example, becomes "de" and then a German CultureInfo.
            setLang(getLanguageCode(langNo));
        }

        public static void init(string resourceDll)
        {
            // Once the manager exists, later calls are ignored even with another assembly name, so
            // the first init wins.
            if (m_resourceManager == null)
            {
                Assembly resourceAssembly = Assembly.Load(resourceDll);
                m_resourceManager = new ResourceManager(resourceDll + ".Resources", resourceAssembly);
            }
        }
        public static string getLanguageCode(int langNo)
        {
            switch (langNo)
            {
                case 1512: return "en";
                case 1513: return "de";
                case 1515: return "fr";
                case 1528: return "ru";
                case 1539: return "zh-CN";
                case 1516: return "es";
                case 1517: return "it";
                // Any number not listed, such as 0, falls back to English.
                default: return "en";
            }
        }

    }
}
