/*
 * Exports selected duct segments and duct fittings to an eKlimax order file, or clears the export
 * marks that an earlier export wrote onto them. Do drives one run. It notes whether anything is
 * preselected, shows the options window and copies the choices into the handler's properties,
 * collects elements for the chosen range, runs the chosen operation inside one Revit transaction,
 * and then shows the per-element result report. During export, each element gets a short part name
 * and a part number, its mandatory dimensions are read through the table built by
 * InitParameterList, and the part is added to the order. The element is then stamped as exported
 * with the part name, and the transaction is committed only when the operation returns true, so
 * the stamps from a failed export are not kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using static System.Windows.MessageBoxImage;

namespace Welvidor.BelviLix.Features.Common
{
    public class EKlimaxExportHandler : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Static, so every handler instance in the process returns the same identifier from
        /// MainVMIdentifier.
        /// </summary>
        private static string vmId = Guid.NewGuid().ToString();
        /// <summary>
        /// Created anew in ShowWindow on each run and kept here, because ExportEklimaxData and
        /// ShowResults later write error texts and display flags to it.
        /// </summary>
        EKlimaxExportVM vm;
        /// <summary>
        /// Mandatory eKlimax parameters per short part name. Built once in the constructor and
        /// afterwards only read by GetParameterData.
        /// </summary>
        Dictionary<ShortPartName, List<EklimaxParamMapping>> itemParameters;
        /// <summary>
        /// For each part name added to an order, holds the Id64 of the first element that produced
        /// it; later elements with the same name do not overwrite it. The dictionary is created
        /// only in the constructor, so entries accumulate over every export run of this handler.
        /// </summary>
        Dictionary<string, long> positionNames;
        /// <summary>
        /// Set when saving the order file fails; ShowResults then skips the result report.
        /// </summary>
        bool operationFailed;

        public EKlimaxExportHandler(UIApplication uiApp) : base(uiApp)
        {
            // Defaults before the options window: the export operation and range 2, which
            // FetchObjects treats as the on-screen selection. The window's values replace these
            // when it is accepted.
            Operation = (int)EKlimaxOperation.ExportEklimax;
            Range = 2;
            itemParameters = InitParameterList();
            operationFailed = false;
            positionNames = new Dictionary<string, long>();
        }

        /// <summary>
        /// Target choice property
        /// </summary>
        public int Range { get; set; }

        /// <summary>
        /// Operation property
        /// </summary>
        public int Operation { get; set; }

        /// <summary>
        /// Export item name prefix
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// Target file name
        /// </summary>
        public string TargetFile { get; set; }

        /// <summary>
        /// UsePartNumbers property
        /// </summary>
        public bool UsePartNumbers { get; set; }

        public override string MainVMIdentifier
        {
            get { return vmId; }
        }

        /// <summary>
        /// True when the active document had elements selected at the start of Do; the value is
        /// passed to the view model created in ShowWindow.
        /// </summary>
        private bool Preseletion { get; set; }
        /// <summary>
        /// Returns false only when the options window is cancelled or no elements were collected;
        /// any other run returns true, whatever the operation's outcome.
        /// </summary>
        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                var result = new CRevOperationResult();
                MTrace.WriteLine(MTrace.Note, "Fetch preselections");
                Preseletion = true;
                if (UiApplication.ActiveUIDocument.Selection.GetElementIds().Count < 1)
                {
                    Preseletion = false;
                }
                MTrace.WriteLine(MTrace.Note, "Show options window");
                // Cancelling the options window ends the run before any selection or document
                // change.
                if (!ShowWindow())
                {
                    return false;
                }
                MTrace.WriteLine(MTrace.Note, "Fetch objects");
                List<Element> objs = FetchObjects();
                // A null list (branch selection cancelled) or an empty one (nothing matched, or an
                // unknown range) stops here, before any transaction is opened.
                if (objs == null || objs.Count == 0)
                {
                    return false;
                }
                MTrace.WriteLine(MTrace.Note, "Run operation");
                // The operation's return value is not checked. The messages collected so far are
                // always passed on to ShowResults, and Do still returns true when the export
                // failed.
                RunOperation(objs, result);
                MTrace.WriteLine(MTrace.Note, "Run results");
                ShowResults(result);
                MTrace.WriteLine(MTrace.Note, "End");
                return true;
            }
        }

        private bool ShowWindow()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                vm = new EKlimaxExportVM(CRevString.localStr(66442, "Browse"), Preseletion);
                EKlimaxExportWindow window = new EKlimaxExportWindow();

                var result = WindowManager.Instance.ShowWindow(window, CreateDefaultWindowConfiguration(vm));
                // The handler's properties are overwritten only when the window returns true; on
                // cancel they keep their previous values and Do stops.
                if (result)
                {
                    Operation = vm.Operation;
                    Range = vm.Range;
                    TargetFile = vm.TargetFileBrowser.TextField;
                    Prefix = vm.NamePrefix;
                    UsePartNumbers = vm.UsePartNumbers;
                }
                return result;
            }
        }

        private List<Element> FetchObjects()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                List<Element> list = new List<Element>();
                // This category list is used only by the whole-project range (6). The other ranges
                // use the filter rule built below, which holds the same two categories.
                List<BuiltInCategory> categories = new List<BuiltInCategory>()
                    {
                        BuiltInCategory.OST_DuctCurves,
                        BuiltInCategory.OST_DuctFitting,
                    };
                CRevCategoryFilterRule rule = new CRevCategoryFilterRule();
                rule.addCondition(BuiltInCategory.OST_DuctCurves);
                rule.addCondition(BuiltInCategory.OST_DuctFitting);
                CRevElementFilter filter = new CRevElementFilter();
                filter.addRule(rule);

                CRevSelection selection = new CRevSelection(UiApplication.ActiveUIDocument);
                // Range comes from the view model. Any value outside 1 to 6 leaves the list empty,
                // which makes Do stop.
                switch (Range)
                {
                    case 1: // OnlyVisible
                    case 2: // OnScreen
                        // Ranges 1 and 2 differ only in the onlyVisible flag: 1 passes true and 2
                        // passes false. Both prompt the user with the category rule attached to
                        // the selection's filter.
                        bool onlyVisible = false;
                        if (Range == 1)
                        {
                            onlyVisible = true;
                        }
                        selection.filter.addRule(rule);
                        list = selection.selectElements(onlyVisible,
                                                        CRevString.localStr(66404, "Select elements to be exported to eKlimax"));
                        break;
                    case 3: // NetworkLimited
                        // The picked element seeds a network built by CRevNetWorkBuilderNew, whose
                        // elements are then reduced to duct curves and fittings. If nothing is
                        // picked or the network is empty, the list stays empty.
                        Element netWithLimt = selection.selectDuctNetwork(false);
                        if (netWithLimt != null) //Element is chosen
                        {
                            CRevNetWorkBuilderNew builder = new CRevNetWorkBuilderNew();
                            CRevNetworkNew CRevNetworkNew = builder.buildDuctNetwork(new CRevElement(netWithLimt));
                            if (CRevNetworkNew != null && CRevNetworkNew.elements.Count > 0)
                            {
                                list = filter.filterElements(CRevNetworkNew.elements);
                            }
                        }
                        break;
                    case 4: // NetworkInstances
                        Element network = selection.selectDuctNetwork(false);
                        MEPSystem networkSystem = null;
                        if (network != null) //Element is chosen
                        {
                            // Unlike range 3, this asks CRevSystem for elements by the HVAC domain
                            // instead of building a network. The result is filtered to the same
                            // two categories.
                            List<Element> systemList = CRevSystem.elementsBySystem(network, Domain.DomainHvac, ref networkSystem);
                            if (systemList != null && systemList.Count > 0)
                            {
                                list = filter.filterElements(systemList);
                            }
                        }
                        break;
                    case 5: //DuctBranch
                        List<Element> branch = selection.selectDuctBranch();
                        // This is the only range that returns null instead of an empty list; Do
                        // treats both the same way.
                        if (branch == null || branch.Count == 0)
                        {
                            return null;
                        }
                        CRevNetWorkBuilderNew builderBranch = new CRevNetWorkBuilderNew();
                        CRevNetworkNew CRevNetworkNewBranch = builderBranch.buildDuctBranch(branch, false);
                        if (CRevNetworkNewBranch != null && CRevNetworkNewBranch.elements.Count > 0)
                        {
                            list = filter.filterElements(CRevNetworkNewBranch.elements);
                        }
                        break;
                    case 6: //Project
                        // The whole-project range skips the selection object and its filter, and
                        // takes instances of the two categories from the active document.
                        list = ElementIter.ElementInstances(UiApplication.ActiveUIDocument.Document, categories);
                        break;
                    default:
                        break;
                }
                return list;
            }
        }

        /// <summary>
        /// Wraps the chosen operation in one transaction. The transaction is committed only when
        /// the operation returns true. Otherwise it is disposed uncommitted, and Revit rolls back
        /// every parameter change made inside it, including marks already written to earlier
        /// elements.
        /// </summary>
        private bool RunOperation(List<Element> elementList, CRevOperationResult result)
		{
            bool res = false;
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Guards direct calls; Do already stops before calling this with an empty list.
                if (elementList == null || elementList.Count < 1)
                {
                    return false;
                }

                // Any Operation value other than ClearExportedMarks runs the export.
                if (Operation == (int)EKlimaxOperation.ClearExportedMarks) //Clear export data
                {
                    MTrace.WriteLine(MTrace.Note, "Starting operation: ClearExportedMarks");
                    using (Transaction transaction = new Transaction(UiApplication.ActiveUIDocument.Document,
                    CRevString.localStr(66406, "Clear eKlimax exported marks")))
                    {
                        transaction.Start();
                        res = ClearExportMarks(elementList, result);

                        // A false result skips the commit, so leaving the using block discards
                        // every change made in this transaction.
                        if (res == true)
                        {
                            MTrace.WriteLine(MTrace.Note, "Commit ExportEklimaxData");
                            transaction.Commit();
                        }

                    }
                }
                else //Export eKlimax data
                {
                    MTrace.WriteLine(MTrace.Note, "Starting operation: ExportEklimaxData");
                    using (Transaction transaction = new Transaction(UiApplication.ActiveUIDocument.Document, CRevString.localStr(66408, "Export eKlimax data")))
                    {
                        transaction.Start();
                        res = ExportEklimaxData(elementList, result);
                        if (res == true)
                        {
                            MTrace.WriteLine(MTrace.Note, "Commit ExportEklimaxData");
                            transaction.Commit();
                        }
                    }
                }
            }
            MTrace.WriteLine(MTrace.Note, "End operation");
            return res;
        }


        /// <summary>
        /// On each valid, editable element, resets the export mark to 0 and the component code to
        /// an empty string, so a later export no longer skips it. Elements without edit permission
        /// get an error message and stay unchanged, and invalid elements are skipped without a
        /// message. Any non-null list returns true, so the clear transaction is always committed.
        /// </summary>
        private bool ClearExportMarks(List<Element> elementList, CRevOperationResult result)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (elementList == null)
                {
                    return false;
                }

                foreach (Element elem in elementList)
                {
                    CRevElement revElem = CRevElementFactory.instance.createDetailedElement(elem);

                    if (revElem.isValid)
                    {
                        if (revElem.PermissionToEdit)
                        {
                            revElem.Parameters.setValue<int>(CSharedParamId.MKS_LVI_elementExported_2336, 0);
                            revElem.Parameters.setValue<string>(CSharedParamId.MKS_SYSTEM_eKlimaxComponentCode_2688, string.Empty);
                            result.addResultMessage(CRevString.localStr(66410, "Element export mark cleared").ToString(), 66410, CRevResultMessage.ResultType.RESULT_OK, elem);
                            MTrace.WriteLine(MTrace.Note, "Element export mark cleared, ID: " + revElem.Id64);
                        }
                        else
                        {
                            result.addResultMessage(CRevString.localStr(66412, "No permission to edit the element").ToString(), 66412, CRevResultMessage.ResultType.RESULT_ERROR, elem);
                            MTrace.WriteLine(MTrace.Error, "No permission to clear the export mark, ID: " + revElem.Id64);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// For each valid element: skips those already marked exported (mark 1), builds a part for
        /// each editable one and adds it to a single order, then writes the order to TargetFile
        /// once after the loop. Returning false on an aborted run or a failed save makes
        /// RunOperation drop the transaction, so no element stays marked for a file that was not
        /// written.
        /// </summary>
        private bool ExportEklimaxData(List<Element> elementList, CRevOperationResult result)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (elementList == null)
                {
                    MTrace.WriteLine(MTrace.Warning, "Nothing to export. The element list is empty");
                    return false;
                }

                if (TargetFile == null || string.IsNullOrEmpty(TargetFile))
                {
                    MTrace.WriteLine(MTrace.Error, "Target file name is empty");
                    return false;
                }

                EKlimaxOrder order = new EKlimaxOrder();

                // count is the running part number used when part numbers are not taken from the
                // elements. It starts at 1 and advances only when the order accepts a part, so
                // after a rejected part the next element reuses that number. For example, with
                // parts accepted, rejected, then accepted, the numbers given are 1, 2, 2.
                var count = 1;
                foreach (Element elem in elementList)
                {
                    CRevElement revElem = CRevElementFactory.instance.createDetailedElement(elem);

                    // Null or invalid elements are skipped without any result message.
                    if (revElem != null && revElem.isValid)
                    {
                        int markValue = 0;
                        revElem.Parameters.tryGetValue<int>(CSharedParamId.MKS_LVI_elementExported_2336, out markValue);
                        // Only a mark of exactly 1 counts as already exported; ClearExportMarks
                        // writes 0.
                        if (markValue == 1)
                        {
                            result.addResultMessage(CRevString.localStr(66416, "The element is ignored as it has already been exported").ToString(), 66416, CRevResultMessage.ResultType.RESULT_WARNED, elem);
                            MTrace.WriteLine(MTrace.Warning, "The element is ignored as it has already been exported, ID: " + revElem.Id64);
                        }
                        else if(revElem.PermissionToEdit)
                        {
                            ExportResult exp = ExportResult.None;
                            EKlimaxPart part;
                            // The forbidden-character check in GetPartExportData throws
                            // ApplicationException, which aborts the whole export. A warning box
                            // is shown, no file is saved, and the false return rolls back the
                            // marks already set on earlier elements.
                            try
                            {
                                part = GetPartExportData(revElem, count, ref exp);
                            }
                            catch (ApplicationException e)
                            {
                                MTrace.WriteLine(MTrace.Warning, "Nothing to export. Exception occurred. Showing error messagebox to the user");
                                MessageBoxWindow.Show(e.Message, CRevString.localStr(62126, "Warning"), None);
                                CRevUtil.setFocusToRevit();
                                return false;
                            }
                            // A part counts only when it is non-null and the result is
                            // ExportSuccess. A non-null part with any other result falls to the
                            // failure branch.
                            if (part != null && exp == ExportResult.ExportSuccess)
                            {
                                var addStatus = false;
                                // AddPart reports through addStatus whether the order took the
                                // part. Even when it did not, the element is still marked exported
                                // and given the part name below.
                                order.AddPart(part, ref addStatus);
                                if (addStatus == true)
                                {
                                    count++; //We will not increase the count in error case
                                    if(!positionNames.ContainsKey(part.Name))
                                    {
                                        positionNames.Add(part.Name, revElem.Id64);
                                    }
                                }
                                // Mark 1 makes later exports skip this element until its mark is
                                // cleared. The component code stores the part name that went into
                                // the order.
                                revElem.Parameters.setValue<int>(CSharedParamId.MKS_LVI_elementExported_2336, 1);
                                revElem.Parameters.setValue<string>(CSharedParamId.MKS_SYSTEM_eKlimaxComponentCode_2688, part.Name);
                                result.addResultMessage(CRevString.localStr(66414, "Element data exported").ToString(), 66414, CRevResultMessage.ResultType.RESULT_OK, elem);
                                MTrace.WriteLine(MTrace.Note, "Element exported, ID: " + revElem.Id64);
                            }
                            else
                            {
                                // The ExportResult value serves as both the localized string id
                                // and the message code. Only MissingParameters is reported as an
                                // error; every other non-success outcome, including None, is
                                // reported as a warning.
                                CRevResultMessage.ResultType resultType = CRevResultMessage.ResultType.RESULT_WARNED;
                                if (exp == ExportResult.MissingParameters)
                                {
                                    resultType = CRevResultMessage.ResultType.RESULT_ERROR;
                                }
                                result.addResultMessage(CRevString.localStr((int)exp, "Error in exporting").ToString(), (int)exp, resultType, elem);
                                MTrace.WriteLine(MTrace.Warning, "Error/warning in exporting, ID: " + revElem.Id64 + "(" + (int)exp + ")");
                            }
                        }
                        else
                        {
                            result.addResultMessage(CRevString.localStr(66418, "No permission to mark the element as exported").ToString(), 66418, CRevResultMessage.ResultType.RESULT_ERROR, elem);
                            MTrace.WriteLine(MTrace.Error, "No permission to  mark the element as exported, ID: " + revElem.Id64);
                        }
                    }
                }

                // The order is saved once after the loop, even when no part was added to it.
                var targetStatus = order.SaveToFile(TargetFile);
                if (targetStatus != FileStatus.Ok)
                {
                    // Setting operationFailed makes ShowResults skip the per-element report; only
                    // the file error goes to the view model. The flag is set and then reset within
                    // this call, so it is false again afterwards.
                    operationFailed = true;
                    vm.FileErrorText = CRevString.localStr(66420, "Error when saving the export data. Check that the target file is not read-only, locked or otherwise inaccessible.");
                    vm.ShowFileError = true;
                    vm.ShowFileError = false;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one EKlimaxPart: resolves the short part name, chooses the part number, checks
        /// the part type and reads the mandatory parameters. On a null return, result tells the
        /// caller why; ExportSuccess is set only by GetParameterData.
        /// </summary>
        private EKlimaxPart GetPartExportData(CRevElement revElem, long count, ref ExportResult result)
        {
            EKlimaxPart part = null;
            result = ExportResult.None;
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                string shortPartName = string.Empty;
                // A stored short part name wins. A name is derived only when it is missing or
                // empty, and only for ducts.
                if (!(revElem.Parameters.tryGetValue<string>(CSharedParamId.MKS_LVI_shortPartName_2360, out shortPartName)) ||
                    string.IsNullOrEmpty(shortPartName))
                {
                    if (revElem.isDuct())
                    {
                        CRevCurveElement rect = revElem as CRevCurveElement;
                        if (rect != null)
                        {
                            if (!rect.isRound())
                            {
                                // Rectangular ducts longer than 900 mm become "L" and all others
                                // become "LT". A 901 mm duct gives "L", and a 900 mm duct gives
                                // "LT". Round ducts are rejected as UnsupportedPart.
                                if (rect.length_mm > 900)
                                {
                                    shortPartName = "L";
                                }
                                else
                                {
                                    shortPartName = "LT";
                                }
                            }
                            else
                            {
                                MTrace.WriteLine(MTrace.Warning, "Element cannot be exported. Round ducts are not supported, ID: " + revElem.Id64);
                                result = ExportResult.UnsupportedPart;
                                return null;
                            }
                        }
                    }
                    else
                    {
                        // Any element that is not a duct and has no short part name is rejected as
                        // MissingShortPart.
                        MTrace.WriteLine(MTrace.Warning, "Element cannot be exported. No short part name, ID: " + revElem.Id64);
                        result = ExportResult.MissingShortPart;
                        return null;
                    }
                }

                string partNumber;
                // With UsePartNumbers set, the element's own part number parameter must exist and
                // be non-blank. A missing or blank value rejects only this element, as
                // InvalidPartNumber.
                if (UsePartNumbers)
                {
                    var strPartNumber = string.Empty;
                    if (!revElem.Parameters.tryGetValue(CSharedParamId.BelviLixPartNumber_2507, out strPartNumber))
                    {
                        MTrace.WriteLine(MTrace.Warning, "MC Part Number can not found for ID: " + revElem.Id64);
                        result = ExportResult.InvalidPartNumber;
                        return null;
                    }

                    if (string.IsNullOrWhiteSpace(strPartNumber))
                    {
                        MTrace.WriteLine(MTrace.Warning, "MC Part Number information is empty for ID: " + revElem.Id64);
                        result = ExportResult.InvalidPartNumber;
                        return null;
                    }

                    // The pattern accepts a whole string with no <, & or " in it; the doubled
                    // quote is the verbatim-string escape. "AB-12" passes and "A&B" fails. Unlike
                    // the other checks, a failure throws and stops the export of every element.
                    var regex = new Regex(@"^[^<&""]*$");
                    if (!regex.IsMatch(strPartNumber))
                    {
                        throw new ApplicationException(CRevString.localStr(66435, "MC Part Numbering contains forbidden characters (\", &, < ). Please remove restricted characters from the MC Part Number to run e-Klimax export. Process is canceled"));
                    }
                    partNumber = strPartNumber;
                }
                else
                {
                    // Generated numbers: prefix "V" with count 3 gives "V-3", and an empty prefix
                    // gives just "3".
                    if(Prefix.Length > 0)
                    {
                        partNumber = Prefix + "-" + count;
                    }
                    else
                    {
                        partNumber = count.ToString();
                    }
                    
                }

                part = new EKlimaxPart(partNumber, shortPartName);

                // A PartID of zero or less is treated as an unsupported part, so no parameters are
                // read for it.
                if (part.PartID <= 0)
                {
                    MTrace.WriteLine(MTrace.Error, "Element cannot be exported. Unsupported part, ID: " + revElem.Id64);
                    result = ExportResult.UnsupportedPart;
                    return null;
                }

                // Selects the parameter list by the part's own PartShortName enum value, not by
                // the string resolved above.
                if (!GetParameterData(revElem, part, part.PartShortName, ref result))
                {
                    MTrace.WriteLine(MTrace.Error, "Element cannot be exported, unsupported/missing parameters, ID: " + revElem.Id64 + "(" + result + ")");
                    return null;
                }
            }
            return part;
        }

        /// <summary>
        /// Gives feedback only when the run produced at least one message. If every message carries
        /// code 66434 or 66436, a DIN 18379 hint is passed to the view model. The result report
        /// itself is skipped after a failed save.
        /// </summary>
        private void ShowResults(CRevOperationResult result)
        {
            if (result.Count > 0)
            {
                // Example: messages with codes 66434 and 66436 only give false, so the hint is
                // shown. One extra 66414 message gives true and suppresses the hint.
                bool showDinMsg = result.Any(msg => msg.code != 66434 && msg.code != 66436);
                if (!showDinMsg)
                {
                    var strDinTarget = CRevString.localStr(66422, "No DIN 18379 ducts / fitting found.");
                    strDinTarget += "\n";
                    strDinTarget += CRevString.localStr(66424, "Select \"BelviLix ventilation\" -> \"Change property\" and change rectangular duct series to DIN 18379 duct series.");
                    // The hint reuses FileErrorText, the same property used for save errors, and
                    // is shown by setting ShowDinInfo and resetting it.
                    vm.FileErrorText = strDinTarget;
                    vm.ShowDinInfo = true;
                    vm.ShowDinInfo = false;
                }

                if (!operationFailed)
                {
                    CRevResultReportView.show(UiApplication, result, true);
                }
            }
        }

        /// <summary>
        /// Copies every mandatory parameter listed for the short part name into the part, in table
        /// order, and stops at the first one that cannot be read. result becomes ExportSuccess
        /// after each added value; with an empty list it keeps the value it came in with, which the
        /// caller then reports as a failure.
        /// </summary>
        private bool GetParameterData(CRevElement revElem, EKlimaxPart part, ShortPartName shortPartName, ref ExportResult result)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Names missing from the table are reported as UnsupportedPart, the same result as
                // a non-positive PartID.
                if (!itemParameters.ContainsKey(shortPartName))
                {
                    MTrace.WriteLine(MTrace.Error, "Element cannot be exported. Unsupported short part name: ID: " + revElem.Id64 );
                    result = ExportResult.UnsupportedPart;
                    return false;
                }

                List<EklimaxParamMapping> paramList = itemParameters[shortPartName];
                if (paramList == null)
                {
                    result = ExportResult.InternalError;
                    return false;
                }

                foreach (EklimaxParamMapping param in paramList)
                {
                    Double value = 0.0;
                    if (!GetParamValue(revElem.element, param, ref value))
                    {
                        MTrace.WriteLine(MTrace.Error, "Element cannot be exported. Mandatory parameter missing: " + revElem.Id64 + " " + EnumUtils.Description(param.XMLParamId));
                        // The caller discards a partly filled part, because GetPartExportData
                        // returns null when this method returns false.
                        result = ExportResult.MissingParameters;
                        return false;
                    }
                    part.AddParameter(EnumUtils.Description(param.XMLParamId), value);
                    result = ExportResult.ExportSuccess;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads one numeric parameter in millimetres, or in degrees for the angle. Mappings whose
        /// ParamIdType is BuiltInParameterId read the Revit built-in parameter; all others read the
        /// mapping's ParamId.
        /// </summary>
        private bool GetParamValue(Element element, EklimaxParamMapping param, ref Double doubleValue)
        {
            doubleValue = 0.0;
            ForgeTypeId unitType = UnitTypeId.Millimeters;
            if (param.XMLParamId == EklimaxParameterId.id_angle)
            {
                unitType = UnitTypeId.Degrees;
            }
            bool status = false;
            if (param.ParamIdType == ParamNameType.BuiltInParameterId)
            {
                status = CElementParameters.tryGetValue(element, param.BIParameterId, ref doubleValue, unitType);
            }
            else
            {
                status = CElementParameters.tryGetValue(element, param.ParamId, ref doubleValue, unitType);
            }

            return status;
        }

        /// <summary>
        /// Table of the mandatory parameters for each supported short part name, in the order they
        /// are written to the part. Entries given a BuiltInParameter as the second argument name
        /// the Revit parameter to read, and two of these are given as raw numbers. GetParameterData
        /// accepts only the short part names listed here and rejects all others as unsupported.
        /// </summary>
        private Dictionary<ShortPartName, List<EklimaxParamMapping>> InitParameterList()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                return new Dictionary<ShortPartName, List<EklimaxParamMapping>>()
                {
                    {
                        ShortPartName.ExportBox,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                        }
                    },
                    {
                        ShortPartName.ExportBoxEndswiched,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width, (BuiltInParameter)(-1114101)),
                            new EklimaxParamMapping(EklimaxParameterId.id_height, (BuiltInParameter)(-1114102)),
                            new EklimaxParamMapping(EklimaxParameterId.id_length, BuiltInParameter.CURVE_ELEM_LENGTH),
                        }
                    },
                    {
                        ShortPartName.ExportBoxDescentric,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width, (BuiltInParameter)(-1114101)),
                            new EklimaxParamMapping(EklimaxParameterId.id_height, (BuiltInParameter)(-1114102)),
                            new EklimaxParamMapping(EklimaxParameterId.id_length, BuiltInParameter.CURVE_ELEM_LENGTH),
                        }
                    },
                    {
                        ShortPartName.ExportDuctLined,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                        }
                    },
                    {
                        ShortPartName.ExportYPieceBranch,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_branchwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_angle),
                            new EklimaxParamMapping(EklimaxParameterId.id_bypasswidth),
                        }
                    },
                    {
                        ShortPartName.ExportYPieceTrunk,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_branchwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_angle),
                            new EklimaxParamMapping(EklimaxParameterId.id_bypasswidth),
                        }
                    },
                    {
                        ShortPartName.ExportTBall,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_branchwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_angle),
                            new EklimaxParamMapping(EklimaxParameterId.id_bypasswidth),
                        }
                    },
                    {
                        ShortPartName.ExportSBall,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_branchwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_angle),
                            new EklimaxParamMapping(EklimaxParameterId.id_bypasswidth),
                        }
                    },
                    {
                        ShortPartName.ExportElbow45Horizontal,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_upperwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_branchwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                        }
                    },
                    {
                        ShortPartName.ExportElbow45Vertical,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_upperwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_branchwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                        }
                    },
                    {
                        ShortPartName.ExportElbow90Horizontal,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                            new EklimaxParamMapping(EklimaxParameterId.id_margin),
                        }
                    },
                    {
                        ShortPartName.ExportElbow90Vertical,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_branchwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                            new EklimaxParamMapping(EklimaxParameterId.id_margin),
                        }
                    },
                    {
                        ShortPartName.ExportReducer,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                        }
                    },
                    {
                        ShortPartName.ExportReducerTransition,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                        }
                    },
                    {
                        ShortPartName.ExportElbowFlexible,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_radius),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                            new EklimaxParamMapping(EklimaxParameterId.id_margin),
                            new EklimaxParamMapping(EklimaxParameterId.id_chord),
                            new EklimaxParamMapping(EklimaxParameterId.id_thickness),
                            new EklimaxParamMapping(EklimaxParameterId.id_girth)
                        }
                    },
                    {
                        ShortPartName.ExportElbowFlexible90V,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_radius),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                            new EklimaxParamMapping(EklimaxParameterId.id_margin),
                            new EklimaxParamMapping(EklimaxParameterId.id_chord),
                            new EklimaxParamMapping(EklimaxParameterId.id_thickness),
                            new EklimaxParamMapping(EklimaxParameterId.id_girth)
                        }
                    },
                    {
                        ShortPartName.ExportDamper,
                        new List<EklimaxParamMapping>()
                        {
                            new EklimaxParamMapping(EklimaxParameterId.id_width),
                            new EklimaxParamMapping(EklimaxParameterId.id_height),
                            new EklimaxParamMapping(EklimaxParameterId.id_endheight),
                            new EklimaxParamMapping(EklimaxParameterId.id_endwidth),
                            new EklimaxParamMapping(EklimaxParameterId.id_radius),
                            new EklimaxParamMapping(EklimaxParameterId.id_length),
                            new EklimaxParamMapping(EklimaxParameterId.id_margin),
                        }
                    },
                };
            }
        }
    }
}
