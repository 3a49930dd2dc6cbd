using System.Xml.Serialization;

namespace Welvidor.BelviLix.Utils
{
    /// <summary>
    /// One detail line of an operation area: its element id value and unique id.
    /// </summary>
    public class OPRTwoDItem
    {
        public OPRTwoDItem()
        {
        }

        public OPRTwoDItem(long id, string uid)
        {
            Id = id;
            UId = uid;
        }

        [XmlAttribute("Id")]
        public long Id { get; set; }

        [XmlAttribute("UId")]
        public string UId { get; set; }
    }
}
