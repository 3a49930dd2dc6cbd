// Stand-in for the MagiQpdSrv product-database library (not served): disciplines (duct, pipe, ...), the members its callers name.
namespace MagiQpdSrv
{
	public enum disciplineId
	{
		DID_UNKNOWN = 0,
		ANY = 1,
		DTBOTH = 2,
		DTDUCT = 3,
		DTPIPE = 4,
		DTUNDEFINED = 5,
		HVAC = 6,
		PPiping = 7,
		ELECTRICAL = 8,
	}
}
