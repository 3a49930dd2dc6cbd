// Stand-in for the MagiQpdSrv product-database library (not served): connection shapes, the members its callers name.
namespace MagiQpdSrv
{
	public enum ConnectionShape
	{
		Rect = 0,
	}
}
