namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Parameter names the add-ins agree on when they set up families.
    /// </summary>
    public static class WelvidorRevitAPISetupUtils
    {
        /// <summary>The family type parameter holding the product's class id.</summary>
        public const CParamId ECOM_CLASSID_PARAM = CParamId.BELVILIX_PRODUCT_CLASSID;
    }
}
