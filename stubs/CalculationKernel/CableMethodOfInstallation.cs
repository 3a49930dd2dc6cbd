// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    /// <summary>Method of installation of a cable, which sets its current-carrying capacity.</summary>
    public class CableMethodOfInstallation
    {
        public StringElectricalProperty ReferenceMethod { get; } = new StringElectricalProperty("EC.MOI.ATT.ReferenceMethod", "C");
        public StringElectricalProperty InstallationMethodNumber { get; } = new StringElectricalProperty("EC.MOI.ATT.InstallationMethodNumber");
        public StringElectricalProperty Situation { get; } = new StringElectricalProperty("EC.MOI.ATT.Situation");
        public StringElectricalProperty InstallationSystem { get; } = new StringElectricalProperty("EC.MOI.ATT.InstallationSystem");
        public StringElectricalProperty SubInstallationSystem { get; } = new StringElectricalProperty("EC.MOI.ATT.SubInstallationSystem");
        public ElectricalPropertyTyped<short> AdditionalTouchingCircuitsNumberOf { get; } = new ElectricalPropertyTyped<short>("EC.MOI.ATT.AdditionalTouchingCircuitsNumberOf");
        public DoubleElectricalProperty AmbientTemperatureAir { get; } = new DoubleElectricalProperty("EC.MOI.ATT.AmbientTemperatureAir", 30);
        public DoubleElectricalProperty AmbientTemperatureGround { get; } = new DoubleElectricalProperty("EC.MOI.ATT.AmbientTemperatureGround", 20);
        public DoubleElectricalProperty GroundThermalResistivity { get; } = new DoubleElectricalProperty("EC.MOI.ATT.GroundThermalResistivity", 2.5);
        public ElectricalPropertyTyped<short> NumberOfTrays { get; } = new ElectricalPropertyTyped<short>("EC.MOI.ATT.NumberOfTrays", 1);
    }
}
