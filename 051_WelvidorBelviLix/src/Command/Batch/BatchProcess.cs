using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// A named list of batch items, run in order: by the user (normal), as part of another
    /// process, or by its trigger (reactive).
    /// </summary>
    public class BatchProcess : IBatchItemSet, IGlobalBatchItem
    {
        public BatchProcess()
        {
            GlobalId = Guid.NewGuid();
            Name = string.Empty;
            Description = string.Empty;
            Items = new List<BatchItem>();
            Type = BatchProcessType.Normal;
            IsActive = true;
        }

        [XmlAttribute]
        public Guid GlobalId { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        public string Description { get; set; }

        [XmlAttribute]
        public BatchProcessType Type { get; set; }

        [XmlAttribute]
        public bool IsActive { get; set; }

        [XmlAttribute]
        public bool StopOnFail { get; set; }

        public TriggerBinding TriggerBinding { get; set; }

        [XmlArray(ElementName = "Items")]
        [XmlArrayItem("Item")]
        public List<BatchItem> Items { get; set; }

        /// <summary>
        /// True when the process can run: it has a name, every item is valid, and a reactive one
        /// has its trigger.
        /// </summary>
        public bool Validate()
        {
            return !string.IsNullOrEmpty(Name)
                && Items.All(i => i.IsValid())
                && (Type != BatchProcessType.Reactive || TriggerBinding?.Trigger != null);
        }

        /// <summary>Takes the other's name, description, type, state and trigger.</summary>
        public void CopyInfoPropertiesFrom(BatchProcess other)
        {
            Name = other.Name;
            Description = other.Description;
            Type = other.Type;
            IsActive = other.IsActive;
            StopOnFail = other.StopOnFail;
            TriggerBinding = other.TriggerBinding;
        }

        /// <summary>Drops the items that refer to the process with the id.</summary>
        public void SeekAndRemoveReference(Guid processId)
        {
            Items.RemoveAll(i => i.Command == null && i.ProcessRef == processId);
        }
    }
}
