// Stand-in for the MagiQpdSrv product-database library (not served): searchable property kinds, the members its callers name.
namespace MagiQpdSrv
{
	public enum ePropertyTypes
	{
		None = 0,
		AdjustableDp = 1,
		AirDpRange = 2,
		AirFlow = 3,
		AirMaxSoundLevel = 4,
		Code = 5,
		ConnectionSize = 6,
		Description = 7,
		Dimensions = 8,
		InstallationPosition = 9,
		IpClass = 10,
		LiquidDpRange = 11,
		LiquidFlow = 12,
		Manufacturer = 13,
	}
}
