// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    /// <summary>The network-wide settings (project parameters) of an electrical network.</summary>
    public class ElectricalDistribution : ElectricalComponent
    {
        public IntegerElectricalProperty Frequency { get; } = new IntegerElectricalProperty("ED.ATT.Frequency", 50);
        public DoubleElectricalProperty TargetCosPhi { get; } = new DoubleElectricalProperty("ED.ATT.TargetCosPhi", 0.93);
        public DoubleElectricalProperty ReactivePowerForCompensationThreshold { get; } = new DoubleElectricalProperty("ED.ATT.ReactivePowerForCompensationThreshold");
        public BooleanElectricalProperty SurgeProtectionIsEnabled { get; } = new BooleanElectricalProperty("ED.ATT.SurgeProtectionIsEnabled");
        public BooleanElectricalProperty SwitchgearIsCascadingAllowed { get; } = new BooleanElectricalProperty("ED.ATT.SwitchgearIsCascadingAllowed");
        public StringElectricalProperty FuseTechnology { get; } = new StringElectricalProperty("ED.ATT.FuseTechnology", "gG");
        public BooleanElectricalProperty IsFuseSizedAlone { get; } = new BooleanElectricalProperty("ED.ATT.IsFuseSizedAlone");
        public CableCsaProperty CablesMaxCsaRequested { get; } = new CableCsaProperty("ED.ATT.CablesMaxCsaRequested", 300);
        public StringElectricalProperty CablesNeutralPhaseCsaRequested { get; } = new StringElectricalProperty("ED.ATT.CablesNeutralPhaseCsaRequested", "Full");
        public DoubleElectricalProperty CablesAirAmbientTemperature { get; } = new DoubleElectricalProperty("ED.ATT.CablesAirAmbientTemperature", 30);
        public DoubleElectricalProperty CablesGroundAmbientTemperature { get; } = new DoubleElectricalProperty("ED.ATT.CablesGroundAmbientTemperature", 20);
        public DoubleElectricalProperty CablesMaxDeltaU { get; } = new DoubleElectricalProperty("ED.ATT.CablesMaxDeltaU", 5);
        public StringElectricalProperty SizingCurrentChoiceProperty { get; } = new StringElectricalProperty("ED.ATT.SizingCurrentChoice", "Ib");
        public DoubleElectricalProperty BtsAirAmbientTemperature { get; } = new DoubleElectricalProperty("ED.ATT.BtsAirAmbientTemperature", 35);
        public DoubleElectricalProperty BtsMaxDeltaU { get; } = new DoubleElectricalProperty("ED.ATT.BtsMaxDeltaU", 5);
        public DoubleElectricalProperty PassiveLoadsMaxDeltaU { get; } = new DoubleElectricalProperty("ED.ATT.PassiveLoadsMaxDeltaU", 5);
        public DoubleElectricalProperty SockectsMaxDeltaU { get; } = new DoubleElectricalProperty("ED.ATT.SockectsMaxDeltaU", 5);
        public DoubleElectricalProperty LightingsMaxDeltaU { get; } = new DoubleElectricalProperty("ED.ATT.LightingsMaxDeltaU", 3);
        public DoubleElectricalProperty MotorsMaxDeltaU { get; } = new DoubleElectricalProperty("ED.ATT.MotorsMaxDeltaU", 5);
    }
}
