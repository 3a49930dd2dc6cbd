/*
 * Stores five on/off schematic options as attributes of a root Settings element, which is read and
 * written through the load and save methods inherited from SerializeXmlBase.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Contains the proerties that student user can change. The parameter values
    /// are saved/loaded from the BelviLix_Schematic_Settings.xml file
    /// </summary>
    [XmlRoot(ElementName = "Settings")]
    public class SchematicSettingsDefinition : SerializeXmlBase
    {
        #region Constructors

        /// <summary>
        /// XmlSerializer runs this constructor before it reads attributes, so an attribute missing
        /// from the file keeps the value set here: both inherit options on, and auto-inherit,
        /// delete-linked and auto-split off.
        /// </summary>
        public SchematicSettingsDefinition()
        {
            InheritSymbolParameters = true;
            AutoInheritSymbolParameters = false;
            InheritLineParameters = true;
            DeleteLinkedObjects = false;
            AutoSplit = false;
        }

        #endregion //Constructors

        #region Auto implemented properties

        [XmlAttribute(AttributeName = "InheritSymbolParameters")]
        public bool InheritSymbolParameters { get; set; }

        [XmlAttribute(AttributeName = "AutoInheritSymbolParameters")]
        public bool AutoInheritSymbolParameters { get; set; }

        [XmlAttribute(AttributeName = "InheritLineParameters")]
        public bool InheritLineParameters { get; set; }

        [XmlAttribute(AttributeName = "DeleteLinkedObjects")]
        public bool DeleteLinkedObjects { get; set; }

        [XmlAttribute(AttributeName = "AutoSplit")]
        public bool AutoSplit { get; set; }

        #endregion //Auto implemented properties
    }
}
