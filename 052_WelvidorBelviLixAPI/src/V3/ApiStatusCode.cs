namespace Welvidor.BelviLix.API.V3
{
    /// <summary>
    /// Returned by the BelviLix API to describe the status of the operation executed by the API client call.
    /// </summary>
    public enum ApiStatusCode
    {
        /// <summary>
        /// The order must match the V2 and V4 enums, where OperationFailed = 5.
        /// </summary>
        Succeed,
        Canceled,
        ProductClassNotSupported,
        NotFound,
        OperationAborted,
        OperationFailed
    }
}
