/*
 * XML-serialisable record of one clearance height and an RGB colour, each written as an XML
 * attribute. All four values are kept as strings, so nothing is parsed or range-checked when a
 * record is read or written. The parameterless constructor is there for XmlSerializer.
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
    public class XMLColorRegionData
    {
        /// <summary>
        /// Holds the value exposed as ClearanceHeight and written as the ClearanceHeight attribute.
        /// </summary>
        private string _sliceHeight;

        private string _colorR;

        private string _colorG;

        private string _colorB;


        [XmlAttribute(AttributeName = "ClearanceHeight")]
        public string ClearanceHeight
        {
            get
            {
                return this._sliceHeight;
            }
            set
            {
                this._sliceHeight = value;
            }
        }

        [XmlAttribute(AttributeName = "ColorR")]
        public string ColorR
        {
            get
            {
                return this._colorR;
            }
            set
            {
                this._colorR = value;
            }
        }

        [XmlAttribute(AttributeName = "ColorG")]
        public string ColorG
        {
            get
            {
                return this._colorG;
            }
            set
            {
                this._colorG = value;
            }
        }

        [XmlAttribute(AttributeName = "ColorB")]
        public string ColorB
        {
            get
            {
                return this._colorB;
            }
            set
            {
                this._colorB = value;
            }
        }

        /// <summary>
        /// Stores the four strings as given, with no parsing or checking.
        /// </summary>
        public XMLColorRegionData(string clearanceHeight, string colorR, string colorG, string colorB)
        {
            this._sliceHeight = clearanceHeight;
            this._colorR = colorR;
            this._colorG = colorG;
            this._colorB = colorB;
        }

        /// <summary>
        /// XmlSerializer creates instances through this constructor and then fills them from the
        /// attributes; any attribute that is missing stays null.
        /// </summary>
        public XMLColorRegionData()
        {
        }
    }
}
