// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.ElectricalProperties
{
    /// <summary>The choice values of a wiring's ComponentChangeChoice.</summary>
    public enum WiringSystemChoice { Cable, Bts, ChangableIfcDerivationCircuitType }
}
