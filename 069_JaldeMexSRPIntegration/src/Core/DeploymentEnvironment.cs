namespace JaldeMex.SRP.Integration.Core
{
    /// <summary>
    /// Represents the environments supported by the library.
    /// </summary>
    public enum DeploymentEnvironment
    {
        /// <summary>
        /// SQE is the first member (value 0) and is the default for an unassigned
        /// DeploymentEnvironment.
        /// </summary>
        SQE,
        PPR,
        PROD,
        // The plug-in's name for the production platform.
        Production = PROD
    }
}
