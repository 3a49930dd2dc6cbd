using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// An event and the phase (before, after) at which a reactive batch process runs.
    /// </summary>
    public class Trigger
    {
        public Trigger()
        {
        }

        public Trigger(TriggerEvent @event, TriggerMode mode)
        {
            Event = @event;
            Mode = mode;
        }

        [XmlAttribute]
        public TriggerEvent Event { get; set; }

        [XmlAttribute]
        public TriggerMode Mode { get; set; }

        /// <summary>True for Revit's own events (save, print, synchronize, export).</summary>
        [XmlIgnore]
        public bool IsRevitNativeTrigger => Event != TriggerEvent.Unknown && Event < TriggerEvent.MC_Command;
    }
}
