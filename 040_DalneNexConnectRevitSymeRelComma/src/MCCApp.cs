using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit.SymeRel.Settings;

namespace DalneNex.Connect.Revit.SymeRel
{
    /// <summary>
    /// The SymeRel module: kitchen hood selection and insertion (in the pattern of the Bratano module).
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class MCCApp : MCCAppBase, IExternalApplication, IConnectModule
    {
        public override string Key { get; protected set; } = "SymeRel";

        public static AppSettings AllSettings { get; private set; }

        public Result OnStartup(UIControlledApplication application)
        {
            if (!IsStandalone)
            {
                return Result.Cancelled;
            }
            return InitializeOnStartup(application, true) == Result.Succeeded ? InitializeModuleUIOnStartup(application) : Result.Failed;
        }

        public override Result InitializeOnStartup(UIControlledApplication application, bool checkForUpdates)
        {
            try
            {
                LoadModule<AppSettings>(checkForUpdates, out var appSettings, application);
                AllSettings = appSettings;
            }
            catch (Exception ex)
            {
                ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.Critical, ConnectErrorCode.Module_Initialization_Failed);
                TaskDialog.Show(AllSettings?.AppName ?? "SymeRel BelviLix Connect", ex.Message, TaskDialogCommonButtons.Close, TaskDialogResult.Close);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        public override bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos)
        {
            ApplyChanges(featureInfos);
            AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            return TryUpdateModuleUI();
        }

        public override Result InitializeModuleUIOnStartup(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos = null)
        {
            if (featureInfos != null)
            {
                AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            }
            return InitializeModuleUIOnStartup((ApplicationSettings)AllSettings, application);
        }

        public Result OnShutdown(UIControlledApplication application) => Result.Succeeded;
    }
}
