namespace RenriRix.Enums
{
    /// <summary>
    /// Result of a call to the BelviLix API.
    /// </summary>
    public enum BelviLixApiResultType
    {
        Unknown = 0,
        Successful = 1,
        Failed = 2,
        NotSupported = 3,
        NotFound = 4,
        Cancelled = 5,
        Aborted = 6,
        BIMParametersNotSet = 7,
        SuitablePlacingAreaNotSelected = 8,
        HasNoAPIAccess = 9,
        Succeeded = Successful,
        ProductClassNotSupported = NotSupported,
        Cancel = Cancelled
    }
}
