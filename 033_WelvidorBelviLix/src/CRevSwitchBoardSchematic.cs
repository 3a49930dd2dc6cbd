namespace Welvidor.BelviLix
{
	/// <summary>
	/// The switchboard schematic: the texts that the names of its row families hold (a circuit row,
	/// a data row, a feeder row), by which the row symbols of a schematic are told apart.
	/// </summary>
	public static class CRevSwitchBoardSchematic
	{
		public const string RowFamilyIdentifier = "SWB_Row";

		public const string DataRowFamilyIdentifier = "SWB_DataRow";

		public const string FeederRowFamilyIdentifier = "SWB_FeederRow";
	}
}
