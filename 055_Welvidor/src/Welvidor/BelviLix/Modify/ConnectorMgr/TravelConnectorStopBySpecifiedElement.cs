/*
 * Provides a connector-traversal context that accepts every host except the elements given at
 * construction, and collects the id of each accepted host in ResultElementIdArray. Only the
 * checking callback is fixed. The other four callbacks, including the visiting one, can be set by
 * callers and start null.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Modify.ConnectorMgr;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    internal class TravelConnectorStopBySpecifiedElement : ITravelConnectorMgrContext<TravelConnectorStopBySpecifiedElement>
    {
        private HashSet<ElementId> _arrAllElementId;
        private HashSet<ElementId> _arrResultElementId;
        /// <summary>
        /// These are the ids at which checking stops, and they are fixed once the constructor has
        /// run.
        /// </summary>
        private HashSet<ElementId> _arrWhenStopElementId;

        public TravelConnectorStopBySpecifiedElement(ICollection<ElementId> arrElementId)
        {
            _arrAllElementId = new HashSet<ElementId>();
            _arrResultElementId = new HashSet<ElementId>();
            // Duplicate ids in the input collapse into one entry in the set.
            _arrWhenStopElementId = new HashSet<ElementId>(arrElementId);
        }

        /// <summary>
        /// The single id is wrapped in a one-item list so that both constructors build the stop set
        /// the same way.
        /// </summary>
        public TravelConnectorStopBySpecifiedElement(ElementId elementId)
        {
            _arrAllElementId = new HashSet<ElementId>();
            _arrResultElementId = new HashSet<ElementId>();
            ICollection<ElementId> arrElementId = new List<ElementId>(1);
            arrElementId.Add(elementId);
            _arrWhenStopElementId = new HashSet<ElementId>(arrElementId);
        }

        /// <summary>
        /// This set is exposed to callers, but this class never adds to it.
        /// </summary>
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
                return _arrResultElementId;
            }
        }

        public virtual Action<Autodesk.Revit.DB.Element, TravelConnectorStopBySpecifiedElement> ConnectorHostBeforeVisitCallback { get; set; }

        public virtual Func<Autodesk.Revit.DB.Element, TravelConnectorStopBySpecifiedElement, bool> ConnectorHostCheckingCallback
        {
            get
            {
                return ConnectorHostChecking;
            }
        }

        public virtual Action<Autodesk.Revit.DB.Element, TravelConnectorStopBySpecifiedElement> ConnectorHostAfterCheckCallback { get; set; }

        public virtual Action<Autodesk.Revit.DB.Element, TravelConnectorStopBySpecifiedElement, Autodesk.Revit.DB.Connector, Autodesk.Revit.DB.Connector> ConnectorHostVisitingConnectedElementCallback { get; set; }

        public virtual Action<Autodesk.Revit.DB.Element, TravelConnectorStopBySpecifiedElement> ConnectorHostAfterVisitCallback { get; set; }

        /// <summary>
        /// Returns false for a stop id without recording it. Otherwise it adds the id to the result
        /// set, where a repeat visit adds nothing, and returns true. For example, with the stop set
        /// {A}, checking B and then A leaves the results as {B}.
        /// </summary>
        public static bool ConnectorHostChecking(Autodesk.Revit.DB.Element elem, TravelConnectorStopBySpecifiedElement context)
        {
            if (context._arrWhenStopElementId.Contains(elem.Id))
            {
                return false;
            }

            context._arrResultElementId.Add(elem.Id);
            return true;
        }
    }
}
