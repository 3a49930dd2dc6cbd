/*
 * Collects the product search criteria entered in the UI and turns them into filters on a Qpd
 * server CProductSearch. Each constructor first calls reset to clear the criteria and create the
 * CUnits object, then sets any text fields it was given. applyTo asks the indexer for each
 * criterion id in turn. The indexer returns either a plain text value or a pipe-separated string
 * from one of the private formatters, which put the integer id of the matching unit from m_units
 * in front of numeric values. addCriteria passes on only non-empty strings, so unset criteria
 * never reach the search.
 */
using System;
using System.Drawing;
using CQpdSrv = MagiQpdSrv;
using MagiQpdSrv;
using BelviLix.Plugins.SH.UI.Common;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// This counter part should exist in C#, because doing this directly in XAML would require heavy use of binding functionality.
    /// This way isn't great, but it is easy.
    /// </summary>
    internal class CProductSearchFilter
    {
        /// <summary>
        /// Source of the unit ids written in front of numeric criteria; a new instance is created
        /// on every reset.
        /// </summary>
        private Common.CUnits m_units;

        public CProductSearchFilter()
        {
            reset();
        }

        public CProductSearchFilter(string quickTxt)
        {
            reset();
            quickText = quickTxt;
        }

        public CProductSearchFilter(string pcode, string dsc)
        {
            reset();
            code = pcode;
            description = dsc;
        }

        public double airLpA { get; set; }

        public string code { get; set; }

        public Size connectionSize { get; set; }

        public string description { get; set; }

        /// <summary>
        /// True only when no criterion would produce a filter in applyTo. ipCmpMode is not checked,
        /// since it sends nothing while ipNumber is zero. length and height count as unset at zero
        /// or below, which matches their formatters.
        /// </summary>
        public bool empty
        {
            get
            {
                return (string.IsNullOrEmpty(code) &&
                        string.IsNullOrEmpty(description) &&
                        string.IsNullOrEmpty(quickText) &&
                        string.IsNullOrEmpty(manufacturer) &&
                        flowAir == 0 &&
                        flowLiq == 0 &&
                        ipNumber == 0 &&
                        dpMinAir == 0 &&
                        dpMaxAir == 0 &&
                        dpMinLiq == 0 &&
                        dpMaxLiq == 0 &&
                        airLpA == 0 &&
                        InstallationTypes.None == installation &&
                        !isAdjustable &&
                        connectionSize.IsEmpty &&
                        length <= 0 &&
                        height <= 0);
            }
        }


        public double dpMaxAir { get; set; }

        public double dpMaxLiq { get; set; }

        public double dpMinAir { get; set; }

        public double dpMinLiq { get; set; }

        public double flowAir { get; set; }

        public double flowLiq { get; set; }

        public double ipNumber { get; set; }
        /// <summary>
        /// Written before ipNumber in the ip criterion; for example, mode 1 and number 44 give
        /// "1|44".
        /// </summary>
        public double ipCmpMode { get; set; }

        public double height { get; set; }

        public InstallationTypes installation { get; set; }

        public bool isAdjustable { get; set; }

        public double length { get; set; }

        public string manufacturer { get; set; }

        public string quickText { get; set; }

        /// <summary>
        /// Maximum number of results returned by Qpd server.
        /// </summary>
        public static int maxResultsDb
        {
            get
            {
                return 5000;
            }
        }

        /// <summary>
        /// Maximum number of results displayed in the UI table.
        /// </summary>
        public static int maxResultsUI
        {
            get
            {
                return 300;
            }
        }

        /// <summary>
        /// Maps a criterion id to the string sent to the server. Text criteria are returned as they
        /// are, and numeric ones are formatted with their unit id. A null or empty result means the
        /// criterion is unset.
        /// </summary>
        public string this[CQpdSrv.searchCriteriaId criteria]
        {
            get
            {
                switch (criteria)
                {
                    case CQpdSrv.searchCriteriaId.criteriaNameAndCode:
                        return code;

                    case CQpdSrv.searchCriteriaId.criteriaNameAndDescription:
                        return description;

                    case CQpdSrv.searchCriteriaId.criteriaQuickText:
                        return quickText;

                    case CQpdSrv.searchCriteriaId.criteriaManufacturer:
                        return manufacturer;

                    case CQpdSrv.searchCriteriaId.criteriaFlowAir:
                        return flowCriteriaAsString(true);

                    case CQpdSrv.searchCriteriaId.criteriaDpAir:
                        return dpCriteriaAsString(true);

                    case CQpdSrv.searchCriteriaId.criteriaFlowLiq:
                        return flowCriteriaAsString(false);

                    case CQpdSrv.searchCriteriaId.criteriaDpLiq:
                        return dpCriteriaAsString(false);

                    case CQpdSrv.searchCriteriaId.criteriaLpA:
                        return airLpACriteriaAsString();

                    case CQpdSrv.searchCriteriaId.criteriaInstallation:
                        return installationCriteriaAsString();

                    case CQpdSrv.searchCriteriaId.criteriaIsAdjustable:
                        return isAdjustableCriteriaAsString();

                    case CQpdSrv.searchCriteriaId.criteriaConnectionSize:
                        return connectionSizeCriteriaAsString();

                    case CQpdSrv.searchCriteriaId.criteriaLength:
                        return lengthCriteriaAsString();

                    case CQpdSrv.searchCriteriaId.criteriaHeight:
                        return heightCriteriaAsString();

                    case CQpdSrv.searchCriteriaId.criteriaIp:
                        return ipCriteriaAsString();

                    // Ids without a case here, such as criteriaWidth and criteriaNcSound called in
                    // applyTo, always yield an empty string, so they are never added.
                    default:
                        return "";
                }
            }
        }

        public void applyTo(CQpdSrv.CProductSearch ps)
        {
            if (null == ps)
            {
                throw new ArgumentNullException("ps");
            }

            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaManufacturer);

            // Quick text replaces the separate code and description searches: those two are added
            // only when addCriteria reports that no quick text filter was added.
            if (!addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaQuickText))
            {
                addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaNameAndCode);
                addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaNameAndDescription);
            }

            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaInstallation);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaIp);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaConnectionSize);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaLength);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaWidth);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaHeight);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaIsAdjustable);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaFlowAir);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaFlowLiq);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaIp);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaDpAir);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaDpLiq);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaLpA);
            addCriteria(ps, CQpdSrv.searchCriteriaId.criteriaNcSound);
        }

        /// <summary>
        /// Looks up the criterion's string through the indexer and adds it only when it is neither
        /// null nor empty. The return value tells applyTo whether a filter was added.
        /// </summary>
        private bool
        addCriteria(CQpdSrv.CProductSearch ps
                    , CQpdSrv.searchCriteriaId criteriaId
        )
        {
            string val = this[criteriaId];
            if (!string.IsNullOrEmpty(val))
            {
                ps.addFilter(criteriaId, val);
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Puts the criteria back to their unset values (empty strings, zero numbers,
        /// InstallationTypes.None, an empty Size, not adjustable), so empty is true right after
        /// construction. length and height are not assigned here and keep their default of zero.
        /// </summary>
        private void reset()
        {
            code = "";
            description = "";
            quickText = "";
            manufacturer = "";
            flowAir = 0;
            flowLiq = 0;
            ipNumber = 0;
            ipCmpMode = 0;
            dpMinAir = 0;
            dpMaxAir = 0;
            dpMinLiq = 0;
            dpMaxLiq = 0;
            airLpA = 0;
            installation = InstallationTypes.None;
            connectionSize = new Size(0, 0);
            isAdjustable = false;
            m_units = new Common.CUnits();
        }

        private string connectionSizeCriteriaAsString()
        {
            // A Size with both sides zero means no connection size criterion.
            if (connectionSize.IsEmpty)
            {
                return "";
            }
            string vendorId = ((int) m_units.lengthUnitId).ToString("D");

            // A width of 1 or more sends both sides, so Size(20, 10) gives "U|1|1.0|20|10", where
            // U is the length unit id. A width of zero or less sends only the height, so Size(0,
            // 15) gives "U|0|1.0|15|0".
            if (connectionSize.Width > 0.5)
            {
                vendorId = vendorId + "|1|1.0|" + connectionSize.Width.ToString() + "|" + connectionSize.Height.ToString();
            }
            else
            {
                vendorId = vendorId + "|0|1.0|" + connectionSize.Height.ToString() + "|0";
            }

            return vendorId;
        }

        /// <summary>
        /// Length and height share one layout: unit id, 0, 1.0, then the value. A height of 250
        /// gives "U|0|1.0|250", and values of zero or below send nothing.
        /// </summary>
        private string heightCriteriaAsString()
        {
            if (height <= 0)
            {
                return "";
            }
            return ((int) m_units.lengthUnitId).ToString("D") + "|0|1.0|" +
                   height.ToString();
        }

        private string lengthCriteriaAsString()
        {
            if (length <= 0)
            {
                return "";
            }
            return ((int) m_units.lengthUnitId).ToString("D") + "|0|1.0|" +
                   length.ToString();
        }

        /// <summary>
        /// Each call checks only the flow it formats, air when isAir is true and liquid otherwise.
        /// An air flow of 120 gives "U|120" with the air flow unit id.
        /// </summary>
        private string flowCriteriaAsString(bool isAir)
        {
            if (flowAir == 0 & isAir)
            {
                return "";
            }

            if (flowLiq == 0 & !isAir)
            {
                return "";
            }

            if (isAir)
            {
                return ((int) m_units.airQvUnitId).ToString("D") + "|" + flowAir.ToString();
            }

            return ((int) m_units.liqQvUnitId).ToString("D") + "|" + flowLiq.ToString();
        }

        private string ipCriteriaAsString()
        {
            if (ipNumber == 0)
            {
                return "";
            }

            return ipCmpMode.ToString() + "|" + ipNumber.ToString();
        }

        /// <summary>
        /// A pressure-drop range is unset only when both its minimum and maximum are zero;
        /// otherwise both bounds are sent. An air minimum of 0 and maximum of 50 give "U|0|50".
        /// </summary>
        private string dpCriteriaAsString(bool isAir)
        {
            if (dpMinAir == 0 & dpMaxAir == 0 & isAir)
            {
                return "";
            }
            if (dpMinLiq == 0 & dpMaxLiq == 0 & !isAir)
            {
                return "";
            }
            if (isAir)
            {
                return ((int)m_units.airDpUnitId).ToString("D") + "|" + dpMinAir.ToString() + "|" + dpMaxAir.ToString();
            }

            return ((int) m_units.liqDpUnitId).ToString("D") + "|" + dpMinLiq.ToString() + "|" + dpMaxLiq.ToString();
        }

        /// <summary>
        /// Sound level uses the same unit-id-and-value layout as flow, with the lp unit id.
        /// </summary>
        private string airLpACriteriaAsString()
        {
            if (airLpA == 0)
            {
                return "";
            }

            return ((int) m_units.lpUnitId).ToString("D") + "|" + airLpA.ToString();
        }

        /// <summary>
        /// Installation types become one-letter codes. Any, None and any other value return an
        /// empty string, so no installation filter is added.
        /// </summary>
        private string installationCriteriaAsString()
        {
            switch (installation)
            {
                case InstallationTypes.Any:
                    return "";
                case InstallationTypes.Ceiling:
                    return "C";
                case InstallationTypes.Floor:
                    return "F";
                case InstallationTypes.Sill:
                    return "S";
                case InstallationTypes.Wall:
                    return "W";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Only a set flag is sent, as "1". The null returned otherwise is treated by addCriteria
        /// like an empty string.
        /// </summary>
        private string isAdjustableCriteriaAsString()
        {
            if (this.isAdjustable)
            {
                return "1";
            }
            return null;
        }
    }
}
