// Stand-in for the MagiQpdSrv product-database library (not served): searches the products held in memory.
namespace MagiQpdSrv
{
	public class CProductSearch
	{
		/// <summary>Pumps and pipe parts belong to piping, the rest to ducts.</summary>
		public static disciplineId disciplineOfPartClass(partClassId pcId)
		{
			if (pcId == partClassId.PCID_UNKNOWN || pcId == partClassId.NUL_PC) return disciplineId.DID_UNKNOWN;
			if (pcId == partClassId.ANY) return disciplineId.ANY;
			return pcId == partClassId.FAN ? disciplineId.DTDUCT : disciplineId.DTPIPE;
		}
	}
}
