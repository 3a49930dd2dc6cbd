using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// InstallationCodeMap classes.
    /// </summary>
    public class EcodialInstallationCodeItem
    {
        /// <summary>
        /// Several items may share the same number with different reference methods; the lookups
        /// below rely on that pairing.
        /// </summary>
        [XmlAttribute(AttributeName = "InstallationMethodNumber")]
        public virtual string InstallationMethodNumber { get; set; }

        [XmlAttribute(AttributeName = "ReferenceMethod")]
        public string ReferenceMethod { get; set; }

        /// <summary>
        /// Only ONE item in the list should be default item.
        /// </summary>
        [XmlAttribute(AttributeName = "IsDefault")]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Parameters applying to this installation and reference method pair.
        /// </summary>
        [XmlElement(ElementName = "InstallationCodeParam")]
        public List<EcodialInstallationCodeParam> Parameters { get; set; }
    }
}
