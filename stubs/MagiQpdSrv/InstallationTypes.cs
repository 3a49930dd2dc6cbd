// Stand-in for the MagiQpdSrv product-database library (not served): installation positions, the members its callers name.
namespace MagiQpdSrv
{
	[System.Flags]
	public enum InstallationTypes
	{
		None = 0,
		Floor = 1,
		Wall = 2,
		Sill = 4,
		Ceiling = 8,
		Any = Floor | Wall | Sill | Ceiling,
	}
}
