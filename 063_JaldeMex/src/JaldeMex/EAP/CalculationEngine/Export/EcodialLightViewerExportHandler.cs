using FunctionalBlockBuilder = JaldeMex.EAP.FunctionalBlockBuilder;
using KC = JaldeMex.CustomerSoftware.Kernel.Controller;
using System.Text;
using System.IO;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.CalculationEngine.Export
{
	/// <summary>
	/// Ecodial Light Viewer export handler class inherited from ExportHandler
	/// responsible for exporting .neutral file for ecodial light viewer web application
	/// </summary>
	internal class EcodialLightViewerExportHandler : ExportHandler
	{
		/// <summary>
		/// Generate stream from string, used for export in base64 format
		/// </summary>
		/// <param name="base64Converter">string to encode in base64</param>
		/// <returns></returns>
		public Stream GenerateStreamFromString(string base64Converter)
		{
			// Encodes the text as UTF-8, then as Base64. Base64 gives 4 characters per 3 bytes,
			// rounded up, for example "AB" (2 bytes) becomes "QUI=".
			byte[] bytes = Encoding.UTF8.GetBytes(base64Converter);
			string base64 = System.Convert.ToBase64String(bytes);

			MemoryStream stream = new MemoryStream();
			// The writer is not disposed, because disposing it would also close the returned
			// stream.
			StreamWriter writer = new StreamWriter(stream);
			writer.Write(base64);
			// Without Flush the Base64 text can stay in the writer's buffer, leaving the stream
			// empty.
			writer.Flush();
			// Rewinds so the caller reads from the start.
			stream.Position = 0;
			return stream;
		}

		/// <summary>
		/// export to neutral .neutral file for light viewer web application
		/// </summary>
		/// <param name="kc">kernel controller</param>
		/// <param name="eapProject">eap project</param>
		/// <param name="ce">calculation engine</param>
		/// <returns></returns>
		public override Stream Export(ref KC.KernelController kc, FunctionalBlockBuilder.ElectricalProject eapProject, EcodialCalculationEngine.CalculationEngine ce)
		{
			// The calculation writes the neutral file to this path. It is read back only after a
			// successful calculation.
			string neutralFilePath = PathFinder.Instance.NeutralFilePath;

			FunctionalBlockBuilder.EngineResult result = ce.Calculate(eapProject, neutralFilePath);

			string errorMessage = string.Empty;

			if (result.IsCalculationSuccess)
			{
				//Read .neutral file from the specified exported file path
				string content = File.ReadAllText(neutralFilePath);

				return GenerateStreamFromString(content);
			}
			else
			{
				// A failure here throws GenericException, while the desktop export throws
				// NetworkException.
				errorMessage = "Calculation failed during Ecodial LightViewer export";
				throw new GenericException(errorMessage);
			}
		}
	}
}
