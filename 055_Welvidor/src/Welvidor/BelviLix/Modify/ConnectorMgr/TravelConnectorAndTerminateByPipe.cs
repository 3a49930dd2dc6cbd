/*
 * Provides a connector-traversal context, through ITravelConnectorMgrContext, that accepts only
 * family instances as hosts. It records the connector reached on each MEPCurve, keyed by the
 * curve's element id, and callers read these from PipeSegmentConnectorArray. The checking and
 * visiting callbacks are fixed to the two static methods, while the before-visit, after-check and
 * after-visit callbacks are left for callers to set and start null.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Modify.ConnectorMgr;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    internal class TravelConnectorAndTerminateByPipe : ITravelConnectorMgrContext<TravelConnectorAndTerminateByPipe>
    {
        /// <summary>
        /// This set is exposed through AllElementIdArray, but nothing in this class adds to it.
        /// </summary>
        private HashSet<ElementId> _arrAllElementId;
        private IDictionary<ElementId, Autodesk.Revit.DB.Connector> _arrPipeSegmentConn;

        public TravelConnectorAndTerminateByPipe()
        {
            _arrAllElementId = new HashSet<ElementId>();
            _arrPipeSegmentConn = new Dictionary<ElementId, Autodesk.Revit.DB.Connector>();
        }

        public virtual HashSet<ElementId> AllElementIdArray
        {
            get
            {
                return _arrAllElementId;
            }
        }

        public virtual HashSet<ElementId> ResultElementIdArray
        {
            get
            {
                throw new NotImplementedException("TravelConnectorAndTerminateByPipe::ResultElementIdArray");
            }
        }

        public virtual Action<Autodesk.Revit.DB.Element, TravelConnectorAndTerminateByPipe> ConnectorHostBeforeVisitCallback { get; set; }

        public virtual Func<Autodesk.Revit.DB.Element, TravelConnectorAndTerminateByPipe, bool> ConnectorHostCheckingCallback
        {
            get
            {
                return ConnectorHostChecking;
            }
        }

        public virtual Action<Autodesk.Revit.DB.Element, TravelConnectorAndTerminateByPipe> ConnectorHostAfterCheckCallback { get; set; }

        public virtual Action<Autodesk.Revit.DB.Element, TravelConnectorAndTerminateByPipe, Autodesk.Revit.DB.Connector, Autodesk.Revit.DB.Connector> ConnectorHostVisitingConnectedElementCallback
        {
            get
            {
                return ConnectorHostVisitingConnectedElement;
            }
        }

        public virtual Action<Autodesk.Revit.DB.Element, TravelConnectorAndTerminateByPipe> ConnectorHostAfterVisitCallback { get; set; }

        /// <summary>
        /// This is filled only by ConnectorHostVisitingConnectedElement.
        /// </summary>
        public IDictionary<ElementId, Autodesk.Revit.DB.Connector> PipeSegmentConnectorArray
        {
            get
            {
                return _arrPipeSegmentConn;
            }
        }

        /// <summary>
        /// Records conn2 for MEPCurve elements such as pipes and ducts; conn1 is not used.
        /// Dictionary.Add throws ArgumentException if the same curve id is recorded twice.
        /// </summary>
        private static void ConnectorHostVisitingConnectedElement(Autodesk.Revit.DB.Element elem, TravelConnectorAndTerminateByPipe ct, Autodesk.Revit.DB.Connector conn1, Autodesk.Revit.DB.Connector conn2)
        {
            if (elem is MEPCurve)
            {
                ct._arrPipeSegmentConn.Add(elem.Id, conn2);
            }
        }

        /// <summary>
        /// Compares the exact runtime type, so types derived from FamilyInstance return false, as
        /// do pipes and other curves. The context argument is not read.
        /// </summary>
        private static bool ConnectorHostChecking(Autodesk.Revit.DB.Element elem, TravelConnectorAndTerminateByPipe context)
        {
            if (elem.GetType() == typeof(FamilyInstance))
            {
                return true;
            }

            return false;
        }
    }
}
