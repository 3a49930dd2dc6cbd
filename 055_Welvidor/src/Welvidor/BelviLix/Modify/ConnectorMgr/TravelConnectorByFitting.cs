/*
 * Collects ids of matching elements within a depth limit while
 * ConnectorMgrUtility.TraversalConnectorMgr walks the network. The before-visit and after-visit
 * callbacks raise and lower a level counter. The checking callback refuses an element once that
 * counter exceeds the maximum; otherwise it lets the walk continue through every element and
 * records only those the predicate accepts in ResultElementIdArray.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    internal class TravelConnectorByFitting : ITravelConnectorMgrContext<TravelConnectorByFitting>
    {
        /// <summary>
        /// This field is static, so all instances share it: each constructor call replaces it, and
        /// every instance uses the predicate from the most recent construction.
        /// </summary>
        static Predicate<Element> _ifValid = null;
        private short _travelDepthLevelMaximum;
        private short _travelDepthLevelCurrent;
        private HashSet<ElementId> _arrAllElementId;
        private HashSet<ElementId> _arrResultElementIdArray;

        public TravelConnectorByFitting(Predicate<Element> ifValid, short travelDepthLevelMaximum)
        {
            _travelDepthLevelMaximum = travelDepthLevelMaximum;
            _travelDepthLevelCurrent = 0;

            _arrAllElementId = new HashSet<ElementId>();
            _arrResultElementIdArray = new HashSet<ElementId>();
            _ifValid = ifValid;
        }

        public virtual HashSet<ElementId> AllElementIdArray
        {
            get { return _arrAllElementId; }
        }

        public virtual HashSet<ElementId> ResultElementIdArray
        {
            get { return _arrResultElementIdArray; }
        }

        public virtual Action<Element, TravelConnectorByFitting> ConnectorHostBeforeVisitCallback
        { get { return IncreaseTravelDepthLevel; } }

        public virtual Func<Element, TravelConnectorByFitting, bool> ConnectorHostCheckingCallback { get { return ConnectorHostChecking; } }

        public virtual Action<Element, TravelConnectorByFitting> ConnectorHostAfterCheckCallback { get; set; }

        public virtual Action<Element, TravelConnectorByFitting, Connector, Connector> ConnectorHostVisitingConnectedElementCallback { get; set; }

        public virtual Action<Element, TravelConnectorByFitting> ConnectorHostAfterVisitCallback
        { get { return DecreaseTravelDepthLevel; } }

        private static void IncreaseTravelDepthLevel(Element elem, TravelConnectorByFitting context)
        {
            ++context._travelDepthLevelCurrent;

        }

        private static void DecreaseTravelDepthLevel(Element elem, TravelConnectorByFitting context)
        {
            --context._travelDepthLevelCurrent;

        }

        private static bool ConnectorHostChecking(Element elem, TravelConnectorByFitting context)
        {
            short travelDepthLevelMax = context._travelDepthLevelMaximum;
            // A maximum of -1 disables the limit. The increment runs before this check, so the
            // start element is tested at level 1; a maximum of 0 refuses even the start element.
            if(-1 != travelDepthLevelMax && context._travelDepthLevelCurrent > travelDepthLevelMax)
            {
                return false;
            }

            // Validity only decides what is recorded. The method returns true for valid and
            // invalid elements alike, so the walk passes through both.
            bool ifValidFitting = IfValidFitting(elem);
            if(ifValidFitting) { context.ResultElementIdArray.Add(elem.Id); }
            return true;
        }

        private static bool IfValidFitting(Element elem)
        {
            if(null != _ifValid)
            {
                return _ifValid(elem);
            }
            else
            {
                // With no predicate set, only elements whose runtime type is exactly
                // FamilyInstance count as valid.
                return typeof(FamilyInstance) == elem.GetType();
            }
        }
    }
}
