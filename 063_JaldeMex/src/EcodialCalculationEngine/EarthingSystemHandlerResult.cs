using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.CustomerSoftware.Kernel.ElectricalDataApi;
using JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.CustomerSoftware.Kernel.Notifying;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace EcodialCalculationEngine
{
    /// <summary>
    /// Result of earthing system handling.
    /// </summary>
    internal enum EarthingSystemHandlerResult
    {
        /// <summary>
        /// The earthing system is handled successfully.
        /// </summary>
        Success = 0,
        /// <summary>
        /// The handling of the earthing system is failed.
        /// </summary>
        Failed = 1,
        /// <summary>
        /// The earthing system is not applicable.
        /// </summary>
        NotApplicable = 2,
    }
}
