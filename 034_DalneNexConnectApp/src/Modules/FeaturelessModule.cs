/*
 * Lets a manufacturer module with no features of its own start in one of two ways. Revit calls
 * OnStartup when the module runs standalone, while the Connect application calls
 * InitializeOnStartup and InitializeModuleUIOnStartup itself. Loading fills AllSettings with
 * settings named after Key, and every later step reads AllSettings, so the UI and update methods
 * need a successful InitializeOnStartup first.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit;

namespace DalneNex.Connect.App.Modules
{
    /// <summary>
    /// A manufacturer's module that holds no features of its own, in the pattern of the modules
    /// 042-046: loaded by the Connect application, or on its own when Revit starts it.
    /// </summary>
    public abstract class FeaturelessModule : MCCAppBase, IExternalApplication, IConnectModule
    {
        public ModuleSettings AllSettings { get; private set; }

        public Result OnStartup(UIControlledApplication application)
        {
            // When the module isn't standalone, Revit's own startup call does nothing and returns
            // Cancelled.
            if (!IsStandalone)
            {
                return Result.Cancelled;
            }
            // The UI is built only after loading succeeds; a failed load returns Failed and adds
            // no UI, and featureInfos is left null here.
            return InitializeOnStartup(application, true) == Result.Succeeded ? InitializeModuleUIOnStartup(application) : Result.Failed;
        }

        public override Result InitializeOnStartup(UIControlledApplication application, bool checkForUpdates)
        {
            try
            {
                // An exception from loading is logged as critical with ModuleLoadFailed and
                // becomes Failed, and AllSettings is then not assigned. With Key "X", the app name
                // becomes "X BelviLix Connect".
                LoadModule<ModuleSettings>(checkForUpdates, out ModuleSettings settings, application);
                settings.AppName = $"{Key} BelviLix Connect";
                settings.ManufacturerName = Key;
                settings.RevitSettings.PanelName = Key;
                AllSettings = settings;
            }
            catch (Exception ex)
            {
                ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.Critical, ConnectErrorCode.ModuleLoadFailed);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        public override bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos)
        {
            // Changes are applied first, then the buttons take the feature infos, and only then is
            // the UI rebuilt, so the rebuilt UI reflects both.
            ApplyChanges(featureInfos);
            AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            return TryUpdateModuleUI();
        }

        public override Result InitializeModuleUIOnStartup(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos = null)
        {
            AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            return InitializeModuleUIOnStartup(AllSettings, application);
        }

        public Result OnShutdown(UIControlledApplication application) => Result.Succeeded;
    }
}
