using RenriRix.Data.Cloud;
using RenriRix.Enums;

namespace RenriRix.Data
{
	/// <summary>
	/// What a browsing session hands back: how it ended and the products picked in it.
	/// </summary>
	public class BrowseResult
	{
		public BrowseResultType Type { get; set; }

		public ProductDataSet ProductDataSet { get; set; }

		public bool HasProductDatas => ProductDataSet?.HasProductDatas() ?? false;

		public bool IsMultiInsert { get; set; }

		public bool InsertDuringBrowsing { get; set; }

		public bool CancelRequestedForAll { get; set; }

		/// <summary>The feature the page switched to (Switch).</summary>
		public OperationSwitchInfo SwitchInfo { get; set; }

		public FluidProperties FluidProperties { get; set; }

		/// <summary>What a custom page function handed back (kept as the product set's custom data).</summary>
		public object CustomResponse => ProductDataSet?.CustomData;

		public bool HasCustomResponse => CustomResponse != null;
	}
}
