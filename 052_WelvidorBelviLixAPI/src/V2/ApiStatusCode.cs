namespace Welvidor.BelviLix.API.V2
{
    /// <summary>
    /// Returned by the BelviLix API to describe the status of the operation executed by the API client call.
    /// </summary>
    public enum ApiStatusCode
    {
        /// <summary>
        /// This extends V1, with NotFound = 3 and OperationAborted = 4.
        /// </summary>
        Succeed,
        Canceled,
        ProductClassNotSupported,
        NotFound,
        OperationAborted
    }
}
