using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Features.Export
{
    /// <summary>
    ///     Implementation of the command for the Bill of Materials Batch Export feature.
    /// </summary>
    [ARevDatasetDemand(true, true)]
    [ARevVirtualDbCategories(28)]
    [ARevVirtualDbContentId(VirtualDataContentId.ECDefns)]
    [BatchableCommand("651E0C7B-F3C5-4EB5-8868-0960E593599C", CommandId.BatchExportBom)]
    public class BillOfMaterialsBatchExport : FeatureImplementationBase, IBatchFeature, IBatchCommand
    {
        private readonly string defaultConfName;

        /// <summary>
        /// Set only by Do, so error dialogs appear for interactive runs and batch runs report
        /// errors only through the result.
        /// </summary>
        private bool uiRun = false;

        /// <summary>
        ///     Constructor for passing the command pointer.
        /// </summary>
        /// <param name="uiApp">Pointer to the command (ought to be UIApplication).</param>
        public BillOfMaterialsBatchExport(UIApplication uiApp, string defaultConf)
            : base(uiApp)
        {
            defaultConfName = defaultConf;
        }

        public BillOfMaterialsBatchExport(UIApplication uiApp)
            : base(uiApp)
        {
            defaultConfName = CRevBillOfMaterialsExportConfiguration.defaultConfName;
        }

        /// <summary>
        /// The parameterless constructor serves the batch runner. The application is supplied later
        /// through SetApplication in Run.
        /// </summary>
        public BillOfMaterialsBatchExport()
        {
            defaultConfName = CRevBillOfMaterialsExportConfiguration.defaultConfName;
        }

        #region Feature + BatchFeature

        public override bool Do()
        {
            using var mTraceFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            uiRun = true;
            var result = DoExport();
            return result.isOverallSuccess;
        }

        #endregion

        #region BatchCommand

        /// <summary>
        ///     Method returns resources needed for batch execution of the command.
        /// </summary>
        /// <returns>Batch execution context.</returns>
        public BatchCommandContext GetBatchExecutionContext()
        {
            var attrib = new CRevAttributeEnvDemandProvider(GetType());
            return new BatchCommandContext(this, BatchUtils.DefaultLogFileLocation("Bill of Materials Batch Export"),
                attrib);
        }

        public CRevOperationResult Run(BatchCommandData data)
        {
            // The application must be set before DoExport reads Document or UiDocument.
            SetApplication(data.UiApplication);
            return DoExport();
        }

        private CRevOperationResult DoExport()
        {
            using var mTraceFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
            CRevBillOfMaterialsExportConfigurations exportConfigs = null;
            CRevResultMessage errorMsg = null;
            CRevOperationResult result = new CRevOperationResult();

            using (CRevInitUI initUi = new CRevInitUI())
            {
                // initUI sync some data between revit document and current user directory that is
                // necessary to get valid results from batch export BoM.
                if (!initUi.initUI(UIDisciplines.isElectrical))
                {
                    result.addResultMessage(initUi.lastError);
                    return result;
                }

                result.Add(new CRevResultMessage($"Exporting {Document.FileName()}", 44952));

                // Command is always performed only in active Revit document. That means that
                // batch version has no dialog selection to select the Revit document with which
                // I have to work with.
                if (!CRevBillOfMaterialsBatchExport.instance.loadExportConfigurations(Document, ref exportConfigs) ||
                    exportConfigs.items.Count == 1 && exportConfigs.items[0].name.Equals(defaultConfName))
                {
                    errorMsg = result.addResultMessage(
                        CRevString.localStr(44902, "Configurations not defined in project"), 0,
                        CRevResultMessage.ResultType.resError);
                }
                else
                {
                    // A nonzero result is also used as the localised string id for the error text.
                    int lastResult = CRevBillOfMaterialsBatchExport.instance.doManualExport(UiDocument, exportConfigs);
                    if (lastResult != 0)
                        errorMsg = result.addResultMessage(CRevString.localStr(lastResult, "Unknown message"), lastResult,
                            CRevResultMessage.ResultType.resError);
                }

                // Cleanup runs after both the success and the error path, but before messages are
                // shown.
                initUi.cleanUpUI(UIDisciplines.isElectrical);

                if (errorMsg != null)
                {
                    if (uiRun)
                        CRevUIUtils.errMsg(errorMsg);
                }
                else
                {
                    // fill successful messages to the result container
                    var resMsgs = exportConfigs.items
                        .Where(ci => ci.isActive)
                        .Select(ci =>
                        {
                            string exportedTxt = CRevString.localStr(44954, "exported");
                            return new CRevResultMessage($"\"{ci.name}\" {exportedTxt} ({ci.path})", 0);
                        });
                    result.append(resMsgs);

                    result.Add(new CRevResultMessage(CRevString.localStr(46852, "Batch Export BoM completed"), 0));
                }

                return result;
            }
        }

        #endregion
    }
}
