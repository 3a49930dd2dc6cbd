using System;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// Binds a reactive batch process to its trigger and to the command (by its global id) the
    /// trigger watches.
    /// </summary>
    public class TriggerBinding
    {
        public TriggerBinding()
        {
        }

        public TriggerBinding(Trigger trigger, Guid target)
        {
            Trigger = trigger;
            Target = target;
        }

        public Trigger Trigger { get; set; }

        [XmlAttribute]
        public Guid Target { get; set; }
    }
}
