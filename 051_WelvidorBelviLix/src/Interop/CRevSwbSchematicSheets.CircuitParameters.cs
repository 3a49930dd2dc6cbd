// BelviLix element and calculation layer (Welvidor.BelviLix): the values a switchboard schematic's symbols take from their circuit.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
    public static partial class CRevSwbSchematicSheets
    {
        /// <summary>The circuit's parameter of that name; null when the circuit has none.</summary>
        public static CRevCircuitParameter getCircuitParameter(ElectricalSystem circuit, string name)
        {
            var parameter = circuit.LookupParameter(name);
            return parameter == null ? null : new CRevCircuitParameter(parameter);
        }

        /// <summary>Sets the symbol's parameter to the value: as it is where the kinds agree, else a text parameter takes the value as shown.</summary>
        public static bool setSymbolParameter(Parameter symbolParameter, CRevCircuitParameter value)
        {
            switch (symbolParameter.StorageType)
            {
                case StorageType.String: return symbolParameter.Set(value.displayValue);
                case StorageType.Double when value.storageType == StorageType.Double: return symbolParameter.Set(value.doubleValue);
                case StorageType.Double when value.storageType == StorageType.Integer: return symbolParameter.Set((double)value.intValue);
                case StorageType.Integer when value.storageType == StorageType.Integer: return symbolParameter.Set(value.intValue);
                case StorageType.ElementId when value.storageType == StorageType.ElementId: return symbolParameter.Set(value.idValue);
                default: return false;
            }
        }
    }
}
