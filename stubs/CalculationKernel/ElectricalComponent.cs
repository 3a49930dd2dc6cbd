// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>A piece of equipment with its electrical properties (public properties of ElectricalProperty type).</summary>
    public abstract class ElectricalComponent
    {
        public StringElectricalProperty SystemEarthingArrangement { get; } = new StringElectricalProperty("EC.CMP.ATT.SystemEarthingArrangement", "TNS", "TNS", "TNC", "TT", "IT");
        public StringElectricalProperty ComponentChangeChoice { get; } = new StringElectricalProperty("EC.CMP.ATT.ComponentChangeChoice");
        public StringElectricalProperty Polarity { get; } = new StringElectricalProperty("EC.CMP.ATT.Polarity", "3P+N");
    }
}
