namespace Welvidor.BelviLix.API.V4
{
    /// <summary>
    /// Returned by the BelviLix API to describe the status of the operation executed by the API client call.
    /// </summary>
    public enum ApiStatusCode
    {
        /// <summary>
        /// The member order fixes the numeric values, so Succeed = 0 and Canceled = 1. Keep the
        /// order when adding members.
        /// </summary>
        Succeed,
        Canceled,
        ProductClassNotSupported,
        NotFound,
        OperationAborted,
        OperationFailed,
        SymbolWasNotFound,
        AdditionalSymbolWasNotFound,
        /// <summary>
        /// Incorrect XML format in productdata.cpd file. Productdata.cpd is input file for 'AddProductToDataset' method.
        /// </summary>
        InvalidXMLProductData,
        ApiLicenseLimit,
        ApiProductLimit,
    }
}
