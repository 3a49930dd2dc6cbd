using System.Collections.Generic;

namespace RenriRix.Data
{
	/// <summary>
	/// The products of one browse result with the token they were fetched with.
	/// </summary>
	public class ProductDataSet
	{
		public List<ProductData> ProductDataList { get; set; }

		public bool HasProductDatas() => ProductDataList != null && ProductDataList.Count > 0;

		public int ProductDataCount() => ProductDataList?.Count ?? 0;

		public ProductData this[int index] => ProductDataList[index];

		public string DalneNexToken { get; set; }

		public string DalneNexTokenSchema { get; set; }

		/// <summary>What a custom page function handed back.</summary>
		public string CustomData { get; set; }

		/// <summary>The products form one package, inserted as a single product.</summary>
		public bool IsProductPackage { get; set; }
	}
}
