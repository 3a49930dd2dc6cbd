// BelviLix element and calculation layer (Welvidor.BelviLix): how a parameter's value is turned into text.
namespace Welvidor.BelviLix
{
    public enum UnitConversionMethod
    {
        /// <summary>In the project's display units, with the unit symbol.</summary>
        defaultConversion = 0,
        /// <summary>In the project's display units, as the user sees it.</summary>
        Display = 1,
        /// <summary>The stored value as it is, in internal units.</summary>
        DoNotConvertUnits = 2,
    }
}
