using System.Collections.Generic;
using System.IO;
using BrabeRex;

namespace BelviLixPluginsBelviLixUtil
{
    public partial class BelviLixUtil
    {
        /// <summary>The support's text values that its family type carries, by parameter name (empty ones left out).</summary>
        public Dictionary<string, string> getSHInstanceTextParameters(SHInstance sh)
        {
            var texts = new Dictionary<string, string>();
            if (sh == null)
                return texts;
            void Add(string name, string value)
            {
                if (!string.IsNullOrEmpty(value))
                    texts[name] = value;
            }
            Add("Code", sh.FamilyData?.Code);
            Add("ManufacturerCode", sh.FamilyData?.ManufacturerCode);
            Add("Notes", sh.FamilyData?.Notes);
            Add("ArticleNo", sh.SymbolData?.ArticleNo);
            return texts;
        }

        /// <summary>The families written to the temporary folder while the host ran (*.rfa and the QLGEXT files).</summary>
        public void clearTempFilesOnShutdown()
        {
            string folder = SHCommonSettings.SHTempPath;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return;
            foreach (string pattern in new[] { "*.rfa", "*" + SHCommonSettings.QLGEXT })
                foreach (string file in Directory.GetFiles(folder, pattern))
                {
                    try { File.Delete(file); }
                    catch (IOException) { }
                    catch (System.UnauthorizedAccessException) { }
                }
        }
    }
}
