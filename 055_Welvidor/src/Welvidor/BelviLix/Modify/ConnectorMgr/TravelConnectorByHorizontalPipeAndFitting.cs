/*
 * Finds horizontal pipes connected to a start element, and the fittings around them, as the
 * context for ConnectorMgrUtility.TraversalConnectorMgr. Each host the walk accepts pushes a
 * ConnectorMgrHostStatus onto a stack in the checking callback. The visiting callback records each
 * neighbour's kind on the top entry, and the after-visit callback pops it. Runs of adjacent
 * fittings are merged upward until they meet a pipe or the start. The merged ids reach
 * ResultElementIdArray only if their combined flags still count as a valid fitting.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    internal class TravelConnectorByHorizontalPipeAndFitting : ITravelConnectorMgrContext<TravelConnectorByHorizontalPipeAndFitting>
    {
        private HashSet<ElementId> _arrAllElementId;
        private HashSet<ElementId> _arrResultElementIdArray;
        /// <summary>
        /// Pushes and pops pair up because the utility calls after-visit only for elements whose
        /// check returned true, and the check pushes exactly when it returns true. During the
        /// neighbour loop, the top entry therefore belongs to the element being visited.
        /// </summary>
        private Stack<ConnectorMgrHostStatus> _stackHostDownstreamStatus;

        public TravelConnectorByHorizontalPipeAndFitting()
        {
            _arrAllElementId = new HashSet<ElementId>();
            _arrResultElementIdArray = new HashSet<ElementId>();
            _stackHostDownstreamStatus = new Stack<ConnectorMgrHostStatus>();
        }

        public virtual HashSet<ElementId> AllElementIdArray
        {
            get { return _arrAllElementId; }
        }

        public virtual HashSet<ElementId> ResultElementIdArray
        {
            get { return _arrResultElementIdArray; }
        }

        public virtual Func<Element, TravelConnectorByHorizontalPipeAndFitting, bool> ConnectorHostCheckingCallback
        { get { return ConnectorHostChecking; } }

        public virtual Action<Element, TravelConnectorByHorizontalPipeAndFitting> ConnectorHostAfterCheckCallback { get; set; }

        public virtual Action<Element, TravelConnectorByHorizontalPipeAndFitting> ConnectorHostBeforeVisitCallback { get; set; }

        public virtual Action<Element, TravelConnectorByHorizontalPipeAndFitting, Connector, Connector> ConnectorHostVisitingConnectedElementCallback
        { get { return ConnectorHostVisitingConnectedElement; } }

        public virtual Action<Element, TravelConnectorByHorizontalPipeAndFitting> ConnectorHostAfterVisitCallback
        { get { return ConnectorHostAfterVisit; } }

        private static bool ConnectorHostChecking(Element elem, TravelConnectorByHorizontalPipeAndFitting context)
        {
            if(IsFitting(elem))
            {
                ConnectorMgrHostStatus connMgrHostStatus = new ConnectorMgrHostStatus(EConnectorMgrHostType.Fitting, elem.Id);
                // Push
                context._stackHostDownstreamStatus.Push(connMgrHostStatus);
                return true;
            }

            // Only a horizontal pipe is pushed, recorded and walked through. A sloped or vertical
            // pipe, or any element that is neither a fitting nor one of the four curve types, ends
            // the walk at that element.
            if(IsPipe(elem))
            {
                ConnectorMgrHostStatus connMgrHostStatus = new ConnectorMgrHostStatus(EConnectorMgrHostType.Pipe);
                bool ifHorizontalPipe = IsHorizontalPipe(elem);
                if(ifHorizontalPipe)
                {
                    // Push
                    context._stackHostDownstreamStatus.Push(connMgrHostStatus);
                    context.ResultElementIdArray.Add(elem.Id);
                }

                return ifHorizontalPipe;
            }
            return false;
        }

        private static void ConnectorHostVisitingConnectedElement(Element elemThat, TravelConnectorByHorizontalPipeAndFitting context, Connector connThis, Connector connThat)
        {
            ConnectorMgrHostStatus connMgrHostStatus = context._stackHostDownstreamStatus.Peek();

            if(IsFitting(elemThat))
            {
                // The neighbour's id joins the current host's list along with the flag. For a
                // fitting host, that list therefore holds its own id and its neighbours' ids,
                // pipes included.
                connMgrHostStatus.AddDirectDownstream(elemThat.Id, EConnectorMgrHostDownstreamStatus.AdjHostIsFitting);
            }
            else if(IsPipe(elemThat))
            {
                EConnectorMgrHostDownstreamStatus status;
                if(!IsHorizontalPipe(elemThat))
                {
                    status = EConnectorMgrHostDownstreamStatus.AdjHostIsPipe_NotHorizontal;
                }
                else
                {
                    status = EConnectorMgrHostDownstreamStatus.AdjHostIsPipe_Horizontal;
                }

                connMgrHostStatus.AddDirectDownstream(elemThat.Id, status);
            }
        }

        private static void ConnectorHostAfterVisit(Element elem, TravelConnectorByHorizontalPipeAndFitting context)
        {
            ConnectorMgrHostStatus connMgrHostStatus = context._stackHostDownstreamStatus.Pop();

            // Pipe statuses are simply discarded; only fitting statuses pass their ids on.
            if(connMgrHostStatus.HostType == EConnectorMgrHostType.Fitting)
            {
                if(0 < context._stackHostDownstreamStatus.Count)
                {
                    ConnectorMgrHostStatus connMgrHostStatusParent = context._stackHostDownstreamStatus.Peek();
                    if(EConnectorMgrHostType.Fitting == connMgrHostStatusParent.HostType)
                    {
                        // A fitting under another fitting hands its ids and flags to that parent.
                        // A chain of fittings is therefore judged as one group when its outermost
                        // fitting is popped.
                        connMgrHostStatusParent.op_AdditionAssignment(connMgrHostStatus);
                    }
                    else if(connMgrHostStatus.IfValidFitting)
                    {
                        foreach(ElementId it in connMgrHostStatus.FittingIdArray)
                        {
                            context.ResultElementIdArray.Add(it);
                        }
                    }
                }
                else
                {
                    // The start element was a fitting, so the same rule applies to the whole group
                    // collected from it.
                    if(connMgrHostStatus.IfValidFitting)
                    {
                        foreach(ElementId it in connMgrHostStatus.FittingIdArray)
                        {
                            context.ResultElementIdArray.Add(it);
                        }
                    }
                }
            }
        }

        private static bool IsPipe(Element elem)
        {
            return typeof(Pipe) == elem.GetType()
                        || typeof(Duct) == elem.GetType()
                        || typeof(CableTray) == elem.GetType()
                        || typeof(Conduit) == elem.GetType()
                        ;
        }

        private static bool IsFitting(Element elem)
        {
            return typeof(FamilyInstance) == elem.GetType();
        }

        private static bool IsHorizontalPipe(Element elem)
        {
            var curve = (elem as MEPCurve).Location as LocationCurve;
            Line curveLine = curve.Curve as Autodesk.Revit.DB.Line;
            // Potential compatibility bug - Curve can be of other types beside Line in future API versions
            Autodesk.Revit.DB.XYZ p = curveLine.GetEndPoint(0);
            Autodesk.Revit.DB.XYZ q = curveLine.GetEndPoint(1);

            var z = Math.Abs(q.Z - p.Z);
            Autodesk.Revit.DB.XYZ pXY = new Autodesk.Revit.DB.XYZ(p.X, p.Y, 0);
            Autodesk.Revit.DB.XYZ qXY = new Autodesk.Revit.DB.XYZ(q.X, q.Y, 0);
            var jibian1 = pXY.DistanceTo(qXY);
            // Slope is rise over horizontal run, compared as a ratio with 0.03. E.g. ends (0,0,0)
            // and (10,0,0.2) give 0.02, which counts as horizontal, while (0,0,0) and (10,0,0.5)
            // give 0.05, which does not. A vertical pipe has a run of 0, so the division yields
            // infinity (or NaN for zero length), and both compare false.
            double tan = z / jibian1;

            double degree = 0.03;
            return tan <= degree;

        }
    }
}
