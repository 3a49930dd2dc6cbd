/*
 * Describes one electrical property: its unit and labels, its help text, a power-of-ten ratio held
 * as a string, its Value, Min, Max and allowed RangeValues, and an identifier, all settable.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public interface IElectricalPropertyAttribute
    {
        #region [property]

        string MKSAUnit { get; set; }
        string UnitLabel { get; set; }
        string ShortLabel { get; set; }
        string HelpText { get; set; }
        string Power10Ratio { get; set; }
        Value Value { get; set; }
        string Id { get; set; }
        Min Min { get; set; }
        Max Max { get; set; }
        RangeValues RangeValues { get; set; }
        string IsAutomaticallyLockedBySetDisplayValue { get; set; }

        #endregion

    }

}
