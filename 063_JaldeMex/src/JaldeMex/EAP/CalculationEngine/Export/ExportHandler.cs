using FunctionalBlockBuilder = JaldeMex.EAP.FunctionalBlockBuilder;
using KC = JaldeMex.CustomerSoftware.Kernel.Controller;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace JaldeMex.EAP.CalculationEngine.Export
{
	/// <summary>
	/// Abstract class for export handlers
	/// </summary>
	[ExcludeFromCodeCoverage]
	internal abstract class ExportHandler : IExportHandler
	{
		/// <summary>
		/// Calculates the project and exports it to a stream
		/// </summary>
		/// <param name="kc">kernel controller</param>
		/// <param name="eapProject">eap project</param>
		/// <param name="ce">calculation engine</param>
		public abstract Stream Export(ref KC.KernelController kc, FunctionalBlockBuilder.ElectricalProject eapProject, EcodialCalculationEngine.CalculationEngine ce);
	}
}
