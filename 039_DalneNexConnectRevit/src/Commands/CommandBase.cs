/*
 * Runs a Revit feature in three steps, pre-operation, operation and post-operation, each wrapped
 * so that exceptions become logged errors and each attempt raises a feature-invoked event with its
 * step and status. Execute is the entry point. Inside the configured UI culture it either chains
 * the steps itself when the command is standalone, or raises an Executing event. The pre-operation
 * may subscribe to product instance and symbol creation events, and derived commands react through
 * the two overridable handlers.
 */
using System;
using RenriRix.Utils;
using System.Linq;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Extensions;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit.Events;
using DalneNex.Connect.Revit.Product;
using RenriRix;
using RenriRix.Data;
using MCREV_API.Models;
using static Autodesk.Revit.UI.Result;
using static DalneNex.Connect.Common.Enums.ConnectErrorCode;
using static DalneNex.Connect.Common.ErrorUtils;
using static DalneNex.Connect.Common.Data.FeatureStep;
using static RenriRix.ConfigManager;
using Autodesk.Revit.DB;
using DalneNex.Connect.Common.Product;

namespace DalneNex.Connect.Revit.Commands
{
    public abstract class CommandBase : ConnectFeatureBase, IConnectFeature
    {
        /// <summary>
        /// Derived classes must assign this before any entry point runs, since Execute,
        /// ConnectionInfo and TryStartOperation dereference it without a null check.
        /// </summary>
        protected ProductSelection productSelection;

        protected abstract string AppName { get; }

        private ConnectionSettings _ConnectionInfo;
        public ConnectionSettings ConnectionInfo 
        {
            get
            {
                if (_ConnectionInfo == null)
                {
                    // Takes the first configured button whose feature key equals Info.Key and
                    // caches its settings; a null result is not cached, so the lookup repeats on
                    // the next access.
                    _ConnectionInfo = productSelection.Settings.RevitSettings.Buttons.FirstOrDefault(btn => btn.ConnSettings.FeatureKey == Info.Key).ConnSettings;
                }
                return _ConnectionInfo;
            }
        }

        #region Basic Connection Data

        /// <summary>
        /// Both properties read and write Info directly, so a change is seen by every holder of
        /// that same Info object.
        /// </summary>
        private bool CollectObjectHandles
        {
            get { return Info.CollectObjectHandles; }
            set { Info.CollectObjectHandles = value; }
        }

        private bool ShouldGetDatasetStream
        {
            get { return Info.ShouldGetDatasetStream; } 
            set { Info.ShouldGetDatasetStream = value; }
        }

        #endregion

        /// <summary>
        /// Expects parameters[0] to be the ExternalCommandData; a missing first argument or a
        /// missing active UI document throws inside the try, is logged as fatal and gives false,
        /// while a first argument of another type yields a null document and false without logging.
        /// </summary>
        private bool TryListenProductCreationEvents(params object[] parameters)
        {
            try
            {
                var doc = (parameters[0] as ExternalCommandData)?.Application.ActiveUIDocument.Document;
                return TryListenProductCreationEvents(doc);
            }
            catch (Exception e)
            {
                LogError("Failed to listen product creation events.", e, ConnectErrorLevel.Fatal, ListenProductCreationEventsFailed);
                return false;
            }
        }

        /// <summary>
        /// Returns true only when it attached both handlers, which needs a document and
        /// CollectObjectHandles set.
        /// </summary>
        private bool TryListenProductCreationEvents(Document doc)
        {
            try
            {
                if (doc != null)
                {
                    if (CollectObjectHandles)
                    {
                        ProductPropertyService.InstanceCreated += ProductToRevitOnInstanceCreated;
                        ProductPropertyService.SymbolCreated += ProductToRevitOnSymbolCreated;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                LogError("Failed to listen product creation events.", e, ConnectErrorLevel.Fatal, ListenProductCreationEventsFailed);
                return false;
            }
        }

        /// <summary>
        /// Not called within this class, so derived code decides when to detach.
        /// </summary>
        protected void StopListeningProductCreationEvents()
        {
                    ProductPropertyService.InstanceCreated -= ProductToRevitOnInstanceCreated;
                    ProductPropertyService.SymbolCreated -= ProductToRevitOnSymbolCreated;
        }

        public override ProductSelectionBase GetProductSelectionBase() => productSelection;

        #region Base

        /// <summary>
        /// A disabled feature does nothing and reports success. IsInsideConnectCode is reset in
        /// finally even on failure, and the culture scope covers both the standalone steps and the
        /// raising of the Executing event.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!IsEnabled)
            {
                return Succeeded;
            }
            try
            {
                IsInsideConnectCode = true;
                var language = productSelection.Settings.RevitLanguage;
                using (new CultureSettings(MCCRevitUtils.GetUILanguage(productSelection.Settings.RevitVersion, language)))
                {
                    if (IsStandAlone)
                    {
                        return ExecuteAsStandalone(commandData, ref message, elements);
                    }
                    else
                    {
                        // Here this method runs none of the steps itself and returns Succeeded
                        // once the event is raised.
                        InvokeOnFeatureInvoked(new FeatureInvokeEventArgs(Executing, IsEnabled.ToFeatureStatus(), new object[] { commandData }));
                    }
                }
            }
            catch (Exception e)
            {
                HandleError(e);
                return Failed;
            }
            finally
            {
                IsInsideConnectCode = false;
            }
            return Succeeded;
        }

        /// <summary>
        /// Subscribes before the pre-operation so creation events raised during it can reach the
        /// handlers; the retry in finally re-reads CollectObjectHandles and the document after it
        /// ran. Cancellations are warnings with the last flag false, other exceptions errors with
        /// it true, and a PreOperating event is raised in every case, disabled included.
        /// </summary>
        public sealed override bool TryStartPreOperation(params object[] parameters)
        {
            bool result = false;
            bool listening = false;
            try
            {
                if (IsEnabled)
                {
                    listening = TryListenProductCreationEvents(parameters);
                    result = StartPreOperation(parameters);
                }
            }
            catch (OperationCanceledException exceptionCanceled)
            {
                HandleError(exceptionCanceled, ConnectErrorLevel.Warning, CommandStartPreOperationCanceled, false);
                result = false;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException exceptionCanceled)
            {
                HandleError(exceptionCanceled, ConnectErrorLevel.Warning, CommandStartPreOperationCanceled, false);
                result = false;
            }
            catch (Exception e)
            {
                HandleError(e, ConnectErrorLevel.Error, CommandStartPreOperationFailed, true);
                result = false;
            }
            finally
            {
                // After a successful pre-operation, subscribe here only if the first call did not
                // attach the handlers, so each creation event reaches them once.
                if (result && !listening)
                    TryListenProductCreationEvents((parameters[0] as ExternalCommandData)?.Application.ActiveUIDocument.Document);
                InvokeOnFeatureInvoked(new FeatureInvokeEventArgs(PreOperating, result.ToFeatureStatus(), parameters));
            }
            return result;
        }

        public sealed override bool TryStartOperation(params object[] parameters)
        {
            bool result = false;
            try
            {
                if (IsEnabled)
                {
                    result = StartOperation(parameters);
                }
            }
            catch (OperationCanceledException exceptionCanceled)
            {
                HandleError(exceptionCanceled, ConnectErrorLevel.Warning, CommandStartOperationCanceled, false);
                result = false;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException exceptionCanceled)
            {
                HandleError(exceptionCanceled, ConnectErrorLevel.Warning, CommandStartOperationCanceled, false);
                result = false;
            }
            catch (Exception e)
            {
                HandleError(e, ConnectErrorLevel.Error, CommandStartOperationFailed, true);
                result = false;
            }
            finally
            {
                // A failed step, disabled included, passes the selection's SwitchInfo with a
                // Failed status when one is set; otherwise only the result status goes out.
                if (!result && productSelection.SwitchInfo != null)
                {
                    InvokeOnFeatureInvoked(new FeatureInvokeEventArgs(Operating, FeatureStatus.Failed, productSelection.SwitchInfo, parameters));
                }
                else
                {
                    InvokeOnFeatureInvoked(new FeatureInvokeEventArgs(Operating, result.ToFeatureStatus(), parameters));
                }
            }
            return result;
        }

        public sealed override bool TryStartPostOperation(params object[] parameters)
        {
            bool result = false;
            try
            {
                if (IsEnabled)
                {
                    result = StartPostOperation(parameters);
                }
            }
            catch (OperationCanceledException exceptionCanceled)
            {
                HandleError(exceptionCanceled, ConnectErrorLevel.Warning, CommandStartPostOperationCanceled, false);
                result = false;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException exceptionCanceled)
            {
                HandleError(exceptionCanceled, ConnectErrorLevel.Warning, CommandStartPostOperationCanceled, false);
                result = false;
            }
            catch (Exception e)
            {
                HandleError(e, ConnectErrorLevel.Error, CommandStartPostOperationFailed, true);
                result = false;
            }
            finally
            {
                InvokeOnFeatureInvoked(new FeatureInvokeEventArgs(PostOperating, result.ToFeatureStatus(), parameters));
            }
            return result;
        }
        #endregion

        #region Overridable Execute Functions

        /// <summary>
        /// Default steps succeed without work, so a derived command overrides only what it needs
        /// and the chain still reaches later steps.
        /// </summary>
        public override bool StartPreOperation(params object[] parameters) => true;

        public override bool StartOperation(params object[] parameters) => true;

        public override bool StartPostOperation(params object[] parameters) => true;

        #endregion

        #region Execute As Standalone

        /// <summary>
        /// Only the pre-operation gets the command data; the other steps get an empty array, so
        /// their overrides must not index parameters here. The chain stops at the first false step,
        /// e.g. a false operation skips the post-operation, yet Succeeded is returned because each
        /// step already reported its failure.
        /// </summary>
        protected virtual Result ExecuteAsStandalone(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                _ = TryStartPreOperation(commandData) && TryStartOperation() && TryStartPostOperation();
            }
            catch (Exception e)
            {
                HandleError(e);
                return Failed;
            }

            return Succeeded;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Empty hooks, reached only after TryListenProductCreationEvents attached them; override
        /// to act on each created instance or symbol.
        /// </summary>
        protected virtual void ProductToRevitOnInstanceCreated(object sender, InstanceCreatedEventArgs args)
        {
        }

        protected virtual void ProductToRevitOnSymbolCreated(object sender, SymbolCreatedEventArgs args)
        {
        }
        #endregion
    }
}
