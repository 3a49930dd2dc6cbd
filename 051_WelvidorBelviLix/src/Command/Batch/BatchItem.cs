using System;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// One step of a batch process: a command to run (with its options file), or a reference to
    /// another process, which runs in its place.
    /// </summary>
    public class BatchItem : IGlobalBatchItem
    {
        public BatchItem()
        {
            Name = string.Empty;
            OptionsPath = string.Empty;
        }

        /// <summary>A reference to the process with the global id.</summary>
        public BatchItem(string name, Guid processRef) : this()
        {
            Name = name;
            ProcessRef = processRef;
        }

        public BatchItem(BatchCommand command) : this()
        {
            Command = command;
            Name = command?.Title ?? string.Empty;
        }

        [XmlAttribute]
        public string Name { get; set; }

        public BatchCommand Command { get; set; }

        [XmlAttribute]
        public Guid ProcessRef { get; set; }

        [XmlAttribute]
        public string OptionsPath { get; set; }

        [XmlIgnore]
        public BatchOptionsInfo OptionsInfo { get; set; }

        [XmlIgnore]
        public int SortPriority { get; set; }

        /// <summary>The command's id, or the referenced process's id.</summary>
        [XmlIgnore]
        public Guid GlobalId => Command?.GlobalId ?? ProcessRef;

        /// <summary>
        /// True for a command with an id, or a reference to a process; a command whose options
        /// are required needs an options file.
        /// </summary>
        public bool IsValid()
        {
            if (Command != null)
            {
                return Command.GlobalId != Guid.Empty && (!OptionsInfo.IsRequired || !string.IsNullOrEmpty(OptionsPath));
            }
            return ProcessRef != Guid.Empty;
        }
    }
}
