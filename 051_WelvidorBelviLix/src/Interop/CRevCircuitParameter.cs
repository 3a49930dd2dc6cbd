// BelviLix element and calculation layer (Welvidor.BelviLix): the value of a circuit's (or schematic row's) parameter, as a symbol's parameter of the same name takes it.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevCircuitParameter
    {
        public CRevCircuitParameter(Parameter parameter)
        {
            storageType = parameter.StorageType;
            switch (storageType)
            {
                case StorageType.Double: doubleValue = parameter.AsDouble(); break;
                case StorageType.Integer: intValue = parameter.AsInteger(); break;
                case StorageType.ElementId: idValue = parameter.AsElementId(); break;
                case StorageType.String: stringValue = parameter.AsString(); break;
            }
            displayValue = storageType == StorageType.String ? stringValue : parameter.AsValueString() ?? stringValue ?? "";
        }

        public StorageType storageType { get; }

        public double doubleValue { get; }

        public int intValue { get; }

        public ElementId idValue { get; }

        public string stringValue { get; }

        /// <summary>The value as the user sees it, for a text parameter to take.</summary>
        public string displayValue { get; }
    }
}
