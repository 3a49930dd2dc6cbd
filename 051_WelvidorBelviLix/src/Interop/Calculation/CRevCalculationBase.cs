// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): a calculation over a duct or pipe network: the flows of the terminals summed towards the source, then the calculation's own work on each curve.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public abstract class CRevCalculationBase
    {
        /// <summary>The connector domain of the networks the calculation works on.</summary>
        public abstract Domain domain { get; }

        /// <summary>What the last run found that it could not calculate.</summary>
        public List<CRevWarningElementData> warnings { get; } = new List<CRevWarningElementData>();

        /// <summary>Notes a warning (or error) for the element.</summary>
        protected void warn(Element element, int textId, string text, bool isError = false)
        {
            var data = warnings.FirstOrDefault(w => w.elementId == element.Id.Value);
            if (data == null) warnings.Add(data = new CRevWarningElementData(element));
            data.warningsAndErrors.Add(new CRevWarningItem(textId, CRevString.localStr(textId, text), isError));
        }

        /// <summary>The flow through each element of the last run, in m³/s, by element id.</summary>
        public Dictionary<long, double> flows { get; } = new Dictionary<long, double>();

        protected BuiltInParameter flowParameter => domain == Domain.DomainPiping ? BuiltInParameter.RBS_PIPE_FLOW_PARAM : BuiltInParameter.RBS_DUCT_FLOW_PARAM;

        /// <summary>
        /// Runs the calculation on the network of the start element: the network's source is its
        /// mechanical equipment (else the start element); every curve carries the flow of the
        /// terminals beyond it. Writes its results; false when the network has no flow.
        /// </summary>
        public bool calculate(CRevElement start)
        {
            warnings.Clear();
            flows.Clear();
            var network = new CRevNetWorkBuilderNew().buildNetwork(start, domain);
            var source = network.revElements.FirstOrDefault(e => e.Category64 == (long)BuiltInCategory.OST_MechanicalEquipment) ?? network.revElements.FirstOrDefault();
            if (source == null) return false;
            var visited = new HashSet<long>();
            var total = SumFlows(source, visited);
            if (total <= 0)
            {
                warn(source.element, 0, "The network has no terminal with a flow.", true);
                return false;
            }
            foreach (var curve in network.revElements.OfType<CRevCurveElement>())
            {
                if (!flows.TryGetValue(curve.Id64, out var flow) || flow <= 0)
                {
                    warn(curve.element, 0, "No flow passes through the curve.");
                    continue;
                }
                var p = curve.element.get_Parameter(flowParameter);
                if (p != null && !p.IsReadOnly) p.Set(UnitUtils.ConvertToInternalUnits(flow * 1000, UnitTypeId.LitersPerSecond));
                calculateCurve(curve, flow);
            }
            return true;
        }

        /// <summary>The calculation's work on one curve carrying the flow (m³/s).</summary>
        protected abstract void calculateCurve(CRevCurveElement curve, double flow);

        /// <summary>A terminal's own flow (m³/s): its flow parameter; curves and fittings have none of their own.</summary>
        protected double terminalFlow(CRevElement element)
        {
            if (element.isCurve() || element.isFitting()) return 0;
            var p = element.element.get_Parameter(flowParameter);
            return p == null ? 0 : UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.LitersPerSecond) / 1000;
        }

        private double SumFlows(CRevDetailedElement element, HashSet<long> visited)
        {
            visited.Add(element.Id64);
            double sum = terminalFlow(element);
            foreach (var c in element.endConnectors.connectorsByDomain(domain))
            {
                var n = c.neighbour();
                if (n == null || visited.Contains(n.ownerId64)) continue;
                var next = n.owner is MEPCurve ? new CRevCurveElement(n.owner) : (CRevDetailedElement)new CRevProductElement(n.owner);
                sum += SumFlows(next, visited);
            }
            flows[element.Id64] = sum;
            return sum;
        }

        /// <summary>The inner diameter (m) of a curve, or for a rectangular one the hydraulic diameter.</summary>
        protected static double hydraulicDiameter(CRevCurveElement curve)
        {
            var d = curve.size;
            return curve.isRound() ? ToMeters(d.Diameter) : 2 * ToMeters(d.Width) * ToMeters(d.Height) / Math.Max(1e-9, ToMeters(d.Width) + ToMeters(d.Height));
        }

        protected static double crossSection(CRevCurveElement curve)
        {
            var d = curve.size;
            return curve.isRound() ? Math.PI * Math.Pow(ToMeters(d.Diameter), 2) / 4 : ToMeters(d.Width) * ToMeters(d.Height);
        }

        protected static double ToMeters(double internalLength) => UnitUtils.ConvertFromInternalUnits(internalLength, UnitTypeId.Meters);

        protected static double FromMillimeters(double mm) => UnitUtils.ConvertToInternalUnits(mm, UnitTypeId.Millimeters);
    }
}
