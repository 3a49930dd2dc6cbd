namespace Welvidor.BelviLix.API.V2
{
    /// <summary>
    /// Executes different kind of manual installations of BelviLix products like
    /// ducts, fittings, terminals and equipment.
    /// </summary>
    /// <remarks>
    /// The return status code describes the result of the operation or an error cause.
    /// </remarks>
    public interface IProductApi : V1.IProductApi
    {
        /// <summary>
        /// * Installs a product family from family content using the provided qfd family file as input
        /// </summary>
        /// <param name="familyName">Name of the family e.g.: "adjustable_bend"</param>
        /// <param name="productClass">Product class. Describe device type</param>
        /// <param name="deviceType">Device Device type. The exact device type name will vary in every BelviLix version. Check the installation manager to find device types supported by the BelviLix version in use. e.g.: terminal device type 'damper', fitting devices 'bend', 'reducer', etc. </param>
        /// <param name="productId">Product Id</param>
        /// 
        /// <returns>A status code describing the result of the operation.</returns>
        ///<remarks>
        ///input:
        ///productClass = type of device
        ///deviceType = device type
        ///ouput:
        ///productId = unique product id
        ///</remarks>
        ApiStatusCode AddFamilyToDatasetAndReload(string familyName, int productClass, string deviceType, ref string productId);

        /// <summary>
        /// * Installs a product family from family content using the provided qfd family file as input
        /// </summary>
        /// <param name="familyName">Name of the family e.g.: "adjustable_bend"</param>
        /// <param name="productClass">Product class. Describe device type</param>
        /// <param name="deviceType">Device Device type. The exact device type name will vary in every BelviLix version. Check the installation manager to find device types supported by the BelviLix version in use. e.g.: terminal device type 'damper', fitting devices 'bend', 'reducer', etc. </param>
        /// <param name="productId">Product Id</param>
        /// 
        /// <returns>A status code describing the result of the operation.</returns>
        ///<remarks>
        ///input:
        ///opd filename = complete or degenerated path of .qpd file
        ///productClass = type of device
        ///deviceType = device type
        ///ouput:
        ///productId = unique product id
        ///</remarks>
        ApiStatusCode AddFamilyToDataset(string familyName, int productClass, string deviceType, ref string productId);
    }
}
