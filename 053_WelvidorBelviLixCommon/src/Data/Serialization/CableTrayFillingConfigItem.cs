using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// A named cable tray layout: the tray it was taken from, its usable section (mm), its shape
    /// (0 channel, 1 ladder, 2 kept by the user), the drawing scale and its slots.
    /// </summary>
    public class CableTrayFillingConfigItem
    {
        public CableTrayFillingConfigItem()
        {
            SlotItems = new List<CableTraySlotItem>();
            ReferenceCableTrayId = string.Empty;
            ScaleFactor = 1.0;
        }

        public CableTrayFillingConfigItem(string name, string id) : this()
        {
            Name = name;
            Id = id;
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        /// <summary>The unique id of the tray whose size the layout follows; empty for none.</summary>
        [XmlAttribute]
        public string ReferenceCableTrayId { get; set; }

        [XmlAttribute]
        public int EffectiveWidth { get; set; }

        [XmlAttribute]
        public int EffectiveHeight { get; set; }

        [XmlAttribute]
        public int Shape { get; set; }

        [XmlAttribute]
        public double ScaleFactor { get; set; }

        [XmlElement(ElementName = "Slot")]
        public List<CableTraySlotItem> SlotItems { get; set; }

        /// <summary>The width of the slots in use, added up.</summary>
        public int EffectiveWidthFromSlots()
        {
            return SlotItems.Where(s => s.SlotInUse).Sum(s => s.Width);
        }
    }
}
