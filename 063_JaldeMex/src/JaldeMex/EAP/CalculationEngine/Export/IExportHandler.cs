using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.IO;

namespace JaldeMex.EAP.CalculationEngine.Export
{
    /// <summary>
    /// Export handler interface.
    /// </summary>
    internal interface IExportHandler
    {
        /// <summary>
        /// The export handler method.
        /// </summary>
        /// <param name="kc">The kernel controller.</param>
        /// <param name="eapProject">The EAP project.</param>
        /// <param name="ce">The calculation engine.</param>
        /// <returns>stream of the output file</returns>
        Stream Export(ref KernelController kc, ElectricalProject eapProject, EcodialCalculationEngine.CalculationEngine ce);
    }
}
