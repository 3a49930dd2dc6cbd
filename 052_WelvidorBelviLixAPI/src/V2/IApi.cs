namespace Welvidor.BelviLix.API.V2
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
    }
}
