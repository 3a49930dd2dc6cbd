// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    public class CircuitBreaker : Switchgear
    {
        public CircuitBreaker() : base("CBR") { }
        /// <summary>The current the user sizes the phases for, A (0: the load's).</summary>
        public DoubleElectricalProperty ISizePhaseUser { get; } = new DoubleElectricalProperty("EC.SWG.ATT.ISizePhaseUser");
        public BooleanElectricalProperty IsWithdrawable { get; } = new BooleanElectricalProperty("EC.SWG.ATT.IsWithdrawable");
        /// <summary>Cascading with the upstream breaker asked for.</summary>
        public BooleanElectricalProperty IsFiliationAsked { get; } = new BooleanElectricalProperty("EC.CBR.ATT.IsFiliationAsked");
        public BooleanElectricalProperty MotorMechanismRequired { get; } = new BooleanElectricalProperty("EC.IBF.ATT.MotorMechanismRequired");
        public BooleanElectricalProperty GlobalWantOverloadProtection { get; } = new BooleanElectricalProperty("EC.IBF.ATT.GlobalWantOverloadProtection", true);
        public BooleanElectricalProperty HasUpstreamProtection { get; } = new BooleanElectricalProperty("EC.SWG.ATT.HasUpstreamProtection");
        public StringElectricalProperty UpstreamProtectionImplementation { get; } = new StringElectricalProperty("EC.SWG.ATT.UpstreamProtectionImplementation");
        public StringElectricalProperty TripClass { get; } = new StringElectricalProperty("EC.RTH.ATT.TripClass");
        public BooleanElectricalProperty HasContactor { get; } = new BooleanElectricalProperty("EC.SWG.ATT.HasContactor");
        public StringElectricalProperty CoordinationTypeOf { get; } = new StringElectricalProperty("EC.ASMFB.ATT.CoordinationTypeOf");
        public StringElectricalProperty ContactorImplementation { get; } = new StringElectricalProperty("EC.SWG.ATT.ContactorImplementation");
        public BooleanElectricalProperty IsReversing { get; } = new BooleanElectricalProperty("EC.ASMFB.ATT.Reversing");
    }
}
