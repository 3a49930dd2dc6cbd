/*
 * Describes how schematic sheets are created and saves it under a SchematicSheetCreationSettings
 * root. It holds a view template choice for title, feeder block and data block sheets, two
 * five-part patterns for sheet numbers and names, and whether the sheets appear on sheet lists.
 * The root inherits loading and saving through files and strings from SerializeXmlBase, and the
 * two helper types are written as plain nested elements.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Contains the properties that student user can change. The parameter values
    /// are saved/loaded from the BelviLix_Sheet_Creation_Settings.xml file
    /// </summary>
    [XmlRoot(ElementName = "SchematicSheetCreationSettings")]
    public class SchematicSheetCreationSettings : SerializeXmlBase
    {
        #region Constructor

        /// <summary>
        /// Creating every nested object here means none is null after construction, and when
        /// reading, XmlSerializer replaces one only if its element is present in the file.
        /// </summary>
        public SchematicSheetCreationSettings()
        {
            TitleSheetTemplate = new SchematicSheetTemplateSelection();
            FeederBlockSheetTemplate = new SchematicSheetTemplateSelection();
            DataBlockSheetTemplate = new SchematicSheetTemplateSelection();

            // Numbering and naming use the same type, but each gets its own instance with its own
            // five parts.
            SheetNumbering = new SchematicSheetNaming();
            SheetNaming = new SchematicSheetNaming();

            AppearOnSheetList = false;
        }

        #endregion //Constructor

        #region Auto implemented properties

        [XmlElement(ElementName = "TitleSheetTemplate")]
        public SchematicSheetTemplateSelection TitleSheetTemplate { get; set; }

        [XmlElement(ElementName = "FeederBlockSheetTemplate")]
        public SchematicSheetTemplateSelection FeederBlockSheetTemplate { get; set; }

        [XmlElement(ElementName = "DataBlockSheetTemplate")]
        public SchematicSheetTemplateSelection DataBlockSheetTemplate { get; set; }

        [XmlElement(ElementName = "SheetNumbering")]
        public SchematicSheetNaming SheetNumbering { get; set; }

        [XmlElement(ElementName = "SheetNaming")]
        public SchematicSheetNaming SheetNaming { get; set; }

        [XmlElement(ElementName = "AppearOnSheetList")]
        public bool AppearOnSheetList { get; set; }

        #endregion //Auto implemented properties
    }

    /// <summary>
    /// A datastructure for the selected view template used for sheets that
    /// are created by BelviLix app.
    /// </summary>
    public class SchematicSheetTemplateSelection
    {
        #region Constructor

        /// <summary>
        /// A new selection is off and has no template id; a null id is left out of the XML because
        /// the element is not marked nullable.
        /// </summary>
        public SchematicSheetTemplateSelection()
        {
            IsSelected = false;
            SelectedTemplateId = null;
        }

        /// <summary>
        /// Stores both values as given, without checking that the id refers to an existing
        /// template.
        /// </summary>
        public SchematicSheetTemplateSelection(bool isSelected, string selectedTemplateId)
        {
            IsSelected = isSelected;
            SelectedTemplateId = selectedTemplateId;
        }

        #endregion //Constructor

        #region Auto implemented properties

        [XmlElement(ElementName = "IsSelected")]
        public bool IsSelected { get; set; }

        [XmlElement(ElementName = "SelectedTemplateId")]
        public string SelectedTemplateId { get; set; }

        #endregion //Auto implemented properties
    }

    /// <summary>
    /// A datastructur for storing sheet numbering and naming data.
    /// </summary>
    public class SchematicSheetNaming
    {
        #region Constructor

        /// <summary>
        /// All five parts start as null, and a null part writes no element, so an unused part adds
        /// nothing to the file.
        /// </summary>
        public SchematicSheetNaming()
        {
            FirstPart = null;
            SecondPartId = null;
            ThirdPart = null;
            FourthPartId = null;
            FifthPart = null;
        }

        /// <summary>
        /// The second and fourth arguments fill the properties whose names end in Id; the code
        /// treats all five as plain strings.
        /// </summary>
        public SchematicSheetNaming(string firstPart, string secondPartId, string thirdPart, string fourthPartId, string fifthPart)
        {
            FirstPart = firstPart;
            SecondPartId = secondPartId;
            ThirdPart = thirdPart;
            FourthPartId = fourthPartId;
            FifthPart = fifthPart;
        }

        #endregion //Constructor

        #region Auto implemented properties

        [XmlElement(ElementName = "FirstPart")]
        public string FirstPart { get; set; }

        [XmlElement(ElementName = "SecondPartId")]
        public string SecondPartId { get; set; }

        [XmlElement(ElementName = "ThirdPart")]
        public string ThirdPart { get; set; }

        [XmlElement(ElementName = "FourthPartId")]
        public string FourthPartId { get; set; }

        [XmlElement(ElementName = "FifthPart")]
        public string FifthPart { get; set; }

        #endregion //Auto implemented properties
    }
}
