// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipmentSizing.Neutral.Utilities
{
 internal static class NamespaceMarker { }
}
