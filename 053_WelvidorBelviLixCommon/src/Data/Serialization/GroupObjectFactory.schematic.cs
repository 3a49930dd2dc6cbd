using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public static partial class GroupObjectFactory
    {
        /// <summary>A new group of the discipline, with a new id.</summary>
        public static DomesticWaterDeviceGroup NewGroup(ViewDiscipline discipline) => NewGroup(Guid.NewGuid(), discipline);
    }
}
