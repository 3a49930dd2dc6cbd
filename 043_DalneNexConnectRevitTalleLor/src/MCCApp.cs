using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Interop;

using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit.TalleLor.Settings;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace DalneNex.Connect.Revit.TalleLor
{
    public class CustomData
    {
        public string ProductCode { get; set; }

        public override string ToString()
        {
            return BelviLix.Plugins.JSonSerializeUtils.SerializeObject(this);
        }
    }

    /// <summary>
    /// Entry point for the add-in as a Revit external application. It is also the connect module
    /// identified by Key.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class MCCApp : MCCAppBase, IExternalApplication, IConnectModule
    {
        public static AppSettings AllSettings { get; private set; }

        public Result OnStartup(UIControlledApplication application)
        {
            if (IsStandalone is false)
            {
                //In case we are bootstrapped , we should not do anything
                //The bootstrap is handling the initialization
                return Result.Cancelled;
            }
            // The ribbon UI is built only if settings loaded. A failed load returns Failed without
            // creating any buttons.
            return InitializeOnStartup(application) is Result.Succeeded ? InitializeModuleUIOnStartup(application) : Result.Failed;
        }

        public override Result InitializeOnStartup(UIControlledApplication application, bool checkForUpdates = true)
        {

            try
            {
                LoadModule(checkForUpdates, out AppSettings settings, new object[] { application });
                // The static is assigned only after LoadModule returns without throwing. A failure
                // leaves the previous value in place, which may be null.
                AllSettings = settings;
            }
            catch (Exception e)
            {
                ErrorUtils.LogMessage(e.ToString(), Common.Enums.ConnectErrorLevel.Critical, Common.Enums.ConnectErrorCode.CommandStarterStartStage);
                // AllSettings may still be null here when loading failed on first start, so the
                // dialog title falls back to the module Key.
                TaskDialog.Show(AllSettings?.AppName ?? Key, e.Message, TaskDialogCommonButtons.Close, TaskDialogResult.Close);
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Updates ALL feature infos message, product codes and tests for changes. Then if it is necessary updates the UI.
        /// </summary>
        /// <param name="featureInfos">Feature infos that make up all the product codes that this application currently supports. Clean new information.</param>
        /// <returns>Whether all data and UI are up to date.</returns>
        public override bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos)
        {
            // this method try to apply new information for product codes, if there is no error, it also checks for changes. If there are changes, tries to update the UI
            ApplyChanges(featureInfos);
            // Feature infos are copied onto the buttons before the UI refresh, so
            // TryUpdateModuleUI works from the new values.
            AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            return TryUpdateModuleUI();
        }

        public override Result InitializeModuleUIOnStartup(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos = null)
        {
            // With no feature infos, the buttons keep the hardcoded values applied during settings
            // initialization.
            if (featureInfos is not null)
            {
               AllSettings.ApplyFeatureInfosToButtons(featureInfos); // this is the first time, that we know about product codes
            }
           return InitializeModuleUIOnStartup(AllSettings, application);
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        #region IConnectModule

        public override string Key { get; protected set; } = "TalleLor";

        #endregion IConnectModule
    }
}
