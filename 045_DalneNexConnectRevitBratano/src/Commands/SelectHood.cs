/*
 * Revit external command that lets the user select a hood product and insert it into the project.
 * StartPreOperation initializes the shared product selection and stores the document's
 * ventilation, heating and cooling systems on that selection object rather than in a field.
 * StartPostOperation then reads them back and inserts the hood. Feature settings live in a static
 * property shared with AppSettings.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins;
using BelviLix.Plugins.Revit;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Revit.Bratano.Settings;
using MagiClouldController_Data = RenriRix.Data;

namespace DalneNex.Connect.Revit.Bratano.Commands
{
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class SelectHood : InsertCommandBase, IExternalCommand, IConnectFeature
	{
		protected override string AppName => MCCApp.AllSettings.AppName;
		public override ConnectFeatureInfo Info
		{
			set => FeatureInfo = value;
			get => FeatureInfo;
		}
		public static ConnectFeatureInfo FeatureInfo { set; get; }
		public SelectHood()
		{
			productSelection = new ProductSelection(MCCApp.AllSettings, Info);
			InvokeOnFeatureCreated();
		}

		public override bool StartPreOperation(params object[] parameters)
		{
			bool isInitialized = false;
			var commandData = parameters[0] as ExternalCommandData;
			if (productSelection.Initialize(commandData))
			{
				// Stored on productSelection so StartPostOperation can reach the same list without
				// a field of its own.
				productSelection.BelviLixSystems = BelviLix.Plugins.Revit.RevitSystemsService.GetVentilationAndHeatingAndCoolingSystems(commandData?.Application.ActiveUIDocument, null);
				isInitialized = true;
			}
			return isInitialized;
		}

		public override bool StartPostOperation(params object[] parameters)
		{
			// The insert result becomes the post-operation result, so a failed insert reports
			// false.
			return productSelection.InsertHoodProduct(productSelection.BelviLixSystems);
		}
		Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// Forwards Revit's interface call to the inherited Execute.
			return Execute(commandData, ref message, elements);
		}
	}
}
