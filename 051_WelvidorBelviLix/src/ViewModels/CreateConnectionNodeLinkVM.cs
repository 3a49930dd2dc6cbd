/*
 * Lets the user link MEP connectors in two different Revit projects by placing a connection node
 * at each connector and tying the two nodes together with ElementLinkCreator. In the direct path,
 * PickElement fills both cells of a pair and CreateLink then builds or reuses a node on each side
 * inside one MultiTransactionGroup. In the import path, ImportElement(object) checks the active
 * project, lists the systems that match the picked connector, and leaves the free cell waiting for
 * a system choice; AcceptSystem then runs the private ImportElement, which creates the node in
 * that project and links it. The importUIDocument field carries the active document between these
 * two calls, so they must run in that order. Unlink resets the matching cell, deletes its
 * connection node when one exists, and drops the row once both cells are empty.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using MagiQpdSrv;
using Welvidor.BelviLix.Features.Common;
using System;
using System.Collections.Generic;
using System.Windows.Data;

using BelviLixUtils = Welvidor.BelviLix.Common.Utility;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Document;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for connection node links, built on the generic element link view model whose
    /// overrides it supplies for picking, linking, unlinking and importing.
    /// </summary>
    class CreateConnectionNodeLinkVM : CreateElementLinkVM
    {
        /// <summary>
        /// Connector and system qpd values are compared with this constant to tell the case where
        /// no system type is set apart from a concrete one.
        /// </summary>
        private const int NoSystemQpd = 50;

        /// <summary>
        /// Stays null until ImportElement(object) stores the active UIDocument here; AcceptSystem
        /// hands it on to the private ImportElement.
        /// </summary>
        private UIDocument importUIDocument = null;
        /// <summary>
        /// Selects mechanical or piping system lists in ImportElement(object), and is passed to
        /// connector picking.
        /// </summary>
        private Domain domain;

        /// <summary>
        /// Hands a ConnectionNodeLinkErrorTextTranslator to the base class so that link errors get
        /// texts specific to connection nodes.
        /// </summary>
        public CreateConnectionNodeLinkVM(UIApplication uiApp, List<LinkedElementPairItemVM> preSelectedElems,
            ISet<int> existingNodeLinkIds, Domain usedDomain)
            : base(uiApp, preSelectedElems, existingNodeLinkIds, new ConnectionNodeLinkErrorTextTranslator())
        {
            domain = usedDomain;
        }

        #region Override base class functions
        /// <summary>
        /// Collects the ids of the elements already held in either cell of the pair and passes
        /// them, with the domain, to ConnectionNodeLink.PickConnector; a null connector gives a
        /// null item, otherwise the connector is wrapped in a new LinkedElementItemVM.
        /// </summary>
        protected override LinkedElementItemVM PickElement(UIDocument uiDoc, LinkedElementPairItemVM pairItem)
        {
            List<ObjectId> idsToExclude = new List<ObjectId>();

            if (pairItem?.FirstLinkItem?.Element != null)
            {
                idsToExclude.Add(pairItem.FirstLinkItem.Element.GetObjectId());
            }
            if (pairItem?.SecondLinkItem?.Element != null)
            {
                idsToExclude.Add(pairItem.SecondLinkItem.Element.GetObjectId());
            }

            CRevConnector connector = ConnectionNodeLink.PickConnector(uiDoc, pairItem, idsToExclude, 
                domain);
            if (connector == null)
                return null;

            LinkedElementItemVM item = new LinkedElementItemVM(connector);
            return item;    
        }

        protected override bool CreateLink(LinkedElementPairItemVM pairItem)
        {
            // The set holds the documents of both elements; AddUniqueDocumentToDocumentSet keeps a
            // single entry when both come from the same document, so the transaction group spans
            // one or two documents.
            DocumentSet docSet = new DocumentSet();
            BelviLixUtils.Misc.ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(
                pairItem.FirstLinkItem.Element.Document, ref docSet);
            BelviLixUtils.Misc.ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(
               pairItem.SecondLinkItem.Element.Document, ref docSet);

            // Every node created below belongs to this group, which is assimilated only when the
            // link and its parameters succeed and rolled back when either fails.
            using (MultiTransactionGroup trans = new MultiTransactionGroup(docSet, 
                CRevString.localStr(72150, "Connection node link created")))
            {
                trans.Start();

                // If pair item values comes from the .ifc link -file (not pair item) 
                CRevConnector srcCon = pairItem.FirstLinkItem.Connector;
                // A cell restored from a stored link has a connection element but no connector, so
                // the first non-electrical end connector of that element stands in for it.
                if (srcCon == null && pairItem.FirstLinkItem.ConnectionElement != null)
                {
                    CRevElement elem = new CRevElement(pairItem.FirstLinkItem.ConnectionElement);
                    srcCon = elem.endConnectorsNonElectrical.connectorAt(0);
                }
                CRevConnector dstCon = pairItem.SecondLinkItem.Connector;
                if (dstCon == null && pairItem.SecondLinkItem.ConnectionElement != null)
                {
                    CRevElement elem = new CRevElement(pairItem.SecondLinkItem.ConnectionElement);
                    dstCon = elem.endConnectorsNonElectrical.connectorAt(0);
                }

                // 1. Create node that corresponds first link item
                // 2. Create node that corresponds second link item

                ConnectionNodeInstaller installer = new ConnectionNodeInstaller();
                FamilyInstance srcNode = null;
                CRevResultMessage retVal = null;

                int targetQPD;
                int sourceQPD;

                // Asks for the system type qpd values before any node exists; a false result ends
                // the method with false, and no node has been created at that point.
                bool userOk = ConnectionNodeLink.AskSystemTypeQpd(srcCon, dstCon, out targetQPD, out sourceQPD);
                if (!userOk)
                {
                    return false;
                }

                // The source node is the existing connection element when there is one; otherwise
                // CreateNode places one at the connector with targetQPD cast to systemTypeId. A
                // null srcCon leaves srcNode null.
                if (srcCon != null)
                {
                    if (pairItem.FirstLinkItem.ConnectionElement != null)
                    {
                        srcNode = pairItem.FirstLinkItem.ConnectionElement as FamilyInstance;
                    }
                    else if (installer.CreateNode(srcCon, (systemTypeId)targetQPD, out srcNode, out retVal) == false)
                    {
                        // The localized text comes from the result code and message. The flag is
                        // raised and then cleared at once, so each error sets it true a single
                        // time and leaves it false for the next error.
                        ErrorMessage = CRevString.localStr(retVal.code, retVal.message);
                        ShowErrorMessage = true;
                        ShowErrorMessage = false;
                        return false;
                    }
                }

                FamilyInstance dstNode = null;
                
                // The same steps as for the source side. Note that this side is also given
                // targetQPD.
                if (dstCon != null)
                {
                    if (pairItem.SecondLinkItem.ConnectionElement != null)
                    {
                        dstNode = pairItem.SecondLinkItem.ConnectionElement as FamilyInstance;
                    }
                    else if (installer.CreateNode(dstCon, (systemTypeId)targetQPD, out dstNode, out retVal) == false)
                    {
                        ErrorMessage = CRevString.localStr(retVal.code, retVal.message);
                        ShowErrorMessage = true;
                        ShowErrorMessage = false;
                        return false;
                    }
                }

                // The link creator gets the localized action name and the two storage names under
                // which connection node links are kept. HandleLinkError receives any failure that
                // occurs while the link is being created.
                ElementLinkCreator linkCreator = new ElementLinkCreator(
                    CRevString.localStr(72150, "Connection node link created"),
                    BelviLixUtils.Misc.ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName,
                    BelviLixUtils.Misc.ConnectionNodeLinkUtils.ConnectionNodeLinkElementStorageName
                    );
                linkCreator.LinkErrorHandler = HandleLinkError;
                bool success = linkCreator.CreateElementLink(srcNode, dstNode);

                // The link counts only when CreateElementLink and SetParameters both return true.
                // Otherwise RollBack undoes the nodes created in this group and the method returns
                // false.
                if (success && ConnectionNodeLink.SetParameters(srcNode, dstNode, pairItem))
                {
                    try
                    {
                        // The stored link id is turned into an int and added to NewParamIds; for
                        // example "123" adds 123. A value that is not a number, or that lies
                        // outside the Int32 range, is only logged, and the link still completes.
                        int paramId = Convert.ToInt32(pairItem.FirstLinkItem.ParameterLinkId);
                        NewParamIds.Add(paramId);
                    }
                    catch (System.OverflowException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failes. Too big value");
                    }
                    catch (System.FormatException)
                    {
                        MTrace.WriteLine(MTrace.Error, "Integer conversion failes. Value is not number.");
                    }

                    // Both cells are re-initialised from the nodes and remember them as connection
                    // elements, which GetFreeLinkItem, GetUsedConnector and Unlink rely on later.
                    pairItem.IsLinked = true;
                    pairItem.FirstLinkItem.Init(srcNode);
                    pairItem.SecondLinkItem.Init(dstNode);

                    pairItem.FirstLinkItem.ConnectionElement = srcNode;
                    pairItem.SecondLinkItem.ConnectionElement = dstNode;

                    trans.Assimilate();
                    return true;
                }
                else
                {
                    trans.RollBack();
                    return false;
                }
            }
        }

        /// <summary>
        /// Finds the pair in SelectedItems that holds the item; when no pair holds it, nothing
        /// changes.
        /// </summary>
        protected override void Unlink(LinkedElementItemVM item)
        {
            LinkedElementPairItemVM foundPairItem = LinkedElementPairItemVM.FindPair(SelectedItems, item);
            if (foundPairItem == null)
                return;

            // The pair is marked unlinked before either cell is touched, whichever branch runs
            // below.
            foundPairItem.IsLinked = false;

            Element firstConinEl = foundPairItem.FirstLinkItem.ConnectionElement;
            Element sedondConinEl = foundPairItem.SecondLinkItem.ConnectionElement;
            Element coninEl = item.ConnectionElement;

            // When the item carries a connection node, the cell whose node has the same Id is
            // reset and set back to the linkElement status. The node is then disconnected and
            // deleted in a transaction on its own document.
            if (coninEl != null)
            {
                if (firstConinEl?.Id == coninEl.Id)
                {
                    foundPairItem.FirstLinkItem.Reset();
                }
                else if (sedondConinEl?.Id == coninEl.Id)
                {
                    foundPairItem.SecondLinkItem.Reset();
                }
                foundPairItem.SetCellStatus(LinkedCellStatus.linkElement);

                // Remove connection node element
                using (Transaction trans = new Transaction(coninEl.Document, CRevString.localStr(72160, "Connection node link removed")))
                {
                    trans.Start();
                    CRevElement elem = new CRevElement(coninEl);
                    elem.disconnect();
                    coninEl.Document.Delete(coninEl.Id);
                    trans.Commit();
                }
            }
            else
            {
                // When the item has no connection node, only the cell with the same element Id is
                // reset and nothing is deleted from the model.
                Element firstEl = foundPairItem.FirstLinkItem.Element;
                Element sedondEl = foundPairItem.SecondLinkItem.Element;
                Element el = item.Element;
                if (el != null)
                {
                    if (firstEl?.Id == el.Id)
                    {
                        foundPairItem.FirstLinkItem.Reset();
                    }
                    else if (sedondEl?.Id == el.Id)
                    {
                        foundPairItem.SecondLinkItem.Reset();
                    }
                    foundPairItem.SetCellStatus(LinkedCellStatus.linkElement);
                }
            }

            // The row is removed only when neither cell holds a connection element or an element;
            // a pair with one side still filled stays in the list.
            if (foundPairItem.FirstLinkItem.ConnectionElement == null
                && foundPairItem.SecondLinkItem.ConnectionElement == null
                && foundPairItem.FirstLinkItem.Element == null
                && foundPairItem.SecondLinkItem.Element == null)
            {
                RemovePair(foundPairItem);
            }
        }

        /// <summary>
        /// The first step of an import: obj must be a LinkedElementPairItemVM, or the cast throws.
        /// The method ends by preparing the system list for the free cell, and AcceptSystem
        /// continues from there.
        /// </summary>
        protected override void ImportElement(object obj)
        {
            LinkedElementPairItemVM pairItem = (LinkedElementPairItemVM)obj;
            UIDocument currenUiDoc = UiApp.ActiveUIDocument;
            // Kept so that AcceptSystem works on the same project that was active when the import
            // began, even if the active document changes in between.
            importUIDocument = currenUiDoc;
            var connector = GetUsedConnector(pairItem);
            if (connector == null)
                return;

            // Check that import destination is different from original
            if (connector.owner.Document.Equals(currenUiDoc.Document))
            {
                ErrorMessage = CRevString.localStr(72140, "Link is allowed to create only between different projects. Change project before you click link creation button.");
                ShowErrorMessage = true;
                ShowErrorMessage = false;
                return;
            }

            // Returns when both cells are already occupied, so there is no cell to import into.
            LinkedElementItemVM importItem = GetFreeLinkItem(pairItem);
            if (importItem == null)
                return;

            // One or both of pair items defines connector

            // Set view
            importItem.SelectionView = currenUiDoc.ActiveView;
            // The view active at the time of import becomes the selection view of the cell and the
            // view of the second side.
            SecondSelectedView = currenUiDoc.ActiveView;

            // Find same connector type between system types
            // First try find exact same name in target -files otehrwise create node into no
            // system type

            string systemName = connector.system.name;

            // The system manager is initialised and then filled from the active document for the
            // matching discipline before any system list is read.
            CRevSystemManager systemMgr = CRevSystemManager.instance();
            systemMgr.init();
            List<SimpleItemVM> list = new List<SimpleItemVM>();
            SimpleItemVM sameItem = null;
            MEPSystemClassification sClass = connector.connector.SystemClassification;

            // For HVAC, systems come from allMechanicalSystems for the connector's classification
            // and are then filtered by qpd. If the connector's qpd is NoSystemQpd, every system
            // qualifies. Otherwise a system qualifies when its qpd equals the connector's or
            // equals NoSystemQpd.
            if (domain == Domain.DomainHvac)
            {
                systemMgr.fetchSystems(currenUiDoc.Document, ViewDiscipline.Mechanical);

                int dstQpd = connector.systemTypeQpd();

                foreach (MechanicalSystem s in systemMgr.allMechanicalSystems(sClass))
                {
                    int srcQpd = systemMgr.systemTypeQpd(s);

                    if (dstQpd == NoSystemQpd ||
                        dstQpd == srcQpd ||
                        srcQpd == NoSystemQpd)
                    {
                        SimpleItemVM item = new SimpleItemVM(s.Name, s.Id.GetValue());
                        list.Add(item);
                        // Names are compared case-insensitively using the current culture; when
                        // several systems match, the last one in the list becomes the preselected
                        // item.
                        if (systemName.Equals(item.Text1, StringComparison.CurrentCultureIgnoreCase))
                        {
                            sameItem = item;
                        }
                    }
                }
            }
            else
            {
                // For plumbing there is no qpd filter: every piping system of the connector's
                // classification is listed.
                systemMgr.fetchSystems(currenUiDoc.Document, ViewDiscipline.Plumbing);
                foreach (PipingSystem s in systemMgr.allPipingSystems(sClass))
                {
                    SimpleItemVM item = new SimpleItemVM(s.Name, s.Id.GetValue());
                    list.Add(item);
                    if (systemName.Equals(item.Text1, StringComparison.CurrentCultureIgnoreCase))
                    {
                        sameItem = item;
                    }
                }
            }

            // With no candidate system the import cannot continue, so the cell falls back to the
            // linkElement status and the user is told to create a system first.
            if (list.Count == 0)
            {
                ErrorMessage = CRevString.localStr(72171, "There are not any suitable systems in project where connection node link is tried to import. Please create at least one system to project before importing connection node link.");
                ShowErrorMessage = true;
                ShowErrorMessage = false;
                importItem.SetCellStatus(LinkedCellStatus.linkElement);
                return;
            }

            // The selectSystem status tells the view to offer the list. A system whose name
            // matches the connector's system is moved to the current position so that it is
            // selected in advance.
            importItem.SetCellStatus(LinkedCellStatus.selectSystem);

            if (importItem != null)
            {
                importItem.SystemList = new ListCollectionView(list);
                importItem.SystemList.Refresh();

                // if there is system type with same name, select it as current item            
                if (sameItem != null)
                {
                    importItem.SystemList.MoveCurrentTo(sameItem);
                }
            }
        }

        /// <summary>
        /// Must follow ImportElement(object), which stores importUIDocument and fills the
        /// SystemList of the free cell that is read here.
        /// </summary>
        protected override void AcceptSystem(object obj)
        {
            LinkedElementPairItemVM pairItem = (LinkedElementPairItemVM)obj;
            ImportElement(importUIDocument, pairItem);
        }

        #endregion // Override base class functions

        #region Private functions

        private void ImportElement(UIDocument uiDoc, LinkedElementPairItemVM pairItem)
        {
            // The group covers the import document and the connector's owner document; the two are
            // different because ImportElement(object) checked this.
            DocumentSet docSet = new DocumentSet();
            BelviLixUtils.Misc.ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(uiDoc.Document, ref docSet);

            CRevConnector connector = GetUsedConnector(pairItem);
            if (connector == null)
                return;
            BelviLixUtils.Misc.ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(connector.owner.Document, ref docSet);

            LinkedElementItemVM importItem = GetFreeLinkItem(pairItem);
            if (importItem == null)
                return;

            // connector que that we are importing
            LinkedElementItemVM usedItem = GetUsedLinkItem(pairItem);
            if (usedItem == null)
                return;

            // Read system id from document
            MEPSystem systemEl = null;
            // The system chosen in the list is looked up by id in the import document and cast to
            // MEPSystem. When there is no list or no current item, systemEl stays null.
            SimpleItemVM simpleItem = (SimpleItemVM)importItem?.SystemList?.CurrentItem;
            if (simpleItem != null)
            {
                Element el = uiDoc.Document.GetElement(ElemId.Create(simpleItem.Id));
                if (el != null)
                {
                    systemEl = (MEPSystem)el;
                }
            }

            // Create node depending on user action
            // Phase 1: Find same connector from selected system type

            ConnectionNodeInstaller installer = new ConnectionNodeInstaller();
            FamilyInstance node = null;
            CRevResultMessage retVal = null;

            int targetQPD;
            int sourceQPD = 0;

            // Picks the qpd for both nodes. When both the chosen system and the connector have
            // NoSystemQpd, the user is asked. When the system has some other qpd, the system's
            // value wins even if the connector has a different one. Otherwise the connector's qpd
            // is used.
            int pairItemQpd = CRevSystemManager.instance().systemTypeQpd(systemEl);
            int connectorQpd = connector.systemTypeQpd();

            if (pairItemQpd == NoSystemQpd
                && connectorQpd == NoSystemQpd)
            // Both does not have systems
            {
                bool userOk = ConnectionNodeLink.AskSystemTypeQpd(connector, null, out targetQPD, out sourceQPD);
                if (!userOk)
                {
                    return;
                }
            }
            else if (pairItemQpd != NoSystemQpd)
            // Select target connector system
            {
                targetQPD = pairItemQpd;
            }
            else
            // Connector system is the target
            {
                targetQPD = connectorQpd;
            }

            // Both phases run in one group over the two documents; Assimilate is called only after
            // the link and the parameters succeed.
            using (MultiTransactionGroup trans = new MultiTransactionGroup(docSet,
                CRevString.localStr(72150, "Connection node link created")))
            {
                trans.Start();

                if (connector != null)
                {
                    // Phase 1 reuses an existing node on the used side. A failed CreateNode
                    // empties the pair's status, resets both cells and returns.
                    if (usedItem.ConnectionElement != null)
                    {
                        node = usedItem.ConnectionElement as FamilyInstance;
                    }
                    else if (installer.CreateNode(connector, (systemTypeId)targetQPD, out node, out retVal) == false)
                    {
                        ErrorMessage = CRevString.localStr(retVal.code, retVal.message);
                        ShowErrorMessage = true;
                        ShowErrorMessage = false;
                        pairItem.SetCellStatus(LinkedCellStatus.empty);
                        usedItem?.Reset();
                        importItem?.Reset();
                        return;
                    }
                }

                // Phase 2: create node to import document
                FamilyInstance importNode = null;
                // Phase 2 places the matching node in the import document from the source node,
                // the chosen system and targetQPD. A failure resets the cells in the same way as
                // phase 1.
                if (installer.CreateNode(uiDoc.Document, node, systemEl, (systemTypeId)targetQPD, out importNode, out retVal) == false)
                {
                    // Here we got: Could not create connector node. System type is not defined Error message because we 
                    // tried create node into no-systemtype 
                    ErrorMessage = CRevString.localStr(retVal.code, retVal.message);
                    ShowErrorMessage = true;
                    ShowErrorMessage = false;
                    pairItem.SetCellStatus(LinkedCellStatus.empty);
                    importItem?.Reset();
                    usedItem?.Reset();
                    return;
                }

                ElementLinkCreator linkCreator = new ElementLinkCreator(
                    CRevString.localStr(72150, "Connection node link created"),
                    BelviLixUtils.Misc.ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName,
                    BelviLixUtils.Misc.ConnectionNodeLinkUtils.ConnectionNodeLinkElementStorageName
                    );
                linkCreator.LinkErrorHandler = HandleLinkError;
                bool success = linkCreator.CreateElementLink(node, importNode);

                // The import cell takes over the used cell's ParameterLinkId before SetParameters
                // runs on the two nodes.
                if (success)
                {
                    if(usedItem != null)
                    {
                        importItem.ParameterLinkId = usedItem.ParameterLinkId;
                    }
                    if (ConnectionNodeLink.SetParameters(node, importNode, pairItem))
                    {
                        try
                        {
                            // The id is read from the first cell and converted with the same
                            // logging rules as in CreateLink.
                            int paramId = Convert.ToInt32(pairItem.FirstLinkItem.ParameterLinkId);
                            NewParamIds.Add(paramId);
                        }
                        catch (System.OverflowException)
                        {
                            MTrace.WriteLine(MTrace.Error, "Integer conversion failes. Too big value");
                        }
                        catch (System.FormatException)
                        {
                            MTrace.WriteLine(MTrace.Error, "Integer conversion failes. Value is not number.");
                        }

                        pairItem.IsLinked = true;

                        // Both cells now refer to the nodes, and the import cell gets an unlink
                        // button because it now holds a live node.
                        usedItem.Init(node);
                        importItem.Init(importNode);

                        usedItem.ConnectionElement = node;
                        importItem.ConnectionElement = importNode;
                        importItem.ShowUnlinkButton = true;

                        trans.Assimilate();
                        
                        // A fresh row is started only when no cell in the grid is still waiting
                        // for an element to be picked.
                        if (IsNewRowNeeded())
                        {
                            StartNewLink(UiApp.ActiveUIDocument);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the first cell before the second and returns the first one that holds neither a
        /// connection element nor an element; returns null when both are occupied.
        /// </summary>
        private LinkedElementItemVM GetFreeLinkItem(LinkedElementPairItemVM pairItem)
        {
            if (pairItem?.FirstLinkItem?.ConnectionElement == null)
            {
                if (pairItem?.FirstLinkItem?.Element == null)
                {
                    return pairItem.FirstLinkItem;
                }
            }
            if (pairItem?.SecondLinkItem?.ConnectionElement == null)
            {
                if (pairItem?.SecondLinkItem?.Element == null)
                {
                    return pairItem.SecondLinkItem;                   
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first cell that holds an element, checking the first cell before the second;
        /// connection elements are not considered here.
        /// </summary>
        private LinkedElementItemVM GetUsedLinkItem(LinkedElementPairItemVM pairItem)
        {
            if (pairItem?.FirstLinkItem?.Element!= null)
            {
                return pairItem.FirstLinkItem;
            }
            if (pairItem?.SecondLinkItem?.Element != null)
            {
                return pairItem.SecondLinkItem;
            }
            return null;
        }

        /// <summary>
        /// Uses the connector of the used cell, or the first non-electrical end connector of its
        /// connection element for a pair read from a stored link; returns null when neither cell
        /// has an element.
        /// </summary>
        private CRevConnector GetUsedConnector(LinkedElementPairItemVM pairItem)
        {
            CRevConnector connector = null;
            LinkedElementItemVM usedItem = GetUsedLinkItem(pairItem);
            if (usedItem != null)
            {
                connector = usedItem.Connector;
            }
            // this pair was imported from link file - get connector from imported element
            if (connector == null && usedItem != null && usedItem.ConnectionElement != null)
            {
                CRevElement elem = new CRevElement(usedItem.ConnectionElement);
                connector = elem.endConnectorsNonElectrical.connectorAt(0);
            }
            return connector;
        }

        /// <summary>
        /// Returns false as soon as any cell of any selected pair is in the linkElement status; an
        /// empty SelectedItems gives true.
        /// </summary>
        private bool IsNewRowNeeded()
        {
            foreach (LinkedElementPairItemVM item in SelectedItems)
            {
                if (item.FirstLinkItem.GetCellStatus() == LinkedCellStatus.linkElement ||
                    item.SecondLinkItem.GetCellStatus() == LinkedCellStatus.linkElement)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion // Private functions
    }
}
