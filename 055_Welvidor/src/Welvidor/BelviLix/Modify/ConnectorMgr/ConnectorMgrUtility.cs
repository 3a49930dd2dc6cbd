/*
 * Walks a connected MEP network depth first from one ConnectorManager, following each connector's
 * AllRefs to adjacent elements and recursing into each. A context object supplies the shared
 * visited set and five optional callbacks that fire in a fixed order: before-visit, checking,
 * after-check, visiting-connected-element once per neighbour just before recursing into it, and
 * after-visit. The visited set is shared across the whole recursion, so each element gets past the
 * visited test at most once.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    public class ConnectorMgrUtility
    {
        public static void TraversalConnectorMgr<T>(Document doc, ConnectorManager connManager, T context) where T : ITravelConnectorMgrContext<T>
        {
            Autodesk.Revit.DB.Element currentElem = connManager.Owner;
            // Runs on every call, even one for an element already visited; after-visit is reached
            // only by calls that get past both the visited test and the checking callback.
            if(null != context.ConnectorHostBeforeVisitCallback)
            {
                context.ConnectorHostBeforeVisitCallback(currentElem, context);
            }

            if(context.AllElementIdArray.Contains(currentElem.Id))
            {
                return;
            }
            context.AllElementIdArray.Add(currentElem.Id);

            // A false result stops here: the element stays marked visited, but none of its
            // neighbours are explored through it.
            if(null != context.ConnectorHostCheckingCallback
                && !context.ConnectorHostCheckingCallback(currentElem, context))
            {
                return;
            }

            if(null != context.ConnectorHostAfterCheckCallback)
            {
                context.ConnectorHostAfterCheckCallback(currentElem, context);
            }
            foreach(Autodesk.Revit.DB.Connector it in connManager.Connectors)
            {
                foreach(Autodesk.Revit.DB.Connector connAdjacent in it.AllRefs)
                {
                    Autodesk.Revit.DB.ElementId elemAdjIdCur = connAdjacent.Owner.Id;
                    if(context.AllElementIdArray.Contains(elemAdjIdCur))
                    {
                        continue;
                    }

                    Autodesk.Revit.DB.Element elemAdjCur = doc.GetElement(elemAdjIdCur);
                    ConnectorManager connMgrAdjCur = null;
                    // These are exact type comparisons, so subclasses are not matched; any other
                    // adjacent element is skipped without being marked visited.
                    if(typeof(FamilyInstance) == elemAdjCur.GetType())
                    {
                        connMgrAdjCur = (elemAdjCur as FamilyInstance).MEPModel.ConnectorManager;
                    }
                    else if(typeof(Pipe) == elemAdjCur.GetType()
                        || typeof(Duct) == elemAdjCur.GetType()
                        || typeof(CableTray) == elemAdjCur.GetType()
                        || typeof(Conduit) == elemAdjCur.GetType())
                    {
                        connMgrAdjCur = (elemAdjCur as MEPCurve).ConnectorManager;
                    }
                    else
                    {
                        continue;
                    }

                    if(null != context.ConnectorHostVisitingConnectedElementCallback)
                    {
                        context.ConnectorHostVisitingConnectedElementCallback(elemAdjCur, context, it, connAdjacent);
                    }
                    TraversalConnectorMgr<T>(doc, connMgrAdjCur, context);
                }
            }

            if(null != context.ConnectorHostAfterVisitCallback) { context.ConnectorHostAfterVisitCallback(currentElem, context); }
        }
    }
}
