// BelviLix element and calculation layer (Welvidor.BelviLix): the catalogue of electrical connection nodes a project uses, kept as a file beside the electrical configuration.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
    [XmlRoot(ElementName = "ElecConnNodes")]
    public class ElecConnNodeCatalog : SerializeXmlBase
    {
        [XmlElement(ElementName = "Node")]
        public List<ElecConnNodeDefinition> Nodes { get; set; } = new List<ElecConnNodeDefinition>();

        /// <summary>The nodes read from the file; none when the file does not exist, null when it cannot be read.</summary>
        public static ElecConnNodeCatalog Create(string filePath)
        {
            return File.Exists(filePath) ? FromXmlFile<ElecConnNodeCatalog>(filePath) : new ElecConnNodeCatalog();
        }
    }
}
