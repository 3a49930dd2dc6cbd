// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>Switching device: switch, circuit breaker or fuse combination unit.</summary>
    public abstract class Switchgear : ElectricalComponent
    {
        public BooleanElectricalProperty HasRcd { get; } = new BooleanElectricalProperty("EC.SWG.ATT.HasRcd");
        public StringElectricalProperty StandardTypeOf { get; } = new StringElectricalProperty("EC.CB.ATT.StandardTypeOf", "Industrial");
        public DoubleElectricalProperty DistanceFromOrigin { get; } = new DoubleElectricalProperty("EC.SWG.ATT.DistanceFromOrigin");
        public StringElectricalProperty EarthLeakageImplementation { get; } = new StringElectricalProperty("EC.SWG.ATT.EarthLeakageImplementation");
        public StringElectricalProperty EarthLeakageClass { get; } = new StringElectricalProperty("EC.SWG.ATT.EarthLeakageClass");
    }
}
