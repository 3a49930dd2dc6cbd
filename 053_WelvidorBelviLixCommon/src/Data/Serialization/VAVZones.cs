using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// The VAV zones of a project (mechanical device groups) and the schedules that set each
    /// zone's state.
    /// </summary>
    public class VAVZones : DomesticWaterDeviceGroups
    {
        public VAVZones()
        {
            Discipline = ViewDiscipline.Mechanical;
            Schedules = new List<VAVSchedule>();
        }

        public VAVZones(string app, string version)
            : base(app, version, ViewDiscipline.Mechanical)
        {
            Schedules = new List<VAVSchedule>();
        }

        [XmlElement(ElementName = "Schedule", IsNullable = false)]
        public List<VAVSchedule> Schedules { get; set; }

        /// <summary>
        /// A new schedule with an entry for every zone (no state set), added to the list.
        /// </summary>
        public VAVSchedule AddNewSchedule(string name)
        {
            var schedule = new VAVSchedule(Guid.NewGuid()) { Name = name };
            foreach (VAVZone zone in GroupList.OfType<VAVZone>())
            {
                schedule.AddScheduleItem(zone.Id, zone.Name, zone.Description, VAVScheduleItem.VAVScheduleState.None);
            }
            Schedules.Add(schedule);
            return schedule;
        }

        /// <summary>
        /// Brings every schedule in line with the zones: entries of removed zones go, new zones
        /// get an entry, and names and descriptions follow the zones.
        /// </summary>
        public void UpdateScheduleZoneData()
        {
            var zones = GroupList.OfType<VAVZone>().ToList();
            foreach (VAVSchedule schedule in Schedules)
            {
                schedule.Zonelist.RemoveAll(item => zones.All(z => z.Id != item.Id));
                foreach (VAVZone zone in zones)
                {
                    VAVScheduleItem item = schedule.Zonelist.FirstOrDefault(i => i.Id == zone.Id);
                    if (item == null)
                    {
                        schedule.AddScheduleItem(zone.Id, zone.Name, zone.Description, VAVScheduleItem.VAVScheduleState.None);
                    }
                    else
                    {
                        item.Code = zone.Name;
                        item.Description = zone.Description;
                    }
                }
            }
        }
    }
}
