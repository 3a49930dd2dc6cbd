// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    public class CableDisplayResult : DisplayResult
    {
        public CableCsaProperty PhaseConductorCrossSectionArea { get; } = new CableCsaProperty("DR.CBL.PhaseConductorCrossSectionArea");
        public DoubleElectricalProperty DeltaU { get; } = new DoubleElectricalProperty("DR.CBL.DeltaU");
    }
}
