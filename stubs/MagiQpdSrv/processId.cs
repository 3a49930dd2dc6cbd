// Stand-in for the MagiQpdSrv product-database library (not served): process kinds, the members its callers name.
namespace MagiQpdSrv
{
	public enum processId
	{
		PROCESS_NONE = 0,
		EXTRACT_AIR = 1,
		PROCESS_HEATING = 2,
		PROCESS_V_FILTER = 3,
		PROCID_COOLING = 4,
		PROCID_DEF = 5,
		PROCID_HEATING = 6,
		PROCID_SYSMECH_EXT = 7,
		PROCID_SYSMECH_SUP = 8,
		PROCID_SYSVENT = 9,
		SUPPLY_AIR = 10,
		UNKNOWN = 11,
		airSystem = 12,
		extractAir = 13,
		pumphead = 14,
		radiator = 15,
		supplyAir = 16,
	}
}
