// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    /// <summary>The network-wide settings (project parameters) of an electrical network.</summary>
    public class ElectricalDistribution : ElectricalComponent
    {
        public ElectricalDistribution()
        {
            // The network's cascading setting is shown as True/False: the plug-in parses its shown value as a boolean.
            SwitchgearIsCascadingAllowed.ValueList[true] = "True";
            SwitchgearIsCascadingAllowed.ValueList[false] = "False";
        }

        public IntegerElectricalProperty Frequency { get; } = new IntegerElectricalProperty("EC.NET.ATT.Frequency", 50);
        public DoubleElectricalProperty TargetCosPhi { get; } = new DoubleElectricalProperty("EC.NET.ATT.TargetCosPhi", 0.93);
        public DoubleElectricalProperty ReactivePowerForCompensationThreshold { get; } = new DoubleElectricalProperty("EC.NET.ATT.ReactivePowerForCompensationThreshold");
        public BooleanElectricalProperty SurgeProtectionIsEnabled { get; } = new BooleanElectricalProperty("EC.NET.ATT.SurgeProtectionIsEnabled");
        public BooleanElectricalProperty SwitchgearIsCascadingAllowed { get; } = new BooleanElectricalProperty("EC.ED.ATT.SwitchgearIsCascadingAllowed");
        public StringElectricalProperty FuseTechnology { get; } = new StringElectricalProperty("EC.NET.ATT.FuseTechnology", "gG");
        public BooleanElectricalProperty IsFuseSizedAlone { get; } = new BooleanElectricalProperty("EC.NET.ATT.IsFuseSizedAlone");
        public CableCsaProperty CablesMaxCsaRequested { get; } = new CableCsaProperty("EC.NET.ATT.CablesMaxCSARequested", 300);
        public StringElectricalProperty CablesNeutralPhaseCsaRequested { get; } = new StringElectricalProperty("EC.NET.ATT.CablesNeutralPhaseCSARequested", "Full");
        public DoubleElectricalProperty CablesAirAmbientTemperature { get; } = new DoubleElectricalProperty("EC.NET.ATT.CablesAirAmbientTemperature", 30);
        public DoubleElectricalProperty CablesGroundAmbientTemperature { get; } = new DoubleElectricalProperty("EC.NET.ATT.CablesGroundAmbientTemperature", 20);
        public DoubleElectricalProperty CablesMaxDeltaU { get; } = new DoubleElectricalProperty("EC.NET.ATT.CablesMaxDeltaU", 5);
        public StringElectricalProperty SizingCurrentChoiceProperty { get; } = new StringElectricalProperty("EC.NET.ATT.SizingCurrentChoice", "Ib");
        public DoubleElectricalProperty BtsAirAmbientTemperature { get; } = new DoubleElectricalProperty("EC.NET.ATT.BtsAirAmbientTemperature", 35);
        public DoubleElectricalProperty BtsMaxDeltaU { get; } = new DoubleElectricalProperty("EC.NET.ATT.BtsMaxDeltaU", 5);
        public DoubleElectricalProperty PassiveLoadsMaxDeltaU { get; } = new DoubleElectricalProperty("EC.NET.ATT.PassiveLoadsMaxDeltaU", 5);
        public DoubleElectricalProperty SockectsMaxDeltaU { get; } = new DoubleElectricalProperty("EC.NET.ATT.SockectsMaxDeltaU", 5);
        public DoubleElectricalProperty LightingsMaxDeltaU { get; } = new DoubleElectricalProperty("EC.NET.ATT.LightingsMaxDeltaU", 3);
        public DoubleElectricalProperty MotorsMaxDeltaU { get; } = new DoubleElectricalProperty("EC.NET.ATT.MotorsMaxDeltaU", 5);
    }
}
