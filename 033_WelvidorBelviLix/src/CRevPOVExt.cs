using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Provisions for voids (the openings reserved for MEP runs through walls and slabs): generic
	/// model instances whose family name holds ProvisionFamilyIdentifier.
	/// </summary>
	public static class CRevPOVExt
	{
		public const string ProvisionFamilyIdentifier = "Provision";

		/// <summary>The filter that lets through provision instances only.</summary>
		public static CRevElementFilter getProvisionFilter()
		{
			var nameRule = new CRevFamilyNameFilterRule();
			nameRule.addFilterText(ProvisionFamilyIdentifier);
			nameRule.matchExactly = false;
			var filter = new CRevElementFilter();
			filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_GenericModel));
			filter.addRule(nameRule);
			return filter;
		}
	}
}
