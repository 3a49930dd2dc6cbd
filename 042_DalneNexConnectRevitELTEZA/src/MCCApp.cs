/*
 * Registers the ELTEZA module as a Revit external application. On startup it loads the module
 * settings into the static AllSettings, then builds the ribbon UI from them. AllSettings is shared
 * state that the other members, and other classes of the module, read only after
 * InitializeOnStartup has set it, so that step must run before UI setup or feature updates.
 * Feature information, when supplied, is applied to the button settings before the UI is generated
 * or refreshed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;
using System.Collections.Generic;
using System.Windows;


namespace DalneNex.Connect.Revit.ELTEZA
{
    [Transaction(TransactionMode.Manual)]
    public class MCCApp : MCCAppBase, IExternalApplication, IConnectModule
    {
        /// <summary>
        /// Stays null until LoadModule succeeds; members that dereference it assume startup has
        /// already run.
        /// </summary>
        public static Settings.AppSettings AllSettings { get; private set; }

        public override string Key { get; protected set; } = "ELTEZA";

        public Result OnStartup(UIControlledApplication application)
        {
            // When not running standalone, startup stops here with Cancelled and neither loads
            // settings nor builds the UI.
            if (!IsStandalone)
                return Result.Cancelled;

            if (InitializeOnStartup(application, true) != Result.Succeeded)
                return Result.Failed;

            return InitializeModuleUIOnStartup(application);
        }

        public override Result InitializeOnStartup(UIControlledApplication application, bool checkForUpdates)
        {
            try
            {
                LoadModule(checkForUpdates, out Settings.AppSettings settings, application);
                AllSettings = settings;

            }
            catch (System.Exception ex)
            {
                var errorCode = Common.Enums.ConnectErrorCode.MCC_Load;
                ErrorUtils.LogMessage(ex.ToString(), Common.Enums.ConnectErrorLevel.Critical, errorCode);
                // AllSettings may still be null if LoadModule threw before assigning it, so the
                // dialog title falls back to Key.
                TaskDialog.Show(AllSettings?.AppName ?? Key, ex.Message, TaskDialogCommonButtons.Close, TaskDialogResult.Close);
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        public override bool TryUpdateModuleFeaturesAndUI(List<Common.Data.ConnectFeatureInfo> featureInfos)
        {
            //First make sure that the features are up to date
            ApplyChanges(featureInfos);

            //Apply changes to the RevitButtons based on the features
            AllSettings.ApplyFeatureInfosToButtons(featureInfos);

            return TryUpdateModuleUI();
        }

        public override Result InitializeModuleUIOnStartup(UIControlledApplication application, List<Common.Data.ConnectFeatureInfo> featureInfos = null)
        {
            //If featureInfos are given use that information to configure the appSettings

            if (featureInfos != null)
            {
                AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            }

            //Generate the user interface.
            return base.InitializeModuleUIOnStartup(AllSettings, application);
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
