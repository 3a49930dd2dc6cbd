using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// One XML group of installation items for a single live conductor type.
    /// </summary>
    public class EcodialInstallationCodeGroup
    {
        /// <summary>
        /// Earth reference, Single Phase, Two Phases, Three Phases
        /// </summary>
        [XmlAttribute(AttributeName = "LiveConductorType")]
        public string LiveConductorType { get; set; }

        /// <summary>
        /// List of EcodialInstallationCodeItem
        /// </summary>
        [XmlElement (ElementName = "InstallationCodeItem")]
        public List<EcodialInstallationCodeItem> Items { get; set; }
    }
}
