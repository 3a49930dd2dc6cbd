/*
 * A context for ConnectorMgrUtility.TraversalConnectorMgr with no behaviour of its own: each
 * callback is a settable property that starts null. By default, therefore, the walk visits every
 * reachable element the utility accepts and records it only in AllElementIdArray.
 * ResultElementIdArray stays empty unless a caller-assigned callback adds to it. Both sets start
 * empty with each new instance.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    internal class TravelConnectorByPipeSystemRouter : ITravelConnectorMgrContext<TravelConnectorByPipeSystemRouter>
    {
        private HashSet<ElementId> _arrAllElementId;
        public TravelConnectorByPipeSystemRouter()
        {
            _arrAllElementId = new HashSet<ElementId>();
            _arrResultElementId = new HashSet<ElementId>();
        }

        public virtual HashSet<ElementId> AllElementIdArray
        {
            get { return _arrAllElementId; }
        }

        public virtual HashSet<ElementId> ResultElementIdArray
        {
            get { return _arrResultElementId; }
        }

        public virtual Action<Element, TravelConnectorByPipeSystemRouter> ConnectorHostBeforeVisitCallback { get; set; }

        public virtual Func<Element, TravelConnectorByPipeSystemRouter, bool> ConnectorHostCheckingCallback { get; set; }

        public virtual Action<Element, TravelConnectorByPipeSystemRouter> ConnectorHostAfterCheckCallback { get; set; }

        public virtual Action<Element, TravelConnectorByPipeSystemRouter, Connector, Connector> ConnectorHostVisitingConnectedElementCallback { get; set; }

        public virtual Action<Element, TravelConnectorByPipeSystemRouter> ConnectorHostAfterVisitCallback { get; set; }
        private HashSet<ElementId> _arrResultElementId;
    }
}
