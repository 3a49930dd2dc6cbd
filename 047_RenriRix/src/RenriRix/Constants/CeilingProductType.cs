namespace RenriRix.Constants
{
	/// <summary>What a ventilation ceiling product does.</summary>
	public enum CeilingProductType
	{
		Other,
		ExtractDevice,
		SupplyDevice,
		Ozonator
	}
}
