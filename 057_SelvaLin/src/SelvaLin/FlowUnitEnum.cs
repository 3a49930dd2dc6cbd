namespace SelvaLin
{
    /// <summary>
    /// Unit in which the unit's air flows are shown and entered.
    /// </summary>
    public enum FlowUnitEnum
    {
        LitersPerSecond,
        CubicMetersPerHour
    }
}
