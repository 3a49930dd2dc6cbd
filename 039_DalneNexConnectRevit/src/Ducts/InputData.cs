using System.Collections.Generic;
using Autodesk.Revit.DB;
using BelviLix.Plugins.MagiDefines;

namespace DalneNex.Connect.Revit
{
    public partial class InputData
    {
        /// <summary>
        /// Adds the airflow and pressure drop of each end connector of the valid selected air
        /// terminals and units to the side its system belongs to.
        /// </summary>
        private void GetDataFromRevitObjects(List<Element> elements, ref AirSides airSides)
        {
            foreach (Element element in elements)
            {
                if (!IsSystemElementValid(element) || !(element is FamilyInstance instance) || instance.MEPModel?.ConnectorManager == null)
                {
                    continue;
                }
                foreach (Connector c in instance.MEPModel.ConnectorManager.Connectors)
                {
                    if (c.ConnectorType != ConnectorType.End || c.Domain != Domain.DomainHvac)
                    {
                        continue;
                    }
                    EWA_SystemType type = SystemTypeConverter.ConvertDuctSystemTypeToEWASystemType(c.DuctSystemType, c.AssignedFlowDirection);
                    if (type == EWA_SystemType.Undefined)
                    {
                        continue;
                    }
                    airSides.SideOf(type).Add(type,
                        UnitUtils.ConvertFromInternalUnits(c.Flow, UnitTypeId.CubicMetersPerHour),
                        UnitUtils.ConvertFromInternalUnits(c.PressureDrop, UnitTypeId.Pascals));
                }
            }
        }
    }
}
