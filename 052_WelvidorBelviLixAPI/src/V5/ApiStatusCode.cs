namespace Welvidor.BelviLix.API.V5
{
    /// <summary>
    /// Returned by the BelviLix API to describe the status of the operation executed by the API client call.
    /// </summary>
    public enum ApiStatusCode
    {
        /// <summary>
        /// The order matches V4 exactly, giving values 0 through 8, so casting between the two
        /// keeps the meaning.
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
    }
}
