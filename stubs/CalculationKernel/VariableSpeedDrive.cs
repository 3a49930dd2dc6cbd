// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>A variable speed drive ahead of a motor: its enclosure's protection degree and the transient overtorque it must allow.</summary>
    public class VariableSpeedDrive : Load
    {
        public StringElectricalProperty IP { get; } = new StringElectricalProperty("EC.VSD.ATT.IP", "IP21", "IP20", "IP21", "IP54", "IP55");
        public StringElectricalProperty PermissibleTransientOvertorque { get; } = new StringElectricalProperty("EC.VSD.ATT.PermissibleTransient0vertorque", "Standard", "Standard", "High");
    }
}
