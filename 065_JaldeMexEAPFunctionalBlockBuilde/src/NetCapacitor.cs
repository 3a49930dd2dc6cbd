/*
 * Describes a capacitor as a PowerCompensator whose settings are plain string properties over
 * private fields, each tagged with EcodialProperty display flags and a ConfigXmlID. Properties
 * flagged Engine and Data come first, ComponentChoice is Data only, and the last four are Solution
 * values; Code returns the fixed "CA". Getters and setters do no conversion or checks, so numbers
 * such as a target cos phi travel as text and the reader must parse them.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetCapacitor : PowerCompensator
    {
        /// <summary>
        /// Engine and Data flags apply to this property and the next six, each with its own
        /// ConfigXmlID.
        /// </summary>
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data), ConfigXmlID = "EC.CAP.ATT.InstallationType")]
        public string InstallationType
        {
            get
            {
                return _installationType;
            }
            set
            {
                _installationType = value;
            }
        }

        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data), ConfigXmlID = "EC.DC.ATT.TargetCosPhi")]
        public string TargetCosPhi
        {
            get
            {
                return _targetCosPhi;
            }
            set
            {
                _targetCosPhi = value;
            }
        }

        /// <summary>
        /// Upstream, downstream and total reactive power are stored separately, and nothing here
        /// keeps the total equal to the sum of the other two.
        /// </summary>
        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data), ConfigXmlID = "EC.CAP.ATT.UpstreamReactivePowerToCompensate")]
        public string UpstreamReactivePowerToCompensate
        {
            get
            {
                return _upstreamReactivePowerToCompensate;
            }
            set
            {
                _upstreamReactivePowerToCompensate = value;
            }
        }

        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data), ConfigXmlID = "EC.CAP.ATT.DownstreamReactivePowerToCompensate")]
        public string DownstreamReactivePowerToCompensate
        {
            get
            {
                return _downstreamReactivePowerToCompensate;
            }
            set
            {
                _downstreamReactivePowerToCompensate = value;
            }
        }

        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data), ConfigXmlID = "EC.CAP.ATT.TotalReactivePowerToCompensate")]
        public string TotalReactivePowerToCompensate
        {
            get
            {
                return _totalReactivePowerToCompensate;
            }
            set
            {
                _totalReactivePowerToCompensate = value;
            }
        }

        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data), ConfigXmlID = "EC.CAP.ATT.CosPhiBeforeCompensation")]
        public string CosPhiBeforeCompensation
        {
            get
            {
                return _cosPhiBeforeCompensation;
            }
            set
            {
                _cosPhiBeforeCompensation = value;
            }
        }

        [EcodialProperty(Display = (ColumnDisplayFlag.Engine | ColumnDisplayFlag.Data), ConfigXmlID = "EC.CAP.ATT.NetworkPollution")]
        public string NetworkPollution
        {
            get
            {
                return _networkPollution;
            }
            set
            {
                _networkPollution = value;
            }
        }

        /// <summary>
        /// The display flag is Data only, without Engine.
        /// </summary>
        [EcodialProperty(Display = (ColumnDisplayFlag.Data), ConfigXmlID = "EC.CMP.ATT.ComponentChangeChoice")]
        public string ComponentChoice
        {
            get
            {
                return _componentChoice;
            }
            set
            {
                _componentChoice = value;
            }
        }

        /// <summary>
        /// CRange and CType share ComponentChoice's ConfigXmlID and differ from it only by the
        /// Solution display flag, so a lookup by ConfigXmlID alone finds three properties.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution, ConfigXmlID = "EC.CMP.ATT.ComponentChangeChoice")]
        public string CRange
        {
            get
            {
                return _cRange;
            }
            set
            {
                _cRange = value;
            }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Solution, ConfigXmlID = "EC.CMP.ATT.ComponentChangeChoice")]
        public string CType
        {
            get
            {
                return _cType;
            }
            set
            {
                _cType = value;
            }
        }
        [EcodialProperty(Display = ColumnDisplayFlag.Solution, ConfigXmlID = "EC.CMP.ATT.Qr")]
        public string QR
        {
            get
            {
                return _qr;
            }
            set
            {
                _qr = value;
            }
        }
        /// <summary>
        /// RegulationType is stored under the EC.CAP.ATT.Nature id, not one that matches its name.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution, ConfigXmlID = "EC.CAP.ATT.Nature")]
        public string RegulationType
        {
            get
            {
                return _regulationType;
            }
            set
            {
                _regulationType = value;
            }
        }
        /// <summary>
        /// Fixed two-letter code, the same for every capacitor instance; NetInhibit and
        /// NetVariableSpeedDrive return their own fixed codes.
        /// </summary>
        public override string Code
        {
            get { return "CA"; }
        }
        /// <summary>
        /// All backing fields start empty, so getters return an empty string rather than null until
        /// a caller sets null.
        /// </summary>
        private string _installationType = "";
        private string _targetCosPhi = "";
        private string _componentChoice = "";
        private string _upstreamReactivePowerToCompensate = "";
        private string _downstreamReactivePowerToCompensate = "";
        private string _totalReactivePowerToCompensate = "";
        private string _cosPhiBeforeCompensation = "";
        private string _networkPollution = "";
        private string _cRange = string.Empty;
        private string _cType = string.Empty;
        private string _qr = string.Empty;
        private string _regulationType = string.Empty;
    }
}
