// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    public class Cable : ElectricalComponent
    {
        public CableMethodOfInstallation MethodOfInstallation { get; } = new CableMethodOfInstallation();
        public StringElectricalProperty LiveConductorType { get; } = new StringElectricalProperty("EC.CBL.ATT.LiveConductorType", "Multi");
        public StringElectricalProperty PhaseConductorCore { get; } = new StringElectricalProperty("EC.DC.ATT.PhaseConductorCore", "Copper", "Copper", "Aluminium");
        public StringElectricalProperty NeutralConductorCore { get; } = new StringElectricalProperty("EC.DC.ATT.NeutralConductorCore", "Copper");
        public StringElectricalProperty PEConductorCore { get; } = new StringElectricalProperty("EC.DC.ATT.PEConductorCore", "Copper");
        public StringElectricalProperty Insulation { get; } = new StringElectricalProperty("EC.CBL.ATT.Insulation", "PVC", "PVC", "XLPE");
        public DoubleElectricalProperty Length { get; } = new DoubleElectricalProperty("EC.DC.ATT.Length", 20);
        public DoubleElectricalProperty DeltaUMax { get; } = new DoubleElectricalProperty("EC.DC.ATT.DeltaUMax", 5);
        public StringElectricalProperty PEConductorType { get; } = new StringElectricalProperty("EC.CBL.ATT.PEConductorType");
        public StringElectricalProperty SizingCurrentChoice { get; } = new StringElectricalProperty("EC.DC.ATT.SizingCurrentChoice");
        public DoubleElectricalProperty Thdi3 { get; } = new DoubleElectricalProperty("EC.CMP.ATT.THDi3");
        /// <summary>The largest phase cross-section the sizing may choose, mm² (0: any).</summary>
        public CableCsaProperty CsaMaxRequested { get; } = new CableCsaProperty("EC.CBL.ATT.CSAMaxRequested");
        public DoubleElectricalProperty KUser { get; } = new DoubleElectricalProperty("EC.DC.ATT.KUser", 1);
    }
}
