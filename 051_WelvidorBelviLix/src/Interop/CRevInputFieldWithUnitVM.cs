// BelviLix element and calculation layer (Welvidor.BelviLix): an input field for a number of a unit type, typed in the unit the user interface shows.
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    public class CRevInputFieldWithUnitVM : InputFieldVM<double>
    {
        public CRevInputFieldWithUnitVM(string formatError, Units units, ForgeTypeId unitType, ForgeTypeId uiUnit) : base(formatError)
        {
            this.units = units;
            this.unitType = unitType;
            this.uiUnit = uiUnit;
        }

        /// <summary>The project's units the value is shown with.</summary>
        public Units units { get; }

        /// <summary>The spec of the value.</summary>
        public ForgeTypeId unitType { get; }

        /// <summary>The unit the value is typed in.</summary>
        public ForgeTypeId uiUnit { get; }

        /// <summary>When set, only the units the user interface supports for the spec are offered.</summary>
        public bool useOnlySupportedUnits { get; set; } = true;

    }
}
