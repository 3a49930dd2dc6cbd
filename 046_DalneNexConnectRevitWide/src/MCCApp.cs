/*
 * Revit add-in entry point for the Wide module. It loads the module's settings into a static store
 * and then builds the ribbon UI from them. Startup does anything only in standalone mode. The UI
 * is built only if settings loaded. The public overrides expose the same load, update and UI steps
 * to other callers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit;
using DalneNex.Connect.Revit.Wide.Commands;
using DalneNex.Connect.Revit.Wide.Settings;
using RenriRix.Data;

namespace DalneNex.Connect.Revit.Wide;

[Transaction(TransactionMode.Manual)]
public class MCCApp : MCCAppBase, IExternalApplication, IConnectModule
{
	/// <summary>
	/// Assigned by InitializeOnStartup and read by Insert. It stays null if loading throws before
	/// assignment.
	/// </summary>
	public static AppSettings AllSettings { get; private set; }

	public override string Key { get; protected set; } = "Wide";


	public Result OnStartup(UIControlledApplication application)
	{
		if (!base.IsStandalone)
		{
			// A non-standalone start leaves loading and UI to the overridable methods below.
			return Result.Cancelled;
		}
		if (InitializeOnStartup(application, true) == Result.Succeeded)
		{
			return InitializeModuleUIOnStartup(application);
		}
		return Result.Failed;
	}

	public override Result InitializeOnStartup(UIControlledApplication application, bool checkForUpdates)
	{
		try
		{
			this.LoadModule<AppSettings>(checkForUpdates, out AppSettings result, application);
			AllSettings = result;
		}
		catch (Exception ex)
		{
			ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.Critical, ConnectErrorCode.ModuleLoadFailed);
			// AllSettings may still be null when loading failed, so the dialog title falls back to
			// a fixed name.
			TaskDialog.Show(AllSettings?.AppName ?? "Wide BelviLix Connect", ex.Message, TaskDialogCommonButtons.Close, TaskDialogResult.Close);
			return Result.Failed;
		}
		return Result.Succeeded;
	}

	public override bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos)
	{
		// The order matters: feature changes are applied first, then copied onto the button
		// definitions, and only then is the UI refreshed from those buttons.
		ApplyChanges(featureInfos);
		AllSettings.ApplyFeatureInfosToButtons(featureInfos);
		return TryUpdateModuleUI();
	}

	public override Result InitializeModuleUIOnStartup(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos = null)
	{
		// A null list keeps the button data that AppSettings set during initialization.
		if (featureInfos != null)
		{
			AllSettings.ApplyFeatureInfosToButtons(featureInfos);
		}
		return base.InitializeModuleUIOnStartup(AllSettings, application);
	}

	public Result OnShutdown(UIControlledApplication application)
	{
		return Result.Succeeded;
	}
}
