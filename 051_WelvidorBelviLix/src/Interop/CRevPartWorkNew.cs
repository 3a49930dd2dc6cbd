// BelviLix element and calculation layer (Welvidor.BelviLix): work on the parts of a network around a resized part: curves
// left too short, and transitions between ends of different size.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static class CRevPartWorkNew
    {
        /// <summary>
        /// Whether the element is sound after its neighbours changed: valid, and for a curve at least a millimetre long. A faulty
        /// one is reported in the results when they are given.
        /// </summary>
        public static bool checkFaultyCurve(CRevDetailedElement element, CRevOperationResult results)
        {
            if (element == null) return true;
            element.refreshOnDemand();
            bool sound = element.isValid && (!element.isCurve() || element.length >= UnitUtils.ConvertToInternalUnits(1.0, UnitTypeId.Millimeters));
            if (!sound)
                results?.addResultMessage(CRevString.localStr(75618, "All the connections could not be be kept after the resizing."), 75618, CRevResultMessage.ResultType.ERROR, element.element);
            return sound;
        }

        /// <summary>
        /// Puts a transition between the component's end and the neighbour's end joined to it: the two are parted, a neighbouring
        /// curve is shortened by the transition's length, and the transition joins them. productMissing tells that the curve's
        /// routing preferences have no transition; false when no transition could be made (the joint is then left as it was).
        /// </summary>
        public static bool connectWithTransition(CRevDetailedElement component, CRevConnector componentConnector, CRevDetailedElement neighbour,
                                                 CRevConnector neighbourConnector, ref CRevProductElement transition, out bool productMissing)
        {
            productMissing = false;
            var curve = neighbour as CRevCurveElement ?? (neighbour.isCurve() ? new CRevCurveElement(neighbour.element) : null);
            double space = 0;
            if (curve != null)
            {
                var type = curve.curveType;
                if (type.activeFittingType(RoutingPreferenceRuleGroupType.Transitions, componentConnector.size) == null)
                {
                    productMissing = true;
                    return false;
                }
                space = type.maxReducerSpace(componentConnector.size, neighbourConnector.size);
                if (curve.length <= space) return false;
            }
            componentConnector.connector.DisconnectFrom(neighbourConnector.connector);
            if (space > 0)
                neighbourConnector.moveTo(CRevGeomUtils.move(neighbourConnector.origin, componentConnector.direction, space));
            var fitting = component.element.Document.Create.NewTransitionFitting(componentConnector.connector, neighbourConnector.connector);
            if (fitting == null)
            {
                if (space > 0) neighbourConnector.moveTo(componentConnector.origin);
                componentConnector.connector.ConnectTo(neighbourConnector.connector);
                return false;
            }
            transition = new CRevProductElement(fitting);
            return true;
        }
    }
}
