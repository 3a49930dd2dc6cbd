namespace Welvidor.BelviLix.API.V5
{
    /// <summary>
    /// Access to the different management interfaces of the API.
    /// </summary>
    public interface IApi
    {
        /// <summary>
        /// Interface for product management.
        /// </summary>
        IProductApi ProductManagement { get; }

        /// <summary>
        /// Interface for project management.
        /// </summary>
        V3.IProjectApi ProjectManagement { get; }
    }
}
