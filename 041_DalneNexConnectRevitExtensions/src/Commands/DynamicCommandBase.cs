using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Extension.Data;
using DalneNex.Connect.Extension.Interfaces;
using DalneNex.Connect.Revit.Commands;
using DalneNex.Connect.Revit.Extensions.Settings;
using DalneNex.Connect.Revit.UI;
using DalneNex.Connect.Integration.Data;
using RenriRix.Data;
using RenriRix.Handlers;
using RenriRix.Utils;

namespace DalneNex.Connect.Revit.Extensions.Commands
{
    /// <summary>
    /// This is a Base Abstarct External Command Class which can be used by all the Extensions Commands. 
    /// It has two phases.
    /// 1st is PreOperation which call the common initializations methods. 
    /// 2nd is Operation which should contains command spesific functionalities.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public abstract class DynamicCommandBase : CommandBase, IExternalCommand, IConnectFeature, IFeatureContext
    {
        #region Static Reflection

        /// <summary>
        /// Value is "FeatureInfo"
        /// Well-Known members of static type of <see cref="StaticFeatureInfoOfDerivedType"/>
        /// </summary>
        public const string StaticFeatureInfoOfDerivedTypePropertyName = "FeatureInfo";

        /// <summary>
        /// Value is "MCCAppType"
        /// Well-Known members of static type of <see cref="StaticFeatureInfoOfDerivedType"/>
        /// </summary>
        public const string StaticMCCAppTypeOfDerivedTypePropertyName = "MCCAppType";

        /// <summary>
        /// Value is "ProxyCommandType"
        /// Well-Known members of static type of <see cref="StaticProxyCommandTypeOfDerivedType"/>
        /// </summary>
        public const string StaticProxyCommandTypeOfDerivedTypePropertyName = "ProxyCommandType";

        #region StaticFeatureInfo

        /// <summary>
        /// <see cref="PropertyInfo"/> for <see cref="StaticFeatureInfoOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "FeatureInfo" of Derived Type
        /// </summary>
        private PropertyInfo StaticFeatureInfoOfDerivedTypeProperty_m;

        /// <summary>
        /// Get <see cref="PropertyInfo"/> for <see cref="StaticFeatureInfoOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "FeatureInfo" of Derived Type
        /// </summary>
        private PropertyInfo StaticFeatureInfoOfDerivedTypeProperty =>
            StaticFeatureInfoOfDerivedTypeProperty_m ?? (StaticFeatureInfoOfDerivedTypeProperty_m = GetType().GetProperty(StaticFeatureInfoOfDerivedTypePropertyName, BindingFlags.Public | BindingFlags.Static));

        /// <summary>
        /// Static Property Proxy for Static Property "FeatureInfo" of the StaticType
        /// Static type defined in Static Property "MCCAppType" and "PanelName" or "FeatureGroup" which is referenced from this object
        /// </summary>
        public ConnectDynamicFeatureInfo StaticFeatureInfoOfDerivedType
        {
            // The value lives in the public static "FeatureInfo" of the concrete command type.
            // Setting it changes the info for every instance of that type.
            get => StaticFeatureInfoOfDerivedTypeProperty.GetValue(this) as ConnectDynamicFeatureInfo;
            set => StaticFeatureInfoOfDerivedTypeProperty.SetValue(this, value);
        }

        /// <summary>
        /// <inheritdoc cref="ConnectFeatureBase.Info"/>
        /// <br/>Getting <see cref="FeatureInfo"/> for Derived Type
        /// </summary>
        public override ConnectFeatureInfo Info
        {
            get => StaticFeatureInfoOfDerivedType;
            // A value that is already a ConnectDynamicFeatureInfo is stored as is. Any other value
            // goes through TypeUtils.ToDerived before being stored in the shared static.
            set => StaticFeatureInfoOfDerivedType = (value is ConnectDynamicFeatureInfo dynamicFeatureInfo) ? dynamicFeatureInfo : TypeUtils.ToDerived<ConnectFeatureInfo, ConnectDynamicFeatureInfo>(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        #endregion StaticFeatureInfo

        #region StaticMCCAppType

        /// <summary>
        /// <see cref="PropertyInfo"/> for <see cref="StaticMCCAppTypeOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "MCCAppType" of Derived Type
        /// </summary>
        private PropertyInfo StaticMCCAppTypeOfDerivedTypeProperty_m;

        /// <summary>
        /// Get <see cref="PropertyInfo"/> for <see cref="StaticMCCAppTypeOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "MCCAppType" of Derived Type
        /// </summary>
        private PropertyInfo StaticMCCAppTypeOfDerivedTypeProperty =>
            StaticMCCAppTypeOfDerivedTypeProperty_m ?? (StaticMCCAppTypeOfDerivedTypeProperty_m = GetType().GetProperty(StaticMCCAppTypeOfDerivedTypePropertyName, BindingFlags.Public | BindingFlags.Static));

        /// <summary>
        /// Static Property Proxy for Static Property "MCCAppType" of TargetType of StaticType
        /// </summary>
        public Type StaticMCCAppTypeOfDerivedType
        {
            // "MCCAppType" must be a public static Type declared on the concrete command type, or
            // this getter throws.
            get => StaticMCCAppTypeOfDerivedTypeProperty.GetValue(this) as Type;
            private set => StaticMCCAppTypeOfDerivedTypeProperty.SetValue(this, value);
        }

        /// <summary>
        /// Backing Field for <see cref="MCCAppSettings"/>
        /// Static Property "AllSettings" of <see cref="StaticMCCAppTypeOfDerivedType"/>
        /// </summary>
        private DynamicAppSettingsBase MCCAppSettings_m;

        /// <summary>
        /// Get static property "MCCAppSettings" from the type specified in Static Property "MCCAppType"
        /// </summary>
        public DynamicAppSettingsBase MCCAppSettings
        {
            get
            {
                // Only a non-null result is cached, so a missing or null "AllSettings" is looked
                // up again on every access.
                if (MCCAppSettings_m is null)
                {
                    // GetValue(null) needs "AllSettings" to be static; an instance property would
                    // throw. A null MCCAppType throws before this lookup.
                    PropertyInfo AppSettingsProperty = StaticMCCAppTypeOfDerivedType.GetProperty("AllSettings");
                    if (!(AppSettingsProperty is null))
                    {
                        MCCAppSettings_m = AppSettingsProperty.GetValue(null) as DynamicAppSettingsBase;
                    }
                }
                return MCCAppSettings_m;
            }
            set => MCCAppSettings_m = value;
        }

        #endregion StaticMCCAppType

        #region StaticProxyCommandType

        /// <summary>
        /// <see cref="PropertyInfo"/> for <see cref="StaticProxyCommandTypeOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "ProxyCommandType" of Derived Type
        /// </summary>
        private PropertyInfo StaticProxyCommandTypeOfDerivedTypeProperty_m;

        /// <summary>
        /// Get <see cref="PropertyInfo"/> for <see cref="StaticProxyCommandTypeOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "ProxyCommandType" of Derived Type
        /// </summary>
        private PropertyInfo StaticProxyCommandTypeOfDerivedTypeProperty =>
            StaticProxyCommandTypeOfDerivedTypeProperty_m ?? (StaticProxyCommandTypeOfDerivedTypeProperty_m = GetType().GetProperty(StaticProxyCommandTypeOfDerivedTypePropertyName, BindingFlags.Public | BindingFlags.Static));

        /// <summary>
        /// Static Property Proxy for Static Property "ProxyCommandType" of Derived Type
        /// </summary>
        public Type StaticProxyCommandTypeOfDerivedType
        {
            get => StaticProxyCommandTypeOfDerivedTypeProperty.GetValue(this) as Type;
            private set => StaticProxyCommandTypeOfDerivedTypeProperty.SetValue(this, value);
        }

        #endregion StaticProxyCommandType

        #endregion Static Reflection

        #region DalneNex.Connect

        /// <summary>Get application name.</summary>
        protected override string AppName => MCCAppSettings.AppName;

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor reads MCCAppSettings and Info through reflection. The derived type's
        /// statics must therefore be set before any instance is created, including one created by a
        /// proxy.
        /// </summary>
        public DynamicCommandBase() : base()
        {
            // productSelection is built before InvokeOnFeatureCreated, so it already exists when
            // that call runs.
            productSelection = new ProductSelection(MCCAppSettings, Info);
            productSelection.Settings.ActiveButton.ConnInfo.Application = "extension";
            productSelection.Settings.ActiveButton.ConnInfo.IsCustom = true;

            InvokeOnFeatureCreated();
        }
        #endregion Constructor

        #region IExternalCommand Members

        /// <summary>Executes before the Execute method.</summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>status of operation. returning false can prevent methods from executing. </returns>
        public override bool StartPreOperation(params dynamic[] parameters)
        {
            // Stays false when the feature is disabled, so nothing else in the pre-operation runs.
            bool retVal = false;
            try
            {
                if (IsEnabled)
                {
                    // The context is assigned before productSelection.Initialize and the feature's
                    // own StartPreOperation. The feature can therefore reach this command from
                    // both.
                    retVal = (StaticFeatureInfoOfDerivedType?.ExtensionFeature != null);
                    if (retVal)
                    {
                        StaticFeatureInfoOfDerivedType.ExtensionFeature.Context = this;
                    }

                    // parameters[0] should be ExternalCommandData; another type passes null on. An
                    // empty array throws here and is reported as a fatal error.
                    ExternalCommandData commandData = parameters[0] as ExternalCommandData;
                    // The && short-circuits, so product selection is not initialized when there is
                    // no extension feature.
                    retVal = retVal && productSelection.Initialize(new object[] { commandData });
                    // "== true" turns a null result into false when the feature is missing.
                    retVal = retVal && StaticFeatureInfoOfDerivedType?.ExtensionFeature?.StartPreOperation(parameters) == true;
                }
            }
            catch (OperationCanceledException ex)
            {
                // System.OperationCanceledException and the Revit one are separate types, so each
                // needs its own catch. Cancellation is logged at Default level rather than as
                // fatal. Both catches must stay ahead of the general Exception catch.
                ErrorUtils.HandleError(ex, ConnectErrorLevel.Default, ConnectErrorCode.Cmd_OperationCanceledException);
                retVal = false;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.Default, ConnectErrorCode.Cmd_OperationCanceledException);
                retVal = false;
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.FatalError, ConnectErrorCode.Cmd);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>Executes the operation of the feature.</summary>
        /// <returns>status of operation. returning false can prevent methods from executing. </returns>
        public override bool StartOperation(params dynamic[] parameters)
        {
            bool retVal = false;
            try
            {
                // do not apply the changes here, because the function may be invoked part of other commands

                if (IsEnabled)
                {
                    // Returns false when the feature is disabled or has no extension feature.
                    retVal = StaticFeatureInfoOfDerivedType?.ExtensionFeature?.StartOperation(parameters) == true;
                }
            }
            catch (OperationCanceledException ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.Default, ConnectErrorCode.FStartOp_OperationCanceledException);
                retVal = false;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.Default, ConnectErrorCode.FStartOp_OperationCanceledException);
                retVal = false;
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.FatalError, ConnectErrorCode.FStartOp);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>Executes after the Execute method.</summary>
        /// <returns>status of operation. returning false can prevent methods from executing. </returns>
        public override bool StartPostOperation(params dynamic[] parameters)
        {
            bool retVal = false;
            try
            {
                if (IsEnabled)
                {
                    // As in StartOperation, a missing extension feature yields false instead of
                    // throwing.
                    retVal = StaticFeatureInfoOfDerivedType?.ExtensionFeature?.StartPostOperation(parameters) == true;
                }

                // do not apply the changes here, because the function may be invoked part of other commands
            }
            catch (OperationCanceledException ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.Default, ConnectErrorCode.FStartPostOp_OperationCanceledException);
                retVal = false;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.Default, ConnectErrorCode.FStartPostOp_OperationCanceledException);
                retVal = false;
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.FatalError, ConnectErrorCode.FStartPostOp);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Revit calls Execute through IExternalCommand; this explicit implementation hands the
        /// call to CommandBase.Execute.
        /// </summary>
        Autodesk.Revit.UI.Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return base.Execute(commandData, ref message, elements);
        }
        #endregion
        #region Connect product selection extensions

        public bool Browse()
        {
            // Each Browse variant clears the other target field, so a URL or sub page from an
            // earlier call does not carry over.
            productSelection.Settings.ActiveButton.ConnInfo.LandingPageUrl = null;
            productSelection.Settings.ActiveButton.ConnInfo.SubPage = null;
            return productSelection.BrowseCustom(GetCustomFunctionInvokeHandler());
        }

        public bool Browse(string parameters)
        {
            productSelection.Settings.ActiveButton.ConnInfo.LandingPageUrl = null;
            productSelection.Settings.ActiveButton.ConnInfo.SubPage = parameters;
            return productSelection.BrowseCustom(GetCustomFunctionInvokeHandler());
        }

        public bool BrowseTo(string url)
        {
            productSelection.Settings.ActiveButton.ConnInfo.LandingPageUrl = url;
            productSelection.Settings.ActiveButton.ConnInfo.SubPage = null;
            return productSelection.BrowseCustom(GetCustomFunctionInvokeHandler());
        }

        private CustomFunctionInvokeHandler GetCustomFunctionInvokeHandler()
        {
            // With no subscriber at the time of browsing, no handler is passed for that whole
            // browse. If there was one, the lambda reads the current subscribers on each invoke.
            if (_OnFunctionInvoke == null) { return null; }
            return (function, response) =>
            {
                FunctionInvokeEventArgs functionInvokeEventArgs = new FunctionInvokeEventArgs(function, response);
                try
                {
                    // A throwing handler is logged and swallowed. IsHandled is still checked
                    // afterwards, so anything the handler set before throwing is returned.
                    _OnFunctionInvoke(this, functionInvokeEventArgs);
                }
                catch (Exception ex)
                {
                    ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.Default);
                }
                // null tells the caller the function was not handled.
                if (!functionInvokeEventArgs.IsHandled)
                {
                    return null;
                }
                return new CustomFunctionInvokeResult
                {
                    ResultData = functionInvokeEventArgs.ResultData,
                    ReturnValue = functionInvokeEventArgs.ReturnValue,
                    CloseDialog = functionInvokeEventArgs.CloseBrowser
                };
            };
        }

        private event FunctionInvokeEventHandler _OnFunctionInvoke;
        /// <summary>
        /// add ignores a delegate that is already subscribed, so subscribing twice still gives one
        /// call. remove takes one subscription off.
        /// </summary>
        public event FunctionInvokeEventHandler OnFunctionInvoke { add { if (_OnFunctionInvoke == null || !_OnFunctionInvoke.GetInvocationList().Contains(value)) { _OnFunctionInvoke += value; } } remove { _OnFunctionInvoke -= value; } }

        /// <summary>
        /// null when productSelection is null.
        /// </summary>
        public object Result => productSelection?.CustomData;
        #endregion
    }
}
