using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// The cable tray layouts of the electrical configuration file.
    /// </summary>
    [XmlRoot(ElementName = "CableTrayFillingConfig")]
    public class CableTrayFillingConfig : SerializeXmlBase
    {
        public CableTrayFillingConfig()
        {
            Items = new List<CableTrayFillingConfigItem>();
        }

        [XmlElement(ElementName = "Layout")]
        public List<CableTrayFillingConfigItem> Items { get; set; }

        /// <summary>
        /// The layouts read from the file; an empty set when the file does not exist yet, null when
        /// it cannot be read.
        /// </summary>
        public static CableTrayFillingConfig Create(string filePath)
        {
            return File.Exists(filePath) ? FromXmlFile<CableTrayFillingConfig>(filePath) : new CableTrayFillingConfig();
        }
    }
}
