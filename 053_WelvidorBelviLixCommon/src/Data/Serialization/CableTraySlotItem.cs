using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// One slot of a cable tray layout: its width (mm), the spacing factor of its cables and the
    /// system codes (electrical, and telecom and data) whose cables it carries.
    /// </summary>
    public class CableTraySlotItem
    {
        public CableTraySlotItem()
        {
            ElectricalSystems = new List<string>();
            TeleDataSystems = new List<string>();
            Spacing = 1.0;
        }

        [XmlAttribute]
        public bool SlotInUse { get; set; }

        [XmlAttribute]
        public int Width { get; set; }

        [XmlAttribute]
        public double Spacing { get; set; }

        public List<string> ElectricalSystems { get; set; }

        public List<string> TeleDataSystems { get; set; }

        /// <summary>The system codes of both kinds.</summary>
        [XmlIgnore]
        public IEnumerable<string> SelectedSystemCodes => ElectricalSystems.Concat(TeleDataSystems);
    }
}
