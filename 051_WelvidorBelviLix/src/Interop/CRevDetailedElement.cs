// BelviLix element and calculation layer (Welvidor.BelviLix): an element with parts and sizes (a curve or a product), over the Revit API.
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Product;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement : CRevElement, IPartDimensions
    {
        public CRevDetailedElement(Element element) : base(element)
        {
        }

        /// <summary>The integer part type the product's family carries (its "PartType" parameter); 0 when it has none.</summary>
        public new int partType => (element.LookupParameter("PartType") ?? Symbol?.LookupParameter("PartType"))?.AsInteger() ?? 0;

        /// <summary>The part record of the element (family, type, manufacturer, flanges, volume).</summary>
        public MEPPart PartData => m_partData ?? (m_partData = new MEPPart(this));

        private MEPPart m_partData;

        public ConnectorProfileType Shape => endConnectors.connectorAt(0)?.shape ?? ConnectorProfileType.Round;

        /// <summary>The size of the first end; setting it sizes every end.</summary>
        public DimensionData size
        {
            get => endConnectors.connectorAt(0)?.size ?? new DimensionData();
            set { foreach (var c in endConnectors) c.size = value; }
        }

        /// <summary>The element's length along its main run; a product has none.</summary>
        public virtual double length => 0;

        /// <summary>The main run: the first end's size and the run's length.</summary>
        public DimensionExtent MainDimension => new DimensionExtent(size, length);

        /// <summary>Ends past the first two are branches (a tee has one, a cross two).</summary>
        public short BranchCount => (short)Math.Max(0, endConnectors.Count - 2);

        public short ClosedEndCount => (short)(endConnectors.Count == 1 ? 1 : 0);

        public DimensionExtent BranchDimension(short branchIndex) => new DimensionExtent(endConnectors.connectorAt(branchIndex + 2)?.size ?? new DimensionData(), 0);

        public DimensionData EndDimension(short endIndex) => endConnectors.connectorAt(endIndex)?.size ?? new DimensionData();

        public double DiameterMM => ToMM(MainDimension.Dimensions.Diameter);

        public double WidthMM => ToMM(MainDimension.Dimensions.Width);

        public double HeightMM => ToMM(MainDimension.Dimensions.Height);

        public string FamilyName => Symbol?.FamilyName ?? (TypeElement as ElementType)?.FamilyName;

        public string FamilyTypeName => TypeElement?.Name;

        /// <summary>Turns the element about its own origin so that its connector faces the host connector.</summary>
        public bool rotate(CRevConnector ownerConnector, CRevConnector hostConnector)
        {
            var from = ownerConnector.direction.Normalize();
            var to = hostConnector.direction.Negate().Normalize();
            var axis = from.CrossProduct(to);
            if (axis.GetLength() < 1e-9) return from.DotProduct(to) > 0;
            var origin = locationPoint ?? ownerConnector.origin;
            return element.Location.Rotate(Line.CreateUnbound(origin, axis.Normalize()), from.AngleTo(to));
        }

        /// <summary>Turns the element so that its first connector faces the first host connector, then about that axis so that its second connector faces the second.</summary>
        public bool rotate(CRevConnector ownerConnector1, CRevConnector hostConnector1, CRevConnector ownerConnector2, CRevConnector hostConnector2)
        {
            if (!rotate(ownerConnector1, hostConnector1)) return false;
            element.Document?.Regenerate();
            ownerConnector1.refresh(element.Document);
            ownerConnector2.refresh(element.Document);
            var axis = ownerConnector1.direction.Normalize();
            var from = ownerConnector2.direction - axis * ownerConnector2.direction.DotProduct(axis);
            var to = hostConnector2.direction.Negate() - axis * hostConnector2.direction.Negate().DotProduct(axis);
            if (from.GetLength() < 1e-9 || to.GetLength() < 1e-9) return true;
            var angle = from.AngleTo(to);
            if (angle < 1e-9) return true;
            if (from.CrossProduct(to).DotProduct(axis) < 0) angle = -angle;
            return rotate(axis, angle);
        }

        /// <summary>Turns the element about the axis through its origin by the angle (radians).</summary>
        public bool rotate(XYZ axis, double angle)
        {
            var origin = locationPoint ?? endConnectors.connectorAt(0)?.origin ?? XYZ.Zero;
            return element.Location.Rotate(Line.CreateUnbound(origin, axis.Normalize()), angle);
        }

        /// <summary>The element's type parameters that its sizes change are read again after the connectors were resized.</summary>
        public void updateParameters() => element.Document?.Regenerate();

        protected static double ToMM(double internalValue) => UnitUtils.ConvertFromInternalUnits(internalValue, UnitTypeId.Millimeters);
    }
}
