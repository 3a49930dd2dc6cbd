using System;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Revit.Extensions.Settings;
using RenriRix.Data;

namespace DalneNex.Connect.Revit.Extensions.Commands
{
    /// <summary>
    /// This is a Base Abstarct External Command Class for proxy commands.
    /// It creates the real command from the static property "RealType" of the derived type
    /// and forwards the command and the feature operations to it.
    /// </summary>
    public abstract class ProxyCommandBase : IExternalCommand, IConnectFeature
    {
        #region Static Reflection

        /// <summary>
        /// Value is "RealType"
        /// Well-Known members of static type of <see cref="StaticRealTypeOfDerivedType"/>
        /// </summary>
        public const string StaticRealTypeOfDerivedTypePropertyName = "RealType";

        #region StaticRealType

        /// <summary>
        /// <see cref="PropertyInfo"/> for <see cref="StaticRealTypeOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "RealType" of Derived Type
        /// </summary>
        private PropertyInfo StaticRealTypeOfDerivedTypeProperty_m;

        /// <summary>
        /// Get <see cref="PropertyInfo"/> for <see cref="StaticRealTypeOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "RealType" of Derived Type
        /// </summary>
        private PropertyInfo StaticRealTypeOfDerivedTypeProperty => StaticRealTypeOfDerivedTypeProperty_m ?? (StaticRealTypeOfDerivedTypeProperty_m = GetType().GetProperty(StaticRealTypeOfDerivedTypePropertyName, BindingFlags.Public | BindingFlags.Static));

        /// <summary>
        /// Static Property Proxy for Static Property "RealType" of Derived Type
        /// </summary>
        public Type StaticRealTypeOfDerivedType
        {
            // "RealType" must be a public static Type declared on the concrete proxy type. Without
            // it the PropertyInfo is null and this throws.
            get => StaticRealTypeOfDerivedTypeProperty.GetValue(this) as Type;
            private set => StaticRealTypeOfDerivedTypeProperty.SetValue(this, value);
        }
        #endregion StaticRealType

        #region StaticFeatureInfo

        /// <summary>
        /// <see cref="PropertyInfo"/> for <see cref="DynamicCommandBase.StaticFeatureInfoOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "FeatureInfo" of Derived Type
        /// </summary>
        private PropertyInfo StaticFeatureInfoOfDerivedTypeProperty_m;

        /// <summary>
        /// Get <see cref="PropertyInfo"/> for <see cref="DynamicCommandBase.StaticFeatureInfoOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "FeatureInfo" of Derived Type
        /// </summary>
        private PropertyInfo StaticFeatureInfoOfDerivedTypeProperty =>
            StaticFeatureInfoOfDerivedTypeProperty_m ?? (StaticFeatureInfoOfDerivedTypeProperty_m = GetType().GetProperty("FeatureInfo", BindingFlags.Public | BindingFlags.Static));
        #endregion StaticFeatureInfo
        #endregion Static Reflection

        #region Real Command
        /// <summary>
        /// The backing field for <see cref="RealCommand"/>.
        /// </summary>
        public DynamicCommandBase _RealCommand;

        /// <summary>
        /// The real command.
        /// </summary>
        public DynamicCommandBase RealCommand
        {
            get
            {
                // Created lazily once. If creation fails, the error is reported, the field stays
                // null, and the next access tries again.
                if (_RealCommand is null)
                {
                    try
                    {
                        // This runs the DynamicCommandBase constructor, so the real type's static
                        // members must already be set. A null type throws and is caught below. A
                        // type that is not a DynamicCommandBase gives null through "as".
                        _RealCommand = System.Activator.CreateInstance(StaticRealTypeOfDerivedType) as DynamicCommandBase;
                    }
                    catch (Exception e)
                    {
                        ErrorUtils.HandleError(e, ConnectErrorLevel.FatalError, ConnectErrorCode.CmdActivation);
                    }
                }
                return _RealCommand;
            }
        }
        #endregion Real Command

        #region Default Feature Info

        /// <summary>
        /// Counter used to make the keys of default feature infos unique.
        /// </summary>
        private static int DefaultFeatureInfoCounter;

        /// <summary>
        /// Creates a new disabled and hidden feature info with a unique "Unknown" key.
        /// </summary>
        public static ConnectFeatureInfo NewDefaultFeatureInfo
        {
            get
            {
                // Every get builds a new object and a new key. The counter is pre-incremented, so
                // the first key is Unknown_1 and the next Unknown_2.
                var featureInfo = new ConnectFeatureInfo
                {
                    ModuleKey = "Unknown",
                    Key = string.Format("Unknown_{0}", ++DefaultFeatureInfoCounter),
                    ManufacturerName = "Unknown",
                    FeatureGroupKey = "Unknown",
                    HelpKey = "Unknown",
                    IsEnabled = false,
                    IsVisible = false,
                    IsEnabledByDefault = false,
                    IsEnabledByUser = false,
                    UseToken = false,
                };
                return featureInfo;
            }
        }
        #endregion Default Feature Info

        #region IExternalCommand Members

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // A real command that could not be created throws here; the catch reports it and
                // the method returns Failed.
                return RealCommand.Execute(commandData, ref message, elements);
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.FatalError, ConnectErrorCode.General, true);
            }
            return Result.Failed;
        }
        #endregion IExternalCommand Members

        #region IConnectFeature Members

        /// <summary>
        /// These forwarders throw NullReferenceException when the real command is null, whereas the
        /// Start methods return false.
        /// </summary>
        public bool IsEnabled => RealCommand.IsEnabled;

        public ConnectFeatureInfo Info => RealCommand.Info;

        public bool HideBrowserDuringStartPreOperation => RealCommand.HideBrowserDuringStartPreOperation;

        public event FeatureInvokeHandler OnFeatureInvoked
        {
            add => RealCommand.OnFeatureInvoked += value;
            remove => RealCommand.OnFeatureInvoked -= value;
        }

        public bool StartPreOperation(params object[] parameters)
        {
            try
            {
                // Returns false when the real command could not be created.
                if (RealCommand != null)
                {
                    return RealCommand.StartPreOperation(parameters);
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.Default, ConnectErrorCode.Cmd_OperationCanceledException);
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.FatalError, ConnectErrorCode.General, true);
            }
            return false;
        }

        public T GetProductSelection<T>() where T : ProductSelectionBase
        {
            // Always returns default(T), which is null for this reference type constraint.
            return default(T);
        }

        public bool TryStartPreOperation(params object[] parameters)
        {
            // The Try variants behave the same as the plain methods, which already catch
            // exceptions and return false.
            return StartPreOperation(parameters);
        }

        public bool StartOperation(params object[] parameters)
        {
            try
            {
                if (RealCommand != null)
                {
                    return RealCommand.StartOperation(parameters);
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.Default, ConnectErrorCode.FStartOp_OperationCanceledException);
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.FatalError, ConnectErrorCode.General, true);
            }
            return false;
        }

        public bool TryStartOperation(params object[] parameters)
        {
            return StartOperation(parameters);
        }

        public bool StartPostOperation(params object[] parameters)
        {
            try
            {
                if (RealCommand != null)
                {
                    return RealCommand.StartPostOperation(parameters);
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.Default, ConnectErrorCode.FStartPostOp_OperationCanceledException);
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorLevel.FatalError, ConnectErrorCode.General, true);
            }
            return false;
        }

        public bool TryStartPostOperation(params object[] parameters)
        {
            return StartPostOperation(parameters);
        }
        #endregion IConnectFeature Members
    }
}
