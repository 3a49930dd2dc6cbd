// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>Switching device: switch, circuit breaker or fuse combination unit.</summary>
    public abstract class Switchgear : ElectricalComponent
    {
        public BooleanElectricalProperty HasRcd { get; } = new BooleanElectricalProperty("EC.SWG.ATT.HasRCD");
        public StringElectricalProperty StandardTypeOf { get; } = new StringElectricalProperty("EC.SWG.ATT.StandardTypeOf", "Industrial");
        /// <param name="kind">The kind of device in the key of its own properties (CBR a breaker, FCU a fuse unit).</param>
        protected Switchgear(string kind = "SWG") { DistanceFromOrigin = new DoubleElectricalProperty("EC." + kind + ".ATT.DistanceFromOrigin"); }
        public DoubleElectricalProperty DistanceFromOrigin { get; }
        public StringElectricalProperty EarthLeakageImplementation { get; } = new StringElectricalProperty("EC.SWG.ATT.EarthLeakageImplementation");
        public StringElectricalProperty EarthLeakageClass { get; } = new StringElectricalProperty("EC.SWG.ATT.EarthLeakageClass");
    }
}
