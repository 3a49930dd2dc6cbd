// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>
    /// An asynchronous motor, given by its rated mechanical power: its absorbed power Pr, apparent power Sr and rated
    /// current Ir follow from it, its efficiency and its cos φ (Rate).
    /// </summary>
    public class AsynchronousMotor : Load
    {
        public AsynchronousMotor()
        {
            CosPhiRated.Value = 0.86;
            Rate(400);
        }

        /// <summary>Rated current at 400 V, in A; 0 means it is worked out from Pmr.</summary>
        public double Ir400V { get; set; }

        public StringElectricalProperty StartupTypeOf { get; } = new StringElectricalProperty("EC.ASM.ATT.StartupTypeOf", "Direct", "Direct", "StarDelta", "VariableSpeedDrive", "SoftStarter");
        public StringElectricalProperty ApplicationType { get; } = new StringElectricalProperty("EC.VSD.ATT.ApplicationType", "HVAC");
        /// <summary>Rated mechanical power of one motor, W.</summary>
        public DoubleElectricalProperty Pmr { get; } = new DoubleElectricalProperty("EC.ASM.ATT.Pmr", 11000);
        public DoubleElectricalProperty PmrForMotorSizing { get; } = new DoubleElectricalProperty("EC.ASM.ATT.PmrForMotorstarterSizing", 11000);
        /// <summary>Locked-rotor current over rated current, and the sub-transient peak over the locked-rotor current.</summary>
        public DoubleElectricalProperty ILRDividedByIr { get; } = new DoubleElectricalProperty("EC.ASM.ATT.ILRDividedByIr", 7.2);
        public DoubleElectricalProperty ILRSubDividedByILR { get; } = new DoubleElectricalProperty("EC.ASM.ATT.ILRSubDividedByILR", 1);
        /// <summary>Voltage drop allowed while starting, %.</summary>
        public DoubleElectricalProperty DeltaUMaxDem { get; } = new DoubleElectricalProperty("EC.ASM.ATT.DeltaUMaxDem", 15);
        /// <summary>The number of motors (the load's count).</summary>
        public IntegerElectricalProperty ComponentCount => LoadsNumber;

        /// <summary>Efficiency at rated power, rising with the power (a fit of standard-efficiency motors: 82 % at 0.75 kW, 92 % at 30 kW).</summary>
        public double Efficiency => 0.96 - 0.125 * Math.Pow(Math.Max(Pmr.Value, 100) / 1000, -0.35);

        /// <summary>
        /// Works out one motor's absorbed power Pr = Pmr / η, Sr = Pr / cos φ and Ir = Sr / (√3 · U) at the voltage U
        /// (an entered Ir400V stands for Ir at 400 V), and returns the current of all the motors with Ku.
        /// </summary>
        public double Rate(double voltage)
        {
            var cos = CosPhiRated.Value > 0 ? CosPhiRated.Value : 1;
            Pr.Value = Pmr.Value / Efficiency;
            Sr.Value = Pr.Value / cos;
            Ir.Value = Ir400V > 0 ? Ir400V * 400 / voltage : Sr.Value / (Math.Sqrt(3) * voltage);
            return Ir.Value * Math.Max(LoadsNumber.Value, 1) * (Ku.Value > 0 ? Ku.Value : 1);
        }
    }
}
