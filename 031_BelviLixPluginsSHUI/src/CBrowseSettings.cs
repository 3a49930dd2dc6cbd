/*
 * Holds the settings for browsing parts: folders, filters, language, cloud mode and a table of
 * market areas that maps codes to names. The lookup methods and the name list all read that table
 * by scanning its pairs. The public constructor fills in defaults. The protected one only creates
 * the table and sets the language.
 */
using System;
using System.Collections.Generic;
using MagiQpdSrv;
using BrabeRex;
namespace BelviLix.Plugins.SH.UI
{
    using System;
    using System.Collections.Generic;

    public class CBrowseSettings
    {
        /// <summary>
        /// Keyed by market area code, with the display name as the value. initMarketAreas replaces
        /// it with an empty dictionary.
        /// </summary>
        private Dictionary<string, string> m_marketAreas;

        public List<int> partClassIds { get; set; }
        public Int32 processId { get; set; }

        //mepcatalog folder local
        public String localFolder { get; set; }

        //bin folder root path
        public String binFolder { get; set; }

        //if specified, the remoteData and localFolder properties are affected only
        public String manufacturerFilter { get; set; }

        public String marketArea { get; set; }

        public String webFolder { get; set; }

        public Boolean useCloud { get; set; }
        public Int16 languageId { get; set; }
        public Int16 qmdMaxVersionId { get; set; }
        public String applicationSymbol { get; set; }

        public Boolean familySelectionAllowed{ get; set; }
        public Boolean sizeSelectionAllowed { get; set; }



        /// <summary>
        /// Builds a new list on every read, with the names in the dictionary's enumeration order.
        /// Changing the returned list does not change the table.
        /// </summary>
        public List<String> marketAreaNames
        {
            get
            {
                List<String> result = new List<String>();
                foreach (KeyValuePair<String, String> kvpair in m_marketAreas)
                {
                    result.Add(kvpair.Value);
                }

                return result;
            }
        }

        /// <summary>
        /// Null, empty and "*" are all looked up as the empty-string code. An unmatched code throws
        /// ArgumentException that quotes the original argument, so "*" with no "" key reports "*".
        /// </summary>
        public String marketAreaNameByCode(String maCode)
        {
            String maCodeToCheck = maCode;
            if (String.IsNullOrEmpty(maCode) || maCode == "*")  // Change initial zero wildcard value
            {
                maCodeToCheck = "";
            }

            foreach (KeyValuePair<String, String> kvpair in m_marketAreas)
            {
                if (maCodeToCheck == kvpair.Key)
                {
                    return kvpair.Value;
                }
            }

            throw new ArgumentException("Market area code \"" + maCode + "\" not supported", "maCode");
        }

        /// <summary>
        /// Returns the key of the first pair whose value equals the name, so if two codes share one
        /// name, the one enumerated first wins. No match throws.
        /// </summary>
        public String marketAreaCodeByName(String maName)
        {
            foreach (KeyValuePair<String, String> kvpair in m_marketAreas)
            {
                if (maName == kvpair.Value)
                {
                    return kvpair.Key;
                }
            }

            throw new ArgumentException("Market area name \"" + maName + "\" not found", "maName");
        }

        /// <summary>
        /// Starts partClassIds with the single id from SHFamilyProperty.getPartClassId. Sets
        /// marketArea and applicationSymbol to empty strings rather than leaving them null.
        /// </summary>
        public CBrowseSettings(Boolean cloudMode)
        {
            useCloud = cloudMode;
            partClassIds = new List<int>();
            partClassIds.Add(SHFamilyProperty.getPartClassId());
            this.initMarketAreas();
            marketArea = "";
            applicationSymbol = "";
            languageId = QpdSrv.defaultUILanguage();
            qmdMaxVersionId = 1306;
        }

        /// <summary>
        /// Leaves partClassIds, marketArea and applicationSymbol null and qmdMaxVersionId at 0, for
        /// a derived class to set.
        /// </summary>
        protected CBrowseSettings()
        {
            this.initMarketAreas();
            languageId = QpdSrv.defaultUILanguage();
            qmdMaxVersionId = 0;
        }

        protected void initMarketAreas()
        {
            m_marketAreas = new Dictionary<String, String>();
        }

    }

}
