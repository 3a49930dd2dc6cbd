// Stand-in for the MagiQpdSrv product-database library (not served): system types, the members its callers name.
namespace MagiQpdSrv
{
	public enum systemTypeId
	{
		SYS_GENERAL = 0,
		EC_VENTHUUM = 1,
		EC_VENTJATOIMANF = 2,
		EC_VENTOTUL = 3,
		EC_VENTTAOMANF = 4,
		EC_VENTTULOMANF = 5,
		H_KAASUUN = 6,
		H_KHLMVESI = 7,
		H_KYLMVESI = 8,
		H_LAMMITYS = 9,
		H_LAMPAALU = 10,
		H_PALOVETI = 11,
		H_VIEMARI = 12,
		SYSTEMTYPEID_AIR_EXTRACT = 13,
		SYSTEMTYPEID_AIR_SUPPLY = 14,
		SYS_AIR_EXTRACT = 15,
		SYS_AIR_SUPPLY = 16,
		ahuExtractAir = 17,
		ahuSupplyAir = 18,
	}
}
