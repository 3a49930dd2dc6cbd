/*
 * Base class for Revit external applications whose concrete subclasses are emitted at run time,
 * one per extension module. It reaches the subclass's public static AllSettings property by
 * reflection, which gives both the settings type and the place where startup stores the loaded
 * settings. OnStartup calls InitializeOnStartup and then InitializeModuleUIOnStartup. The UI step
 * reads the settings stored by the first step, so the order matters. Module-specific startup work
 * is delegated to InitializeDelegate, whose boolean result decides success.
 */
using System;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit.Extensions.Settings;

namespace DalneNex.Connect.Revit.Extensions
{
    [Transaction(TransactionMode.Manual)]
    public class DynamicMCCAppBase : MCCAppBase, IExternalApplication, IConnectModule
    {
        public const string StaticAllSettingsOfDerivedTypePropertyName = "AllSettings";

        private PropertyInfo StaticAllSettingsOfDerivedTypeProperty_m;
        /// <summary>
        /// Looked up once on the runtime type (GetType, not this class) and cached; only public
        /// static properties match.
        /// </summary>
        private PropertyInfo StaticAllSettingsOfDerivedTypeProperty
            => StaticAllSettingsOfDerivedTypeProperty_m ?? (StaticAllSettingsOfDerivedTypeProperty_m = GetType().GetProperty(StaticAllSettingsOfDerivedTypePropertyName, BindingFlags.Static | BindingFlags.Public));

        /// <summary>
        /// The property is static, so GetValue and SetValue ignore the instance passed; all
        /// instances of one generated type share the value, while each generated type keeps its
        /// own.
        /// </summary>
        public DynamicAppSettingsBase StaticAllSettingsOfDerivedType { get => StaticAllSettingsOfDerivedTypeProperty.GetValue(this) as DynamicAppSettingsBase; private set => StaticAllSettingsOfDerivedTypeProperty.SetValue(this, value); }
        public virtual Type AllSettingsType => StaticAllSettingsOfDerivedTypeProperty.PropertyType;

        public InitializeExtensionDelegate InitializeDelegate { get; set; }

        public DynamicMCCAppBase()
        { }

        public DynamicMCCAppBase(string key)
        {
            Key = key;
        }

        /// <summary>
        /// The initializer runs before any constructor body, so the key constructor replaces this
        /// value; otherwise each instance gets "Dynamic " followed by a fresh hyphenated GUID.
        /// </summary>
        public override string Key { get; protected set; } = "Dynamic " + Guid.NewGuid().ToString("D");

        public Result OnStartup(UIControlledApplication application)
        {
            if (!IsStandalone)
            {
                return Result.Cancelled;
            }
            var initializationResult = InitializeOnStartup(application, true);
            if (initializationResult == Result.Succeeded)
            {
                return InitializeModuleUIOnStartup(application);
            }
            return Result.Failed;
        }

        public override Result InitializeOnStartup(UIControlledApplication application, bool checkForUpdates)
        {
            try
            {
                // Initialization of CommonSettings
                LoadModule(checkForUpdates, AllSettingsType, out CommonSettings settings, application);

                // The dynamic cast converts to DynamicAppSettingsBase at run time; if settings is
                // not of that type the binder throws, which the catch below handles.
                StaticAllSettingsOfDerivedType = (dynamic)settings;
                // DynamicInvoke takes the arguments as an array, and the single parameter is
                // params object[], so the application is wrapped twice and Initialize receives
                // args = { application }.
                if (!(bool)InitializeDelegate?.DynamicInvoke(new object[] { new object[] { application } }))
                {
                    return Result.Failed;
                }

            }
            catch (Exception e)
            {
                ErrorUtils.LogMessage(e.ToString(), ConnectErrorLevel.Critical, ConnectErrorCode.DynamicAssemblyLoading);
                // Runs after a failure, so if settings were never assigned, the dialog title
                // falls back to the module key.
                TaskDialog.Show((StaticAllSettingsOfDerivedTypeProperty?.GetValue(this) as DynamicAppSettingsBase)?.AppName ?? Key, e.Message, TaskDialogCommonButtons.Close, TaskDialogResult.Close);
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        public override Result InitializeModuleUIOnStartup(UIControlledApplication application, System.Collections.Generic.List<ConnectFeatureInfo> featureInfos = null)
        {
            // Update StaticAllSettingsOfDerivedType.AllButtons with latest configuration.
            if (featureInfos != null)
            {
                StaticAllSettingsOfDerivedType.ApplyFeatureInfosToButtons(featureInfos);
            }
            // Hands the stored settings to the base overload, so InitializeOnStartup must have
            // succeeded first.
            return base.InitializeModuleUIOnStartup(StaticAllSettingsOfDerivedType, application);
        }

        public override bool TryUpdateModuleFeaturesAndUI(System.Collections.Generic.List<ConnectFeatureInfo> featureInfos)
        {
            ApplyChanges(featureInfos); // Apply changes to config-file
            StaticAllSettingsOfDerivedType.ApplyFeatureInfosToButtons(featureInfos); // Update StaticAllSettingsOfDerivedType.AllButtons with latest configuration.
            return TryUpdateModuleUI(); // Reloading the UI to let the changes take effect
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        public delegate bool InitializeExtensionDelegate(params object[] args);
    }
}
