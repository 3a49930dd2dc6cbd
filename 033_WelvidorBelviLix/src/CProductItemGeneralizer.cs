using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The product data parameters that generalizing a product clears: the shared parameters of the
	/// manufacturer and the family parameters that tie a type to the product data.
	/// </summary>
	public static class CProductItemGeneralizer
	{
		/// <summary>Shared parameters, by the CSharedParamId they stand for.</summary>
		public enum CParamGUID
		{
			MANUFACTURER_URL = (int)CSharedParamId.MANUFACTURER_URL,
			MANUFACTURER_NAME = (int)CSharedParamId.MANUFACTURER_NAME,
			DUCT_LINING_ARTICLE_NUMBER = (int)CSharedParamId.DUCT_LINING_ARTICLE_NUMBER,
		}

		/// <summary>Family parameters, by the CParamId they stand for.</summary>
		public enum CProductParam
		{
			PRODUCT_CHANGE_COUNTER = (int)CParamId.PRODUCT_CHANGE_COUNTER,
			PRODUCT_FAMILY_INDEX = (int)CParamId.PRODUCT_FAMILY_INDEX,
			PRODUCT_PROJECT_DATA = (int)CParamId.PRODUCT_PROJECT_DATA,
		}
	}
}
