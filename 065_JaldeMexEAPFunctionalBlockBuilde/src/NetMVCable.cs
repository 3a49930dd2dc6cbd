/*
 * Medium-voltage cable component whose string properties carry EcodialProperty metadata. The
 * metadata gives the display flags, the unit and the configuration id for each value. The
 * component identifies itself with the code "MVWD" and is serialized through its MVWiringComponent
 * base.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetMVCable : MVWiringComponent
    {



        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.MVCBL.ATT.LiveConductorType")]
        public string LiveConductorType
        {
            get { return _liveConductorType; }
            set { _liveConductorType = value; }
        }

        /// <summary>
        /// Length is the only property here that is flagged for Data, Solution and Engine together
        /// and carries a unit, metres. Its configuration id uses the EC.DC prefix rather than
        /// EC.MVCBL.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine, Unit = PropertyUnitEnum.m,
            ConfigXmlID ="EC.DC.ATT.Length")]
        public string Length
        {
            get
            {
                return _length;
            }

            set
            {
                _length = value;
            }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Engine, ConfigXmlID = "EC.DC.ATT.PhaseConductorCore")]
        public string PhaseConductorCore
        {
            get
            {
                return _phaseConductorCore;
            }

            set
            {
                _phaseConductorCore = value;
            }
        }

        /// <summary>
        /// Comp and Info are Solution-only and have no ConfigXmlID. Their fields start null, while
        /// the other fields start empty.
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Comp
        {
            get { return _comp; }
            set { _comp = value; }
        }

        [EcodialProperty(Display = ColumnDisplayFlag.Solution)]
        public string Info
        {
            get { return _info; }
            set { _info = value; }
        }

        /// <summary>
        /// A fixed code for this component type. Other types return their own codes, such as "TA"
        /// and "ZC".
        /// </summary>
        public override string Code
        {
            get { return "MVWD"; }
        }


        private string _liveConductorType = "";
        private string _length = "";
        private string _phaseConductorCore = "";
        private string _comp;
        private string _info;
    }
}
