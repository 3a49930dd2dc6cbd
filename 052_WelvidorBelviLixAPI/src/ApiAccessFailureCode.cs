namespace Welvidor.BelviLix.API
{
    /// <summary>
    /// This enum describes API access errors
    /// </summary>
    public enum ApiAccessFailureCode
    {
        /// <summary>
        /// The values are explicit: 0 is unused and Undefined is -1.
        /// </summary>
        Undefined = -1,
        IncompatibleMcVersion = 1,
        InvalidServerConfiguration = 2,
        RecurringApiRequest = 3,
        InactiveService = RecurringApiRequest,
        UnsupportedApiVersion = IncompatibleMcVersion
    }
}
