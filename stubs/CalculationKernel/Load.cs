// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>A passive load; the other loads share its properties.</summary>
    public class Load : ElectricalComponent
    {
        public DoubleElectricalProperty CosPhiRated { get; } = new DoubleElectricalProperty("EC.LD.ATT.CosPhiRated", 0.9);
        public DoubleElectricalProperty Ku { get; } = new DoubleElectricalProperty("EC.LD.ATT.Ku", 1);
        /// <summary>Rated power of one load, W.</summary>
        public DoubleElectricalProperty Pr { get; } = new DoubleElectricalProperty("EC.LD.ATT.Pr", 10000);
        public IntegerElectricalProperty LoadsNumber { get; } = new IntegerElectricalProperty("EC.LD.ATT.LoadsNumber", 1);
        public BooleanElectricalProperty IsTerminal { get; } = new BooleanElectricalProperty("EC.LD.ATT.IsTerminal", true);
        public BooleanElectricalProperty ContainsMotor { get; } = new BooleanElectricalProperty("EC.LD.ATT.ContainsMotor");
        public BooleanElectricalProperty IsHarmonicDistorting { get; } = new BooleanElectricalProperty("EC.LD.ATT.IsHarmonicDistorting");
        public DoubleElectricalProperty Thdi3 { get; } = new DoubleElectricalProperty("EC.LD.ATT.Thdi3");
        public DoubleElectricalProperty DeltaUMax { get; } = new DoubleElectricalProperty("EC.LD.ATT.DeltaUMax", 5);
    }
}
