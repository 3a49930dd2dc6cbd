/*
 * Revit external application entry point for the Bratano module. OnStartup proceeds only in
 * standalone mode. It loads AppSettings through LoadModule and keeps the result in the static
 * AllSettings, which commands read for AppName and feature settings. Only after that succeeds does
 * it build the ribbon UI. Later feature updates pass through TryUpdateModuleFeaturesAndUI, which
 * applies them to the application and its buttons before refreshing the UI.
 */
using System.Collections.Generic;

namespace DalneNex.Connect.Revit.Bratano
{
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;
    using DalneNex.Connect.Common;
    using DalneNex.Connect.Common.Data;
    using DalneNex.Connect.Common.Enums;
    using DalneNex.Connect.Common.Interfaces;
    using DalneNex.Connect.Common.Product;
    using DalneNex.Connect.Revit.Bratano.Settings;
    using Application = Autodesk.Revit.UI.UIControlledApplication;

    /// <summary>
    /// Application entry point
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class MCCApp : MCCAppBase, Autodesk.Revit.UI.IExternalApplication, IConnectModule
    {
        /// <summary>
        /// The key
        /// </summary>
        public override string Key { get; protected set; } = "Bratano";


        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <value>The settingss.</value>
        public static AppSettings AllSettings { get; private set; }

        public Autodesk.Revit.UI.Result OnStartup(Autodesk.Revit.UI.UIControlledApplication application)
        {
            // When not standalone, neither settings nor UI are created here and Revit is told
            // Cancelled.
            if (!IsStandalone) {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // Settings load with update checking enabled; the ribbon is built only when that load
            // succeeded, because buttons come from AllSettings.
            if (this.InitializeOnStartup(application, true) == Result.Succeeded) {
                return this.InitializeModuleUIOnStartup(application);
            }

            return Autodesk.Revit.UI.Result.Failed;
        }

        /// <summary>
        /// Initialize on startup
        /// </summary>
        public override Autodesk.Revit.UI.Result InitializeOnStartup(
            Autodesk.Revit.UI.UIControlledApplication application, 
            bool checkForUpdates)
        {
            try {
                LoadModule<AppSettings>(checkForUpdates, out var appSettings, application);
                // Assigned only after LoadModule returns, so on failure AllSettings keeps its
                // previous value, which is null on a first start.
                AllSettings = appSettings;
            } catch (Exception ex) {
                ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.Critical, ConnectErrorCode.Module_Initialization_Failed);
                // Because AllSettings may still be null after a failed load, the dialog title
                // falls back to the literal name.
                TaskDialog.Show(AllSettings?.AppName ?? "Bratano BelviLix Connect", ex.Message, TaskDialogCommonButtons.Close, TaskDialogResult.Close);
                return Autodesk.Revit.UI.Result.Failed;
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Try update module features and UI
        /// </summary>
        /// <param name="featureInfos"></param>
        /// <returns></returns>
        public override bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos)
        {
            //Apply FeatureInfos to MCC Application
            ApplyChanges(featureInfos);
            //Apply FeatureInfos to module Buttons
            AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            // Order matters: feature infos go to the application, then to the buttons, and only
            // then is the UI refreshed to show them.
            return TryUpdateModuleUI();
        }

        /// <summary>
        /// Initialize module UI
        /// </summary>
        /// <param name="featureInfos"></param>
        /// <returns></returns>
        public override Autodesk.Revit.UI.Result InitializeModuleUIOnStartup(Autodesk.Revit.UI.UIControlledApplication application, List<ConnectFeatureInfo> featureInfos = null)
        {
            // A null list keeps the button state set during settings initialization.
            if (featureInfos != null) {
                AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            }
            // The cast to the base ApplicationSettings selects the base-class overload that builds
            // the UI.
            return InitializeModuleUIOnStartup((ApplicationSettings)AllSettings, application);
        }

        public Autodesk.Revit.UI.Result OnShutdown(Autodesk.Revit.UI.UIControlledApplication application)
        {
            // Nothing to release on shutdown.
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
