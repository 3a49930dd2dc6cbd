// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    public class CableDisplayResult : DisplayResult
    {
        public CableDisplayResult() : base("ES.DPS.DC") { }
        public IntegerElectricalProperty PhaseConductorNumberOf { get; } = new IntegerElectricalProperty("ES.DPS.DC.PhaseConductorNumberOf", 1);
        public CableCsaProperty PhaseConductorCrossSectionArea { get; } = new CableCsaProperty("ES.DPS.DC.PhaseConductorCrossSectionArea");
        public IntegerElectricalProperty NeutralConductorNumberOf { get; } = new IntegerElectricalProperty("ES.DPS.DC.NeutralConductorNumberOf");
        public CableCsaProperty NeutralConductorCrossSectionArea { get; } = new CableCsaProperty("ES.DPS.DC.NeutralConductorCrossSectionArea");
        public IntegerElectricalProperty PEConductorNumberOf { get; } = new IntegerElectricalProperty("ES.DPS.DC.PEConductorNumberOf");
        public CableCsaProperty PEConductorCrossSectionArea { get; } = new CableCsaProperty("ES.DPS.DC.PEConductorCrossSectionArea");
        public IntegerElectricalProperty PENConductorNumberOf { get; } = new IntegerElectricalProperty("ES.DPS.DC.PENConductorNumberOf");
        public CableCsaProperty PENConductorCrossSectionArea { get; } = new CableCsaProperty("ES.DPS.DC.PENConductorCrossSectionArea");
        /// <summary>Current-carrying capacity of the phase and neutral conductors, A.</summary>
        public DoubleElectricalProperty PhaseRealIz { get; } = new DoubleElectricalProperty("ES.DPS.CBL.PhaseRealIz");
        public DoubleElectricalProperty NeutralRealIz { get; } = new DoubleElectricalProperty("ES.DPS.CBL.NeutralRealIz");
        public DoubleElectricalProperty DeltaU { get; } = new DoubleElectricalProperty("DR.CBL.DeltaU");
    }
}
