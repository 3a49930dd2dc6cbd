/*
 * Computes electrical load figures in two passes over the Revit document. The first pass visits
 * every MEP space that has an MC Panel Code. It writes the space's estimated load and groups the
 * space ids by that code. The second pass takes the electrical panels and, if a duplicated panel
 * name is referenced by spaces, asks the user whether to continue. It then walks each panel
 * depth-first through the panels fed by its power circuits, splitting space loads across phases
 * L1–L3, applying diversity and expansion factors, and writing loads, area and current. The
 * panel-to-spaces map, the cache of finished panels and the failed-id lists are shared by all
 * these methods.
 */
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI;
using static Welvidor.BelviLix.Common.Element.ElementBase;
using System.Collections.Generic;
using System;
using System.Reflection;
using Element = Autodesk.Revit.DB.Element;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// This feature updates switchboard's power data with the values fetched from linked spaces.
    /// </summary>
    public class UpdatePowerDataFromSpaces : LinkSpacesToSwitchboardBase
    {
        /// <summary>
        /// These strings are fallback texts handed to CRevString.localStr together with a numeric
        /// id, and some are reused as prefixes in trace lines. Editing them changes only the
        /// fallback and trace wording, not which localized entry is looked up.
        /// </summary>
        private static readonly string UpdatingOfPowerDataFailed = "Updating of power data failed";
        private static readonly string NoPermissionToUpdateElement = "No permission to update the element";
        private static readonly string PowerDataUpdatedForSpacesElement = "Power data updated for spaces element";
        /// <summary>
        /// Used only as a trace prefix in the space update's exception handlers, never as
        /// user-visible text.
        /// </summary>
        private static readonly string UpdatePowerDataToSpace = "Update power data to space";
        private static readonly string UpdatePowerDataFromSpacestoSwitchboard = "Update power data from spaces to switchboard";
        private static readonly string PowerDataUpdated = "Power data updated";
        private static readonly string PowerDataUpdatedForSwitchboardElement = "Power data updated for switchboard element";
        /// <summary>
        /// Used only as a trace prefix in the switchboard update's exception handlers.
        /// </summary>
        private static readonly string UpdatePowerDataToSwitchboard = "Update power data to switchboard";

        /// <summary>
        /// Maps an MC Panel Code value to the ids of every space carrying that code. UpdateElements
        /// fills it. FetchSwitchboardElements reads its keys, and UpdateSwitchboardElement reads
        /// the lists by panel name. If UpdateElements did not run, the map is empty and every
        /// switchboard sums zero space load.
        /// </summary>
        private Dictionary<string, List<long>> panelNameToSpacesIds = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<long>>();

        // To ensure that a switchboard is updated only once in those cases that two or more switchboards are linked to the same switchboard
        // and two or more of those are updated.
        private List<long> updatedSwitchboardIds = new List<long>();

        // To ensure that power data of a switchboard is updated only once in cases that two or more switchboards are linked to the same subordinate switchboard.
        // The key is switchboardId and value loads L1, L2, and L3 estimated loads.
        private Dictionary<long, List<double> > switchboardIdToTotalEstimatedLoadL1L2L3 = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.List<double>>();

        /// <summary>
        /// Ids of switchboards that already received a warning in this object's lifetime. Each
        /// check against it keeps a switchboard to one warning, however many reads or writes fail,
        /// and it suppresses the final "Power data updated" info message for that switchboard.
        /// </summary>
        private List<long> updateFailedSwitchboardIds = new List<long>();
        /// <summary>
        /// Same role as the switchboard list, but for spaces. A space listed here gets at most one
        /// warning and no success message.
        /// </summary>
        private List<long> updateFailedSpacesIds = new List<long>();
        /// <summary>
        /// All state is held in this instance's fields, which the constructor leaves at their
        /// initializers.
        /// </summary>
        public UpdatePowerDataFromSpaces(UIApplication uiApp) : base(uiApp)
        {
        }

        /**
         * @brief Defines actions done by the feature. 
         * @return Is the execution successful.
         */
        public override bool Do()
        {
            using (MTraceFunc traceFunc = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                // A new result collector is created per Do call, and every warning and info
                // message added below goes into it for ShowResults.
                OperationResult = new CRevOperationResult();

                bool resultOfFetch = false;
                // Spaces must be processed before the switchboards, because
                // FetchSwitchboardElements and UpdateSwitchboardElement depend on the panel-code
                // map that UpdateElements builds.
                List<Element> spacesElementList = FetchElements(out resultOfFetch);
                if (resultOfFetch && spacesElementList != null)
                {
                    UpdateElements(spacesElementList);
                }

                // Initially there is no certainity what switchboard elements are actually handled,
                // the decision is done during switchboard power data update.
                List<Element> switchboardElementList = FetchSwitchboardElements(out resultOfFetch);
                // The list is null with result false when the user answered No to the
                // duplicated-name prompt, so no switchboard is touched.
                if (resultOfFetch && switchboardElementList != null)
                {
                    UpdateSwitchboardElements(switchboardElementList);
                }
                // Results are shown even when the switchboard pass was cancelled. The space
                // estimates written by UpdateElements were already committed in their own
                // transaction and stay in place.
                ShowResults();
                // Returns true on every path. Individual failures are reported only through
                // OperationResult messages.
                return true;
            }
        }

        /**
         * @brief Fetches all spaces elements.
         * @return All spaces elements.
         */
        protected override List<Element> FetchElements(out bool result)
        {
            using (MTraceFunc traceFunc = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                result = true;
                // Collects every instance in the MEP spaces category. Whether spaces have a panel
                // code is decided later in UpdateElements.
                List<Element> spacesElementList = ElementIter.ElementInstances(Document, BuiltInCategory.OST_MEPSpaces);
                // Only a null list counts as a failed fetch. An empty list returns result true and
                // the update loop simply does nothing.
                if (spacesElementList == null)
                {
                    result = false;
                    return spacesElementList;
                }
                return spacesElementList;
            }
        }

        /**
         * @brief Updates spaces power data with switchboard power data.
         * @param spacesElementList List of spaces elements which power data is to be updated.
         */
        protected override bool UpdateElements(List<Element> spacesElementList)
        {
            using (MTraceFunc traceFunc = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                // One transaction covers all spaces. Per-space errors are caught inside the loop,
                // so a single bad space does not stop the commit for the others.
                using (Transaction transaction =
                    new Transaction(Document, CRevString.localStr(67242, "Update power data to spaces"))
                    )
                {

                    transaction.Start();
                    foreach (Element spacesElement in spacesElementList)
                    {
                        string panelCode = string.Empty;
                        // When the read fails, the failure is only traced. A space whose code is
                        // still empty afterwards is skipped by the next test.
                        if (!CElementParameters.tryGetValue(spacesElement, CSharedParamId.MCPanelCode, ref panelCode))
                        {
                            MTrace.WriteLine(MTrace.Error, String.Format("MC Panel Code cannot be read for spaces instance {0}", ElemId.GetValue(spacesElement.Id)));
                        }

                        // Spaces without a panel code are neither grouped nor updated, and they
                        // get no message at all.
                        if (!string.IsNullOrEmpty(panelCode))
                        {
                            // Add panel name to dictionary taking account the possibility that the panel name has occurred already.
                            if (panelNameToSpacesIds.ContainsKey(panelCode))
                            {
                                List<long> spacesIds = new List<long>();
                                panelNameToSpacesIds.TryGetValue(panelCode, out spacesIds);
                                spacesIds.Add(ElemId.GetValue(spacesElement.Id));
                                panelNameToSpacesIds.Remove(panelCode);
                                panelNameToSpacesIds.Add(panelCode, spacesIds);
                            }
                            else
                            {
                                List<long> spacesIds = new List<long>();
                                spacesIds.Add(ElemId.GetValue(spacesElement.Id));
                                // Add space id to dictionary with read panel name as a key.
                                panelNameToSpacesIds.Add(panelCode, spacesIds);
                            }

                            // The wrapper supplies the space's lighting and power loads, which are
                            // converted from Revit internal units to watts below.
                            CRevSpace space = new CRevSpace(spacesElement as Autodesk.Revit.DB.Mechanical.Space);

                            // Electric Lighting Power Load
                            double electricLightingPowerLoad = UnitUtils.ConvertFromInternalUnits((space.electricLightingLoad), UnitTypeId.Watts);
                            // Electric Power Load
                            double electricPowerLoad = UnitUtils.ConvertFromInternalUnits((space.electricPowerLoad), UnitTypeId.Watts);
                            // MC Fixed Load
                            double fixedLoad = 0;
                            // A failed MC Fixed Load read flags the space with a warning but does
                            // not stop the estimate from being computed and written below.
                            bool areAllValuesRead = CElementParameters.tryGetValue(spacesElement, CSharedParamId.MCFixedLoad, ref fixedLoad, UnitTypeId.Watts);
                            if (!areAllValuesRead)
                            {
                                if (!updateFailedSpacesIds.Contains(ElemId.GetValue(spacesElement.Id)))
                                {
                                    updateFailedSpacesIds.Add(ElemId.GetValue(spacesElement.Id));
                                    OperationResult.addResultMessage(CRevString.localStr(67244, UpdatingOfPowerDataFailed), 67244, CRevResultMessage.ResultType.RESULT_WARNING, spacesElement);
                                }
                                MTrace.WriteLine(MTrace.Error, String.Format("MC Fixed Load cannot be read for spaces instance {0}", ElemId.GetValue(spacesElement.Id)));
                            }

                            // Any exception in the estimate write is caught per space. The loop
                            // then moves on to the next space, and the transaction is still
                            // committed at the end.
                            try
                            {
                                // The space estimate is the plain sum of the three loads. For
                                // example, 500 W lighting + 1200 W power + 300 W fixed gives 2000
                                // W written to MC Estimated Load.
                                double estimatedLoad = electricLightingPowerLoad + electricPowerLoad + fixedLoad;
                                // Update MC Estimated Load.
                                if (PermissionToEditElement(Document, spacesElement.Id))
                                {
                                    // The flag is reused here to hold the result of the write, not
                                    // of a read.
                                    areAllValuesRead = CElementParameters.setValue(
                                        spacesElement,
                                        CSharedParamId.MCEstimatedLoad,
                                        estimatedLoad,
                                        UnitTypeId.Watts
                                        );
                                    if (!areAllValuesRead)
                                    {
                                        if (!updateFailedSpacesIds.Contains(ElemId.GetValue(spacesElement.Id)))
                                        {
                                            updateFailedSpacesIds.Add(ElemId.GetValue(spacesElement.Id));
                                            OperationResult.addResultMessage(CRevString.localStr(67244, UpdatingOfPowerDataFailed), 67244, CRevResultMessage.ResultType.RESULT_WARNING, spacesElement);
                                        }
                                        MTrace.WriteLine(MTrace.Error, String.Format("MC Estimated Load is not set for spaces element with id {0}.", ElemId.GetValue(spacesElement.Id)));
                                    }
                                }
                                else
                                {
                                    // Without edit permission, the space keeps its old MC
                                    // Estimated Load. It still counts towards its switchboard
                                    // later, because ReadSpacePowerData reads whatever value is
                                    // stored.
                                    if (!updateFailedSpacesIds.Contains(ElemId.GetValue(spacesElement.Id)))
                                    {
                                        updateFailedSpacesIds.Add(ElemId.GetValue(spacesElement.Id));
                                        OperationResult.addResultMessage(CRevString.localStr(62734, NoPermissionToUpdateElement), 62734, CRevResultMessage.ResultType.RESULT_WARNING, spacesElement);
                                    }
                                    MTrace.WriteLine(MTrace.Note, String.Format("ID {0}: No permission to set MC Estimated Load", ElemId.GetValue(spacesElement.Id)));
                                }
                            }
                            catch (Autodesk.Revit.Exceptions.ApplicationException e)
                            {
                                if (!updateFailedSpacesIds.Contains(ElemId.GetValue(spacesElement.Id)))
                                {
                                    updateFailedSpacesIds.Add(ElemId.GetValue(spacesElement.Id));
                                    OperationResult.addResultMessage(CRevString.localStr(62736, "Internal error"), 62736, CRevResultMessage.ResultType.RESULT_WARNING, spacesElement);
                                }
                                // The journal gets a header line and then the exception's
                                // namespace, type name and message. This is kept apart from the
                                // trace output.
                                string str = CRevString.localStr(67246, PowerDataUpdatedForSpacesElement) + " " +
                                            e.GetType().Namespace + "::" + e.GetType().Name + "\n" + e.Message;
                                Application.WriteJournalComment("BelviLix exception:", true);
                                if (str != null && str.Length > 0)
                                    Application.WriteJournalComment(str, false);
                                MTrace.WriteLine(MTrace.Error, UpdatePowerDataToSpace + ": ApplicationException: " + e.Message);
                            }
                            catch (System.Exception e)
                            {
                                if (!updateFailedSpacesIds.Contains(ElemId.GetValue(spacesElement.Id)))
                                {
                                    updateFailedSpacesIds.Add(ElemId.GetValue(spacesElement.Id));
                                    OperationResult.addResultMessage(CRevString.localStr(62736, "Internal error"), 62736, CRevResultMessage.ResultType.RESULT_WARNING, spacesElement);
                                }
                                string str = CRevString.localStr(67246, PowerDataUpdatedForSpacesElement) + " " +
                                            e.GetType().Namespace + "::" + e.GetType().Name + "\n" + e.Message;
                                Application.WriteJournalComment("BelviLix exception:", true);
                                if (str != null && str.Length > 0)
                                    Application.WriteJournalComment(str, false);
                                MTrace.WriteLine(MTrace.Error, UpdatePowerDataToSpace + ": Exception: " + e.Message);
                            }

                            // Score the success.
                            if (!updateFailedSpacesIds.Contains(ElemId.GetValue(spacesElement.Id)))
                            {
                                OperationResult.addResultMessage(CRevString.localStr(67248, PowerDataUpdated), 67248, CRevResultMessage.ResultType.RESULT_INFO, spacesElement);
                            }

                        }
                    }

                    // The transaction is committed even when some spaces failed, so the successful
                    // writes are kept.
                    transaction.Commit();
                    return true;
                }

            }
        }

        /**
         * @brief Fetch switchboard elements based on panel names.
         * @return Switchboard elements.
         **/
        private List<Element> FetchSwitchboardElements(out bool result)
        {
            using (MTraceFunc traceFunc = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                result = true;

                // The part types come from the base class and select which electrical panels count
                // as switchboards.
                List<int> partTypes = LinkSpacesToSwitchboardBase.PartTypes;
                List<Element> switchBoardElements = CRevElementIter.electricalPanels(Document, partTypes);

                // Panels whose name cannot be read are left out of this list. Repeated names are
                // kept so that duplicates can be detected.
                List<string> panelNames = PanelNames(switchBoardElements);
                List<string> duplicatedPanelNames = DuplicatedPanelNames(panelNames);

                // The keys are the panel codes that at least one space referenced in
                // UpdateElements.
                Dictionary<string, List<long> >.KeyCollection panelNamesUsedBySpaces = panelNameToSpacesIds.Keys;

                // From dictionary to List collection.
                List <string> panelNamesReferredToBySpaces = new List<string>(panelNamesUsedBySpaces);

                // Only duplicated names that spaces actually use matter. A name shared by two
                // panels but referenced by no space causes no prompt.
                List<string> duplicatedPanelNamesUsedBySpaces = DuplicatedPanelNamesUsedBySpaces(duplicatedPanelNames, panelNamesReferredToBySpaces);

                // Are there duplicated names that have been used in a spaces? If yes, give warning message to the user.
                if (duplicatedPanelNames.Count > 0 && duplicatedPanelNamesUsedBySpaces.Count > 0)
                {
                    String duplicatedPanelNamesUsedBySpacesStr = DuplicatedNamesToString(duplicatedPanelNamesUsedBySpaces);
                    String strWarning = CRevString.localStr(67218, "Warning!");
                    String strNotice = CRevString.localStr(67250, "The following panel names linked to spaces have been used by more than one switchboard: ");
                    String strNotice2 = CRevString.localStr(67252, "Power data from spaces will be updated for all the switchboards with a duplicated name.");
                    String strNotice3 = CRevString.localStr(67222, "Do you want to continue?");

                    String message = strWarning + "\n\n" +
                                     strNotice + duplicatedPanelNamesUsedBySpacesStr + "\n\n" +
                                     strNotice2 + "\n\n" +
                                     strNotice3;

                    // Answering No ends the switchboard pass: result becomes false and no list is
                    // returned.
                    if (!CRevUIUtils.yesNoMsg(BelviLix.Interop.Utils.CommonTxtId.HOST_ERROR_TITLE, message))
                    {
                        result = false;
                        return null;
                    }
                }
                // Every fetched panel is returned, including panels no space refers to. Those are
                // still updated, with zero space load, zero area and whatever their subordinates
                // contribute.
                return switchBoardElements;
            }
        }
        /**
         *@brief Update switchboard elements.
         *@param switchboardElementList Switchboard elements.
         */
        private void UpdateSwitchboardElements(List<Element> switchboardElementList)
        {
            using (MTraceFunc traceFunc = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                // Switchboards already handled as subordinates of an earlier element in this list
                // are skipped here, so each one is written only once.
                foreach (Element switchboardElement in switchboardElementList)
                {
                    if (!updatedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                    { 
                        double totalEstimatedLoadL1;
                        double totalEstimatedLoadL2;
                        double totalEstimatedLoadL3;
                        // At top level the returned totals are not needed. They matter only when
                        // the call is a recursive one made for a parent switchboard.
                        UpdateSwitchboardElement(switchboardElement, out totalEstimatedLoadL1, out totalEstimatedLoadL2, out totalEstimatedLoadL3);
                    }
                }
            }
        }

        /**
         * @brief Updates power data in a switchboard element.
         * @param switchboardElement A switchboard element to be updated.
         * @param totalEstimatedLoadL1 Switchboard's total estimated load of L1 to be updated.
         * @param totalEstimatedLoadL2 Switchboard's total estimated load of L2 to be updated.
         * @param totalEstimatedLoadL3 Switchboard's total estimated load of L3 to be updated.
         */
        private void UpdateSwitchboardElement(Element switchboardElement, out double totalEstimatedLoadL1, out double totalEstimatedLoadL2, out double totalEstimatedLoadL3)
        {
            using (MTraceFunc traceFunc = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                // Check whether updated through another connection.
                if (updatedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                {
                    List<double> actualTotalEstimatedLoadL1L2L3 = new List<double>();
                    switchboardIdToTotalEstimatedLoadL1L2L3.TryGetValue(ElemId.GetValue(switchboardElement.Id), out actualTotalEstimatedLoadL1L2L3);
                    totalEstimatedLoadL1 = actualTotalEstimatedLoadL1L2L3[0];
                    totalEstimatedLoadL2 = actualTotalEstimatedLoadL1L2L3[1];
                    totalEstimatedLoadL3 = actualTotalEstimatedLoadL1L2L3[2];
                    return;
                }

                // Read panel name parameter from switchboard's instance parameters.
                string panelName = PanelName(switchboardElement);
                List<long> spaceIds;
                if( panelName != null)
                {
                    // A panel name that no space uses gets an empty list, which leaves the space
                    // load and area at zero.
                    bool found = panelNameToSpacesIds.TryGetValue(panelName, out spaceIds);
                    if (!found)
                    {
                        spaceIds = new List<long>();
                    }
                }
                else
                {
                    // An unreadable name flags the switchboard but does not abort it. Subordinate
                    // loads are still summed and the parameters are still written.
                    if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                    {
                        updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                        OperationResult.addResultMessage(CRevString.localStr(67244, UpdatingOfPowerDataFailed), 67244, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                    }
                    spaceIds = new List<long>();
                }

                // Go through all spaces elements connected to this switchboard and fetch power data associated with spaces.
                // Sum up the individual spaces' estimated load to the switchboard's corresponding L1, L2, and L3 estimated load.
                double switchboardEstimatedLoadL1 = 0;
                double switchboardEstimatedLoadL2 = 0;
                double switchboardEstimatedLoadL3 = 0;
                double switchboardArea = 0;

                // For each linked space the stored MC Estimated Load is read, split across its
                // phases and added to the sums, and its area is added to the switchboard area.
                foreach (long linkedSpaceId in spaceIds)
                {
                    Element linkedSpace = ElementIterGeneric.FetchElement<Element>(Document, ElemId.Create(linkedSpaceId));

                    double spaceEstimatedLoad;
                    string spacePhases;
                    // Missing values come back as 0 W load or an empty phase string. The
                    // switchboard, not the space, is flagged.
                    ReadSpacePowerData(switchboardElement,
                                        linkedSpace,
                                        out spaceEstimatedLoad,
                                        out spacePhases);

                    bool l1, l2, l3;
                    // After decoding, at least one of l1, l2 or l3 is true, so the split below
                    // never divides by zero.
                    DecodePhases(switchboardElement, linkedSpace, spacePhases, out l1, out l2, out l3);
                    AddSpaceEstimatedLoadL1L2L3(l1, l2, l3, spaceEstimatedLoad, ref switchboardEstimatedLoadL1, ref switchboardEstimatedLoadL2, ref switchboardEstimatedLoadL3);

                    // Accumulate up switchboard area.
                    Autodesk.Revit.DB.Mechanical.Space space = linkedSpace as Autodesk.Revit.DB.Mechanical.Space;
                    // Space area is converted from internal units to square metres before summing
                    // into the MC Panel Area value.
                    double linkedSpaceArea = UnitUtils.ConvertFromInternalUnits((double)space.Area, UnitTypeId.SquareMeters);
                    switchboardArea += linkedSpaceArea;
                }

                // Read subordinate switchboards electric systems and go through them recursively.
                List <Element> subordinateSwitchboards = FetchConnectedSubordinateSwitchboards(switchboardElement);
                double subordinateSwitchboardsTotalEstimatedLoadL1 = 0;
                double subordinateSwitchboardsTotalEstimatedLoadL2 = 0;
                double subordinateSwitchboardsTotalEstimatedLoadL3 = 0;
                foreach (Element subordinateSwitchboard in subordinateSwitchboards)
                {
                    // Call this function recursively untill all subordinate switchboards have been handled.
                    double estimatedLoadL1;
                    double estimatedLoadL2;
                    double estimatedLoadL3;
                    // Depth-first recursion: the deepest panels are computed and committed first.
                    // Their returned totals, which already include their own diversity and
                    // expansion factors, are summed for this parent.
                    UpdateSwitchboardElement(subordinateSwitchboard, out estimatedLoadL1, out estimatedLoadL2, out estimatedLoadL3);

                    // Sum up the estimated loads of subordinate switchboards.
                    subordinateSwitchboardsTotalEstimatedLoadL1 += estimatedLoadL1;
                    subordinateSwitchboardsTotalEstimatedLoadL2 += estimatedLoadL2;
                    subordinateSwitchboardsTotalEstimatedLoadL3 += estimatedLoadL3;
                }

                double switchboardTotalEstimatedLoadL1 = 0;
                double switchboardTotalEstimatedLoadL2 = 0;
                double switchboardTotalEstimatedLoadL3 = 0;
                // The transaction is opened only after the recursion has returned. Each recursive
                // call opens and commits its own transaction, so no two transactions are open on
                // the document at the same time.
                using (Transaction transaction =
                new Transaction(Document, CRevString.localStr(67254, UpdatePowerDataFromSpacestoSwitchboard))
                )
                {
                    transaction.Start();
                    try
                    {
                        double diversityFactor;
                        double expansionSurplus;
                        // This must run inside the transaction, because it may write default
                        // values of 1 into parameters that have no value.
                        ReadSwitchboardPowerFactors(switchboardElement,
                                                    out diversityFactor,
                                                    out expansionSurplus);

                        // Input parameters for electric current calculation.
                        int numberOfPhases;
                        double voltage;
                        double cosPhi;
                        // Poles, voltage and cosPhi always come back usable. Missing values are
                        // replaced by defaults inside the method.
                        ReadInputDataForCurrentCalculation(switchboardElement,
                                                            out numberOfPhases,
                                                            out voltage,
                                                            out cosPhi);

                        //Do the actual updating.
                        if (PermissionToEditElement(Document, switchboardElement.Id))
                        {
                            WriteSwitchboardPowerData(switchboardElement,
                                                        switchboardEstimatedLoadL1,
                                                        switchboardEstimatedLoadL2,
                                                        switchboardEstimatedLoadL3,
                                                        expansionSurplus,
                                                        diversityFactor,
                                                        subordinateSwitchboardsTotalEstimatedLoadL1,
                                                        subordinateSwitchboardsTotalEstimatedLoadL2,
                                                        subordinateSwitchboardsTotalEstimatedLoadL3,
                                                        out switchboardTotalEstimatedLoadL1,
                                                        out switchboardTotalEstimatedLoadL2,
                                                        out switchboardTotalEstimatedLoadL3,
                                                        switchboardArea,
                                                        numberOfPhases,
                                                        voltage,
                                                        cosPhi);
                        }
                        else
                        {
                            if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                            {
                                updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                                OperationResult.addResultMessage(CRevString.localStr(62734, NoPermissionToUpdateElement), 62734, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                            }
                            MTrace.WriteLine(MTrace.Note, String.Format("ID {0}: No permission to update power data in switchboard.", ElemId.GetValue(switchboardElement.Id)));
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.ApplicationException e)
                    {
                        if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                        {
                            updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                            OperationResult.addResultMessage(CRevString.localStr(62736, "Internal error"), 62736, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                        }
                        string str = CRevString.localStr(67256, PowerDataUpdatedForSwitchboardElement) + " " +
                            e.GetType().Namespace + "::" + e.GetType().Name + "\n" + e.Message;
                        Application.WriteJournalComment("BelviLix exception:", true);
                        if (str != null && str.Length > 0)
                            Application.WriteJournalComment(str, false);
                        MTrace.WriteLine(MTrace.Error, UpdatePowerDataToSwitchboard + ": ApplicationException: " + e.Message);
                    }
                    catch (System.Exception e)
                    {
                        if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                        {
                            updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                            OperationResult.addResultMessage(CRevString.localStr(62736, "Internal error"), 62736, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                        }
                        string str = CRevString.localStr(67256, PowerDataUpdatedForSwitchboardElement) + " " + 
                            e.GetType().Namespace + "::" + e.GetType().Name + "\n" + e.Message;
                        Application.WriteJournalComment("BelviLix exception:", true);
                        if (str != null && str.Length > 0)
                            Application.WriteJournalComment(str, false);
                        MTrace.WriteLine(MTrace.Error, UpdatePowerDataToSwitchboard + ": Exception: " + e.Message);
                    }
                    // The commit runs even after a caught exception, keeping any parameters that
                    // were already set before the failure.
                    transaction.Commit();
                }
                totalEstimatedLoadL1 = switchboardTotalEstimatedLoadL1;
                totalEstimatedLoadL2 = switchboardTotalEstimatedLoadL2;
                totalEstimatedLoadL3 = switchboardTotalEstimatedLoadL3;

                // The three totals are stored in L1, L2, L3 order. The cache lookup in the
                // early-return branch relies on reading them back by index 0, 1 and 2.
                List<double> newTotalEstimatedLoadL1L2L3 = new List<double>() { totalEstimatedLoadL1, totalEstimatedLoadL2, totalEstimatedLoadL3 };

                // The info message goes only to switchboards that no step flagged, including any
                // flagging done by the helper methods during this call.
                if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                {
                    OperationResult.addResultMessage(CRevString.localStr(67248, PowerDataUpdated), 67248, CRevResultMessage.ResultType.RESULT_INFO, switchboardElement);
                }

                // The two collections must be updated together. Dictionary.Add would throw on a
                // repeated id, and the early-return check on updatedSwitchboardIds is what
                // prevents a second Add.
                updatedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                switchboardIdToTotalEstimatedLoadL1L2L3.Add(ElemId.GetValue(switchboardElement.Id), newTotalEstimatedLoadL1L2L3);
                }
        }

        /**
         * @brief Reads panel name parameter from switchboard's instance parameters.
         * @param switchBoardElement Switchboard element.
         * @return Panel name read.
         */
        private string PanelName(Element switchBoard)
        {
            // Returns null when the built-in panel name parameter cannot be read. A successful
            // read may still return an empty string.
            string panelName = string.Empty;
            if (!CElementParameters.tryGetValue(switchBoard, BuiltInParameter.RBS_ELEC_PANEL_NAME, ref panelName))
            {
                MTrace.WriteLine(MTrace.Error, String.Format("Panel name cannot be read for switchboard {0}", ElemId.GetValue(switchBoard.Id)));
                return null;
            }
            return panelName;
        }

        /**
         * @brief Reads panel names from switchboard's instance parameters.
         * @param switchBoards Panel names to be read.
         * @return Panel names readn.
         */
        private List<string> PanelNames(List<Element> switchBoards)
        {
            // Null names from failed reads are skipped. Repeated names are kept, because
            // DuplicatedPanelNames needs them.
            string panelName = string.Empty;
            List<string> panelNames = new List<string>();
            foreach (Element switchBoard in switchBoards)
            {
                panelName = PanelName(switchBoard);
                if (panelName != null)
                {
                    panelNames.Add(panelName);
                }
            }
            return panelNames;
        }

        /**
         *@brief Calculates names shared between the parameters.
         *@param duplicatedPanelNames List of duplicated panel names.
         *@param panelNamesReferredToBySpaces List of panel names referred to by spaces elements.
         *@return List of duplicated panel names used by spaces.
         */
        private List<string> DuplicatedPanelNamesUsedBySpaces(List<string> duplicatedPanelNames, List<string> panelNamesReferredToBySpaces)
        {
            // Builds the intersection without repeats, in the order of duplicatedPanelNames. For
            // example, duplicates ["P1", "P2", "P1"] and space codes ["P1", "P3"] give ["P1"].
            List<string> duplicatedPanelNamesUsedBySpaces = new List<string>();
            foreach (String name in duplicatedPanelNames)
            {
                if (panelNamesReferredToBySpaces.Contains(name) && !duplicatedPanelNamesUsedBySpaces.Contains(name))
                {
                    duplicatedPanelNamesUsedBySpaces.Add(name);
                }
            }
            return duplicatedPanelNamesUsedBySpaces;
        }

        /**
         * @brief Read power data from spaces.
         * @param switchboardElement Switchboard element.
         * @param spaceElement Spaces element.
         * @param estimatedLoad Read estimated load.
         * @param phases Read phases.
         */
        private void ReadSpacePowerData(Element switchboardElement,
                                                Element spaceElement,
                                                out double estimatedLoad,
                                                out string phases)
        {
            // Both reads are always attempted, so each missing value is traced separately. Their
            // combined success decides whether the switchboard is flagged.
            bool readAll = true;

            // Estimated load.
            double tempEstimatedLoad = 0;
            bool result = CElementParameters.tryGetValue(spaceElement,
                                                        CSharedParamId.MCEstimatedLoad,
                                                        ref tempEstimatedLoad,
                                                        UnitTypeId.Watts);
            if (!result)
            {
                MTrace.WriteLine(MTrace.Error, String.Format("MC Estimated Load cannot be read for spaces instance {0}", ElemId.GetValue(spaceElement.Id)));
            }
            readAll &= result;

            // Phase(s)
            string tempPhases = string.Empty;
            result = CElementParameters.tryGetValue(spaceElement,
                                                            CSharedParamId.MCPhases,
                                                            ref tempPhases);
            if (!result)
            {
                MTrace.WriteLine(MTrace.Error, String.Format("MC Phases cannot be read for spaces instance {0}", ElemId.GetValue(spaceElement.Id)));
            }
            readAll &= result;

            // A space with unreadable data flags the switchboard it feeds, because the
            // switchboard's totals are the figures that are affected.
            if (!readAll)
            {
                if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                {
                    updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                    OperationResult.addResultMessage(CRevString.localStr(67244, UpdatingOfPowerDataFailed), 67244, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                }
            }

            // On a failed read the outputs hold whatever the locals hold after the read, starting
            // from 0 and an empty string. An empty phase string is later treated as all three
            // phases.
            estimatedLoad = tempEstimatedLoad;
            phases = tempPhases;
        }

        /**
         *@brief Read power related factors from switchboard's instance parameters.
         *@param switchbardElement Switchboard element.
         *@param diversityFactor Read diversity factor.
         *@param expansionSurplus Read expansion surplus.
         * */	
        private void ReadSwitchboardPowerFactors(Element switchboardElement,
                                                    out double diversityFactor,
                                                    out double expansionSurplus)
        {
            // Each factor follows the same three cases. If the parameter exists and has a value,
            // it is read. If it exists but is empty, the default 1 is written into the element. If
            // it is not bound, 1 is used without flagging.
            bool readAll = true;
            bool result;

            // Diversity factor.
            double tempDiversityFactor = 0;
            double defaultDiversityFactor = 1;
            CElementParameters switchboardElementParameters = new CElementParameters(switchboardElement);
            if (switchboardElementParameters.paramExists(CSharedParamId.MCDiversityFactor))
            {
                // Is value in use?
                if (switchboardElementParameters.hasValue(CSharedParamId.MCDiversityFactor))
                {
                    result = CElementParameters.tryGetValue(switchboardElement, CSharedParamId.MCDiversityFactor, ref tempDiversityFactor, UnitTypeId.General);
                }
                else
                {
                    // Writing the default changes the model, which is why this method is called
                    // inside the switchboard transaction.
                    result = CElementParameters.setValue(switchboardElement, CSharedParamId.MCDiversityFactor, defaultDiversityFactor);
                    if (result)
                    {
                        tempDiversityFactor = defaultDiversityFactor;
                    }
                }
            }
            else
            {
                // An unbound diversity parameter is only a trace warning. A factor of 1 leaves the
                // totals unscaled.
                MTrace.WriteLine(MTrace.Warning, String.Format("MC Diversity Factor is not bound."));
                tempDiversityFactor = defaultDiversityFactor;
                result = true;
            }
            if(!result)
            {
                MTrace.WriteLine(MTrace.Error, String.Format("MC Diversity Factor cannot be read for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
            }
            readAll &= result;

            // Expansion surplus.
            double tempExpansionSurplus = 0;
            // A default expansion surplus of 1 also leaves the loads unchanged.
            double defaultExpansionSurplus = 1;
            if (switchboardElementParameters.paramExists(CSharedParamId.MCExpansionSurplus))
            {
                // Is value in use?
                if (switchboardElementParameters.hasValue(CSharedParamId.MCExpansionSurplus))
                {
                    result = CElementParameters.tryGetValue(switchboardElement, CSharedParamId.MCExpansionSurplus, ref tempExpansionSurplus, UnitTypeId.General);
                }
                else
                {
                    result = CElementParameters.setValue(switchboardElement, CSharedParamId.MCExpansionSurplus, defaultExpansionSurplus);
                    if (result)
                    {
                        tempExpansionSurplus = defaultExpansionSurplus;
                    }
                }
            }
            else
            {
                MTrace.WriteLine(MTrace.Warning, String.Format("MC Expansion Surplus is not bound."));
                tempExpansionSurplus = defaultExpansionSurplus;
                result = true;
            }
            if (!result)
            {
                MTrace.WriteLine(MTrace.Error, String.Format("MC Expansion Surplus cannot be read for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
            }
            readAll &= result;

            // Any failed read or default write among the two factors flags the switchboard once.
            // The values still returned are used for the write.
            if (!readAll)
            {
                if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                {
                    updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                    OperationResult.addResultMessage(CRevString.localStr(67244, UpdatingOfPowerDataFailed), 67244, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                }
            }

            diversityFactor = tempDiversityFactor;
            expansionSurplus = tempExpansionSurplus;
        }

        /**
         * @brief Write power data to switchboard.
         * @param switchboardElement Switchboard element.
         * @param switchboardEstimatedLoadL1 Switchboard's estimated load of phase L1.
         * @param switchboardEstimatedLoadL2 Switchboard's estimated load of phase L2.
         * @param switchboardEstimatedLoadL3 Switchboard's estimated load of phase L3.
         * @param expansionSurplus
         * @param diversityFactor
         * @param subordinateSwitchboardsTotalEstimatedLoadL1
         * @param subordinateSwitchboardsTotalEstimatedLoadL2
         * @param subordinateSwitchboardsTotalEstimatedLoadL3
         * @param switchboardTotalEstimatedLoadL1
         * @param switchboardTotalEstimatedLoadL2
         * @param switchboardTotalEstimatedLoadL3
         * @param switchboardArea
         * @param numberOfPhases Value of parameter MCNumberofPoles stepped 1 -> 3, 2 -> 3, 3 -> 3.
         * @param voltage Parameter value MCVoltage or, if not defined, distribution system's phase-to-phase voltage.
         * @param cosPhi Parameter value MCCosPhi
         */
        private void WriteSwitchboardPowerData(Element switchboardElement,
                                                double switchboardEstimatedLoadL1,
                                                double switchboardEstimatedLoadL2,
                                                double switchboardEstimatedLoadL3,
                                                double expansionSurplus,
                                                double diversityFactor,
                                                double subordinateSwitchboardsTotalEstimatedLoadL1,
                                                double subordinateSwitchboardsTotalEstimatedLoadL2,
                                                double subordinateSwitchboardsTotalEstimatedLoadL3,
                                                out double switchboardTotalEstimatedLoadL1,
                                                out double switchboardTotalEstimatedLoadL2,
                                                out double switchboardTotalEstimatedLoadL3,
                                                double switchboardArea,
                                                int numberOfPhases,
                                                double voltage,
                                                double cosPhi)
        {
            bool done = true;
            bool result;

            // The switchboard's own estimate covers only its spaces, scaled by expansion surplus.
            // For example, L1 1000 W, L2 1000 W, L3 0 W with a surplus of 1.2 gives 2400 W.
            double estimatedLoad = (switchboardEstimatedLoadL1 + switchboardEstimatedLoadL2 + switchboardEstimatedLoadL3) * expansionSurplus;
            // Update MC Estimated Load.
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCEstimatedLoad,
                estimatedLoad,
                UnitTypeId.Watts
                );
            done &= result;

            // Update estimated load of L1.
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCSpaceEstimatedLoadL1,
                switchboardEstimatedLoadL1,
                UnitTypeId.Watts
                );
            done &= result;

            // Update estimated load of L2.
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCSpaceEstimatedLoadL2,
                switchboardEstimatedLoadL2,
                UnitTypeId.Watts
                );
            done &= result;

            // Update estimated load of L3.
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCSpaceEstimatedLoadL3,
                switchboardEstimatedLoadL3,
                UnitTypeId.Watts
                );
            done &= result;

            // Each phase total adds the subordinate totals and scales by both factors. For
            // example, L1 space load 1000 W plus 500 W from subordinates, diversity 0.8 and
            // surplus 1.2, gives 1500 × 0.96 = 1440 W.
            switchboardTotalEstimatedLoadL1 = (switchboardEstimatedLoadL1 + subordinateSwitchboardsTotalEstimatedLoadL1) * diversityFactor * expansionSurplus;
            switchboardTotalEstimatedLoadL2 = (switchboardEstimatedLoadL2 + subordinateSwitchboardsTotalEstimatedLoadL2) * diversityFactor * expansionSurplus;
            switchboardTotalEstimatedLoadL3 = (switchboardEstimatedLoadL3 + subordinateSwitchboardsTotalEstimatedLoadL3) * diversityFactor * expansionSurplus;

            // Update MC Total Estimated Load.
            double totalEstimatedLoad = switchboardTotalEstimatedLoadL1 + switchboardTotalEstimatedLoadL2 + switchboardTotalEstimatedLoadL3;
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCTotalEstimatedLoad,
                totalEstimatedLoad,
                UnitTypeId.Watts
                );
            done &= result;

            // Update total estimated load of L1.
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCTotalEstimatedLoadL1,
                switchboardTotalEstimatedLoadL1,
                UnitTypeId.Watts
                );
            done &= result;

            // Update total estimated load of L2.
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCTotalEstimatedLoadL2,
                switchboardTotalEstimatedLoadL2,
                UnitTypeId.Watts
                );
            done &= result;

            // Update total estimated load of L3.
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCTotalEstimatedLoadL3,
                switchboardTotalEstimatedLoadL3,
                UnitTypeId.Watts
                );
            done &= result;

            // Update MC Panel Area.
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCPanelArea,
                switchboardArea,
                UnitTypeId.SquareMeters
                );
            // Each write is attempted even after an earlier one fails. Only the combined result
            // decides the outcome reported below.
            done &= result;

            // Input parameters for electric current calculation.
            double totalEstimatedCurrent = 0;
            // The current comes from the total estimated load, not from the switchboard's own
            // space estimate.
            CalculateTotalEstimatedCurrent(switchboardElement,
                                            numberOfPhases,
                                            totalEstimatedLoad,
                                            voltage,
                                            cosPhi,
                                            out totalEstimatedCurrent);

            // Update MC Estimated Current.
            result = CElementParameters.setValue(
                switchboardElement,
                CSharedParamId.MCTotalEstimatedCurrent,
                totalEstimatedCurrent,
                UnitTypeId.Amperes
                );
            done &= result;

            // Only a failed parameter write makes this false. Failures inside
            // CalculateTotalEstimatedCurrent flag the switchboard on their own.
            if (done)
            {
                MTrace.WriteLine(MTrace.Note, String.Format("Power data for switchboard element with id {0} successfully updated.", ElemId.GetValue(switchboardElement.Id)));
            }
            else
            {
                if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                {
                    updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                    OperationResult.addResultMessage(CRevString.localStr(67244, UpdatingOfPowerDataFailed), 67244, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                }
                MTrace.WriteLine(MTrace.Error,
                                 String.Format("Updating of power data for switchboard element with id {0} failed.", ElemId.GetValue(switchboardElement.Id))
                                );
            }
        }

        /**
         * @brief Read input data for current calculation.
         * @param switchboardElement Switchboard element.
         * @param numberOfPhases number of poles stepped 1 -> 3, 2 -> 3, 3 -> 3.
         * @param voltage Is parameter MCVoltage or, if not defined, distribution system's phase-to-phase voltage.
         * @param cosPhi Is parameter MCCosPhi. */
        private void ReadInputDataForCurrentCalculation(Element switchboardElement,
                                                         out int numberOfPhases,
                                                         out double voltage,
                                                         out double cosPhi)
        {
            // All three inputs fall back instead of failing, so each result is forced to true
            // after its fallback.
            bool readAll = true;
            bool result;

            // Number of poles.
            int tempNumberOfPoles = 0;
            // MC Number of Poles is tried first. The built-in poles parameter is the fallback for
            // elements that lack the shared parameter.
            result = CElementParameters.tryGetValue<int>(switchboardElement,
                                                            CSharedParamId.MCNumberOfPoles,
                                                            out tempNumberOfPoles);
            if (!result)
            {
                MTrace.WriteLine(MTrace.Note, String.Format("MC Number of Poles cannot be read for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
                // Variant for transformer.
                result = CElementParameters.tryGetValue<int>(switchboardElement,
                    BuiltInParameter.RBS_ELEC_NUMBER_OF_POLES,
                    out tempNumberOfPoles
                    );
                if (!result)
                {
                    MTrace.WriteLine(MTrace.Note, String.Format("Number of Phases cannot be read for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
                }
                // Even when both pole reads fail, the switchboard is not flagged. An out-of-range
                // count is replaced by 3 further down.
                result = true;
            }
            readAll &= result;

            // Voltage.
            double tempVoltage = 0;
            result = CElementParameters.tryGetValue(
                switchboardElement,
                CSharedParamId.MCVoltage,
                ref tempVoltage,
                UnitTypeId.Volts
                );
            if(!result)
            {
                MTrace.WriteLine(MTrace.Note, String.Format("MC Voltage cannot be read for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
                // The distribution system voltage is the fallback. Its result is overwritten, so a
                // failed fallback leaves tempVoltage at 0, which is later replaced by 400.
                result = ReadVoltageFromDistributionSystem(switchboardElement,
                                                            out tempVoltage);
                result = true;
            }
            readAll &= result;

            double tempCosPhi = 0;
            result = CElementParameters.tryGetValue(
                switchboardElement, 
                CSharedParamId.MCCosPhi,
                ref tempCosPhi,
                UnitTypeId.General
                );
            if(!result)
            {
                MTrace.WriteLine(MTrace.Error, String.Format("MC CosPhi cannot be read for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
                // 0.9 is the default when MC CosPhi cannot be read, the same default applied below
                // to a non-positive value.
                tempCosPhi = 0.9;
                result = true;
            }
            readAll &= result;

            if (!readAll)
            {
                if( !updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)) )
                {
                    updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                    OperationResult.addResultMessage(CRevString.localStr(67244, UpdatingOfPowerDataFailed), 67244, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                }
            }

            // Pole counts 1, 2 and 3 are kept as they are. Anything else, including 0 from failed
            // reads, becomes 3.
            if(tempNumberOfPoles > 0 && tempNumberOfPoles <= 3)
            {
                numberOfPhases = tempNumberOfPoles;
            }
            else
            {
                numberOfPhases = 3;
                MTrace.WriteLine(MTrace.Note, String.Format("Due to not being 1, 2, or 3, Number of Poles is set to default value for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
            }

            // A voltage of zero or below, from a missing parameter or a missing distribution
            // system, becomes 400 V.
            if( tempVoltage > 0)
            {
                voltage = tempVoltage;
            }
            else
            {
                voltage = 400;
                MTrace.WriteLine(MTrace.Note, String.Format("Due to being zero Voltage is set to default value for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
            }

            // A cosPhi of zero or below becomes 0.9, so the current calculation never divides by
            // zero on this path.
            if(tempCosPhi > 0)
            {
                cosPhi = tempCosPhi;
            }
            else
            {
                cosPhi = 0.9;
                MTrace.WriteLine(MTrace.Note, String.Format("Due to being zero CosPhi is set to default value for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
            }
        }

        /**
         * @brief Reads voltage of switchboard's distribution system.
         * @param switchboardElement Switchboard element.
         * @param voltageDistributionSystem Phase-to-phase voltage of distribution system.
         *                                  0 is returned if the system's voltage is not defined.
         *@result Is read operation successful.
         */
        private bool ReadVoltageFromDistributionSystem(Element switchboardElement,
                                                        out double voltageDistributionSystem)
        {
            // Three part type values are handled: 14 and 16 read the panel's own distribution
            // system, 15 reads the secondary one. Any other value returns false with voltage 0.
            CRevDetailedElement detailedElement = new CRevDetailedElement(switchboardElement);
            int partType = detailedElement.partType;
            // Typical switchboard.
            if(partType == 14 || partType == 16)
            {
                FamilyInstance familyInstance = switchboardElement as FamilyInstance;
                // A family instance without an MEP model has no distribution system to read, so 0
                // is returned and the caller falls back to its default voltage.
                MEPModel mepModel = familyInstance.MEPModel;
                if(mepModel == null) 
                {
                    MTrace.WriteLine(MTrace.Error, String.Format("MEP Model does not exist for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
                    voltageDistributionSystem = 0;
                    return false;
                }
                ElectricalEquipment electricpPanel = mepModel as ElectricalEquipment;
                DistributionSysType distributionSystem = electricpPanel.DistributionSystem;
                // A missing distribution system, or one without a line-to-line voltage, returns 0
                // and false.
                if(distributionSystem == null || distributionSystem.VoltageLineToLine == null )
                {
                    MTrace.WriteLine(MTrace.Note, String.Format("Distribution system does not exist for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
                    voltageDistributionSystem = 0;
                    return false;
                }
                // The line-to-line voltage is converted from Revit internal units to volts.
                voltageDistributionSystem = UnitUtils.ConvertFromInternalUnits(distributionSystem.VoltageLineToLine.ActualValue, UnitTypeId.Volts);
                return true;
            }
            // Transformer
            else if (partType == 15)
            {
                bool result;
                ElementId distributionSystemID = null;
                // This reads the id of the secondary distribution system from the element, then
                // fetches the system element by that id.
                result = CElementParameters.tryGetValue<ElementId>(
                    switchboardElement, 
                    BuiltInParameter.RBS_ELEC_SECONDARY_DISTRIBUTION_SYSTEM,
                    out distributionSystemID
                    );
                if(!result)
                {
                    MTrace.WriteLine(MTrace.Note, String.Format("Secondary distribution system does not exist for switchboard (transformer) instance {0}", ElemId.GetValue(switchboardElement.Id)));
                    voltageDistributionSystem = 0;
                    return false;
                }
                else
                {
                    // Null covers an id that does not resolve to a distribution system type.
                    DistributionSysType distributionSystem = ElementIterGeneric.FetchElement<DistributionSysType>(Document, distributionSystemID);
                    if(distributionSystem == null || distributionSystem.VoltageLineToLine == null)
                    {
                        MTrace.WriteLine(MTrace.Note, String.Format("Secondary Distribution system does not exist for switchboard (transformer) instance {0}", ElemId.GetValue(switchboardElement.Id)));
                        voltageDistributionSystem = 0;
                        return false;
                    }
                    voltageDistributionSystem = UnitUtils.ConvertFromInternalUnits(distributionSystem.VoltageLineToLine.ActualValue, UnitTypeId.Volts);
                    return true;
                }
            }
            // Part types other than 14, 15 and 16 reach this point and are traced as errors.
            MTrace.WriteLine(MTrace.Error, String.Format("Unsupported part type for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
            voltageDistributionSystem = 0;
            return false;
        }

        /**
         * @brief Calculate total estimated current.
         * @param numberOfPoles
         * @param totalEstimatedLoad
         * @param voltage
         * @param cosphi
         * @param totalEstimatedCurrent
         */
        private void CalculateTotalEstimatedCurrent(Element switchboardElement,
                                                    int numberOfPoles,
                                                    double totalEstimatedLoad,
                                                    double voltage,
                                                    double cosphi,
                                                    out double totalEstimatedCurrent)
        {
            // Zero voltage or zero cosPhi would divide by zero, so the current is set to 0 and the
            // switchboard is flagged.
            if( voltage == 0 || cosphi == 0)
            {
                if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                {
                    updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                    OperationResult.addResultMessage(CRevString.localStr(67244, UpdatingOfPowerDataFailed), 67244, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                }
                MTrace.WriteLine(MTrace.Error, String.Format("Either voltage or cosPhi is zero for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
                totalEstimatedCurrent = 0;
                return;
            }

            // ReadInputDataForCurrentCalculation passes only 1, 2 or 3. One and two poles share
            // the single-phase formula.
            switch (numberOfPoles)
            {
                // Calculation for single phase.
                case 1: 
                case 2:
                    // Single-phase: I = P / (U · cosφ). For example, 2000 W at 400 V and 0.9 gives
                    // about 5.56 A.
                    totalEstimatedCurrent = totalEstimatedLoad / (voltage * cosphi);
                    break;
                // Calculation for three-phase.
                case 3: 
                    // Three-phase: I = P / (√3 · U · cosφ). For example, 6000 W at 400 V and 0.9
                    // gives 6000 / 623.5 ≈ 9.62 A.
                    totalEstimatedCurrent = totalEstimatedLoad / (Math.Sqrt(3) * voltage * cosphi);
                    break;
                // Any other pole count writes 0 A and flags the switchboard.
                default:
                    totalEstimatedCurrent = 0;
                    if (!updateFailedSwitchboardIds.Contains(ElemId.GetValue(switchboardElement.Id)))
                    {
                        updateFailedSwitchboardIds.Add(ElemId.GetValue(switchboardElement.Id));
                        OperationResult.addResultMessage(CRevString.localStr(67244, UpdatingOfPowerDataFailed), 67244, CRevResultMessage.ResultType.RESULT_WARNING, switchboardElement);
                    }
                    MTrace.WriteLine(MTrace.Error, String.Format("An invalid value of number of poles is met for switchboard instance {0}", ElemId.GetValue(switchboardElement.Id)));
                    break;
            }
        }

        /**
         * @brief Decode spaces phases.
         
         Spaces phases string is empty -> return true to all outputs.
         Phases string is non-empty and an unexpected string results in return value true to all outputs.
         Output pattern for "L3": false, false, true
         Output pattern for "L1, L2": true, true, false. 

         * @param switchboardElement Switchboard element.
         * @param spaceElement Spaces element.
         * @param spacePhases String consisting of the phase(s) in which the space is.
         * @param l1 Is to be assigned to true in case the space is connected to phase L1.
         * @param l2 Is to be assigned to true in case the space is connected to phase L2.
         * @param l3 Is to be assigned to true in case the space is connected to phase L3. */
        private void DecodePhases(Element switchboardElement, Element spaceElement, string spacePhases, out bool l1, out bool l2, out bool l3)
        {
            // A missing phase string is traced and treated as a load spread over all three phases,
            // so the load is split evenly into thirds.
            if ( String.IsNullOrEmpty(spacePhases) )
            {
                MTrace.WriteLine(MTrace.Error, String.Format("An invalid value is read for MC Phases for spaces instance {0}", ElemId.GetValue(spaceElement.Id)));
                l1 = true;
                l2 = true;
                l3 = true;
                return;
            }

            // Do the actual checking now.
            PhasesToBool(spacePhases, out l1, out l2, out l3);
            // A non-empty string containing none of the three phase names is handled the same way
            // as an empty one.
            if ( !(l1 | l2 | l3) )
            {
                MTrace.WriteLine(MTrace.Error, String.Format("An invalid value is read for MC Phases for spaces instance {0}", ElemId.GetValue(spaceElement.Id)));
                l1 = true;
                l2 = true;
                l3 = true;
            }
        }

        /**
         * @brief Convert phase string into three boolean values.
         * @param phases String.
         * @param l1 Is to be set to true if MC Phases contains L1.
         * @param l2 Is to be set to true if MC Phases contains L2.
         * @param l3 Is to be set to true if MC Phases contains L3. */
        private void PhasesToBool(string phases, out bool l1, out bool l2, out bool l3)
        {
            // All flags start false. Each is set independently by a substring test, so order and
            // separators in the string do not matter.
            l1 = false;
            l2 = false;
            l3 = false; 

            // The localized phase names come from the base class. The test is a case-sensitive
            // substring match.
            if(phases.Contains(LocalizedL1))
            {
                l1 = true;
            }
            if(phases.Contains(LocalizedL2))
            {
                l2 = true;
            }
            if(phases.Contains(LocalizedL3))
            {
                l3 = true;
            }
        }

        /// <summary>
        /// Counts how many of the three phase flags are set, giving a value from 0 to 3.
        /// AddSpaceEstimatedLoadL1L2L3 divides by this value.
        /// </summary>
        private int Divider(bool l1, bool l2, bool l3)
        {
            int divider = 0;
            if(l1)
            {
                divider++;
            }
            if(l2)
            {
                divider++;
            }
            if(l3)
            {
                divider++;
            }
            return divider;
        }

        /**
         * @brief Adds estimated load of a space to estimated load of L1, L2, and L3 of the switchboard.
         * @param l1 Is spaces connected to L1.
         * @param l2 Is spaces connected to L2.
         * @param l3 Is spaces connected to L3.
         * @param spaceEstimatedLoad Estimated load of space.
         * @param switchboardEstimatedLoadL1 Estimated load of the switchboard.
         * @param switchboardEstimatedLoadL2 Estimated load of the switchboard.
         * @param switchboardEstimatedLoadL3 Estimated load of the switchboard.
         */
        private void AddSpaceEstimatedLoadL1L2L3(bool l1,
                                                bool l2,
                                                bool l3,
                                                double spaceEstimatedLoad,
                                                ref double switchboardEstimatedLoadL1,
                                                ref double switchboardEstimatedLoadL2,
                                                ref double switchboardEstimatedLoadL3)
        {
            // Through DecodePhases at least one flag is true, so the divider is between 1 and 3.
            int divider = Divider(l1, l2, l3);
            if( l1 )
            {
                // Each selected phase gets an equal share. For example, 2000 W on "L1, L2" gives a
                // divider of 2, adding 1000 W to L1 and 1000 W to L2.
                switchboardEstimatedLoadL1 += (spaceEstimatedLoad / divider);
            }
            if( l2 )
            {
                switchboardEstimatedLoadL2 += (spaceEstimatedLoad / divider);
            }
            if( l3 )
            {
                switchboardEstimatedLoadL3 += (spaceEstimatedLoad / divider);
            }
        }

        /**
         * @brief Fetch connected subordinate switchboards.
         
         - Get assigned power circuits of the switchboard.
         - Iterate through electrical system's element list and detect those that are panels. */
        private List<Element> FetchConnectedSubordinateSwitchboards(Element currentSwitchboardElement)
        {
            List<Element> subordinateSwitchboards = new List<Element>();

            // Get assigned electric systems
            List<ElectricalSystem> electricalSystems = ElectricalUtils.AssignedElectricalSystems(currentSwitchboardElement);
            foreach ( ElectricalSystem electricalSystem in electricalSystems )
            {
                // Pick up power circuit elements.
                ElectricalSystemType systemType = electricalSystem.SystemType;
                // Only power circuits of circuit type Circuit are searched, so panels reached
                // through other system types do not count as subordinates.
                if(systemType == ElectricalSystemType.PowerCircuit && electricalSystem.CircuitType == CircuitType.Circuit)
                {
                    ElementSet elementSet = electricalSystem.Elements;
                    if(elementSet != null)
                    {
                        foreach (Element element in elementSet)
                        {
                            CRevDetailedElement detailedElement = new CRevDetailedElement(element);
                            // Any element on the circuit that is an electrical panel is treated as
                            // subordinate, whatever its part type. Its loads then come back
                            // through recursion.
                            if (detailedElement.isElectricalPanel())
                            {
                                subordinateSwitchboards.Add(element);
                            }
                        }
                    }
                }
            }
            return subordinateSwitchboards;
        }

        /**
         * @brief Compares panels by panel name.
         * @param panel1 Panel element.
         * @param panel2 Panel element.
         * @return -1, 0, or 1 (see System.String.compare).
         */
        private int CompareByPanelName(Element panel1, Element panel2)
        {
            // Names come from PanelName, so a failed read gives null. String.Compare orders null
            // before any string and compares culture-sensitively.
            string name1 = PanelName(panel1);
            string name2 = PanelName(panel2);
            int result = System.String.Compare(name1, name2);
            return result;
        }
    }
}
