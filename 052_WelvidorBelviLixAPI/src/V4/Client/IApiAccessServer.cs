namespace Welvidor.BelviLix.API.V4.Client
{
    /// <summary>
    /// The interface delivered by the BelviLix API client-libraries to be implemented  
    /// by an external BelviLix plugin callback.
    /// </summary>
    public interface IApiAccessServer : IApiVersionDependent
    {
        /// <summary>
        /// An OnAccessGranted event notifies a registered callback object that a client has (successfully) requested access to the belvilix api. Function parameter
        /// </summary>
        void OnAccessGranted(IApiAccess api);

        /// <summary>
        /// An OnAccessDeniedEvent notifies a registered callback object that BelviLix has denied access to the belvilix api of the BelviLix version the callback is specialized on.
        /// </summary>
        void OnAccessDenied(ApiAccessFailureCode errorCode);
    }
}
