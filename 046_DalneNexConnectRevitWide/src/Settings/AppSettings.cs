/*
 * Builds the Wide module's settings: platform, names, element keys, one Insert feature and its
 * single ribbon button. Initialize takes the Revit application from the first parameter and hands
 * it to InitializeAppSettings. That method fills the base settings and creates the feature info.
 * It then publishes the feature through Insert.FeatureInfo, builds the button from its key, and
 * copies feature data onto the button. IsInitialized is true only when the common, application and
 * local flags are all set.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.Wide.Commands;
using DalneNex.Connect.Revit.Wide.Properties;
using RenriRix.Data;

namespace DalneNex.Connect.Revit.Wide.Settings;

public class AppSettings : ApplicationSettings
{
	/// <summary>
	/// This flag is set only as the last step of InitializeAppSettings, so a throw part-way leaves
	/// IsInitialized false.
	/// </summary>
	protected bool appSettingsInitialized;

	public override bool IsInitialized => CommonSettingsInitialized && ApplicationSettingsInitialized && appSettingsInitialized;

	public override void Initialize(bool checkForUpdates, params object[] parameters)
	{
		// If the first parameter is not a UIControlledApplication, the as cast yields null. An
		// empty array throws here.
		InitializeAppSettings(parameters[0] as Autodesk.Revit.UI.UIControlledApplication, checkForUpdates);
	}

	public void InitializeAppSettings(UIControlledApplication application, bool checkForUpdates)
	{
		InitializeApplicationSettings(application, checkForUpdates);
		base.Platform = CommonSettings.CADPlatForm.Revit;
		base.ManufacturerName = "Wide";
		base.AppName = "Wide BelviLix Connect " + GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly());
		base.AppType = CommonSettings.ApplicationType.Module;
		base.ElementKey = "BelviLixConnectWide";
		base.ElementKeyManufacturerName = base.ManufacturerName;
		base.PlainUseSupported = true;
		// This is the feature's starting state (disabled and hidden) before any feature data from
		// TryUpdateModuleFeaturesAndUI is applied.
		ConnectFeatureInfo info = new ConnectFeatureInfo();
		((FeatureData)info).IsEnabled = false;
		((FeatureData)info).IsVisible = false;
		((FeatureData)info).IsEnabledByDefault = false;
		((FeatureData)info).Key = "WideMCSTInsert";
		((FeatureData)info).HelpKey = "WideMCSTInsertHelp";
		info.UseBelviLixDialogs = true;
		((FeatureData)info).UseToken = true;
		info.CommandType = typeof(Insert);
		// This assignment gives Insert its Info. The button below reads the key back from it, so
		// this must come first.
		Insert.FeatureInfo = info;
		RevitUISettings rUI = new RevitUISettings
		{
			TabName = "BelviLix Connect",
			PanelName = "Wide",
			AssemblyName = Assembly.GetExecutingAssembly().Location
		};
		Bitmap logo_mcst_wide = Resources.logo_mcst_wide;
		rUI.Buttons = new List<RevitButton>
		{
			new RevitButton
			{
				FeatureKey = Insert.FeatureInfo.Key,
				ButtonText = "Insert Product",
				ToolTip = "Search products with Wide BelviLix Selection Tool and insert selected product to project.",
				LongDescription = string.Empty,
				ClassName = typeof(Insert).FullName,
				ToolTipImage = logo_mcst_wide,
				Image = Resources.Insert_16x16,
				LargeImage = Resources.Insert_32x32,
				ConnSettings = new ConnectionSettings
				{
					PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()),
					LandingPageKey = Insert.FeatureInfo.Key,
					FeatureKey = Insert.FeatureInfo.Key
				}
			}
		};
		base.RevitSettings = rUI;
		// This runs after RevitSettings is assigned because it reads the button list from there.
		ApplyFeatureInfosToButtons();
		appSettingsInitialized = true;
	}

	public void ApplyFeatureInfosToButtons()
	{
		// The list holds only the Insert feature, which matches the single button defined above.
		List<ConnectFeatureInfo> featureInfos = new List<ConnectFeatureInfo> { Insert.FeatureInfo };
		ButtonUtils.ApplyOnlyDataChanges(base.RevitSettings.Buttons, featureInfos);
	}
}
