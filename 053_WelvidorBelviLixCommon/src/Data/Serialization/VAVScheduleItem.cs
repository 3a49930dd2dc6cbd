/*
 * Describes one VAV zone's entry in a schedule for XML serialization: the zone's Guid, its code
 * and description, a ScheduleId and its flow state.
 */
using System;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// The flow state of one VAV zone in a schedule.
    /// </summary>
    public class VAVScheduleItem
    {
        public enum VAVScheduleState
        {
            None = 0,
            Minimum = 1,
            Normal = 2,
            Boost = 3
        }

        public VAVScheduleItem()
        {
        }

        public VAVScheduleItem(Guid id)
        {
            Id = id;
        }

        /// <summary>The zone's id.</summary>
        public Guid Id { get; set; }

        /// <summary>
        /// IntId is derived from Id through VAVSchedule.GuidToIntId on every read and is left out
        /// of the XML.
        /// </summary>
        [XmlIgnore]
        public int IntId => VAVSchedule.GuidToIntId(Id);

        public string Code { get; set; }

        public string Description { get; set; }

        public Guid ScheduleId { get; set; }

        public VAVScheduleState State { get; set; }
    }
}
