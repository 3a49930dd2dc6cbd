using FunctionalBlockBuilder = JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.CalculationEngine.Export
{
	/// <summary>
	/// Export handler factory singleton class resposible for creating export handlers dynamically
	/// </summary>
	internal sealed class ExportHandlerFactory
	{
		/// <summary>
		/// instance of ExportHandlerFactory
		/// </summary>
        public static ExportHandlerFactory Instance {
			get {
				return lazy.Value;
			}
		}
		/// <summary>
		/// Lazy is thread-safe by default, so exactly one factory is created, on first access.
		/// </summary>
		static readonly Lazy<ExportHandlerFactory> lazy = new Lazy<ExportHandlerFactory>(() => new ExportHandlerFactory());

		/// <summary>
		/// EAP Export Handler Factory Constructor
		/// </summary>
		private ExportHandlerFactory() { }

		/// <summary>
		/// Creates the export handler for the given handler type
		/// </summary>
		internal IExportHandler Create(ExportHandlerEnumType handlerType)
		{
			// Every call returns a new handler instance.
			switch (handlerType)
			{
				case ExportHandlerEnumType.EcodialDesktop: return new EcodialDesktopExportHandler();

				case ExportHandlerEnumType.EcodialLightViewer: return new EcodialLightViewerExportHandler();

				case ExportHandlerEnumType.WorldReport: return new WorldReportExportHandler();

				// Any other value, including an undefined cast enum value, throws with the value
				// in the message.
				default:
					string errorMsg = string.Format("{0} is not supported export handler", handlerType);
					throw new GenericException(errorMsg);
			}
		}
	}
}
