namespace Welvidor.BelviLix.API.V1
{
    /// <summary>
    /// Returned by the BelviLix API to describe the status of the operation executed by the API client call.
    /// </summary>
    public enum ApiStatusCode
    {
        /// <summary>
        /// Values 0 to 2 are shared as a prefix by every later version.
        /// </summary>
        Succeed,
        Canceled,
        ProductClassNotSupported
    }
}
