#region Using Directives

using JaldeMex.SRP.Integration.SPIM.Contracts;

#endregion Using Directives

namespace JaldeMex.SRP.Integration.SPIM.Factories
{
    /// <summary>
    /// Builds the service used for all project, file and folder calls, so callers can swap
    /// implementations.
    /// </summary>
    public interface ISPIMServiceFactory
    {
        /// <summary>
        /// Create the SPIM 2.0 service
        /// </summary>
        /// <returns>SPIM 2.0 service instance</returns>
        ISPIMService Create();
    }
}
