/*
 * Collects the fittings reachable from a start element, plus the elements that bound them, when
 * passed as the context to ConnectorMgrUtility.TraversalConnectorMgr. Its checking callback lets
 * the walk continue only through family instances, each recorded in AllResultFitting. Any other
 * element is recorded in AllResultPipe and the walk stops there, so pipes appear only at the edge
 * of a run of connected fittings. If the start element is not a family instance, it alone lands in
 * AllResultPipe.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    public class TravelConnectorAndRetrieveConnectedPipeByFitting : ITravelConnectorMgrContext<TravelConnectorAndRetrieveConnectedPipeByFitting>
    {
        /// <summary>
        /// This is the visited set shared with the traversal; it also holds the boundary elements,
        /// because the utility marks them before they are checked.
        /// </summary>
        private HashSet<ElementId> _arrAllElementId;
        private IList<Element> _arrResultFitting;
        private IList<Element> _arrResultPipe;

        public TravelConnectorAndRetrieveConnectedPipeByFitting()
        {
            _arrAllElementId = new HashSet<ElementId>();
            _arrResultFitting = new List<Element>();
            _arrResultPipe = new List<Element>();
        }

        public virtual HashSet<ElementId> AllElementIdArray
        {
            get { return _arrAllElementId; }
        }

        public virtual HashSet<ElementId> ResultElementIdArray
        {
            get { throw new NotImplementedException("TravelConnectorAndRetrieveConnectedPipeByFitting::ResultElementIdArray"); }
        }

        public IList<Element> AllResultFitting { get { return _arrResultFitting; } }

        public IList<Element> AllResultPipe { get { return _arrResultPipe; } }

        public virtual Action<Element, TravelConnectorAndRetrieveConnectedPipeByFitting> ConnectorHostBeforeVisitCallback { get; set; }

        public virtual Func<Element, TravelConnectorAndRetrieveConnectedPipeByFitting, bool> ConnectorHostCheckingCallback
        { get { return ConnectorHostChecking; } }

        public virtual Action<Element, TravelConnectorAndRetrieveConnectedPipeByFitting> ConnectorHostAfterCheckCallback { get; set; }

        public virtual Action<Element, TravelConnectorAndRetrieveConnectedPipeByFitting, Connector, Connector> ConnectorHostVisitingConnectedElementCallback { get; set; }

        public virtual Action<Element, TravelConnectorAndRetrieveConnectedPipeByFitting> ConnectorHostAfterVisitCallback { get; set; }

        private static bool ConnectorHostChecking(Element elem, TravelConnectorAndRetrieveConnectedPipeByFitting context)
        {
            // Exact runtime type match: an element whose type derives from FamilyInstance goes to
            // the pipe list and ends the walk.
            if(typeof(FamilyInstance) == elem.GetType())
            {
                context._arrResultFitting.Add(elem);
                return true;
            }

            context._arrResultPipe.Add(elem);
            return false;
        }
    }
}
