// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    public class CircuitBreaker : Switchgear
    {
        public BooleanElectricalProperty HasUpstreamProtection { get; } = new BooleanElectricalProperty("EC.CB.ATT.HasUpstreamProtection");
        public StringElectricalProperty UpstreamProtectionImplementation { get; } = new StringElectricalProperty("EC.CB.ATT.UpstreamProtectionImplementation");
        public StringElectricalProperty TripClass { get; } = new StringElectricalProperty("EC.CB.ATT.TripClass");
        public BooleanElectricalProperty HasContactor { get; } = new BooleanElectricalProperty("EC.CB.ATT.HasContactor");
        public StringElectricalProperty CoordinationTypeOf { get; } = new StringElectricalProperty("EC.CB.ATT.CoordinationTypeOf");
        public StringElectricalProperty ContactorImplementation { get; } = new StringElectricalProperty("EC.CB.ATT.ContactorImplementation");
        public BooleanElectricalProperty IsReversing { get; } = new BooleanElectricalProperty("EC.CB.ATT.IsReversing");
    }
}
