// BelviLix element and calculation layer (Welvidor.BelviLix): the kinds a domestic water device group can be of, by building use and its unit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    public partial class CRevDomesticWaterDeviceGroupMngr
    {
        /// <summary>The group kinds: each building use (id, name) with its sub kinds (GROUPTYPE id, name of the unit counted).</summary>
        public static List<Tuple<int, string, List<Tuple<int, string>>>> groupTypes()
        {
            Func<int, string, int, string, Tuple<int, string, List<Tuple<int, string>>>> use = (id, name, subId, unit) =>
                Tuple.Create(id, name, new List<Tuple<int, string>> { Tuple.Create(subId, unit) });
            return new List<Tuple<int, string, List<Tuple<int, string>>>>
            {
                use(1, "Residential", (int)GROUPTYPE.TYPE_RESIDENTIAL_APARTMENT, "Apartments"),
                use(2, "Hotel", (int)GROUPTYPE.TYPE_HOTEL_ROOM, "Rooms"),
                use(3, "Office", (int)GROUPTYPE.TYPE_OFFICE_PERSON, "Persons"),
                use(4, "School", (int)GROUPTYPE.TYPE_SCHOOL_PUPIL, "Pupils"),
                use(5, "Hospital", (int)GROUPTYPE.TYPE_HOSPITAL_BED, "Beds"),
            };
        }

        /// <summary>The names of the building use and of the unit of a sub kind; false, names untouched, for an unknown id.</summary>
        public static bool getGroupNamesBySubGroup(int subGroupId, ref string groupName, ref string subGroupName)
        {
            foreach (var group in groupTypes())
            {
                var sub = group.Item3.FirstOrDefault(s => s.Item1 == subGroupId);
                if (sub != null)
                {
                    groupName = group.Item2;
                    subGroupName = sub.Item2;
                    return true;
                }
            }
            return false;
        }
    }
}
