// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipmentSizing.Utilities
{
    public class ElectricalEquipmentSizingFactory
    {
        public static ElectricalEquipmentSizingFactory Instance { get; } = new ElectricalEquipmentSizingFactory();
        public PowerTransformerSizingController CreatePowerTransformerSizingController() { return new PowerTransformerSizingController(); }
    }
}
