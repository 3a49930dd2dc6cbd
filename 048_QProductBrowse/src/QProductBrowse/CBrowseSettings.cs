/*
 * Collects everything one product browse session needs: the part classes to show, content folders
 * and web address, language and model version limits, cloud mode, telemetry, a manufacturer filter
 * and per-attribute filters. The public constructor chains the protected one first. That one
 * builds the empty attribute filter map, the fixed market area table, the default UI language and
 * default telemetry settings, and then the part class list is checked and copied. contentFilter
 * folds the manufacturer and attribute filters into one search filter, and the two lookup methods
 * translate between market area codes and their localized display names.
 */
using System.Collections.Generic;
using QProductBrowse.QProductBrowserForm;
using QProductBrowse.Common;
using System;
using MagiQpdSrv;

namespace QProductBrowse
{
	public class CBrowseSettings
	{
		/// <summary>
		/// Throws ArgumentException when pcs is null or empty, after the defaults from the
		/// protected constructor are already set. The ids are copied into a new list, so later
		/// changes to pcs don't reach these settings.
		/// </summary>
		public CBrowseSettings(List<int> pcs, CloudMode cMode)
		: this()
        {
			if (pcs == null || pcs.Count == 0)
				throw new ArgumentException("At least one part class must be defined.", "pcs");
            cloudMode = cMode;
            partClassIds = new List<int>();
            partClassIds.AddRange(pcs);
        }

        public bool familySelectionAllowed { get; set; }
        public bool sizeSelectionAllowed { get; set; }
        public CBrowserTelemetrySettings telemetrySettings { get; set; }
        public List<int> partClassIds { get; set; } //1st element will be used as primary product class ID in the UI
        public int processId { get; set; }
		public string localFolder { get; set; }
        /// <summary>
        /// Reads back the stored filter with ",General,Generic" appended, so "ABC" becomes
        /// "ABC,General,Generic"; an unset or empty filter reads as an empty string, not null.
        /// </summary>
        public string manufacturerFilter { get { return (!string.IsNullOrEmpty(m_manuFilter)) ?
                                                        string.Format("{0},General,Generic", m_manuFilter) : string.Empty; }
                                           set { m_manuFilter = value; } }
        public string marketArea { get; set; }
		public string dalneNexUrl { get; set; }
        public string webFolder { get; set; }
        public CloudMode cloudMode { get; set; }
        public short languageId { get; set; }
        public short qmdMaxVersionId { get; set; }
        public string qpdStream { get; set; }

        /// <summary>
        /// Builds a fresh filter on every read. Attribute entries with empty values are skipped,
        /// and when neither a manufacturer nor any attribute was added the result is null rather
        /// than an empty filter.
        /// </summary>
        internal CProductSearchFilter contentFilter
        {
            get
            {
                CProductSearchFilter filter = new CProductSearchFilter();
                if (!string.IsNullOrEmpty(manufacturerFilter))
                    filter.manufacturer = manufacturerFilter;
                if (m_attributeFilters != null)
                {
                    foreach (KeyValuePair<int, string> prop in m_attributeFilters)
                    {
                        if (!string.IsNullOrEmpty(prop.Value))
                            filter.attributeFilter[prop.Key] = prop.Value;
                    }
                }
                if (filter.empty)
                    filter = null;
                return filter;
            }
        }
        /// <summary>
        /// Display names in the dictionary's enumeration order, including the name stored under the
        /// empty code.
        /// </summary>
        public List<string> marketAreaNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (KeyValuePair<string, string> maMp in m_marketAreas)
                {
                    names.Add(maMp.Value);
                }
                return names;
            }
        }

        /// <summary>
        /// Setting the same attrId again replaces its value; an empty value is kept here but left
        /// out by contentFilter.
        /// </summary>
        public void addAttributeFilter(int attrId, string attrValue)
        {
            m_attributeFilters[attrId] = attrValue;
        }

        public void clearAttributeFilters()
        {
            m_attributeFilters.Clear();
        }

		/// <summary>
		/// Null, empty and "*" all map to the empty code, so they return the name stored for all
		/// areas. Any other code must match a key exactly, case included, or ArgumentException is
		/// thrown.
		/// </summary>
		public string marketAreaNameByCode(string maCode)
		{
			string ma = maCode;
			if (string.IsNullOrEmpty(maCode) || maCode == "*")
				ma = "";
			foreach (KeyValuePair<string,string> maPair in m_marketAreas)
            {
                if (ma == maPair.Key)
					return maPair.Value;
			}
			throw new ArgumentException("Market area code \"" + maCode + "\" not supported", "maCode");
		}

		/// <summary>
		/// Reverse lookup by linear scan over the display names, with an exact match; an unknown
		/// name throws ArgumentException. The name stored under the empty code returns "", not "*".
		/// </summary>
		public string marketAreaCodeByName(string maName)
		{
			foreach (KeyValuePair<string, string> maPair in m_marketAreas)
			{
				if (maName == maPair.Value)
					return maPair.Key;
			}
			throw new ArgumentException("Market area name \"" + maName + "\" not found", "maName");
		}

		protected CBrowseSettings()
		{
            m_attributeFilters = new Dictionary<int, string>();
			initMarketAreas();
            languageId = MagiQpdSrv.QpdSrv.defaultUILanguage();
            qmdMaxVersionId = 0;
            telemetrySettings = new CBrowserTelemetrySettings();
		}

		/// <summary>
		/// The empty key stands for all market areas; the other keys are three-letter country codes
		/// whose names come from the localized resources. Adding a key twice would throw from
		/// Dictionary.Add.
		/// </summary>
		protected void initMarketAreas()
		{
			m_marketAreas = new Dictionary<string, string>();
            m_marketAreas.Add("", Properties.Resources.Settings_MarketArea_All);
            m_marketAreas.Add("FIN", Properties.Resources.Settings_MarketArea_Finland);
            m_marketAreas.Add("SWE", Properties.Resources.Settings_MarketArea_Sweden);
            m_marketAreas.Add("GBR", Properties.Resources.Settings_MarketArea_England);
            m_marketAreas.Add("DEU", Properties.Resources.Settings_MarketArea_Germany);
            m_marketAreas.Add("NOR", Properties.Resources.Settings_MarketArea_Norway);
            m_marketAreas.Add("FRA", Properties.Resources.Settings_MarketArea_France);
            m_marketAreas.Add("ESP", Properties.Resources.Settings_MarketArea_Spain);
            m_marketAreas.Add("ITA", Properties.Resources.Settings_MarketArea_Italy);
            m_marketAreas.Add("POL", Properties.Resources.Settings_MarketArea_Poland);
            m_marketAreas.Add("DNK", Properties.Resources.Settings_MarketArea_Denmark);
            m_marketAreas.Add("PRT", Properties.Resources.Settings_MarketArea_Portugal);
            m_marketAreas.Add("NLD", Properties.Resources.Settings_MarketArea_Netherlands);
            m_marketAreas.Add("BEL", Properties.Resources.Settings_MarketArea_Belgium);
            m_marketAreas.Add("ISL", Properties.Resources.Settings_MarketArea_Iceland);
            m_marketAreas.Add("EST", Properties.Resources.Settings_MarketArea_Estonia);
            m_marketAreas.Add("LTU", Properties.Resources.Settings_MarketArea_Lithuania);
            m_marketAreas.Add("LVA", Properties.Resources.Settings_MarketArea_Latvia);
            m_marketAreas.Add("RUS", Properties.Resources.Settings_MarketArea_Russia);
            m_marketAreas.Add("TUR", Properties.Resources.Settings_MarketArea_Turkey);
            m_marketAreas.Add("CHN", Properties.Resources.Settings_MarketArea_China);
		}

		private Dictionary<string, string> m_marketAreas;
        private Dictionary<int, string> m_attributeFilters;
        private string m_manuFilter;
	}
}
