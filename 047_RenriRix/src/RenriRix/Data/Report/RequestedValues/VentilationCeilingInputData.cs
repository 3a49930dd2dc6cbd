namespace RenriRix.Data.Report.RequestedValues
{
	/// <summary>
	/// The input the catalogue asks for to design a ventilation ceiling (the "CeilingProductsInput"
	/// operation data): the measured area, mm, and the airflows of the products already there, l/s.
	/// </summary>
	public class VentilationCeilingInputData
	{
		public double AreaLength { get; set; }
		public double AreaWidth { get; set; }
		public double ExtractDevicesAirflow { get; set; }
		public double SupplyDevicesAirflow { get; set; }
		public double OzonatorsAirflow { get; set; }
	}
}
