namespace Welvidor.BelviLix
{
    /// <summary>On which side of its nominal angle a fitting angle filter accepts the tolerance.</summary>
    public enum AngleToleranceDirection
    {
        both,
        /// <summary>Only below the nominal angle, up to the nominal angle itself.</summary>
        below
    }
}
