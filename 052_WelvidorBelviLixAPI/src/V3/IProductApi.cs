namespace Welvidor.BelviLix.API.V3
{
    /// <summary>
    /// ProductExistsInDataset reports its answer through the ref bool; read that flag only when the
    /// status returned is Succeed.
    /// </summary>
    public interface IProductApi : V2.IProductApi
    {
        /// <summary>
        /// Checks if product already exists in dataset
        /// </summary>
        /// <param name="productId">New product will replace product with this Id</param>
        /// <param name="productClass">Product class. Describe device type</param>
        ApiStatusCode ProductExistsInDataset(string productId, int productClass, ref bool exists);
    }
}
