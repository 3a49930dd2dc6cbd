namespace Welvidor.BelviLix.Interop.Calculation
{
    /// <summary>
    /// The calculation a picked network belongs to, from the system classification of its start
    /// element (ElementSelector.GetCalcDiscipline).
    /// </summary>
    public enum CalculationDiscipline
    {
        TD_SYSTEM,
        PLUMBING,
        SANITARY,
        HEATING,
        FIRE,
        SAMETDESCENDERS
    }
}
