namespace Welvidor.BelviLix
{
	using Autodesk.Revit.DB;
	using Welvidor.RevitCommonUtils;
	using System.Collections.Generic;

	/// <summary>
	/// Class for copy product code to family instance
	/// </summary>
	public class CRevNeededFamilyParameter
	{
		/// <summary>
		/// Parameter flag see (CPrjProduct.productParameterFlag)
		/// </summary>
		public CPrjProduct.productParameterFlag parameterFlag;

		/// <summary>
		/// Parameter shared id
		/// </summary>
		public CSharedParamId paramId;

		/// <summary>
		/// Revit categories
		/// </summary>
		public List<BuiltInCategory> categories;

		/// <summary>
		/// Part types
		/// </summary>
		public List<int> partTypes;

		/// <summary>
		/// Constructor for needed info when copying product code to family instance
		/// </summary>
		/// <param name="parameterFlag">Parameter flag (CPrjProduct.productParameterFlag)</param>
		/// <param name="paramId">Shared parameter id</param>
		/// <param name="categories">Revit categories</param>
		/// <param name="partTypes">Part types</param>
		public CRevNeededFamilyParameter(CPrjProduct.productParameterFlag parameterFlag,
										 CSharedParamId paramId,
										 List<BuiltInCategory> categories,
										 List<int> partTypes)
		{
			// The lists are stored by reference, so later changes made by the caller are seen
			// here.
			this.parameterFlag = parameterFlag;
			this.paramId = paramId;
			this.categories = categories;
			this.partTypes = partTypes;
		}
	}
}
