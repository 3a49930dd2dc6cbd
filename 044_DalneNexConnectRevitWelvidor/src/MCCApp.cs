/*
 * Serves as the Revit add-in entry point for this module. Startup runs in two steps:
 * InitializeOnStartup loads the module and stores its settings in the static AllSettings, and only
 * then does InitializeModuleUIOnStartup build the UI from those settings. The command classes in
 * this module read AllSettings when they are constructed. Later feature updates are applied to the
 * base state first, then to the button settings, and the UI is refreshed last.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;
using System;
using System.Collections.Generic;

namespace DalneNex.Connect.Revit.Welvidor
{
    [Transaction(TransactionMode.Manual)]
    public class MCCApp : MCCAppBase, IExternalApplication, IConnectModule
    {
        /// <summary>
        /// Set by the constructor, so it holds the most recently constructed instance.
        /// </summary>
        internal static MCCApp Instance { get; private set; }

        public override string Key { get; protected set; } = "DalneNex";

        public MCCApp()
        {
            Instance = this;
        }

        public static AppSettings AllSettings { get; private set; }

        public Result OnStartup(UIControlledApplication application)
        {
            // When the module is not standalone, Revit gets Cancelled here and no loading or UI
            // work is done.
            if (!IsStandalone) return Result.Cancelled;

            if (InitializeOnStartup(application, true) == Result.Succeeded)
            {
                return InitializeModuleUIOnStartup(application);
            }
            return Result.Failed;
        }

        /// <summary>
        /// Whatever goes wrong while loading is logged and shown to the user, and Failed is
        /// returned instead of the exception.
        /// </summary>
        public override Result InitializeOnStartup(UIControlledApplication application, bool checkForUpdates)
        {
            try
            {
                LoadModule(checkForUpdates, out AppSettings settings, application);
                AllSettings = settings;
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                ErrorUtils.LogMessage(ex.ToString(), Common.Enums.ConnectErrorLevel.Error, Common.Enums.ConnectErrorCode.ModuleStartupFailure);
                // If loading failed before AllSettings was ever assigned, the dialog title falls
                // back to Key, "DalneNex".
                TaskDialog.Show(AllSettings?.AppName ?? Key, ex.Message, TaskDialogCommonButtons.Close, TaskDialogResult.Close);
                return Result.Failed;
            }
        }

        /// <summary>
        /// Expects AllSettings to be set already, because it is used on both paths. When
        /// featureInfos is null, the buttons keep their loaded settings.
        /// </summary>
        public override Result InitializeModuleUIOnStartup(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos = null)
        {
            if (featureInfos != null)
            {
                AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            }
            return base.InitializeModuleUIOnStartup(AllSettings, application);
        }

        /// <summary>
        /// The order matters: the base state takes the changes first, then the button settings, and
        /// only then is the UI refreshed.
        /// </summary>
        public override bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos)
        {
            base.ApplyChanges(featureInfos);
            AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            return base.TryUpdateModuleUI();
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        protected override void Application_ApplicationClosing(object sender, ApplicationClosingEventArgs e)
        {
        }
    }
}
