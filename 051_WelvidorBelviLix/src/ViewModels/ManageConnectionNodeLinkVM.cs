/*
 * Manages links between connection nodes and curve elements on top of the shared element-link view
 * model. FixLink creates a missing node for a pair, links it and writes the link parameters.
 * EditLink, AcceptEditLink and CancelEditLink run an edit of one cell's parameter link ID and
 * comments, with IsEdited and the item's Role marking the edit state. AcceptEditLink queues the
 * pair in EditedItems so that a later EditLinks call writes its parameters. UpdateProjectData
 * scans a document's mechanical equipment for stored links and hands the valid node-to-element
 * matches to DocumentIdUpdated, but aborts if any linked project cannot be opened. Link IDs are
 * integer strings, and GetUsedIds and FindNextFreeId compute them from LinkedItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Welvidor.WPFAPI.Utils;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Welvidor.BelviLix;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.RevitCommonUtils;

using MagiQpdSrv;

using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Viewmodel for manange connection node links functionality
    /// </summary>
    class ManageConnectionNodeLinkVM : ManageElementLinkVM
    {
        /// <summary>
        /// Set once in the constructor and only used to restrict ConnectionNodeLink.PickConnector
        /// when PickElement runs.
        /// </summary>
        private Domain domain;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="linkedPairs"></param>
        /// <param name="projectItems"></param>
        public ManageConnectionNodeLinkVM(UIApplication uiApp, List<LinkedElementPairItemVM> linkedPairs, List<LinkedProjectItemVM> projectItems, Domain usedDomain)
            : base(uiApp, linkedPairs, projectItems, new ConnectionNodeLinkErrorTextTranslator())
        {
            EditCmd = new RelayCommand(EditLink);
            CancelEditCmd = new RelayCommand(CancelEditLink);
            AcceptEditCmd = new RelayCommand(AcceptEditLink);
            // The edit state starts cleared; EditLink sets it, and AcceptEditLink or
            // CancelEditLink clear it again.
            IsEdited = false;
            domain = usedDomain;
        }
        #region Public properties
        /// <summary>
        /// Project update asked. Work around to get messagebox triggering to start the actual work.
        /// </summary>
        public bool AskUpdateProjectData
        {
            get { return PropertyValue(() => AskUpdateProjectData); }
            set { SetPropertyValue(() => AskUpdateProjectData, value); }
        }
        /// <summary>
        /// Project update confirmation.
        /// </summary>
        public MessageBoxResult MessageBoxResult
        {
            // UpdateProjectData reads this right after toggling AskUpdateProjectData; only No
            // stops the update, and any other value lets it proceed.
            get { return PropertyValue(() => MessageBoxResult); }
            set { SetPropertyValue(() => MessageBoxResult, value); }
        }
        /// <summary>
        /// Is viewmodel in edited state
        /// </summary>
        public bool IsEdited
        {
            get { return PropertyValue(() => IsEdited); }
            set { SetPropertyValue(() => IsEdited, value); }
        }
        #endregion
        public RelayCommand EditCmd { get; private set; }
        public RelayCommand CancelEditCmd { get; private set; }
        public RelayCommand AcceptEditCmd { get; private set; }
        /// <summary>
        /// Invoked at the end of UpdateProjectData with the scanned document and its valid
        /// node-to-element matches; skipped when unset or when any linked project was inaccessible.
        /// </summary>
        public Action<Document, Dictionary<Element, Element>> DocumentIdUpdated { get; set; }
        /// <summary>
        /// Fix missing link
        /// </summary>
        /// <param name="pairItem"></param>
        public void FixLink(LinkedElementPairItemVM pairItem)
        {
            using (new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                // Both elements of the pair must be present and still valid before anything is
                // created.
                if (pairItem.FirstLinkItem.Element == null || pairItem.FirstLinkItem.Element.IsValidObject == false || pairItem.SecondLinkItem.Element == null || pairItem.SecondLinkItem.Element.IsValidObject == false)
                {
                    //Only fix links where both elements exists in the same model.
                    return;
                }
                CRevElement curve = new CRevElement(pairItem.FirstLinkItem.Element);
                CRevElement node = new CRevElement(pairItem.SecondLinkItem.Element);
                CRevElement curveElem = null;
                CRevConnector nodeConnector = null;
                // The branch decides which item's connector becomes nodeConnector and which
                // element's end connector becomes curveConnector; the two always come from
                // different items of the pair.
                if (curve.isCurve())
                {
                    nodeConnector = pairItem.FirstLinkItem.Connector;
                    curveElem = node;
                }
                else
                {
                    nodeConnector = pairItem.SecondLinkItem.Connector;
                    curveElem = curve;
                }
                CRevConnector curveConnector = curveElem.endConnectorsNonElectrical.connectorAt(0);//First end connector is always used as curve's end location
                
                // Both values are filled by AskSystemTypeQpd; only systemType is used afterwards,
                // cast to systemTypeId for CreateNode.
                int systemType = 0;
                int elementCategory = 0;
                bool result = ConnectionNodeLink.AskSystemTypeQpd(nodeConnector, curveConnector, out systemType, out elementCategory);
                if(result == false)
                {
                    //User cancelled creation
                    return;
                }

                ConnectionNodeInstaller installer = new ConnectionNodeInstaller();
                FamilyInstance newElement = null;
                CRevResultMessage error = null;

                // On failure the error code and message are shown and no link is attempted, so no
                // partial link is left behind.
                if (installer.CreateNode(nodeConnector, (systemTypeId)systemType, out newElement,out error) == false)
                {
                    CRevUIUtils.errMsg(error.code, error.message);
                    return;
                }

                // The two storage names tell the creator where link data is kept in the project
                // and on the elements; link errors are routed to HandleLinkError.
                ElementLinkCreator creator = new ElementLinkCreator(CRevString.localStr(72150, "Connection node link created"),
                    ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName, ConnectionNodeLinkUtils.ConnectionNodeLinkElementStorageName);
                creator.LinkErrorHandler = HandleLinkError;
                bool success = creator.CreateElementLink(newElement, curveElem.element);
                //For some reason the parameters are stored to null after the link is first created.
                //Storing parameters after the link has been created is a workaround for this Revit bug.
                if(success)
                {
                    pairItem.IsLinked = true;
                    // SetParameters takes the instances in the pair's first/second order, so
                    // curveElem goes first only when it is the pair's first element; the casts
                    // throw InvalidCastException if curveElem.element is not a FamilyInstance.
                    if (pairItem.FirstLinkItem.Element != null && pairItem.FirstLinkItem.Element.Id == curveElem.ElemID)
                    {
                        ConnectionNodeLink.SetParameters((FamilyInstance)curveElem.element, newElement, pairItem);
                    }
                    else
                    {
                        ConnectionNodeLink.SetParameters(newElement, (FamilyInstance)curveElem.element, pairItem);
                    }
                }
            }
        }

        //edit Link parameter ID
        public void EditLink(Object obj)
        {
            // The command parameter must be a LinkedElementItemVM, or the cast throws.
            LinkedElementItemVM item = (LinkedElementItemVM)obj;
            // Only cells that show element data can enter edit mode.
            if(item.GetCellStatus() != LinkedCellStatus.elementData)
            {
                return;
            }
            item.EditedParameterLinkId = item.ParameterLinkId;
            // An empty ID is prefilled so both ends of a pair share one ID: if the other item
            // holds "7", the edit starts at "7"; if both are empty, the next free ID is proposed.
            if (string.IsNullOrEmpty(item.EditedParameterLinkId))
            {
                //Find possible link ID already in use
                LinkedElementPairItemVM pair = LinkedElementPairItemVM.FindPair(LinkedItems, item);
                LinkedElementItemVM otherItem = null;
                if (pair.FirstLinkItem.Equals(item))
                {
                    otherItem = pair.SecondLinkItem;
                }
                else
                {
                    otherItem = pair.FirstLinkItem;
                }
                if (string.IsNullOrEmpty(otherItem?.ParameterLinkId))
                {
                    item.EditedParameterLinkId = FindNextFreeId().ToString();
                }
                else
                {
                    item.EditedParameterLinkId = otherItem?.ParameterLinkId;
                }
            }
            item.EditedComments = item.Comments;
            IsEdited = true;
            // Role switches the cell into its edit presentation; AcceptEditLink and CancelEditLink
            // set it back to elementData.
            item.Role = (int)LinkedCellStatus.editLink;
        }
        /// <summary>
        /// Writes link parameters for every pair queued by AcceptEditLink.
        /// </summary>
        public void EditLinks()
        {
            using (new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                foreach (LinkedElementPairItemVM pairItem in EditedItems)
                {
                    // Parameters are written when at least one side has a connection element and
                    // at least one of them is still valid.
                    if (pairItem.FirstLinkItem.ConnectionElement != null || pairItem.SecondLinkItem.ConnectionElement != null)
                    {
                        if (pairItem.FirstLinkItem.ConnectionElement.IsValidObject || pairItem.SecondLinkItem.ConnectionElement.IsValidObject)
                        {
                            ConnectionNodeLink.SetParameters((FamilyInstance)pairItem.FirstLinkItem.ConnectionElement, (FamilyInstance)pairItem.SecondLinkItem.ConnectionElement, pairItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the IDs of all elements already in the link list, passes them with the domain
        /// to PickConnector, and returns null when no connector is picked.
        /// </summary>
        protected override LinkedElementItemVM PickElement(UIDocument uiDoc, LinkedElementPairItemVM pairItem)
        {
            using(new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                List<ObjectId> linkedCurves = FetchLinkedCurveIds();
                CRevConnector connector = ConnectionNodeLink.PickConnector(uiDoc, pairItem, linkedCurves,domain);
                if(connector == null)
                {
                    return null;
                }
                LinkedElementItemVM item = new LinkedElementItemVM(connector);
                return item;
            }
        }

        protected override void UpdateProjectData(Object obj)
        {
            using(new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                //Find connection and curve pairs and there keys where connection is not found.
                if (InUse == false)
                {
                    return;
                }
                // Toggling true then false raises two change notifications; MessageBoxResult is
                // read immediately after, so whatever answers the prompt must set it before the
                // toggle returns, or the earlier value decides.
                AskUpdateProjectData = true;
                AskUpdateProjectData = false;
                if (MessageBoxResult == System.Windows.MessageBoxResult.No)
                {
                    return;
                }

                // The command parameter must be a LinkedProjectItemVM whose Model is a Document.
                LinkedProjectItemVM projectItem = (LinkedProjectItemVM)obj;
                Document doc = (Document)projectItem.Model;
                // Holds the nodes already processed and the elements they are validly linked to,
                // so an element met again in the scan is skipped.
                List<ElementId> foundIdsFromModel = new List<ElementId>();
                Dictionary<Element, Element> foundMatches = new Dictionary<Element, Element>();
                // Keyed by project ID so that each inaccessible project is reported once; the
                // value is its stored path, or an empty string when none is stored.
                Dictionary<string, string> projectsNotFound = new Dictionary<string, string>();

                List<FamilyInstance> connectors = CRevElementIter.familyInstances(doc, BuiltInCategory.OST_MechanicalEquipment, 13);
                foreach (FamilyInstance conn in connectors) {
                    if (foundIdsFromModel.Contains(conn.Id))
                    {
                        //Connector is already processed. Skip.
                        continue;
                    }
                    ObjectId stuck;
                    // An empty link ID means the instance carries no connection node link and is
                    // ignored.
                    stuck = ConnectionNodeLinkUtils.GetLinkIdFromElement(conn);
                    if(stuck.IsEmpty)
                    {
                        continue;
                    }
                    foundIdsFromModel.Add(conn.Id);
                    Element linkedElement = ConnectionNodeLinkUtils.GetLinkedElement(conn);
                    LinkStatus linkStatus;
                    bool linkStatusRetrieved = ConnectionNodeLinkUtils.IsLinkValid(conn, linkedElement, out linkStatus);
                    // A match requires both a retrieved status and a status of ok; every other
                    // case falls through to the project lookup.
                    if (linkStatusRetrieved && linkStatus == LinkStatus.ok)
                    {
                        //Match found. No futher actions are needed
                        foundMatches.Add(conn, linkedElement);
                        foundIdsFromModel.Add(linkedElement.Id);
                        continue;
                    }
                    else
                    {
                        //Link status invalid or unknown but either one or both elements can still be in document.
                        Document storedDoc = ConnectionNodeLinkUtils.GetDocument(UiApplication, stuck.ProjectId);
                        if(storedDoc != null)
                        {
                            continue;
                        }
                        else
                        {
                            string linkedElementDocName = string.Empty;
                            string linkedDocPath = ConnectionNodeLinkUtils.GetLinkedElementProjectPath(conn);
                            if(string.IsNullOrEmpty(linkedDocPath) == false) {
                                linkedElementDocName = linkedDocPath;
                            }
                            // Only the first instance pointing to a given project records its
                            // path.
                            if(projectsNotFound.ContainsKey(stuck.ProjectId) == false){
                                projectsNotFound.Add(stuck.ProjectId, linkedElementDocName);
                            }
                        }
                    }
                }
                // Any inaccessible project aborts before DocumentIdUpdated; with paths A and B the
                // message is the header followed by "A\nB\n", and an empty path yields a blank
                // line.
                if(projectsNotFound.Count > 0) {
                    string missingProj = CRevString.localStr(72167, "Connection node conflicts updating failed because there are connection node links to project which cannot be accessed:\n\n");
                    foreach(KeyValuePair<string,string> missingProject in projectsNotFound)
                    {
                        missingProj += missingProject.Value;
                        missingProj += "\n";
                    }
                    CRevUIUtils.errMsg(CommonTxtId.Valx, missingProj);
                    //Couldn't delete connection node for missing elements. So there might be connection nodes in model without links because
                    //their elements are in document that was missing
                    return;
                }
                if(DocumentIdUpdated != null)
                {
                    DocumentIdUpdated(doc, foundMatches);
                }

                

            }
        }

        /// <summary>
        /// Despite the name, this collects the local-document ObjectId of every non-null element on
        /// both sides of each pair; duplicates are kept.
        /// </summary>
        protected List<ObjectId> FetchLinkedCurveIds()
        {
            List<ObjectId> curveIds = new List<ObjectId>();
            foreach (LinkedElementPairItemVM pair in LinkedItems)
            {
                if (pair.FirstLinkItem?.Element != null)
                {
                    curveIds.Add(pair.FirstLinkItem.Element.GetObjectId(Welvidor.RevitAPI.Element.ObjectIdScope.LocalDoc));
                }
                if (pair.SecondLinkItem?.Element != null)
                {
                    curveIds.Add(pair.SecondLinkItem.Element.GetObjectId(Welvidor.RevitAPI.Element.ObjectIdScope.LocalDoc));
                }
            }
            return curveIds;
        }

        private void AcceptEditLink(Object obj)
        {
            LinkedElementItemVM item = (LinkedElementItemVM)obj;
            LinkedElementPairItemVM pairItem = LinkedElementPairItemVM.FindPair(LinkedItems, item);
            // If no pair holds the item, the method returns with the cell still in edit mode and
            // IsEdited still true.
            if(pairItem == null)
            {
                return;
            }
            // The edited pair is excluded so that keeping its own current ID does not count as a
            // conflict.
            HashSet<int> usedIds =GetUsedIds(pairItem);
            CheckParameterIdConflict(item, usedIds);
            // For a linked pair both ends receive the accepted ID; for an unlinked pair only the
            // edited item does.
            if (pairItem.IsLinked)
            {
                pairItem.FirstLinkItem.ParameterLinkId = item.EditedParameterLinkId;
                pairItem.SecondLinkItem.ParameterLinkId = item.EditedParameterLinkId;
            }
            else
            {
                item.ParameterLinkId = item.EditedParameterLinkId;
            }
            item.Comments = item.EditedComments;
            item.Role = (int)LinkedCellStatus.elementData;
            IsEdited = false;
            //Update user data for family instance
            EditedItems.Add(pairItem);
        }
        /// <summary>
        /// Compares link id against other links and sees if it's already in use
        /// </summary>
        /// <param name="item">Item which is checked against other items.</param>
        private void CheckParameterIdConflict(LinkedElementItemVM item, HashSet<int> usedIds)
        {
            // Text that is not a number or is too large is treated like a conflict.
            int enteredId;
            // With used IDs {1, 2, 5}, an entry of "2" or "abc" is replaced by FindNextFreeId,
            // which counts this pair's own IDs as used as well.
            if(int.TryParse(item.EditedParameterLinkId, out enteredId) == false || usedIds.Contains(enteredId))
            {
                //Conflict found. Find next free id
                item.EditedParameterLinkId = FindNextFreeId().ToString();
            }
        }

        /// <summary>
        /// Passing null includes every pair. Each side is parsed in its own try so that a bad first
        /// ID does not skip the second; IDs that fail to parse are logged and not counted as used.
        /// </summary>
        private HashSet<int> GetUsedIds(LinkedElementPairItemVM ignorePair)
        {
            HashSet<int> usedIds = new HashSet<int>();
            foreach(LinkedElementPairItemVM pair in LinkedItems)
            {
                if(ignorePair == null || ignorePair.Equals(pair) == false)
                {
                    try
                    {
                        if(string.IsNullOrEmpty(pair.FirstLinkItem.ParameterLinkId) == false)
                        {
                            int linkId = Convert.ToInt32(pair.FirstLinkItem.ParameterLinkId);
                            usedIds.Add(linkId);
                        }

                    }
                    catch (OverflowException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Too big value");
                    }
                    catch (FormatException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Value is not number.");
                    }
                    try
                    {
                        if (string.IsNullOrEmpty(pair.SecondLinkItem.ParameterLinkId) == false)
                        {
                            int linkId = Convert.ToInt32(pair.SecondLinkItem.ParameterLinkId);
                            usedIds.Add(linkId);
                        }

                    }
                    catch (OverflowException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Too big value");
                    }
                    catch (FormatException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failed. Value is not number.");
                    }
                }
            }
            return usedIds;
        }

        private int FindNextFreeId()
        {
            // Gathers the IDs of all pairs, the edited one included; which free value is picked is
            // left to ConnectionNodeLink.FetchNextFreeId.
            HashSet<int> usedIds = GetUsedIds(null);
            return ConnectionNodeLink.FetchNextFreeId(usedIds);
        }

        private void CancelEditLink(Object obj)
        {
            LinkedElementItemVM item = (LinkedElementItemVM)obj;
            // The cell leaves edit mode without copying EditedParameterLinkId or EditedComments
            // back, so the stored ID and comments stay unchanged.
            item.Role = (int)LinkedCellStatus.elementData;
            IsEdited = false;
        }
    }
}
