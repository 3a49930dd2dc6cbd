using MagiDefines;
using Utils;

namespace BelviLix.Plugins
{
    /// <summary>
    /// A ventilation or pipe system of the project, with its temperatures (Temp1 supply or own,
    /// Temp2 return) and fluid heat capacity.
    /// </summary>
    public class BelviLixProjectSystem
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public EWA_SystemType SystemTypeID { get; set; }

        public PipeSystemType PipeSystemType { get; set; }

        public double Temp1 { get; set; }

        public double Temp2 { get; set; }

        public double SpecificHeatCapacity { get; set; }

        /// <summary>Density of the system's fluid, in kg/m3.</summary>
        public double FluidDensity { get; set; }

        /// <summary>The role the system was selected for.</summary>
        public PluginSystemTypes PluginSystemType { get; set; }

        public override string ToString() => Name;

        /// <summary>
        /// An entry that stands for "no system": its ID is "-1".
        /// </summary>
        public static BelviLixProjectSystem DummySystem(string name, EWA_SystemType systemType, PipeSystemType pipeSystemType)
        {
            return new BelviLixProjectSystem { ID = "-1", Name = name, SystemTypeID = systemType, PipeSystemType = pipeSystemType };
        }
    }
}

namespace MagiDefines
{
    /// <summary>
    /// System types of the project systems.
    /// </summary>
    public enum EWA_SystemType
    {
        ewa_systype_dummy = -1,
        ewa_systype_suppair,
        ewa_systype_exhair,
        ewa_systype_pipeair,
        ewa_systype_hotair,
        SUPPLY_SYSTEM = ewa_systype_pipeair,
        RETURN_SYSTEM = ewa_systype_hotair
    }
}

namespace Utils
{
    /// <summary>
    /// What a pipe system carries.
    /// </summary>
    public enum PipeSystemType
    {
        Undefined,
        Heating,
        Cooling,
        Heating_Cooling,
        UndefinedSystem = Undefined
    }
}
