/*
 * Holds the first and last row and column bounds of one merged cell block.
 */
namespace Welvidor.BelviLix.GeneralPDFExport
{
	internal struct MergeCellData
	{
		public int RowFirst;
		public int RowLast;
		public int ColFirst;
		public int ColLast;
	}
}
