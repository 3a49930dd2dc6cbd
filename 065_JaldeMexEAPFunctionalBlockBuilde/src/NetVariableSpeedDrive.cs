/*
 * Describes a variable speed drive with four string properties over private fields and the fixed
 * code "TA". Three properties carry Data and Engine flags with ConfigXmlIDs, while
 * VariableSpeedDriveDesignation is a Solution value. Values are stored as given, with no parsing
 * or checks.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetVariableSpeedDrive : VariableSpeedDriveComponent
    {
        [EcodialProperty(Display = (ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine), ConfigXmlID = "EC.VSD.ATT.PermissibleTransient0vertorque")]
        public string PermissibleTransient0vertorque
        {
            get
            {
                return _permissibleTransient0vertorque;
            }
            set
            {
                _permissibleTransient0vertorque = value;
            }
        }

        [EcodialProperty(Display = (ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine), ConfigXmlID = "EC.VSD.ATT.IP")]
        public string IP
        {
            get
            {
                return _ip;
            }
            set
            {
                _ip = value;
            }
        }

        /// <summary>
        /// Polarity uses the component-level EC.CMP.ATT id, while IP and the overtorque property
        /// use EC.VSD.ATT ids.
        /// </summary>
        [EcodialProperty(Display = (ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine), ConfigXmlID = "EC.CMP.ATT.Polarity")]
        public string Polarity
        {
            get
            {
                return _polarity;
            }
            set
            {
                _polarity = value;
            }
        }

        /// <summary>
        /// No ConfigXmlID is given for this property.
        /// </summary>
        [EcodialProperty(Display = (ColumnDisplayFlag.Solution))]
        public string VariableSpeedDriveDesignation
        {
            get
            {
                return _variableSpeedDriveDesignation;
            }
            set
            {
                _variableSpeedDriveDesignation = value;
            }
        }

        public override string Code
        {
            get { return "TA"; }
        }

        /// <summary>
        /// Fields start as string.Empty, so getters return empty text rather than null until null
        /// is set.
        /// </summary>
        private string _permissibleTransient0vertorque = string.Empty;

        private string _ip = string.Empty;

        private string _polarity = string.Empty;

        private string _variableSpeedDriveDesignation = string.Empty;
    }
}
