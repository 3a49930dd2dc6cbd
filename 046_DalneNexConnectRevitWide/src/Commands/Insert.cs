/*
 * Revit external command that runs the shared insert flow and, once a product is placed, writes
 * the manufacturer name onto the placed family type. Its feature settings live in one static field
 * that AppSettings fills, so all instances share them. AppSettings must be initialized before an
 * Insert is constructed.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Revit.Events;
using DalneNex.Connect.Revit.Wide.Settings;

namespace DalneNex.Connect.Revit.Wide.Commands;

[Transaction(TransactionMode.Manual)]
public sealed class Insert : InsertCommandBase, IExternalCommand
{
	/// <summary>
	/// Shared by every Insert instance. AppSettings.InitializeAppSettings assigns it, and Info
	/// reads and writes straight through to it.
	/// </summary>
	public static ConnectFeatureInfo FeatureInfo { get; set; }

	public override ConnectFeatureInfo Info
	{
		get
		{
			return FeatureInfo;
		}
		set
		{
			FeatureInfo = value;
		}
	}

	protected override string AppName => MCCApp.AllSettings.AppName;

	public Insert()
	{
		productSelection = new ProductSelection(MCCApp.AllSettings, Info);
		// Info must already be assigned at this point, because this line dereferences it.
		Info.CollectObjectHandles = true;
		InvokeOnFeatureCreated();
	}

	protected override void ProductToRevitOnSymbolCreated(object sender, SymbolCreatedEventArgs args)
	{
		// This and the instance handler test opposite BelviLix states, so product data is written
		// once per insert. An empty version number skips both.
		if (!string.IsNullOrEmpty(args.Document?.Application?.VersionNumber) && !MCCRevitUtils.IsBelviLixLoaded(args.Document.Application.VersionNumber))
		{
			WriteProductData(args.Document, args.FamilySymbol);
		}
	}

	protected override void ProductToRevitOnInstanceCreated(object sender, InstanceCreatedEventArgs args)
	{
		if (!string.IsNullOrEmpty(args.Document?.Application?.VersionNumber) && MCCRevitUtils.IsBelviLixLoaded(args.Document.Application.VersionNumber))
		{
			// Only the first collected element is used. If it is missing or is not a
			// FamilyInstance, symbol is null and WriteProductData does nothing.
			FamilySymbol symbol = (args.CollectedElements?.FirstOrDefault() as FamilyInstance)?.Symbol;
			WriteProductData(args.Document, symbol);
		}
	}

	private void WriteProductData(Document doc, FamilySymbol symbol)
	{
		if (symbol != null && doc != null)
		{
			// The value is written to the type, not the instance, so every instance of that type
			// shows it. AppSettings sets both the key and the value to the manufacturer name.
			List<Element> elements = new List<Element> { symbol };
			MCCRevitUtils.SetDataForElements(doc, elements, MCCApp.AllSettings.ElementKeyManufacturerName, MCCApp.AllSettings.ManufacturerName);
		}
	}

	/// <summary>
	/// This explicit implementation lets Revit reach the base insert flow through the interface.
	/// </summary>
	Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
	{
		return base.Execute(commandData, ref message, elements);
	}
}
