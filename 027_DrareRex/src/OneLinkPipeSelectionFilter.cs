/*
 * Selection filter for picking straight MEP runs: pipes, ducts, cable trays and fabrication
 * pipework or ductwork, never the intersected element. In open mode, a run is accepted only when
 * it has at most one connected end. With two connected ends, it is accepted only if no more than
 * one of them leads, through fittings, to another straight run. FindLinkPipe does that search
 * recursively, using GetLinkedPhysicalConnectors to cross each connection and GetAllConnectors to
 * read connectors by concrete type. m_lstId is the visited set for one AllowElement call, and
 * every verdict is memoized in m_dictAllow for the filter's lifetime.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;
using BrabeRex;

namespace DrareRex
{

    /// <summary>
    /// 以连接关系遍历到的单连接管道选择器
    /// </summary>
    class OneLinkPipeSelectionFilter : ISelectionFilter
    {

        /// <summary>
        /// Memoized verdict per ElementId. Revit calls AllowElement repeatedly while the cursor
        /// moves, so once an element is decided its answer never changes for this filter instance.
        /// </summary>
        private Dictionary<ElementId, bool> m_dictAllow = new Dictionary<ElementId, bool>();

        //data
        private Document m_curDoc;
        /// <summary>
        /// 是否开口管
        /// </summary>
        private bool m_bOpen;
        private MEPModelData m_refMep;
        private Point3D m_pt;
        private List<string> m_refInstanceIds;
        /// <summary>
        /// Visited set for the connection search. It is reset and seeded with the candidate at the
        /// start of each uncached AllowElement call.
        /// </summary>
        private List<ElementId> m_lstId = new List<ElementId>();

        private Dictionary<int, Autodesk.Revit.DB.RevitLinkInstance> LinkInstanceCache;
        private Dictionary<string, MEPModelData> MEPDatasCache;

        /// <summary>
        /// Element the user must not pick again, such as the one already chosen for connection.
        /// </summary>
        private Element m_intersectedElement = null;

        //constructor
        public OneLinkPipeSelectionFilter(Document curDoc, MEPModelData RefMEPModel, Point3D pt)
        {
            // These two constructors leave m_bOpen false and m_curDoc null. Every straight run is
            // then accepted by the non-open branch, and the document is never needed because
            // FindLinkPipe runs only in open mode.
            m_dictAllow = new Dictionary<ElementId, bool>();
        }
        public OneLinkPipeSelectionFilter(Document curDoc, List<string> refInstanceIds)
        {
            m_dictAllow = new Dictionary<ElementId, bool>();
        }

        public OneLinkPipeSelectionFilter(Document curDoc, bool bOpen,Element intersectedElement)
        {
            m_bOpen = bOpen;
            m_curDoc = curDoc;
            m_intersectedElement = intersectedElement;
            m_dictAllow = new Dictionary<ElementId, bool>();
        }

        public virtual bool AllowElement(Element element)
        {
            // A cached answer skips the type checks and the connection search.
            if (m_dictAllow.ContainsKey(element.Id))
            {
                return m_dictAllow[element.Id];
            }


            m_lstId.Clear();
            // Seeding the candidate's own id stops FindLinkPipe from walking back into it and
            // counting it as a neighbour.
            m_lstId.Add(element.Id);
            BuiltInCategory cate = BuiltInCategory.INVALID;
            if (element.Category != null && element.Category.Id != null)
            {
                cate = ElemId.GetCategoryValue(element.Category.Id);
            }

            // Pipe, Duct and CableTray are matched by exact runtime type. Fabrication parts are
            // matched by category instead.
            if (!(element.GetType() == typeof(Pipe)) 
                && !(element.GetType() == typeof(Duct))
                && !(element.GetType() == typeof(CableTray))
                && (cate != BuiltInCategory.OST_FabricationPipework) 
                && (cate != BuiltInCategory.OST_FabricationDuctwork))
            {
                if (!m_dictAllow.ContainsKey(element.Id))
                {
                    m_dictAllow.Add(element.Id, false);
                }
                return false;
            }
            
            //if choose connected element,can not choose it self
            if (m_intersectedElement != null && m_intersectedElement.Id == element.Id)
            {
                if (!m_dictAllow.ContainsKey(element.Id))
                {
                    m_dictAllow.Add(element.Id, false);
                }
                return false;
            }

            // Outside open mode, any straight run that passed the checks above is accepted.
            if (!m_bOpen)//非开口管模式
            {
                if (!m_dictAllow.ContainsKey(element.Id))
                {
                    m_dictAllow.Add(element.Id, true);
                }
                return true;
            }

            ConnectorSet c1;

            c1 = GetAllConnectors(element);
            int iAllowConnector = 0;
            ConnectorSet cset = new ConnectorSet();
            foreach (Connector conn in c1)
            {
                // Only physically connected End connectors count. Unconnected ends, and connectors
                // of other types, leave the run open at that point.
                if (conn.IsConnected && conn.ConnectorType == ConnectorType.End)
                {
                    cset.Insert(conn);
                    ++iAllowConnector;
                }
            }

            // Zero or one connected end means the run has a free end. For example, a pipe joined
            // to a fitting at one end only gives 1 and is accepted.
            switch (iAllowConnector)
            {
                case 0:
                case 1://只有一个不行，两个以上可以
                    if (!m_dictAllow.ContainsKey(element.Id))
                    {
                        m_dictAllow.Add(element.Id, true);
                    }
                    return true;
            }

            // With three or more connected ends the count stays at 3 or more and the run is
            // rejected below. With exactly two, the count is rebuilt as the number of neighbouring
            // connectors that lead to a straight run.
            if (iAllowConnector == 2)
            {
                //检查此单头管与双头管1连接的是不是也是单头管，如果是单头管则选中，否则不予选中
                iAllowConnector = 0;
                /////////////add linked connector//////////
                foreach (Connector inConn in cset)
                {
                    List<Connector> llConns = new List<Connector>();
                    // Because m_lstId is shared by both ends, a straight run reached from the
                    // first end is not counted again from the second, for example around a closed
                    // loop.
                    GetLinkedPhysicalConnectors(inConn, llConns);
                    if (llConns != null && llConns.Count > 0)
                    {
                        foreach (var ele in llConns)
                        {
                            if (FindLinkPipe(ele))
                            {
                                ++iAllowConnector;
                            }
                        }
                    }
                }
            }
            // If both ends reach other straight runs the count is 2 and the run is rejected. If
            // one end dead-ends, say at equipment or a cap, the count is 1 and it is accepted.
            switch (iAllowConnector)
            {
                case 0:
                case 1:
                    if (!m_dictAllow.ContainsKey(element.Id))
                    {
                        m_dictAllow.Add(element.Id, true);
                    }
                    return true;
            }


            if (!m_dictAllow.ContainsKey(element.Id))
            {
                m_dictAllow.Add(element.Id, false);
            }
            return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }

        /// <summary>
        /// Returns true when the connector's owner is a straight Pipe, Duct or CableTray that has
        /// not been visited. Other owners, such as fittings, fabrication parts or conduits, are
        /// passed through by following their other connected ends recursively. Revisits return
        /// false, which ends cycles.
        /// </summary>
        private bool FindLinkPipe(Connector inConn)
        {
            if (inConn == null)
            {
                return false;
            }


            Document curDoc = null;
            // The owner is looked up by UniqueId through PickRevitModel.GetElementIncludeLink. A
            // lookup that fails counts as no link.
            var curElem = PickRevitModel.GetElementIncludeLink(m_curDoc, inConn.Owner.UniqueId, ref curDoc);
            if (curElem == null)
            {
                return false;
            }

            if (m_lstId.Contains(curElem.Id))
            {
                return false;
            }

            m_lstId.Add(curElem.Id);
            if (!(curElem.GetType() == typeof(Pipe)) 
                && !(curElem.GetType() == typeof(Duct))
                && !(curElem.GetType() == typeof(CableTray)))
            {
                ConnectorSet connectors = GetAllConnectors(curElem);
                if (connectors == null)
                {
                    return false;
                }

                foreach (Connector conn in connectors)
                {
                    // The entry connector is skipped so the search moves away from where it came
                    // in.
                    if (conn.IsConnected && conn.ConnectorType == ConnectorType.End && conn != inConn)
                    {
                        List<Connector> llConns = new List<Connector>();
                        GetLinkedPhysicalConnectors(conn, llConns);
                        if (llConns != null && llConns.Count > 0)
                        {
                            foreach (var ele in llConns)
                            {
                                // The neighbour that points back to the entry connector is skipped
                                // as well.
                                if (ele == inConn)
                                {
                                    continue;
                                }
                                if (FindLinkPipe(ele))
                                {
                                    return true;
                                }
                            }
                        }

                    }
                }

                // No connected end of this fitting led to a straight run, so this branch is a dead
                // end.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills retConnectors, after clearing it, with the End connectors of other elements
        /// referenced by inConn.AllRefs. Connectors owned by inConn's own element are excluded by
        /// comparing UniqueIds. The bool result is only count &gt; 0; the callers here read the
        /// list instead.
        /// </summary>
        private bool GetLinkedPhysicalConnectors(Connector inConn, List<Connector> retConnectors)
        {
            
            bool connected = true;
            retConnectors.Clear();
            if (inConn.IsConnected == connected)
            {
                Connector ccc;
                ConnectorSetIterator csi = inConn.AllRefs.ForwardIterator();
                while (csi.MoveNext())
                {
                    ccc = (Connector)csi.Current;
                    if ((null != ccc) && (ccc.Owner.UniqueId != inConn.Owner.UniqueId) && ccc.ConnectorType == ConnectorType.End)
                    {
                        retConnectors.Add(ccc);
                    }
                }
                return (retConnectors.Count > 0 ? true : false);
            }
            return false;
        }

        /// <summary>
        /// Reads connectors by exact runtime type: Pipe, Duct, CableTray, Conduit, FabricationPart,
        /// or a FamilyInstance with an MEPModel. Any other type, or a missing ConnectorManager,
        /// yields null.
        /// </summary>
        private ConnectorSet GetAllConnectors(Element elem)
        {
            ConnectorSet c1 = null;
            if (elem.GetType() == typeof(Pipe))
            {
                Pipe p1 = (Pipe)elem;
                if (p1.ConnectorManager != null)
                {
                    c1 = p1.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(Duct))
            {
                Duct p1 = (Duct)elem;
                if (p1.ConnectorManager != null)
                {
                    c1 = p1.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(CableTray))
            {
                CableTray p1 = (CableTray)elem;
                if (p1.ConnectorManager != null)
                {
                    c1 = p1.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(Conduit))
            {
                Conduit conduit = (Conduit)elem;
                if (conduit.ConnectorManager != null)
                {
                    c1 = conduit.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(Autodesk.Revit.DB.FabricationPart))
            {
                Autodesk.Revit.DB.FabricationPart fp = (Autodesk.Revit.DB.FabricationPart)elem;
                if (fp.ConnectorManager != null)
                {
                    c1 = fp.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(FamilyInstance))
            {
              FamilyInstance FamilyInstanceElem = (FamilyInstance)elem;
              if(FamilyInstanceElem.MEPModel != null && FamilyInstanceElem.MEPModel.ConnectorManager!=null)
              {
                    c1 = FamilyInstanceElem.MEPModel.ConnectorManager.Connectors;
              }
            }
            return c1;
        }
    }
}
