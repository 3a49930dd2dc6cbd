// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    /// <summary>Method of installation of a cable, which sets its current-carrying capacity.</summary>
    public class CableMethodOfInstallation
    {
        public StringElectricalProperty ReferenceMethod { get; } = new StringElectricalProperty("EC.CBL.MOI.ATT.ReferenceMethod", "C");
        public StringElectricalProperty InstallationMethodNumber { get; } = new StringElectricalProperty("EC.CBL.MOI.ATT.InstallationMethodNumber");
        public StringElectricalProperty Situation { get; } = new StringElectricalProperty("EC.CBL.MOI.ATT.Situation");
        public StringElectricalProperty InstallationSystem { get; } = new StringElectricalProperty("EC.CBL.MOI.ATT.InstallationSystem");
        public StringElectricalProperty SubInstallationSystem { get; } = new StringElectricalProperty("EC.CBL.MOI.ATT.SubInstallationSystem");
        public ElectricalPropertyTyped<short> AdditionalTouchingCircuitsNumberOf { get; } = new ElectricalPropertyTyped<short>("EC.CBL.ATT.AdditionalTouchingCircuitsNumberOf");
        public DoubleElectricalProperty AmbientTemperatureAir { get; } = new DoubleElectricalProperty("EC.CMP.ATT.AmbientTemperatureAir", 30);
        public DoubleElectricalProperty AmbientTemperatureGround { get; } = new DoubleElectricalProperty("EC.CBL.MOI.ATT.AmbientTemperatureGround", 20);
        public DoubleElectricalProperty GroundThermalResistivity { get; } = new DoubleElectricalProperty("EC.CBL.ATT.GroundThermalResistivity", 2.5);
        public StringElectricalProperty ArrangementTouchingCircuit { get; } = new StringElectricalProperty("EC.CBL.ATT.ArrangementTouchingCircuit");
        public StringElectricalProperty ConductorArrangementTrefoilOrFlat { get; } = new StringElectricalProperty("EC.CBL.ATT.ConductorArrangementTrefoilOrFlat");
        public ElectricalPropertyTyped<short> NumberOfTrays { get; } = new ElectricalPropertyTyped<short>("EC.CBL.MOI.ATT.NumberOfTrays", 1);
    }
}
