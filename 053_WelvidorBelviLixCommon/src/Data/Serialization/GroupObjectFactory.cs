using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Makes the device group of a discipline: a VAV zone for mechanical, a domestic water group otherwise.
    /// </summary>
    public static partial class GroupObjectFactory
    {
        public static DomesticWaterDeviceGroup NewGroup(Guid id, ViewDiscipline discipline)
        {
            if (discipline == ViewDiscipline.Mechanical)
            {
                return new VAVZone(id);
            }
            return new DomesticWaterDeviceGroup(id);
        }
    }
}
