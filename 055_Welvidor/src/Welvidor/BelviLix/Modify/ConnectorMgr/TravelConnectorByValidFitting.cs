/*
 * Walks out from a start element through valid elements only, as the context for
 * ConnectorMgrUtility.TraversalConnectorMgr. The checking callback records each valid element in
 * ResultElementIdArray and continues through it. An invalid fitting is still marked visited but is
 * neither recorded nor passed through, so it cuts off whatever lies beyond it. Elements that are
 * not family instances always count as valid.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    internal partial class TravelConnectorByValidFitting : ITravelConnectorMgrContext<TravelConnectorByValidFitting>
    {
        private HashSet<ElementId> _arrAllElementId;
        private HashSet<ElementId> _arrResultElementIdArray;

        public TravelConnectorByValidFitting()
        {
            _arrAllElementId = new HashSet<ElementId>();
            _arrResultElementIdArray = new HashSet<ElementId>();
        }

        public virtual HashSet<ElementId> AllElementIdArray
        {
            get { return _arrAllElementId; }
        }

        public virtual HashSet<ElementId> ResultElementIdArray
        {
            get { return _arrResultElementIdArray; }
        }

        public virtual Action<Element, TravelConnectorByValidFitting> ConnectorHostBeforeVisitCallback { get; set; }

        public virtual Func<Element, TravelConnectorByValidFitting, bool> ConnectorHostCheckingCallback
        { get { return ConnectorHostChecking; } }

        public virtual Action<Element, TravelConnectorByValidFitting> ConnectorHostAfterCheckCallback { get; set; }

        public virtual Action<Element, TravelConnectorByValidFitting, Connector, Connector> ConnectorHostVisitingConnectedElementCallback { get; set; }

        public virtual Action<Element, TravelConnectorByValidFitting> ConnectorHostAfterVisitCallback { get; set; }

        private static bool ConnectorHostChecking(Element elem, TravelConnectorByValidFitting context)
        {
            bool ifValidFitting = IfValidFitting(elem);
            if(ifValidFitting)
            {
                context.ResultElementIdArray.Add(elem.Id);
            }
            return ifValidFitting;
        }

        private static bool IfValidFitting(Element elem)
        {
            // This uses as rather than an exact type match, so subclasses of FamilyInstance are
            // judged by part type too.
            FamilyInstance fi = elem as FamilyInstance;
            if(null != fi)
            {
                // The part type comes from GetFamilySubType, and the switch compares it as a plain
                // integer.
                PartType partType = GetFamilySubType(fi);
                // Any of the listed PartType values makes the fitting invalid; every other value
                // is valid.
                switch((int)partType)
                {
                    case 6:
                    case 8:
                    case 5:
                    case 24:
                    case 25:
                    case 26:
                    case 28:
                    case 34:
                    case 30:
                    case 31:
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                    case 42:
                    case 43:
                    case 44:
                    case 45:
                    case 46:
                    case 50:
                    case 10:
                    case 11:
                    case 21:
                    case 22:
                        return false;
                    default:
                        return true;
                }
            }
            return true;
        }
    }
}
