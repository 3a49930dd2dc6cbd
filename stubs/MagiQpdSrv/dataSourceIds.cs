// Stand-in for the MagiQpdSrv product-database library (not served): product data sources, the members its callers name.
namespace MagiQpdSrv
{
	public enum dataSourceIds
	{
		DATASOURCE_HIDDEN = 0,
		DATASOURCE_MELDABEX = 1,
		DATASOURCE_USERDB = 2,
	}
}
