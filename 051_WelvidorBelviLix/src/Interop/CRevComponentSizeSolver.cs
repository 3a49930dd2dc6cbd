// BelviLix element and calculation layer (Welvidor.BelviLix): finds the size of its product family a component takes from the curve it sits on.
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevComponentSizeSolver
    {
        private readonly Document m_document;

        public CRevComponentSizeSolver(Document document)
        {
            m_document = document;
        }

        /// <summary>Whether the component can be sized from the product database: its product family has sizes there.</summary>
        public bool supportsMCSizing(CRevProductElement component)
            => component.element.Document == m_document && CRevProduct.familySizes(component.product?.productFamilyId).Length > 0;

        /// <summary>
        /// The curve the component takes its size from: the first curve joined to one of its duct or pipe ends, through any
        /// fitting between. inline tells whether the component stands turned a quarter about that curve (its width along the
        /// curve's height), so that a rectangular size must be swapped. Null when no end leads to a curve.
        /// </summary>
        public CRevDetailedElement resolveReferenceCurve(CRevProductElement component, ref bool inline)
        {
            foreach (var end in component.endConnectorsNonElectrical)
            {
                var curveEnd = end.neighbour(CRevNeighbourFlags.eCurveNeighbour);
                if (curveEnd == null) continue;
                inline = !end.isRound() && !curveEnd.isRound() && CRevGeomUtils.isPerpendicular(end.normal, curveEnd.normal, 0.1);
                return new CRevCurveElement(curveEnd.owner);
            }
            return null;
        }

        /// <summary>
        /// The size the curve asks of a component: its connection size; a butterfly valve, whose disc turns inside a round
        /// pipe, takes the pipe's inner diameter where the pipe gives one. Null for a curve without a size.
        /// </summary>
        public DimensionData resolveSize(CRevDetailedElement curve, bool butterflyValve)
        {
            var size = curve.endConnectors.connectorAt(0)?.size;
            if (size == null) return null;
            var result = new DimensionData(size);
            double inner = curve.element.get_Parameter(BuiltInParameter.RBS_PIPE_INNER_DIAM_PARAM)?.AsDouble() ?? 0;
            if (butterflyValve && result.Shape == ConnectorProfileType.Round && inner > 0)
                result.Diameter = inner;
            return result;
        }

        /// <summary>
        /// Chooses the size of the product family whose connection size is the new size (within half a millimetre) and keeps it in
        /// the component's calculation data; with none, the data keeps no product and the new size.
        /// </summary>
        public void updateComponentSizeData(CRevProductElement component, int partClass, string productFamilyId, DimensionData newSize)
        {
            var data = component.calculationData;
            var match = CRevProduct.familySizes(productFamilyId).FirstOrDefault(s => sameSize(CRevProduct.connectionSize(s), newSize));
            data.newProductId = match?.id;
            data.newProductCode = match?.code;
            data.newSize = newSize;
        }

        private static bool sameSize(DimensionData a, DimensionData b)
        {
            if (a == null || b == null || (a.Shape == ConnectorProfileType.Round) != (b.Shape == ConnectorProfileType.Round)) return false;
            double tolerance = UnitUtils.ConvertToInternalUnits(0.5, UnitTypeId.Millimeters);
            return a.Shape == ConnectorProfileType.Round
                ? Math.Abs(a.Diameter - b.Diameter) <= tolerance
                : Math.Abs(a.Width - b.Width) <= tolerance && Math.Abs(a.Height - b.Height) <= tolerance;
        }
    }
}
