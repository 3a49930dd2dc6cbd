/*
 * Walks a network of connected MEP elements, which may sit in linked documents, and builds a tree
 * of MEPBranchNode objects from connector references. It then decides which pipe-class segments
 * get an SH and how far from their ends to keep them. TraverseMEPBranchInner follows neighbour
 * connectors from GetAllLinkConnectors, classifies each element with GetMepClassType, and records
 * the end pipe in m_BranchEnd. ModifNeedSH then climbs from m_BranchEnd to the root setting
 * bArrange flags, and ChangeBranNodeToArrangeData walks down from the root collecting positions;
 * in mode 2 it skips children without bArrange. The order matters, because each step reads state
 * (m_BranchEnd, bArrange, m_Branch) that the step before writes.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using BrabeRex;
using MEPSystem = BrabeRex.MEPSystem;
using ZalveZo;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Element;
using System;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Controls;

namespace DrareRex
{
    public partial class RevitMEPLoop
    {
        /// <summary>
        /// Supplies the selection mode (m_iSelectedWay), the clearance lengths, the width and
        /// length thresholds and the system, schema and material inputs for spacing; every length
        /// and threshold helper below reads it.
        /// </summary>
        SHBatchArrangeData m_arrangedata;
        private Document m_document;
        private List<ElementIdentify> m_MEPIds;
        private Point3D m_startPoint;
        private Point3D m_endPoint;
        /// <summary>
        /// The pipe where the walk should stop; it is matched against each visited pipe by both Id
        /// and LinkInstanceID.
        /// </summary>
        private MEPModelData m_pipedataEnd;
        private MEPModelData m_pipedataStart;
        private double m_offset;
        private int m_numSH;
        /// <summary>
        /// 0 for duct, 1 for pipe, 2 for cable tray and 3 for conduit, as set by
        /// GetSystemTypeAndArrangeData; JudgeIfPipeAddSH accepts fittings only while it is 0 or 1.
        /// </summary>
        private int m_iSystemType = 0;
        private bool m_bSameDis = false;
        private bool m_acrossFittings = false;
        private bool m_bUseRange = false;
        /// <summary>
        /// Set by TraverseMEPBranchInner once the end pipe is met during the walk.
        /// </summary>
        private bool m_bFindEnd = false;
        private double m_dTol = 0.5;
        //用于区分不同管道
        Dictionary<ElementIdentify, MEPRoute> m_MEPRouterList;
        //遍历MEP构成的树根节点
        MEPBranchNode m_Branch = null;
        /// <summary>
        /// The node of the end pipe found during traversal; ModifNeedSH starts its upward walk
        /// here, so it stays null when no end pipe was found.
        /// </summary>
        MEPBranchNode m_BranchEnd = null;

        /// <summary>
        /// Only stores its inputs. m_pipedataEnd starts as null, so the end-pipe match in
        /// TraverseMEPBranchInner and the mode-2 stop stay inactive until an end pipe is assigned.
        /// </summary>
        public RevitMEPLoop(Document doc, List<ElementIdentify> MEPIds, Point3D startPoint, double offset, int numSH, bool acrossFittings)
        {
            m_document = doc;
            m_MEPIds = MEPIds;
            m_startPoint = startPoint;
            m_offset = offset;
            m_numSH = numSH;
            m_acrossFittings = acrossFittings;
            m_pipedataEnd = null;
        }

        private bool RunSelectedPipeCommand(BrabeRex.MEPSystem sysType, int iSelectedWay)
        {
            return RevitMEPNetSelection.RunSelectedPipeCommand(sysType, m_document, iSelectedWay);
        }

        /// <summary>
        /// Resolves an identifier to an element in the host document or a linked one, and reports
        /// the owning document and the transform that places linked geometry in host coordinates.
        /// For a host element the transform is Identity. If the link instance is not found, the
        /// method returns null, leaves ownDoc unchanged and keeps Identity. If the link document is
        /// not loaded, it returns null as well.
        /// </summary>
        private Element GetEleByElementIdentify(ElementIdentify uniqueID, ref Document ownDoc, ref Transform linkTransform)
        {
            Document LinkDoc;
            RevitLinkInstance linkInstance;
            Element ele = null;
            // Reset first so that every early return leaves a defined transform rather than the
            // caller's old value.
            linkTransform = Transform.Identity;
            if (uniqueID.IsFromLinked())
            {
                linkInstance = (RevitLinkInstance)m_document.GetElement(uniqueID.LinkInstanceID);
                if (linkInstance != null)
                {
                    LinkDoc = linkInstance.GetLinkDocument();
                    if (LinkDoc == null)
                    {
                        return null;
                    }
                    ele = LinkDoc.GetElement(uniqueID.Id);
                    ownDoc = LinkDoc;
                    linkTransform = linkInstance.GetTotalTransform();
                }
            }
            else
            {
                ele = m_document.GetElement(uniqueID.Id);
                ownDoc = m_document;
            }
            return ele;
        }

        /// <summary>
        /// Finds the nearest Pipe-class ancestor, starting from the father rather than from the
        /// node itself. For a chain Pipe A → fitting F → Pipe B, calling it for B skips F and
        /// returns A. A root node, or a chain with no pipe above, gives false and leaves nodePipe
        /// untouched.
        /// </summary>
        private bool GetPipeFatherNode(MEPBranchNode nodeCur, ref MEPBranchNode nodePipe)
        {
            
            MEPBranchNode nodrPara = nodeCur.nodeFather;

            if (nodrPara == null)
            {
                return false;
            }

            MEPBranchNode nodeTemp = nodrPara;
            while (nodeTemp != null)
            {
                if (nodeTemp.eTypeSelf == MEPClassType.Pipe)
                {
                    nodePipe = nodeTemp;
                    return true;
                }
                nodeTemp = nodeTemp.nodeFather;
            }
            return false;
        }
        /// <summary>
        /// Depth-first build of the branch tree below MEPBranch. The recursion goes as deep as the
        /// longest connected path. The same linkTransform is passed to every descendant, so the
        /// whole walk stays in one coordinate frame. The result is true whenever the element has at
        /// least one neighbour connector, even if every neighbour is filtered out.
        /// </summary>
        private bool TraverseMEPBranchInner(ref Element elem, Transform linkTransform, MEPBranchNode MEPBranch, HashSet<ElementId> hHasTraveled)
        {
            Document ele_doc = null;
            Element ele = null;

            List<MEPConnector> retConnectors = new List<MEPConnector>();
            // The return value is ignored here. Success is judged by whether the list was filled,
            // because the list holds the connectors of adjacent elements, not of elem itself.
            GetAllLinkConnectors(elem, linkTransform, retConnectors);

            if (retConnectors == null || retConnectors.Count == 0)
            {
                return false;
            }

            MEPBranchNode MEPNew;
            MEPClassType eMepClassType;

            foreach (MEPConnector connTemp in retConnectors)
            {
                MEPConnector connectorTemp = connTemp;

                // Neighbours that this filter rejects for the current branch are not added to the
                // tree and are not walked.
                if (!JudgeNodeNeedArrangeSH(MEPBranch, connectorTemp))
                {
                    continue;
                }
                ele_doc = null;
                // The owner is resolved by UniqueId through a lookup that also searches linked
                // documents.
                ele = PickRevitModel.GetElementIncludeLink(m_document, connectorTemp.m_Connector.Owner.UniqueId, ref ele_doc);
                if (ele == null)
                {
                    continue;
                }
                // Stops the walk from going back into elements already on the path, which keeps
                // loops in the network from recursing forever.
                if (hHasTraveled.Contains(ele.Id))
                {
                    continue;
                }


                // Marks the current branch element as visited before descending, so a child's
                // connectors that point back to it are skipped.
                hHasTraveled.Add(MEPBranch.EleID);
                MEPNew = new MEPBranchNode();
                MEPNew.connSelf = connectorTemp;
                MEPNew.EleID = ele.Id;
                MEPNew.nodeFather = MEPBranch;
                eMepClassType = GetMepClassType(ele);
                MEPNew.eTypeSelf = eMepClassType;
                // Only Pipe-class nodes get model data and start and end points. Fittings,
                // accessories and terminals stay as bare nodes whose mepdata is null.
                if (eMepClassType == MEPClassType.Pipe)
                {
                    string strUniqueId = "";
                    // The owner UniqueId is passed only when it differs from the resolved
                    // element's UniqueId. Otherwise an empty string is passed.
                    if (ele.UniqueId != connectorTemp.m_Connector.Owner.UniqueId)
                    {
                        strUniqueId = connectorTemp.m_Connector.Owner.UniqueId;
                    }
                    MEPModelData PipeDataTemp = ConvertUtility.ConvertMEPModelData(m_document, linkTransform, ele, strUniqueId, null);
                    Vector3D ptInsObj = default(Vector3D);
                    Point3D ptInsO = default(Point3D), ptInsE = default(Point3D);
                    PipeDataTemp.GetInternalNormal(ref ptInsObj, ref ptInsO, ref ptInsE);
                    MEPNew.ptS = ptInsO;
                    MEPNew.ptE = ptInsE;
                    MEPNew.mepdata = PipeDataTemp;

                    // Runs before ptEndModify is copied, so ptEndModify takes the adjusted end
                    // point rather than the raw one.
                    ModifyNodeStartEnd(MEPNew);

                    MEPNew.ptEndModify = MEPNew.ptE;

                    // Both Id and LinkInstanceID must match, so elements with the same Id in
                    // different links are not confused. On a match, ptEndModify becomes the picked
                    // end point and the node is remembered as m_BranchEnd.
                    if (m_pipedataEnd != null && PipeDataTemp.Id == m_pipedataEnd.Id && PipeDataTemp.LinkInstanceID == m_pipedataEnd.LinkInstanceID)
                    {
                        m_bFindEnd = true;
                        MEPNew.ptEndModify = m_endPoint;
                        m_BranchEnd = MEPNew;

                    }
                }

                // The child list is created on first use. Leaves therefore keep a null or empty
                // list, which every reader below treats the same way.
                if (MEPBranch.lstChild == null || MEPBranch.lstChild.Count == 0)
                {
                    List<MEPBranchNode> lst = new List<MEPBranchNode>();
                    lst.Add(MEPNew);
                    MEPBranch.lstChild = lst;
                }
                else
                {
                    MEPBranch.lstChild.Add(MEPNew);
                }
                //全配对穿越
                if ((m_arrangedata.m_iSelectedWay == 2) && m_pipedataEnd != null && m_Branch.mepdata.Id == m_pipedataEnd.Id)
                {
                    continue;
                }

                // In mode 2 the recursion is skipped whenever the root's model data Id equals the
                // end pipe's Id, and this test does not depend on MEPNew. In that case children
                // are still added one level deep.
                TraverseMEPBranchInner(ref ele, linkTransform, MEPNew, hHasTraveled);
            }

            return true;
        }
        //只保存需要调整支撑的节点，其余节点不需要.
        private bool ModifNeedSH()
        {
            // Prunes the tree for mode 2. It walks from m_BranchEnd up to the root, and at each
            // ancestor it marks the child on the path with bArrange = true. Siblings are cleared
            // unless JudgeChildNeedSH keeps them. For R → F → {P1, P2 = end}: at F, P2 is marked
            // and P1 is cleared unless kept; at R, F is marked. The root itself is never flagged.
            // The result is false when no end node exists or when the end node is the root.
            MEPBranchNode nodPipe = m_BranchEnd;
            MEPBranchNode nodeIndex, nodeChild;
            if (nodPipe == null)
            {
                return false;
            }
            nodeIndex = nodPipe.nodeFather;
            if (nodeIndex == null)
            {
                return false;
            }
            List<MEPBranchNode> lstChild;
            MEPBranchNode nodeFather = nodPipe;
            while (true)
            {
                lstChild = nodeIndex.lstChild;
                if (lstChild != null && lstChild.Count > 0)
                {
                    foreach (MEPBranchNode nodetemp in lstChild)
                    {
                        nodeChild = nodetemp;
                        // The node on the path to the end is always kept, whatever
                        // JudgeChildNeedSH would say.
                        if (nodeChild == nodeFather)
                        {
                            (nodeChild).bArrange = true;
                            continue;
                        }
                        // A sibling that passes the check keeps whatever bArrange value it already
                        // had; it is not set to true here.
                        if (!(JudgeChildNeedSH(nodeChild, nodeIndex, nodeFather)))
                        {
                            (nodeChild).bArrange = false;
                        }
                    }
                }

                // Moves up one level, so the ancestor just handled becomes the on-path child for
                // the next iteration.
                nodeFather = nodeIndex;
                nodeIndex = nodeIndex.nodeFather;
                if (nodeIndex == null)
                {
                    break;
                }

            }

            return true;
        }
        /// <summary>
        /// Pre-order walk that maps SH positions to the model data of the node that produced them.
        /// The overload taking a point list fills positions for one node. In mode 2, children not
        /// flagged by ModifNeedSH are skipped along with their whole subtree.
        /// </summary>
        private void ChangeBranNodeToArrangeData(MEPBranchNode MEPBranch, Dictionary<Point3D, MEPModelData> PostionToMEPIds)
        {
            if (MEPBranch == null)
            {
                return;
            }

            List<Point3D> tempSHposition = new List<Point3D>();
            if (ChangeBranNodeToArrangeData(MEPBranch, tempSHposition))
            {
                foreach (Point3D pos in tempSHposition)
                {
                    // The first node to claim a position keeps it. Later nodes that produce the
                    // same Point3D do not replace its model data.
                    if (!PostionToMEPIds.ContainsKey(pos))
                    {
                        PostionToMEPIds.Add(pos, MEPBranch.mepdata);
                    }
                }
            }

            if (MEPBranch.lstChild == null || MEPBranch.lstChild.Count == 0)
            {
                return;
            }

            foreach (MEPBranchNode nodTemp in MEPBranch.lstChild)
            {
                if ((m_arrangedata.m_iSelectedWay == 2) && !nodTemp.bArrange)
                {
                    continue;
                }
                ChangeBranNodeToArrangeData(nodTemp, PostionToMEPIds);
            }

        }
        /// <summary>
        /// Picks the clear lengths to keep before and after a segment from the element types at its
        /// two ends. Both start at the fitting length, so a type not listed in a switch keeps that
        /// default. Example: start Connecter and end Terminal give pre = m_dLengthConnecter and
        /// post = m_dLengthDevAccess. A Pipe on either side uses m_dDisToPipeStart.
        /// </summary>
        private void GetNodePreLenPostLen(MEPClassType eTypeS, MEPClassType eTypeE, ref double dLenPre, ref double dLenPost)
        {
            dLenPost = m_arrangedata.m_dLengthPipeFitting;
            dLenPre = m_arrangedata.m_dLengthPipeFitting;

            switch (eTypeS)
            {
                case MEPClassType.Pipe:
                    {
                        dLenPre = m_arrangedata.m_dDisToPipeStart;
                        break;
                    }
                case MEPClassType.Connecter:
                    {
                        dLenPre = m_arrangedata.m_dLengthConnecter;
                        break;
                    }
                case MEPClassType.DevAccessory:
                case MEPClassType.Terminal:
                    {
                        dLenPre = m_arrangedata.m_dLengthDevAccess;
                        break;
                    }
                case MEPClassType.PipeFitting:
                    {
                        dLenPre = m_arrangedata.m_dLengthPipeFitting;
                        break;
                    }
                case MEPClassType.EndTerminal:
                    {
                        dLenPre = m_arrangedata.m_dLengthStartEnd;
                        break;
                    }
            }

            switch (eTypeE)
            {
                case MEPClassType.Connecter:
                    {
                        dLenPost = m_arrangedata.m_dLengthConnecter;
                        break;
                    }
                case MEPClassType.DevAccessory:
                case MEPClassType.Terminal:
                    {
                        dLenPost = m_arrangedata.m_dLengthDevAccess;
                        break;
                    }
                case MEPClassType.PipeFitting:
                    {
                        dLenPost = m_arrangedata.m_dLengthPipeFitting;
                        break;
                    }
                case MEPClassType.EndTerminal:
                    {
                        dLenPost = m_arrangedata.m_dLengthStartEnd;
                        break;
                    }
                case MEPClassType.Pipe:
                    {
                        dLenPost = m_arrangedata.m_dDisToPipeStart;
                        break;
                    }
            }
        }

        /// <summary>
        /// Same idea, taking the end types from the node's position in the tree. Only Pipe-class
        /// nodes are handled; for any other node dLenPre and dLenPost are left as the caller passed
        /// them. A root pipe uses m_dDisToPipeStart before it. A father of type Pipe or Terminal is
        /// not in the switch and keeps the fitting length.
        /// </summary>
        private void GetNodePreLenPostLen(MEPBranchNode mepNode, ref double dLenPre, ref double dLenPost)
        {
            if (mepNode.eTypeSelf == MEPClassType.Pipe)
            {
                dLenPost = m_arrangedata.m_dLengthPipeFitting;
                dLenPre = m_arrangedata.m_dLengthPipeFitting;
                if (mepNode.nodeFather == null)
                {
                    dLenPre = m_arrangedata.m_dDisToPipeStart;
                }
                else
                {
                    switch (mepNode.nodeFather.eTypeSelf)
                    {
                        case MEPClassType.Connecter: { dLenPre = m_arrangedata.m_dLengthConnecter; break; }
                        case MEPClassType.DevAccessory: { dLenPre = m_arrangedata.m_dLengthDevAccess; break; }
                        case MEPClassType.PipeFitting: { dLenPre = m_arrangedata.m_dLengthPipeFitting; break; }
                        case MEPClassType.EndTerminal: { dLenPre = m_arrangedata.m_dLengthStartEnd; break; }
                    }
                }
                // The after-length follows the child's type only when there is exactly one child.
                // With no children the pipe is a run end and gets m_dLengthStartEnd. With two or
                // more children the fitting length default stays.
                if (mepNode.lstChild != null && mepNode.lstChild.Count == 1)
                {
                    switch (mepNode.lstChild[0].eTypeSelf)
                    {
                        case MEPClassType.Connecter: { dLenPost = m_arrangedata.m_dLengthConnecter; break; }
                        case MEPClassType.DevAccessory: { dLenPost = m_arrangedata.m_dLengthDevAccess; break; }
                        case MEPClassType.PipeFitting: { dLenPost = m_arrangedata.m_dLengthPipeFitting; break; }
                        case MEPClassType.EndTerminal: { dLenPost = m_arrangedata.m_dLengthStartEnd; break; }
                    }
                }
                else if (mepNode.lstChild == null || mepNode.lstChild.Count == 0)
                {
                    dLenPost = m_arrangedata.m_dLengthStartEnd;
                }
            }
        }


        //找到子节点的管道, 要么找到第一个终端节点
        private MEPBranchNode FindChildPipeOrTerminalNode(MEPBranchNode ndChild)
        {
            // Follows only the first child at each level until it reaches a Pipe or Terminal node.
            // A node that is already one of these is returned as is. A dead end before reaching
            // one returns null, and later branches are never looked at.
            MEPBranchNode ndTemp = ndChild;
            while (ndTemp.eTypeSelf != MEPClassType.Pipe && ndTemp.eTypeSelf != MEPClassType.Terminal)
            {
                List<MEPBranchNode> lstNodes = ndTemp.lstChild;
                if (lstNodes == null || lstNodes.Count == 0)
                {
                    return null;
                }
                ndTemp = lstNodes[0];

                if (ndTemp.eTypeSelf == MEPClassType.Pipe || ndTemp.eTypeSelf == MEPClassType.Terminal)
                {
                    break;
                }

            }

            return ndTemp;
        }
        /// <summary>
        /// Gets the support spacing for a Pipe-class node. The route width is Dn for pipes and
        /// Width for ducts and for cable trays and conduits. Other system types keep a width of 0.
        /// The width is handed to SHCommonLogic.getSHSpacing together with the verticality, the
        /// HasInsualthick flag, the rectangular shape and the system, schema and material settings.
        /// A node without model data, which is any non-pipe node from the traversal, returns 0.
        /// </summary>
        private double GetPipeArrangeDistance(MEPBranchNode mepNode)
        {
            MEPModelData mepdata = mepNode.mepdata;
            if (mepdata == null)
            {
                return 0;
            }
            double dRouteWidth = 0;
            bool bVertical = mepdata.bVertical;
            bool bisLinked = mepdata.HasInsualthick();
            bool bIsRec = (mepdata.Shape == MEPSystemShape.Rec);
            if (mepdata.SystemType == MEPSystem.Pipe)
            {
                PipeData pipedata = (PipeData)mepdata;
                if (pipedata != null)
                {
                    dRouteWidth = pipedata.Dn;
                }
            }
            else if (mepdata.SystemType == MEPSystem.HVAC)
            {
                DuctData ductdata = (DuctData)mepdata;
                if (ductdata != null)
                {
                    dRouteWidth = ductdata.Width;
                }
            }
            else if (mepdata.SystemType == MEPSystem.Cable)
            {
                CableTrayConduitBaseData cableData = (CableTrayConduitBaseData)mepdata;
                if (cableData != null)
                {
                    dRouteWidth = cableData.Width;
                }
            }

            return SHCommonLogic.getSHSpacing(m_arrangedata.m_imepSystem, m_arrangedata.m_ischemaSystem, m_arrangedata.m_imaterial, dRouteWidth, bVertical, bisLinked, bIsRec);
        }
        //判断节点及其子节点中是否存在终端
        private bool JudgeNodeIsEndTerminal(MEPBranchNode mepNode)
        {
            // Depth-first search that returns true if the node or any descendant is Terminal
            // class. GetMepClassType gives that class only to duct terminals.
            if (mepNode.eTypeSelf == MEPClassType.Terminal)
            {
                return true;
            }
            if (mepNode.lstChild == null || mepNode.lstChild.Count == 0)
            {
                return false;
            }
            foreach (MEPBranchNode nodTemp in mepNode.lstChild)
            {
                if (JudgeNodeIsEndTerminal(nodTemp))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether a segment is large and long enough to take an SH. A Pipe-class element
        /// must reach m_dLength in length and m_dWidth in size, where size is Dn for round pipes
        /// and Width otherwise. Example: a round pipe with Dn 50, m_dWidth 40 and m_dLength 1000
        /// fails at a length of 800 and passes at 1200. Rectangular pipe data returns false,
        /// GeneralRec returns true, and any shape other than Round or Rec returns true.
        /// </summary>
        private bool JudgeIfPipeAddSH(MEPModelData mepdata, MEPClassType eType, ElementId EleID)
        {
            if (mepdata == null)
            {
                return false;
            }

            double dSize = m_arrangedata.m_dWidth;
            bool bAcce = false;
            double dLen = mepdata.MepLength();
            if (eType == MEPClassType.Pipe)
            {
                bAcce = false;
            }
            else
            {
                // Non-pipe elements are considered only while m_iSystemType is 0 or 1. They must
                // be a pipe or duct fitting whose MechanicalFitting PartType equals the cast
                // value. Anything else returns false at once.
                switch (m_iSystemType)
                {
                    case 0:
                    case 1:
                        {
                            // The element is looked up in the host document only, so a fitting
                            // inside a linked document is not found here and returns false.
                            Element ele = m_document.GetElement(EleID);
                            if (ele == null)
                            {
                                return false;
                            }
                            if (!(SHRevitCommon.IsPipeFitting(ele) || SHRevitCommon.IsDuctFitting(ele)))
                            {
                                return false;
                            }
                            FamilyInstance fam = ele as FamilyInstance;
                            if (fam == null)
                            {
                                return false;
                            }
                            MechanicalFitting fit = fam.MEPModel as MechanicalFitting;
                            if (fit != null && fit.PartType == (PartType)5)
                            {
                                bAcce = true;
                            }
                            else
                            {
                                return false;
                            }
                            break;
                        }
                    default:
                        return false;
                }
            }

            // A qualifying fitting is compared against m_dAcceWidth instead of m_dWidth, and the
            // minimum-length test below is waived for it through the !bAcce terms.
            if (bAcce)
            {
                dSize = m_arrangedata.m_dAcceWidth;
            }

            if (mepdata.Shape == MEPSystemShape.Round)
            {
                if (mepdata.SystemType == MEPSystem.Pipe)
                {
                    PipeData pipedata = (PipeData)mepdata;
                    if (pipedata != null)
                    {
                        if (dLen < m_arrangedata.m_dLength && !bAcce)
                        {
                            return false;
                        }
                        if (pipedata.Dn < dSize)
                        {
                            return false;
                        }
                        return true;
                    }
                }
                else if (mepdata.SystemType == MEPSystem.HVAC)
                {
                    DuctData ductdata = (DuctData)mepdata;
                    if (ductdata != null)
                    {
                        if (dLen < m_arrangedata.m_dLength && !bAcce)
                        {
                            return false;
                        }
                        if (ductdata.Width < dSize)
                        {
                            return false;
                        }
                        return true;
                    }
                }
                else if (mepdata.SystemType == MEPSystem.Cable)
                {
                    CableTrayConduitBaseData cableData = (CableTrayConduitBaseData)mepdata;
                    if (cableData != null)
                    {
                        if (dLen < m_arrangedata.m_dLength && !bAcce)
                        {
                            return false;
                        }

                        if (cableData.Width < dSize)
                        {
                            return false;
                        }

                        return true;
                    }
                }


            }
            else if (mepdata.Shape == MEPSystemShape.Rec)
            {
                if (mepdata.SystemType == MEPSystem.HVAC)
                {
                    DuctData ductdata = (DuctData)mepdata;
                    if (ductdata != null)
                    {
                        if (dLen < m_arrangedata.m_dLength && !bAcce)
                        {
                            return false;
                        }
                        if (ductdata.Width < dSize)
                        {
                            return false;
                        }
                        return true;
                    }
                }
                else if (mepdata.SystemType == MEPSystem.Cable)
                {
                    CableTrayConduitBaseData cableData = (CableTrayConduitBaseData)mepdata;
                    if (cableData != null)
                    {
                        if (dLen < m_arrangedata.m_dLength && !bAcce)
                        {
                            return false;
                        }
                        if (cableData.Width < dSize)
                        {
                            return false;
                        }
                        return true;
                    }
                }
                else if (mepdata.SystemType == MEPSystem.GeneralRec)
                {
                    return true;
                }

            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the exact runtime type (GetType() == typeof), so subclasses are not matched.
        /// Pipes, ducts, trays, conduits and fabrication parts expose connectors directly. A family
        /// instance needs its MEPModel. Any other element, or a missing ConnectorManager, gives
        /// null.
        /// </summary>
        private ConnectorSet GetAllConnectors(Element elem)
        {
            ConnectorSet retConnectors = null;

            if (elem.GetType() == typeof(Pipe))
            {
                Pipe pipe = (Pipe)elem;
                if (pipe.ConnectorManager != null)
                {
                    retConnectors = pipe.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(Duct))
            {
                Duct duct = (Duct)elem;
                if (duct.ConnectorManager != null)
                {
                    retConnectors = duct.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(CableTray))
            {
                CableTray cableTray = (CableTray)elem;
                if (cableTray.ConnectorManager != null)
                {
                    retConnectors = cableTray.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(Conduit))
            {
                Conduit conduit = (Conduit)elem;
                if (conduit.ConnectorManager != null)
                {
                    retConnectors = conduit.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(FabricationPart))
            {
                FabricationPart fabPart = (FabricationPart)elem;
                if (fabPart.ConnectorManager != null)
                {
                    retConnectors = fabPart.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(FamilyInstance))
            {
                FamilyInstance fam = (FamilyInstance)elem;
                if (fam.MEPModel != null && fam.MEPModel.ConnectorManager != null)
                {
                    retConnectors = fam.MEPModel.ConnectorManager.Connectors;
                }
            }
            return retConnectors;
        }

        private bool GetPhysicalConnectors(ConnectorSet inConns, Transform linkTransform, List<MEPConnector> retConnectors)
        {
            ConnectorSetIterator connectorIt = inConns.ForwardIterator();
            while (connectorIt.MoveNext())
            {
                Connector conn = (Connector)connectorIt.Current;
                // Only End, Curve and Physical connectors are kept; all other connector types are
                // dropped. Each kept connector is wrapped with the link transform.
                if ((conn.ConnectorType == ConnectorType.End) || (conn.ConnectorType == ConnectorType.Curve) || (conn.ConnectorType == ConnectorType.Physical))
                {
                    retConnectors.Add(new MEPConnector(conn, linkTransform));
                }
            }
            // Items are appended, so the result reflects everything already in the list, not only
            // the items added by this call.
            return (retConnectors.Count > 0);
        }
        private bool GetPhysicalConnectors(Element elem, Transform linkTransform, List<MEPConnector> retConnectors)
        {
            ConnectorSet pConnectors = GetAllConnectors(elem);
            if (pConnectors == null)
            {
                return false;
            }
            return GetPhysicalConnectors(pConnectors, linkTransform, retConnectors);
        }

        /// <summary>
        /// Collects the connectors on other elements that inConn is joined to. The list is cleared
        /// first, so it holds only this connector's neighbours. An unconnected connector gives
        /// false and an empty list.
        /// </summary>
        private bool GetLinkedPhysicalConnectors(Connector inConn, Transform linkTransform, List<MEPConnector> retConnectors)
        {

            bool bIsConnected = true;
            retConnectors.Clear();
            if (inConn.IsConnected == bIsConnected)
            {
                Connector refConn;
                ConnectorSetIterator refConnIte = inConn.AllRefs.ForwardIterator();
                while (refConnIte.MoveNext())
                {
                    refConn = (Connector)refConnIte.Current;
                    if (refConn == null)
                    {
                        continue;
                    }
                    // References that belong to inConn's own element are skipped, so the walk
                    // moves only to neighbouring elements.
                    if (refConn.Owner.UniqueId == inConn.Owner.UniqueId)
                    {
                        continue;
                    }
                    if ((refConn.ConnectorType == ConnectorType.End) || (refConn.ConnectorType == ConnectorType.Curve) || (refConn.ConnectorType == ConnectorType.Physical))
                    {
                        retConnectors.Add(new MEPConnector(refConn, linkTransform));
                    }
                }
                return (retConnectors.Count > 0);
            }
            return false;
        }

        /// <summary>
        /// Gathers the element's own physical connectors, then for each one appends the neighbour
        /// connectors it is joined to. The output therefore describes adjacent elements, and a
        /// neighbour touched through two connectors appears twice. Callers read the filled list,
        /// because the method returns false in every case.
        /// </summary>
        private bool GetAllLinkConnectors(Element elem, Transform linkTransform, List<MEPConnector> retConnectors)
        {
            MEPConnector refConn;
            List<MEPConnector> lstConnectorRefs = new List<MEPConnector>();
            ConnectorSet pConnList;
            pConnList = GetAllConnectors(elem);
            if (pConnList != null)
            {
                GetPhysicalConnectors(pConnList, linkTransform, lstConnectorRefs);
            }
            MEPConnector connector;
            List<MEPConnector> LinkDifference;
            foreach (MEPConnector connectionTemp in lstConnectorRefs)
            {
                connector = connectionTemp;
                LinkDifference = new List<MEPConnector>();
                GetLinkedPhysicalConnectors(connector.m_Connector, linkTransform, LinkDifference);
                if (LinkDifference == null || LinkDifference.Count <= 0)
                {
                    continue;
                }
                foreach (MEPConnector cntTemp in LinkDifference)
                {
                    refConn = cntTemp;
                    retConnectors.Add(refConn);


                }
            }
            return false;
        }
        /// <summary>
        /// Curve-based runs count as line segments. A fabrication part counts as a line segment
        /// only when IsAStraight reports it straight. Any other element is a fitting.
        /// </summary>
        private MEPLineType GetMepLineType(Element elem)
        {
            if (elem.GetType() == typeof(Pipe) || elem.GetType() == typeof(Duct) || elem.GetType() == typeof(CableTray) || elem.GetType() == typeof(Conduit))
            {
                return MEPLineType.LineSegement;
            }
            else if (elem.GetType() == typeof(FabricationPart))
            {
                if ((elem as FabricationPart).IsAStraight())
                {
                    return MEPLineType.LineSegement;
                }
                else
                {
                    return MEPLineType.Fitting;
                }
            }
            else
            {
                return MEPLineType.Fitting;
            }
        }


        private MEPClassType GetMepClassType(Element elem)
        {
            // Classification uses the built-in category. Elements whose category is not in any
            // list fall through to PipeFitting at the end.
            BuiltInCategory builtCat = ElemId.GetCategoryValue(elem.Category.Id);
            if ((builtCat == BuiltInCategory.OST_PipeCurves) ||
                (builtCat == BuiltInCategory.OST_DuctCurves) ||
                (builtCat == BuiltInCategory.OST_CableTray) ||
                (builtCat == BuiltInCategory.OST_Conduit))
            {
                return MEPClassType.Pipe;
            }
            else if ((builtCat == BuiltInCategory.OST_PipeAccessory) ||
                (builtCat == BuiltInCategory.OST_DuctAccessory) ||
                (builtCat == BuiltInCategory.OST_MechanicalEquipment) ||
                (builtCat == BuiltInCategory.OST_Sprinklers) ||
                (builtCat == BuiltInCategory.OST_PlumbingFixtures) ||
                (builtCat == BuiltInCategory.OST_ElectricalEquipment) ||
                (builtCat == BuiltInCategory.OST_ElectricalFixtures) ||
                (builtCat == BuiltInCategory.OST_LightingDevices) ||
                (builtCat == BuiltInCategory.OST_SecurityDevices) ||
                (builtCat == BuiltInCategory.OST_FireAlarmDevices) ||
                (builtCat == BuiltInCategory.OST_DataDevices) ||
                (builtCat == BuiltInCategory.OST_CommunicationDevices))
            {
                return MEPClassType.DevAccessory;
            }
            else if (builtCat == BuiltInCategory.OST_DuctTerminal)
            {
                return MEPClassType.Terminal;
            }
            else if ((builtCat == BuiltInCategory.OST_CableTrayFitting) || (builtCat == BuiltInCategory.OST_DuctFitting) || (builtCat == BuiltInCategory.OST_PipeFitting))
            {


                // Only an element whose exact type is FamilyInstance has its family subtype
                // checked. A fitting-category element of any other type is always PipeFitting.
                if (elem.GetType() == typeof(FamilyInstance))
                {
                    PartType ptType = SHRevitCommon.GetFamilySubType((elem as FamilyInstance).Symbol.Family);
                    if (ptType == (PartType)13 || ptType == (PartType)40 || ptType == (PartType)48)
                    {
                        return MEPClassType.Connecter;
                    }
                }
                return MEPClassType.PipeFitting;
            }
            else
            {
                return MEPClassType.PipeFitting;
            }
        }

        /// <summary>
        /// Sets m_iSystemType from the root branch element's exact type. If there is no root, the
        /// element is not in the host document, or the type is something else, the previous value
        /// is kept, which starts as 0. It must run after m_Branch is set and before
        /// JudgeIfPipeAddSH, which reads the value.
        /// </summary>
        private void GetSystemTypeAndArrangeData()
        {
            Element ele;
            if (m_Branch == null)
            {
                return;
            }

            ElementId eleId = m_Branch.EleID;
            ele = m_document.GetElement(eleId);
            if (ele == null)
            {
                return;
            }

            if (ele.GetType() == typeof(Pipe))
            {
                m_iSystemType = 1;
            }
            else if (ele.GetType() == typeof(Duct))
            {
                m_iSystemType = 0;
            }
            else if (ele.GetType() == typeof(CableTray))
            {
                m_iSystemType = 2;
            }
            else if (ele.GetType() == typeof(Conduit))
            {
                m_iSystemType = 3;
            }

            return;
        }

    }
}
