using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
	/// <summary>The shared parameters that the electrical product data writes (component codes and location).</summary>
	public static class CElectricalParamGenerator
	{
		/// <summary>Shared parameters, by the CSharedParamId they stand for.</summary>
		public enum CParamGUID
		{
			ELECTRICAL_COMPONENT_CODE = (int)CSharedParamId.ELECTRICAL_COMPONENT_CODE,
			UNIFORMAT_CODE = (int)CSharedParamId.UNIFORMAT_CODE,
			SCHNEIDER_CODE = (int)CSharedParamId.SCHNEIDER_CODE,
			CITECTCODE = (int)CSharedParamId.CITECTCODE,
			LOCATION_FACILITY = (int)CSharedParamId.LOCATION_FACILITY,
		}
	}
}
