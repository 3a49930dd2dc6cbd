// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>A passive load; the other loads share its properties.</summary>
    public class Load : ElectricalComponent
    {
        public DoubleElectricalProperty CosPhiRated { get; } = new DoubleElectricalProperty("EC.CMP.ATT.CosPhiRated", 0.9);
        public DoubleElectricalProperty Ku { get; } = new DoubleElectricalProperty("EC.ALO.ATT.Ku", 1);
        /// <summary>Rated power of one load, W.</summary>
        public DoubleElectricalProperty Pr { get; } = new DoubleElectricalProperty("EC.CMP.ATT.Pr", 10000);
        /// <summary>Rated apparent power, VA, and rated current, A; 0 until given (the plug-in then works them out from Pr).</summary>
        public DoubleElectricalProperty Sr { get; } = new DoubleElectricalProperty("EC.CMP.ATT.Sr");
        public DoubleElectricalProperty Ir { get; } = new DoubleElectricalProperty("EC.CMP.ATT.Ir");
        public IntegerElectricalProperty LoadsNumber { get; } = new IntegerElectricalProperty("EC.CMP.ATT.ComponentCount", 1);
        public BooleanElectricalProperty IsTerminal { get; } = new BooleanElectricalProperty("EC.APL.IsTerminal", true);
        public BooleanElectricalProperty ContainsMotor { get; } = new BooleanElectricalProperty("EC.APL.ContainsMotor");
        public BooleanElectricalProperty IsHarmonicDistorting { get; } = new BooleanElectricalProperty("EC.APL.IsHarmonicDistorting");
        public DoubleElectricalProperty Thdi3 { get; } = new DoubleElectricalProperty("EC.CMP.ATT.THDi3");
        public DoubleElectricalProperty DeltaUMax { get; } = new DoubleElectricalProperty("EC.ALO.ATT.DeltaUMax", 5);
    }
}
