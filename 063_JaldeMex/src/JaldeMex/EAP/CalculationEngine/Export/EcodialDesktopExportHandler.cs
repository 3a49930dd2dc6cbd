using FunctionalBlockBuilder = JaldeMex.EAP.FunctionalBlockBuilder;
using KC = JaldeMex.CustomerSoftware.Kernel.Controller;
using System.IO;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.CalculationEngine.Export
{
	/// <summary>
	/// Ecodial Desktop export handler class inherited from ExportHandler
	/// responsible for exporting .eac file for ecodial desktop application
	/// </summary>
	internal class EcodialDesktopExportHandler : ExportHandler
	{
		/// <summary>
		/// export to ecodial .eac file for ecodial desktop application
		/// </summary>
		/// <param name="kc">kernel controller</param>
		/// <param name="eapProject">eap project</param>
		/// <param name="ce">calculation engine</param>
		/// <returns></returns>
		public override Stream Export(ref KC.KernelController kc, FunctionalBlockBuilder.ElectricalProject eapProject, EcodialCalculationEngine.CalculationEngine ce)
		{
			// The project must be calculated before saving. kc is passed by ref, so a controller
			// replaced during calculation reaches the caller.
			FunctionalBlockBuilder.EngineResult result = ce.Calculate(ref kc, eapProject);

			string errorMessage = string.Empty;

			if (result.IsCalculationSuccess)
			{
				KC.UseCaseSaveProject UseCaseSaveProject = (KC.UseCaseSaveProject)kc.GetUseCase(KC.KernelUseCaseTypeEnumeration.SaveProject);

				// The stream is returned undisposed, so the caller owns it and must dispose it.
				MemoryStream memoryStream = new MemoryStream();

				bool SaveProjectSuccess = UseCaseSaveProject.LaunchUseCase(memoryStream);
				if (SaveProjectSuccess)
				{
					// Rewinds after the save wrote to it, so the caller reads from the start.
					memoryStream.Position = 0;
					return memoryStream;
				}
			}
			else
			{
				errorMessage = "Export Failed, Make sure the network is validated and calculation is successful";
				throw new NetworkException(errorMessage);
			}

			// Reached only when the calculation succeeded but the save returned false.
			errorMessage = "Export to Ecodial Desktop (.eac) format failed";
			throw new NetworkException(errorMessage);
		}
	}
}
