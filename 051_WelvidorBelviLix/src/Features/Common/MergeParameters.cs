/*
 * Builds text values by joining the configured items in order and writes the result into a target
 * string parameter on matching elements; it runs either from the UI or as a batch command. DoMerge
 * initialises the UI, reads the configuration into confs, and then either loads a saved selection
 * file (batch options) or shows the options dialog. After that it opens one transaction and, for
 * each active configuration, builds an element provider from the platform selection or from the
 * document, then calls ApplyConfiguration. Every outcome becomes a CRevResultMessage, collected
 * per element. uiRun, which only Do sets, decides whether error dialogs and the final report
 * appear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Element.Providers;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.Features.Common
{    
    [ARevDatasetDemandAttribute(false)]
    [ARevIgnoreViewCheckingAttribute(true)]
    [BatchableCommand("18cd9ac9-f1ff-437e-a228-57afaf62ea73", 
                      CommandId.MergeParameters, OptionsRequired = true, OptionsLngId = 34112)]
    public class MergeParameters : GuiFeatureImplementationBase, IBatchFeature, IBatchCommand
    {
        /// <summary>
        /// A GUID created once per process identifies the main view model for every instance.
        /// </summary>
        private static readonly string Vmidentifier = Guid.NewGuid().ToString();

        public MergeParameters(UIApplication uiApp) : base(uiApp)
        {
        }

        /// <summary>
        /// This constructor leaves the application unset; Run provides it through SetApplication
        /// before DoMerge touches the document.
        /// </summary>
        public MergeParameters()
        {
        }
        /// <summary>
        /// confs is filled by ReadConfig through a ref argument. wndVM, preSelection and progress
        /// are set anew by each DoMerge call. uiRun becomes true only in Do.
        /// </summary>
        private CRevParameterConfigs confs;
        private CRevMergeParametersVM wndVM;
        private bool preSelection;
        private bool uiRun;
        private CRevThreadedProgressBar progress;

        public override string MainVMIdentifier => Vmidentifier;

        /// <summary>
        /// This is the category set used when a configuration names no target categories: model
        /// categories plus electrical circuits.
        /// </summary>
        public static List<BuiltInCategory> MergeCategories()
        {
            List<BuiltInCategory> cats = CRevCategory.modelCategories();
            cats.Add(BuiltInCategory.OST_ElectricalCircuit);
            return cats;
        }

        /// <summary>
        /// A null configuration throws. A configuration without targets yields a filter with no
        /// rules. Otherwise includeCat adds the target categories and includePc adds the distinct
        /// part classes of the non-null targets. For example, targets with part classes 3, 3 and 7
        /// produce a rule for {3, 7}.
        /// </summary>
        public static CRevElementFilter ConfigTargetFilter(CRevParameterConfig conf, bool includeCat, bool includePc)
        {
            if (conf == null)
            {
                throw new ArgumentNullException();
            }

            var filter = new CRevElementFilter();
            if (conf.targets == null || conf.targets.Count <= 0)
            {
                return filter;
            }

            if (includeCat)
            {
                List<BuiltInCategory> cats = ConfigTargetCategories(conf);

                var catRule = new CRevCategoryFilterRule(cats);
                filter.addRule(catRule);
            }

            if (includePc)
            {
                List<int> targetPartClasses = new List<int>();
                foreach (CRevParameterConfigTarget target in conf.targets)
                {
                    if (target != null && !targetPartClasses.Contains(target.partClass))
                    {
                        targetPartClasses.Add(target.partClass);
                    }
                }

                var partClassRule = new CRevPartClassFilterRule(targetPartClasses);
                partClassRule.compareSewerPartsAsPipeParts = true;
                filter.addRule(partClassRule);
            }

            return filter;
        }

        /// <summary>
        /// The method fetches the parameters of every element the provider supplies and keeps those
        /// with the configuration's targetId. For each one, it checks that the parameter is
        /// writable, then asks every item for its value and appends the values in item order. For
        /// example, items giving "A", "-" and "12" produce "A-12". The parameter is written only
        /// when every item succeeds. Each failing item adds its own message, so one element can
        /// produce several errors. The caller is expected to have started a transaction.
        /// </summary>
        public static CRevOperationResult ApplyConfiguration(Document document, IElementProvider elemProvider, 
                                                             CRevParameterConfig conf)
        {
            var opResult = new CRevOperationResult();
            var paraMan = new CRevParameterDataProvider(document);
            paraMan.fetchAllParameters(elemProvider.Elements);
            var targets = paraMan.parametersById(conf.targetId);
            foreach (Parameter opPara in targets)
            {
                // The capacity is only a starting estimate of five characters per item; the
                // builder grows as needed.
                var sb = new StringBuilder(conf.items.Count * 5);
                // The element wrapper is created before the checks but is used only by the item
                // loop; a null parameter gets no wrapper.
                var elem = opPara != null ? new CRevElement(opPara.Element) : null;
                CRevResultMessage msg = null;
                // Only the first reason that applies is reported, in this order: missing,
                // read-only, not a string. A missing parameter carries no element reference.
                if (opPara == null || opPara.IsReadOnly || opPara.StorageType != StorageType.String)
                {
                    if (opPara == null)
                    {
                        msg = CreateMergeMessage(conf, null, MergeMessageCodes.unwritable_par_in_element, null);
                    }
                    else if (opPara.IsReadOnly)
                    {
                        msg = CreateMergeMessage(conf, null, MergeMessageCodes.readonly_parameter, opPara.Element);
                    }
                    else if (opPara.StorageType != StorageType.String)
                    {
                        msg = CreateMergeMessage(conf, null, MergeMessageCodes.incompatible_parameter_type, opPara.Element);
                    }

                    if (msg != null)
                    {
                        opResult.Add(msg);
                    }

                    continue;
                }

                // Elements the current document does not permit editing are reported as
                // element_is_locked and skipped before any value is built.
                if (!ElementBase.PermissionToEditElement(document, opPara.Element.Id))
                {
                    msg = CreateMergeMessage(conf, null, MergeMessageCodes.element_is_locked, opPara.Element);
                    opResult.Add(msg);
                    continue;
                }

                bool ok = true;
                foreach (CRevParameterConfigItem confItem in conf.items)
                {
                    var valueItem = new CRevConfigItemMultiValue(elem, confItem);
                    string val = null;
                    // When getValue fails, the item's lastError becomes the message code, and the
                    // loop goes on so that every failing item is reported.
                    if (valueItem.getValue(ref val))
                    {
                        sb.Append(val);
                    }
                    else
                    {
                        ok = false;
                        msg = CreateMergeMessage(conf, confItem, valueItem.lastError, opPara.Element);
                        opResult.Add(msg);
                    }
                }

                // If any item failed, nothing is written, so a value built from only some items
                // never reaches the element.
                if (ok)
                {
                    // Set returning false gives element_set_fails for this element, and processing
                    // moves on to the next parameter.
                    if (opPara.Set(sb.ToString()))
                    {
                        msg = CreateMergeMessage(conf, null, MergeMessageCodes.ok_element, opPara.Element);
                        opResult.Add(msg);
                    }
                    else
                    {
                        msg = CreateMergeMessage(conf, null, MergeMessageCodes.element_set_fails, opPara.Element);
                        opResult.Add(msg);
                    }
                }
            }

            return opResult;
        }

        /// <summary>
        /// Setting uiRun before DoMerge turns on error dialogs in ReadConfig and the result report
        /// at the end. The return value is the negation of the result's allFailed flag.
        /// </summary>
        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                uiRun = true;
                return !DoMerge(string.Empty).allFailed;
            }
        }

        /// <summary>
        /// The batch context logs to the default location for "Merge Parameters" and takes its
        /// environment data from this command's type.
        /// </summary>
        public BatchCommandContext GetBatchExecutionContext()
        {
            var envData = new CRevAttributeEnvDemandProvider(GetType());
            var context = new BatchCommandContext(this, 
                                                  BatchUtils.DefaultLogFileLocation("Merge Parameters"),
                                                  envData);
            return context;
        }

        /// <summary>
        /// OptionsReference is passed to DoMerge as a selection file. When it is not empty, that
        /// file replaces the dialog; when it is empty, DoMerge falls back to showing the dialog.
        /// </summary>
        public CRevOperationResult Run(BatchCommandData data)
        {
            SetApplication(data.UiApplication);
            return DoMerge(data.OptionsReference);
        }

        #region internal

        /// <summary>
        /// The message text starts with the configuration name. It then has "name: " for
        /// whole-element results or "name / item: " for item failures, followed by the localized
        /// text whose string id is the enum value. The numeric code is the enum value plus the hash
        /// of that prefix, so the same code reported by different configurations or items gets
        /// different ids.
        /// </summary>
        private static CRevResultMessage CreateMergeMessage(CRevParameterConfig conf, CRevParameterConfigItem confItem,
                                                                   MergeMessageCodes code, Element refElem)
        {
            var msg = new StringBuilder(conf.name);
            CRevResultMessage res = null;
            int msgCode = (int)code;
            if (confItem != null)
            {
                // Item config name
                msg.Append(" / ");
                msg.Append(confItem.name);
                msg.Append(": ");
            }
            else
            {
                msg.Append(": ");
            }

            msgCode += msg.ToString().GetHashCode();
            // The severity comes from the code: ok_element is info, missing_category_filter is a
            // warning, and the ten listed failure codes are errors. Any other code throws, so a
            // new MergeMessageCodes member needs a case here.
            switch (code)
            {
                case MergeMessageCodes.ok_element:
                    msg.Append(CRevString.localStr((int)code, "Successfully applied."));
                    res = new CRevResultMessage(msg.ToString(), msgCode, CRevResultMessage.ResultType.msgInfo);
                    break;
                
                case MergeMessageCodes.unwritable_par_in_element:
                case MergeMessageCodes.readonly_parameter:
                case MergeMessageCodes.incompatible_parameter_type:
                case MergeMessageCodes.unknown_source_parameter:
                case MergeMessageCodes.incompatible_special_parameter:
                case MergeMessageCodes.element_set_fails:
                case MergeMessageCodes.element_is_locked:
                case MergeMessageCodes.element_modified_during_operation:
                case MergeMessageCodes.cancelled_by_user:
                case MergeMessageCodes.unsupported_target_parameter:
                    msg.Append(CRevString.localStr((int)code, "Unknown error"));
                    res = new CRevResultMessage(msg.ToString(), msgCode, CRevResultMessage.ResultType.msgError);
                    break;
                
                case MergeMessageCodes.missing_category_filter:
                    msg.Append(CRevString.localStr((int)code, "Unknown warning"));
                    res = new CRevResultMessage(msg.ToString(), msgCode, CRevResultMessage.ResultType.msgWarning);
                    break;

                default:
                    throw new InvalidOperationException("Unhandled error code: " + code.ToString("G"));
            }

            // The element is attached as the message reference only if it is non-null and still a
            // valid object.
            if (refElem?.IsValidObject == true)
            {
                res.reference = refElem;
            }

            return res;
        }

        /// <summary>
        /// The result is the distinct target categories in target order. A null configuration, or
        /// one without targets, gives an empty list, which DoMerge treats as missing a category
        /// filter.
        /// </summary>
        private static List<BuiltInCategory> ConfigTargetCategories(CRevParameterConfig conf)
        {
            var cats = new List<BuiltInCategory>();
            if (conf == null)
            {
                return cats;
            }

            if (conf.targets == null || conf.targets.Count <= 0)
            {
                return cats;
            }

            foreach (CRevParameterConfigTarget target in conf.targets)
            {
                if (target != null && !cats.Contains((BuiltInCategory)target.category))
                {
                    cats.Add((BuiltInCategory)target.category);
                    if (target.category == (int)BuiltInCategory.OST_ElectricalCircuit)
                    {
                        cats.Add(BuiltInCategory.OST_GenericAnnotation);  // The annotation may be concidered as a model object e.g. Generic Annotations Symbol retrieved by uniqueId
                    }
                }
            }

            return cats;
        }

        /// <summary>
        /// The UI stage (initialisation, configuration, selection or dialog) runs first, and the UI
        /// is cleaned up in finally whatever the outcome. The merge stage then runs in a single
        /// transaction, and the report is shown only in UI runs.
        /// </summary>
        private CRevOperationResult DoMerge(string opts)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                var res = new CRevOperationResult();
                using (var ui = new CRevInitUI())
                {
                    // If UI initialisation fails, its last error is returned and nothing else
                    // runs.
                    if (!ui.initUI(UIDisciplines.ui_general))
                    {
                        res.addResultMessage(ui.lastError);
                        return res;
                    }

                    try
                    {
                        if (!ReadConfig())
                        {
                            string msg = CRevString.localStr(34072,
                                "Reading the configuration file failed. Check whether the file exists and " +
                                "has the correct format.");

                            res.addResultMessage(msg, 0, CRevResultMessage.ResultType.msgError);
                            return res;
                        }

                        // ReadConfig succeeding should already mean confs is set; this guard
                        // throws instead of letting a null reach the view model.
                        if (confs == null)
                        {
                            throw new InvalidOperationException("No configuration provided");
                        }

                        progress = new CRevThreadedProgressBar();

                        // preSelection is true only when the selection holds at least one element
                        // id; a null selection or null id set counts as none.
                        preSelection = UiDocument.Selection?.GetElementIds()?.Any() == true;

                        wndVM = new CRevMergeParametersVM(confs, FetchLevelItems(), preSelection);

                        if (!string.IsNullOrEmpty(opts))
                        {
                            if (!wndVM.LoadSelection(opts))
                            {
                                string msg = CRevString.localStr(34110, "Selection file loading failed:");
                                msg += " " + opts;
                                res.addResultMessage(msg, 0, CRevResultMessage.ResultType.msgError);
                                return res;
                            }
                        }
                        else
                        {
                            if (!ShowDialog())
                            {
                                // A cancelled dialog is recorded as an error with empty text and
                                // code -1.
                                res.addResultMessage(string.Empty, -1, CRevResultMessage.ResultType.msgError); // User cancel
                                return res;
                            }
                        }
                    }
                    finally
                    {
                        ui.cleanUpUI(UIDisciplines.ui_general);
                    }

                    // The active configurations come from the view model after the dialog or
                    // selection file has set them.
                    List<CRevParameterConfig> actConfs = wndVM.activeConfigurations();
                    using (var tr = new Transaction(Document, CRevString.localStr(34098, "Merge parameters")))
                    {
                        tr.Start();
                        try
                        {
                            var levelIds = new List<long>();
                            // Level ids are collected only for the selected_levels range.
                            // Otherwise the list stays empty and no level rule is added below.
                            if (wndVM.rangeVm.Range == RangeType.selected_levels)
                            {
                                MTrace.WriteLine(MTrace.Note, "Fetch selected levels");
                                foreach (SimpleItemVM itemVm in wndVM.rangeVm.RangeListItems.SelectedItems)
                                {
                                    levelIds.Add(itemVm.Id);
                                }
                            }

                            MTrace.WriteLine(MTrace.Note, "Merging...");
                            int numConfigs = actConfs.Count;
                            // The bar has one step per active configuration. Configurations
                            // skipped for lacking a target id do not step it.
                            progress.start(0, numConfigs, 1, CRevString.localStr(34074, "Merging..."), string.Empty, isUI: true);
                            foreach (CRevParameterConfig conf in actConfs)
                            {
                                // A configuration without a target parameter id is skipped
                                // silently, with no message.
                                if (string.IsNullOrEmpty(conf.targetId))
                                {
                                    continue;
                                }

                                CRevResultMessage nonTargetMsg = null;
                                IElementProvider elemProvider = null;

                                // In selected_in_platform mode, the selection is filtered by both
                                // the category rule and the part-class rule, and then wrapped by
                                // SwbSchematicCircuitSelectionProvider and TypeElementProvider.
                                if (wndVM.rangeVm.Range == RangeType.selected_in_platform)
                                {
                                    MTrace.WriteLine(MTrace.Note, "Using parameters from selected elements");

                                    var selProv = new SelectionProvider(UiDocument);
                                    selProv.ElementFilter = ConfigTargetFilter(conf, true, true);

                                    var swbPipeProvider = new SwbSchematicCircuitSelectionProvider(selProv);
                                    elemProvider = new TypeElementProvider(swbPipeProvider);
                                }
                                else
                                {
                                    MTrace.WriteLine(MTrace.Note, "Using parameters from whole project");
                                    ElementId curViewId = UiDocument.ActiveView?.Id;

                                    // The view-scoped collector is used only for the
                                    // selected_sheets range, and only when there is an active
                                    // view. Otherwise the whole document is collected.
                                    bool limitBySheet = wndVM.rangeVm.Range == RangeType.selected_sheets && curViewId != null;

                                    DocumentElementsProvider collector = limitBySheet
                                                                       ? new DocumentElementsProvider(Document, curViewId)
                                                                       : new DocumentElementsProvider(Document);
                                    ElementMulticategoryFilter bicFilter;
                                    List<BuiltInCategory> cats = ConfigTargetCategories(conf);
                                    // With no target categories, the broad MergeCategories set is
                                    // used, and a missing_category_filter warning is added after
                                    // the configuration's results.
                                    if (cats.Count > 0)
                                    {
                                        bicFilter = new ElementMulticategoryFilter(cats);
                                    }
                                    else
                                    {
                                        bicFilter = new ElementMulticategoryFilter(MergeCategories());
                                        nonTargetMsg = CreateMergeMessage(conf, null, MergeMessageCodes.missing_category_filter, null);
                                    }

                                    collector.WherePasses(bicFilter);

                                    var fec = new FilteredElementProvider(collector);
                                    // Categories are already limited by the collector, so the
                                    // filter here carries only the part-class rule, plus the level
                                    // rule when levels were chosen.
                                    CRevElementFilter targetFilter = ConfigTargetFilter(conf, false, true);
                                    if (levelIds.Count > 0)
                                    {
                                        MTrace.WriteLine(MTrace.Note, "Use level filtering");
                                        targetFilter.addRule(new CRevLevelFilterRule(levelIds));
                                    }

                                    fec.ElementFilter = targetFilter;

                                    if (limitBySheet)
                                    {
                                        elemProvider = new TypeElementProvider(fec);
                                    }
                                    else
                                    {
                                        elemProvider = fec;
                                    }
                                }

                                CRevOperationResult confResult = ApplyConfiguration(Document, elemProvider, conf);
                                if (nonTargetMsg != null)
                                {
                                    confResult.Add(nonTargetMsg);
                                }

                                res.append(confResult);
                                // step returns false when the user cancels. The exception it
                                // raises ends the loop and is caught below.
                                if (!progress.step())
                                {
                                    throw new OperationCanceledException();
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // Returning here skips Commit, so the transaction is disposed
                            // uncommitted and Revit rolls back every change. The messages gathered
                            // so far are returned with the cancel message, and no report is shown.
                            res.addResultMessage(CRevString.localStr(32526, "Operation canceled by user."), -1, CRevResultMessage.ResultType.msgError);
                            return res;
                        }
                        finally
                        {
                            // The progress bar is stopped on normal completion, on cancellation
                            // and on any other exception, but only if it was started.
                            if (progress.isStarted())
                            {
                                MTrace.WriteLine(MTrace.Note, "Stopping progress bar...");
                                progress.stop();
                            }
                        }

                        // All configurations are committed together, once the loop has finished.
                        tr.Commit();
                    }

                    if (uiRun)
                    {
                        CRevResultReportView.show(UiApplication, res);
                    }

                    return res;
                }
            }
        }

        /// <summary>
        /// getConfig returns the file path and fills confs through ref. Failure is an empty path, a
        /// null confs (wrong format), a missing file, or a failed format check, tested in that
        /// order. Dialogs appear only when uiRun is true; DoMerge adds its own error message either
        /// way.
        /// </summary>
        private bool ReadConfig()
        {
            string configFile = CRevParameterMergeUtils.getConfig(CRevDocument.get(Document), ref confs);
            if (string.IsNullOrEmpty(configFile))
            {
                return false;
            }

            if (confs == null)
            {
                // Configuration format is not correct
                if (uiRun)
                {
                    CRevUIUtils.errMsg(34072, "Reading the configuration file failed. Check whether the file exists and " +
                                              "has the correct format.");
                }

                return false;
            }

            if (!File.Exists(configFile))
            {
                // Configuration file not found
                if (uiRun)
                {
                    CRevUIUtils.errMsg(34094, "Configuration file not found.");
                }

                return false;
            }

            // final format check. This null checking is only needed for the data objects read 
            // from the config file. All other data can be created with default constructors...
            if (!CRevParameterConfigs.checkConfigFormat(confs, configFile))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each level becomes an item that carries its name and its element id value. DoMerge reads
        /// these ids back from the selected items to build the level filter rule.
        /// </summary>
        private List<SimpleItemVM> FetchLevelItems()
        {
            List<Level> ls = CRevDocument.get(Document).allLevels;
            var levelItems = new List<SimpleItemVM>();
            foreach (Level ml in ls)
            {
                var item = new SimpleItemVM(ml.Name, ElemId.GetValue(ml.Id));
                levelItems.Add(item);
            }

            return levelItems;
        }

        /// <summary>
        /// wndVM must already exist, because it feeds the window configuration. A false result from
        /// ShowWindow is treated by DoMerge as a user cancel.
        /// </summary>
        private bool ShowDialog()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                var wnd = new MergeParameterOptionsWindow();
                bool res = WindowManager.Instance.ShowWindow(wnd, CreateDefaultWindowConfiguration(wndVM));
                return res;
            }
        }

        #endregion
    }
}
