using System;
using System.Collections.Generic;
using QProductBrowse.Common;
using MagiQpdSrv;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// Acquires the product filter settings (buisiness logic part )needed by the
    /// MagiQpdSrv.dll
    /// </summary>
    class CAttributeFilter
    {
        //Container to hold the attribute filter
        private Dictionary<int, string> m_attributeFilters;

        /// <summary>
        /// Default constructor
        /// </summary>
        public CAttributeFilter()
        {
            m_attributeFilters = new Dictionary<int, string>();
        }

        /// <summary>
        /// indicates whether the dictionary is empty or not
        /// </summary>
        public bool empty
        {
            get { return (m_attributeFilters.Count == 0); }
        }

        /// <summary>
        /// indices operator to access the attribute string by its id
        /// </summary>
        /// <param name="id">the id of the attribute item</param>
        /// <returns></returns>
        public string this[int id]
        {
            get 
            {
                if(m_attributeFilters.ContainsKey(id))
                {
                    return m_attributeFilters[id];
                }
                // An unknown id yields an empty string, not an exception.
                return String.Empty;
            }
            set { m_attributeFilters[id] = value; }
        }

        /// <summary>
        /// returns a vector containing the known attribute ids
        /// </summary>
        public List<int> attributeIds
        {
            // A copy of the keys, so callers can enumerate it while the filter changes.
            get { return new List<int>(m_attributeFilters.Keys);}
        }

        /// <summary>
        /// resets all internal attributes
        /// </summary>
        public void reset()
        {
            m_attributeFilters.Clear();
        }
    }

    /// <summary>
    /// Acquires the filter settings (buisiness logic part)
    /// needed by the MagiQpdSrv.dll.
    /// </summary>
    class CProductSearchFilter
    {
        /// <summary>
        /// consturctor
        /// </summary>
        public CProductSearchFilter()
        {
            attributeFilter = new CAttributeFilter();
            reset();
        }

        public CProductSearchFilter(string quickTxt)
            : this()
        {
            quickText = quickTxt;
        }

        public CProductSearchFilter(string pcode, string dsc)
            : this()
        {
            code = pcode;
            description = dsc;
        }
        private CUnits m_units;

        /// <summary>
        /// air lp filter
        /// </summary>
        public double airLpA { get; set; }

        /// <summary>
        /// the attribute filter
        /// </summary>
        public CAttributeFilter attributeFilter { get; private set; }

        /// <summary>
        /// The product code.
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// the filter connection size
        /// </summary>
        public System.Drawing.Size connectionSize{get;set;}

        /// <summary>
        /// the filter description
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// the filter air dp max
        /// </summary>
        public double dpMaxAir { get; set; }

        /// <summary>
        /// the filter waterdp max
        /// </summary>
        public double dpMaxLiq { get; set; }

        /// <summary>
        /// the filter air dp min
        /// </summary>
        public double dpMinAir { get; set; }

        /// <summary>
        /// the filter liq dp min
        /// </summary>
        public double dpMinLiq { get; set; }

        /// <summary>
        /// The flow for air
        /// </summary>
        public double flowAir { get; set; }

        /// <summary>
        /// The flow for liq
        /// </summary>
        public double flowLiq { get; set; }

        /// <summary>
        /// the ip number
        /// </summary>
        public double ipNumber { get; set; }

        /// <summary>
        /// the ip compare mode
        /// 0 gleich
		///  
		/// 1 größer oder gleich
        /// </summary>
        public double ipCmpMode { get; set; }

        /// <summary>
        /// the filter height dim
        /// </summary>
        public double height { get; set; }

        /// <summary>
        /// the filter installation type
        /// </summary>
        public InstallationTypes installation { get; set; }

        /// <summary>
        /// The filter indicating that the product
        /// must be adjustable
        /// </summary>
        public bool isAdjustable { get; set; }

        /// <summary>
        /// the filter irregular length
        /// </summary>
        public double length { get; set; }

        /// <summary>
        /// filter manufacturer
        /// </summary>
        public string manufacturer { get; set; }

        /// <summary>
        /// The quick search text
        /// </summary>
        public string quickText { get; set; }

        /// <summary>
        /// returns whether all members are empty
        /// </summary>
        public bool empty
        {
            get
            {
                return (string.IsNullOrEmpty(code) &&
                        string.IsNullOrEmpty(description) &&
                        string.IsNullOrEmpty(quickText) &&
                        string.IsNullOrEmpty(manufacturer) &&
                        flowAir == 0.0 &&
                        flowLiq == 0.0 &&
                        ipNumber == 0.0 &&
                        dpMinAir == 0.0 &&
                        dpMaxAir == 0.0 &&
                        dpMinLiq == 0.0 &&
                        dpMaxLiq == 0.0 &&
                        airLpA == 0.0 &&
                        installation == InstallationTypes.None &&
                        isAdjustable == false &&
                        connectionSize.IsEmpty == true &&
                        length <= 0.0 &&
                        height <= 0.0 &&
                        attributeFilter.empty);
            }
        }

        public static int maxResultsDb
        {
            get
            {
                return 5000;
            }
        }

        public static int maxResultsUI
        {
            get
            {
                return 300;
            }
        }

        /// <summary>
        /// indexed operator to retrieve the search values
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public string this[searchCriteriaId criteria]
        {
            get
            {
                // Criteria not listed here, such as width and leq, return an empty string and are
                // therefore never added.
                switch (criteria)
                {
                    case searchCriteriaId.sci_code: return this.code;
                    case searchCriteriaId.sci_description: return this.description;
                    case searchCriteriaId.sci_quickTxt: return this.quickText;
                    case searchCriteriaId.sci_LuftVol: return this.flowCriteriaAsString(true);
                    case searchCriteriaId.sci_FluidVol: return this.flowCriteriaAsString(false);
                    case searchCriteriaId.sci_LuftDp: return this.dpCriteriaAsString(true);
                    case searchCriteriaId.sci_FluidDp: return this.dpCriteriaAsString(false);
                    case searchCriteriaId.sci_lpA: return this.airLpACriteriaAsString();
                    case searchCriteriaId.sci_installation: return this.installationCriteriaAsString();
                    case searchCriteriaId.sci_isAdjustable: return this.isAdjustableCriteriaAsString();
                    case searchCriteriaId.sci_connectionDim: return this.connectionSizeCriteriaAsString();
                    case searchCriteriaId.sci_length: return this.lengthCriteriaAsString();
                    case searchCriteriaId.sci_height: return this.heightCriteriaAsString();
                    case searchCriteriaId.sci_ipNumber: return this.ipCriteriaAsString();
                    case searchCriteriaId.sci_manufacturer: return this.manufacturer;
                }

                // An empty string tells addCriteria to skip the criterion.
                return "";
            }
        }

        /// <summary>
        /// applies the filter settings onto the current product search
        /// </summary>
        /// <param name="ps"></param>
        public void applyTo(CProductSearch ps)
        {
            if( ps == null) throw new ArgumentNullException("ps");

            // The quick text takes precedence: code and description are sent only when there is no
            // quick text.
            addCriteria(ps, searchCriteriaId.sci_manufacturer);
            if( !addCriteria(ps, searchCriteriaId.sci_quickTxt) )
            {
                addCriteria(ps, searchCriteriaId.sci_code);
                addCriteria(ps, searchCriteriaId.sci_description);
            }
            addCriteria(ps, attributeFilter);
            addCriteria(ps, searchCriteriaId.sci_installation);
            addCriteria(ps, searchCriteriaId.sci_ipNumber);
            addCriteria(ps, searchCriteriaId.sci_connectionDim);
            addCriteria(ps, searchCriteriaId.sci_length);
            addCriteria(ps, searchCriteriaId.sci_width);
            addCriteria(ps, searchCriteriaId.sci_height);
            addCriteria(ps, searchCriteriaId.sci_isAdjustable);
            addCriteria(ps, searchCriteriaId.sci_LuftVol);
            addCriteria(ps, searchCriteriaId.sci_FluidVol);
            // ipNumber is added a second time with the same value.
            addCriteria(ps, searchCriteriaId.sci_ipNumber);
            addCriteria(ps, searchCriteriaId.sci_LuftDp);
            addCriteria(ps, searchCriteriaId.sci_FluidDp);
            addCriteria(ps, searchCriteriaId.sci_lpA);
            addCriteria(ps, searchCriteriaId.sci_leq);
        }

        /// <summary>
        /// Adds a certain search criteria
        /// </summary>
        /// <param name="ps">the product search object</param>
        /// <param name="criteriaId">the id of thecriteria</param>
        /// <returns>true if the filter was actually added</returns>
        private bool addCriteria(CProductSearch ps, searchCriteriaId criteriaId)
        {
            string crit = this[criteriaId];
            // Null or empty values add nothing, so unset fields never reach the search.
            if (!string.IsNullOrEmpty(crit))
            {
                ps.addFilter(criteriaId, crit);
                return true;
            }
            return false;
        }

        /// <summary>
        /// adds the attribute filter
        /// </summary>
        /// <param name="ps"></param>
        /// <param name="attrFilter"></param>
        /// <returns>true if the attribute filter was actually added</returns>
        private bool addCriteria(CProductSearch ps, CAttributeFilter attrFilter)
        {
            if (ps == null) { throw new ArgumentNullException("ps"); }
            if (attributeFilter == null) { throw new ArgumentNullException("attrFilter"); }
            int actuallyAdded = 0;
            foreach (int key in attrFilter.attributeIds)
            {
                // Each attribute is sent as "id|value", for example "12|steel"; the id prefix
                // keeps the string non-empty even when the value is empty.
                string crit = key.ToString() + "|" + attrFilter[key];
                if (crit.Length > 0)
                {
                    ps.addFilter(searchCriteriaId.sci_attribute, crit);
                    actuallyAdded++;
                }
            }
            return actuallyAdded > 0;
        }

        /// <summary>
        /// resets all internal attributes 
        /// </summary>
        private void reset()
        {
            code = "";
            description = "";
            quickText = "";
            manufacturer = "";
            flowAir = 0.0;
            flowLiq = 0.0;
            ipNumber = 0.0;
            ipCmpMode = 0.0;
            dpMinAir = 0.0;
            dpMaxAir = 0.0;
            dpMinLiq = 0.0;
            dpMaxLiq = 0.0;
            airLpA = 0.0;
            installation = InstallationTypes.None;
            connectionSize = new System.Drawing.Size(0, 0);
            isAdjustable = false;
            // The current units are captured here, so later unit changes do not affect an existing
            // filter.
            m_units = CUnits.current;
            attributeFilter.reset();
        }

        /// <summary>
        /// returns the connection size criteria as string
        /// </summary>
        private string connectionSizeCriteriaAsString()
        {
            // Format: unit|shape|factor|width|height. A width above 0.5 means rectangular, e.g.
            // width 200, height 100 gives "u|1|1.0|200|100"; otherwise round, with Height as
            // diameter: "u|0|1.0|160|0".
            if (this.connectionSize.IsEmpty) { return ""; }
            String filterStr = m_units.lengthUnitId.ToString("D");

            if (this.connectionSize.Width > 0.5)
            {
                filterStr += "|1|1.0|";
                filterStr += this.connectionSize.Width.ToString() + "|" +
                            this.connectionSize.Height.ToString();
            }
            else // we want round pipes
            {
                filterStr += "|0|1.0|";
                filterStr += this.connectionSize.Height.ToString() + "|0";
            }

            return filterStr;
        }

        /// <summary>
        /// returns the height criteria as string
        /// </summary>
        private string heightCriteriaAsString()
        {
            if (this.height <= 0.0) return "";

            // Same unit format as length, e.g. height 2.5 gives "u|0|1.0|2.5"; numbers use the
            // invariant culture's ToString.
            string filterStr = ((int)m_units.lengthUnitId).ToString();
            filterStr += "|0|1.0|";
            filterStr += this.height.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return filterStr;
        }

        /// <summary>
        /// returns the legth criteria as string
        /// </summary>
        private string lengthCriteriaAsString()
        {
            if (this.length <= 0.0) return "";

            string filterStr = m_units.lengthUnitId.ToString("D");
            filterStr += "|0|1.0|";
            filterStr += this.length.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return filterStr;
        }

        /// <summary>
        /// returns the flow criteria as string
        /// </summary>
        private string flowCriteriaAsString(bool isAir)
        {
            // Each medium is checked on its own, so a liquid flow is still sent when the air flow
            // is zero. Format "unit|flow".
            if( this.flowAir == 0.0 && isAir ) return "";
            if( this.flowLiq == 0.0 && !isAir ) return "";

            string filterStr;
            if( isAir )
            {
                filterStr = m_units.airQvUnitId.ToString("D") + "|";
                filterStr += this.flowAir.ToString();
            }
            else
            {
                filterStr = m_units.liqQvUnitId.ToString("D") + "|";
                filterStr += this.flowLiq.ToString();
            }

            return filterStr;
        }

        /// <summary>
        /// returns the ip filter criteria as string
        /// </summary>
        private string ipCriteriaAsString()
        {
            if (this.ipNumber == 0.0) { return ""; }
            // Format "mode|number", e.g. mode 1 with IP 54 gives "1|54".
            string filterStr = this.ipCmpMode.ToString();
            filterStr += "|";
            filterStr += this.ipNumber.ToString();

            return filterStr;
        }

        /// <summary>
        /// returns the dp criteria as string
        /// </summary>
        private string dpCriteriaAsString(bool isAir)
        {
            // The criterion is sent when either bound is set; an unset bound goes out as 0, e.g.
            // "u|0|50".
            if( this.dpMinAir == 0.0 && this.dpMaxAir == 0.0 && isAir ) return "";
            if( this.dpMinLiq == 0.0 && this.dpMaxLiq == 0.0 && !isAir ) return "";

            string filterStr;
            if( isAir )
            {
                filterStr = m_units.airDpUnitId.ToString("D") + "|";
                filterStr += this.dpMinAir.ToString() + "|";
                filterStr += this.dpMaxAir.ToString();
            }
            else
            {
                filterStr = m_units.liqDpUnitId.ToString("D") + "|";
                filterStr += this.dpMinLiq.ToString() + "|";
                filterStr += this.dpMaxLiq.ToString();
            }

            return filterStr;
        }
        
        /// <summary>
        /// returns the airLpA Filter as string
        /// </summary>
        /// <returns></returns>
        private string airLpACriteriaAsString()
        {
            if (this.airLpA == 0.0) { return ""; }
            string filterStr = m_units.lpUnitId.ToString("D"); 
            filterStr += "|";
            filterStr += this.airLpA.ToString();

            return filterStr;
        }

        /// <summary>
        /// returns the filter criteria for the installation type
        /// </summary>
        private string installationCriteriaAsString()
        {
            switch (this.installation)
            {
                // Any and None add nothing, so installation is not filtered.
                case InstallationTypes.Any: return "";
                case InstallationTypes.Ceiling: return "C";
                case InstallationTypes.Floor: return "F";
                case InstallationTypes.Sill: return "S";
                case InstallationTypes.Wall: return "W";
            }

            return "";
        }

        /// <summary>
        /// returns the criteria part for isAdjustable
        /// </summary>
        private string isAdjustableCriteriaAsString()
        {
            if( this.isAdjustable == true )
                return "1";

            // Returning null instead of "0" means a false flag never narrows the search.
            return null;
        }
    }
}
