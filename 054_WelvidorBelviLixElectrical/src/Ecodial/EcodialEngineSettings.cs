/*
 * Holds calculation engine settings: regulation area, service address, UI name and the languages
 * on offer. InitLanguages fills AvailableLanguages from a comma-separated string, one CultureInfo
 * per entry.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Welvidor.RevitCommonUtils.Trace;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    public class EcodialEngineSettings
    {
        public EcodialEngineSettings()
        {
            AvailableLanguages = new List<CultureInfo>();
            // Preset to en-GB without regard to AvailableLanguages; InitLanguages never changes
            // it.
            Language = new CultureInfo("en-GB");
        }

        public string RegulationArea { get; set; }

        public string ServiceAddress { get; set; }

        public string UIName { get; set; }

        public List<CultureInfo> AvailableLanguages { get; set; }

        public CultureInfo Language { get; set; }

        public bool InitLanguages(string languages)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Entries are passed to CultureInfo exactly as split, with no trimming, and an
                // empty entry is passed on as well.
                string[] locales = languages.Split(new[] { ',' });
                foreach (string l in locales)
                {
                    try
                    {
                        CultureInfo ci = new CultureInfo(l);
                        AvailableLanguages.Add(ci);
                        MTrace.WriteLine(MTrace.Note, "Supported language: {0}", l);
                    }
                    catch (CultureNotFoundException)
                    {
                        // Stops at the first entry that throws and returns false, but cultures
                        // added before it stay in AvailableLanguages. For example, if the second
                        // of three entries fails, only the first is kept.
                        MTrace.WriteLine(MTrace.Error, "Invalid culture info found from registry: {0}", l);
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
