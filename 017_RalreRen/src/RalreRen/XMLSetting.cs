/*
 * Name and value string pair written as two XML attributes. XMLTreeFilterAndConfig uses it for
 * tree options, for the configure settings and for the RealTimeON and IncludeClosedWorkset flags.
 */
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using System.Security.Cryptography;


namespace RalreRen
{
    public class XMLSetting
    {
        private string _name;

        private string _value;


        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        [XmlAttribute(AttributeName = "Value")]
        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }

        /// <summary>
        /// Stores both strings as given. Callers supply text that Convert.ToBoolean or a number
        /// parser can read back later.
        /// </summary>
        public XMLSetting(string name, string value)
        {
            this._name = name;
            this._value = value;
        }

        /// <summary>
        /// Used by XmlSerializer; Name and Value stay null unless the file sets them.
        /// </summary>
        public XMLSetting()
        {
        }
    }
}
