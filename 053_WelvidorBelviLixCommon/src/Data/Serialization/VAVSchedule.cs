/*
 * A named schedule with a Guid identity, a default flag and a list of schedule items;
 * AddScheduleItem stamps this schedule's Id on each item it adds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class VAVSchedule : ICloneable
    {
        public VAVSchedule()
        {
            Zonelist = new List<VAVScheduleItem>();
        }

        public VAVSchedule(Guid guid)
        {
            Zonelist = new List<VAVScheduleItem>();
            Id = guid;
        }

        public Guid Id { get; set; }

        public bool IsDefaultSchedule { get; set; }

        /// <summary>
        /// Not serialized and recomputed from Id on every read; since it is Math.Abs of the Guid
        /// hash, two different Guids can share a value.
        /// </summary>
        [XmlIgnore]
        public int IntId => GuidToIntId(Id);

        public string Name { get; set; }

        public List<VAVScheduleItem> Zonelist { get; set; }

        public static int GuidToIntId(Guid guid)
        {
            return Math.Abs(guid.GetHashCode());
        }

        /// <summary>
        /// The name argument goes into the item's Code property; the item id is whatever Guid the
        /// caller passes, and a repeated id is not rejected.
        /// </summary>
        public void AddScheduleItem(Guid id, string name, string description, VAVScheduleItem.VAVScheduleState state)
        {     
            var item = new VAVScheduleItem(id);
            item.Code = name;
            item.Description = description;
            item.ScheduleId = this.Id;
            item.State = state;
            Zonelist.Add(item);           
        }
        
        /// <summary>
        /// Copies the list but not its items, so both schedules share the same item objects.
        /// </summary>
        public virtual object Clone()
        {
            var clone = new VAVSchedule(Id)
            {
                Name = this.Name,
                Zonelist = new List<VAVScheduleItem>(Zonelist),
                IsDefaultSchedule = this.IsDefaultSchedule
            };
            return clone;
        }
    }
}
