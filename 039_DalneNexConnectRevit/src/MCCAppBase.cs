/*
 * Base class for the Revit-side modules. LoadModule reads Revit's version and language from the
 * UIControlledApplication, creates and initializes the settings object of the requested type, and
 * builds the feature list from the calling assembly's IExternalCommand types. The UI methods later
 * reuse the stored version and language to select the UI culture. InitializeModuleUIOnStartup
 * creates revitUI, so TryUpdateModuleUI only succeeds after it has run.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using System;
using RenriRix.Utils;
using System.Collections.Generic;
using System.Reflection;

namespace DalneNex.Connect.Revit
{
	public abstract class MCCAppBase : ConnectModuleBase, IConnectModule
	{
		protected RevitUI revitUI;
		protected string versionNumber;
		protected LanguageType CurrentLanguageType;
		public abstract Result InitializeOnStartup(UIControlledApplication application, bool checkForUpdates);
		public abstract Result InitializeModuleUIOnStartup(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos = null);
		public override void LoadModule<T>(bool checkForUpdates, out T appSettings, params object[] parameters)
		{
			// GetCallingAssembly is evaluated here so the feature list comes from the caller's
			// assembly rather than this one. A settings object that is not a T becomes null.
			LoadModule(Assembly.GetCallingAssembly(), checkForUpdates, typeof(T), out CommonSettings appSettings1, parameters);
			appSettings = appSettings1 as T;
		}
		public void LoadModule(bool checkForUpdates, Type appSettingsType, out CommonSettings appSettings, params object[] parameters)
		{
			LoadModule(Assembly.GetCallingAssembly(), checkForUpdates, appSettingsType, out appSettings, parameters);
		}
		private void LoadModule(Assembly assembly, bool checkForUpdates, Type appSettingsType, out CommonSettings appSettings, params object[] parameters)
		{
			// The first parameter must be the UIControlledApplication. Any other object takes the
			// else branch, and an empty array throws.
			UIControlledApplication uiControlledApplication = parameters[0] as UIControlledApplication;
			if (uiControlledApplication != null)
			{
				versionNumber = uiControlledApplication.ControlledApplication.VersionNumber;
				CurrentLanguageType = uiControlledApplication.ControlledApplication.Language;
				using (var langSelect = new CultureSettings(MCCRevitUtils.GetUILanguage(versionNumber, CurrentLanguageType)))
				{
					// The handler is subscribed once per successful load, and derived classes can
					// override it.
					uiControlledApplication.ApplicationClosing += Application_ApplicationClosing;
					// appSettingsType needs a public parameterless constructor and must derive
					// from CommonSettings, otherwise creation or the cast throws.
					appSettings = (CommonSettings)Activator.CreateInstance(appSettingsType);
					appSettings.Initialize(checkForUpdates, uiControlledApplication);
				}
				InitializeFeatureListForModule(assembly);
				IsLoaded = true; // IsModuleLoadedOK
				return;
			}
			else
			{
				// Leaves appSettings null, so callers must check IsLoaded before using it.
				IsLoaded = false; // IsModuleLoadedOK
				appSettings = null;
			}
		}
		private void InitializeFeatureListForModule(Assembly assembly)
		{
			base.InitializeFeatureListForModule<IExternalCommand>(assembly);
		}
		// Initialization done for Toplevel Ribbon version:
		public Result InitializeModuleUIOnStartup(ApplicationSettings allSettings, UIControlledApplication application)
		{
			try
			{
				// versionNumber and CurrentLanguageType are unset until LoadModule succeeds.
				using (var langSelect = new CultureSettings(MCCRevitUtils.GetUILanguage(versionNumber, CurrentLanguageType)))
				{
					revitUI = new Revit.RevitUI(application, allSettings.RevitSettings, allSettings.AppName);
					revitUI.CreateUI();
				}
			}
			catch (Exception ex)
			{
				ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.Error, ConnectErrorCode.InitializeUIFailureToplevelMenu);
				TaskDialog.Show(allSettings.AppName, ex.Message, TaskDialogCommonButtons.Close, TaskDialogResult.Close);
				return Result.Failed;
			}
			return Result.Succeeded;
		}
		public bool TryUpdateModuleUI()
		{
			try
			{
				using (var langSelect = new CultureSettings(MCCRevitUtils.GetUILanguage(versionNumber, CurrentLanguageType)))
				{
					// If InitializeModuleUIOnStartup has not run, revitUI is null here, and the
					// resulting exception is logged and returned as false.
					revitUI.CreateUI();
				}
				return true;
			}
			catch (Exception ex)
			{
				ErrorUtils.LogMessage("Creation of an UI element has failed! " + ex?.ToString(), ConnectErrorLevel.Error);
			}
			return false;
		}
		protected virtual void Application_ApplicationClosing(object sender, ApplicationClosingEventArgs e)
		{
		}
		public override bool IsRibbonTabVisible()
		{
			// Callers on the Revit side get an exception from this method.
			throw new NotImplementedException("IsRibbonTabVisible is not implemented! Currently only used on AutoCAD side.");
		}
	}
}
