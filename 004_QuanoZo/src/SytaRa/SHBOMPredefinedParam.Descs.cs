using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace SytaRa
{
    public partial class SHBOMPredefinedParam
    {
        /// <summary>The predefined parameters' names (the public names of this class).</summary>
        private static List<string> PreParams()
            => PreParamList ?? (PreParamList = typeof(SHBOMPredefinedParam).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(null)).Distinct().ToList());

        /// <summary>
        /// Each predefined parameter, as a template writes it ("[name]") and by its name alone, to
        /// its text in the current language (its name when it has none).
        /// </summary>
        public static Dictionary<string, string> SHBomPreParamDescs()
        {
            var descs = new Dictionary<string, string>();
            var rm = BrabeRex.SHCommonSettings.SHResourceManager;
            foreach (string name in PreParams())
            {
                string text = null;
                try { text = rm?.GetString(name); } catch (System.Resources.MissingManifestResourceException) { }
                descs["[" + name + "]"] = text ?? name;
                descs[name] = text ?? name;
            }
            return descs;
        }

        /// <summary>The shared parameters known before the document's are added (SHBOMConfig.GetSharePara): none.</summary>
        public static Dictionary<string, KeyValuePair<string, string>> SHSharedParamDescs() => new Dictionary<string, KeyValuePair<string, string>>();

        /// <summary>The "[name]" tokens of a template header value, each once, in order.</summary>
        public static List<string> ParsePreParams(string value)
            => Regex.Matches(value ?? "", @"\[[^\]]+\]").Cast<Match>().Select(m => m.Value).Distinct().ToList();
    }
}
