/*
 * Per-user settings saved under a UserConfig root, holding dialog configurations inside a
 * DialogConfigs wrapper element. Both constructors create an empty list, so DialogConfigs is never
 * null right after construction.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    [XmlRoot(ElementName = "UserConfig")]
    public class UserConfig : SerializeXmlBase
    {
        [XmlArray("DialogConfigs")]
        [XmlArrayItem("DialogConfig")]
        public List<DialogConfig> DialogConfigs { get; set; }

        public UserConfig() : base()
        {
            DialogConfigs = new List<DialogConfig>();
        }

        public UserConfig(string app, string version) : base(app, version)
        {
            DialogConfigs = new List<DialogConfig>();
        }

    }
}
