namespace RenriRix.Data.Report.ProvidedValues
{
	/// <summary>
	/// What the catalogue gets to edit a placed kitchen hood again (the "Edit" operation data):
	/// the product, its model parameters and stored design, and the airflows its modules carry, l/s.
	/// </summary>
	public class HoodEditData
	{
		public string ProductCode { get; set; }
		public string QmodelParams { get; set; }
		public double ExtractAirflow { get; set; }
		public double SupplyAirflow { get; set; }
		public int InstallationType { get; set; }
		public string StoredEditData { get; set; }
	}
}
