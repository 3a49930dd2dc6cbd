// BelviLix element and calculation layer (Welvidor.BelviLix): a product (fitting, accessory, device) placed as a family instance.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevProductElement : CRevDetailedElement
    {
        public CRevProductElement(Element element) : base(element)
        {
        }

        public CRevConnectorSet connectors => endConnectors;

        /// <summary>
        /// Turns a two-ended fitting end for end: the first connector takes the second's place and the second the first's, by a half
        /// turn about the axis through their middle that carries one end's direction onto the other's (the vertical, or else the
        /// horizontal across, for a straight fitting); each end is joined again to the neighbour that now stands at it.
        /// </summary>
        public static void swapConnectors(CRevConnector first, CRevConnector second)
        {
            Element fitting = first.owner;
            Connector neighbourOfFirst = first.neighbour()?.connector;
            Connector neighbourOfSecond = second.neighbour()?.connector;
            first.disconnect();
            second.disconnect();

            XYZ middle = (first.origin + second.origin) / 2;
            XYZ across = (second.origin - first.origin).Normalize();
            XYZ axis = first.direction + second.direction;
            if (axis.GetLength() < 1e-6)
            {
                XYZ up = Math.Abs(across.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX;
                axis = up - across * up.DotProduct(across);
            }
            ElementTransformUtils.RotateElement(fitting.Document, fitting.Id, Line.CreateUnbound(middle, axis.Normalize()), Math.PI);

            if (neighbourOfSecond != null)
                first.connector.ConnectTo(neighbourOfSecond);
            if (neighbourOfFirst != null)
                second.connector.ConnectTo(neighbourOfFirst);
        }

        /// <summary>The fitting joined at the connector, when its family's part type is one of those given; else none.</summary>
        public static List<CRevProductElement> neighbourFittingsByPartType(CRevConnector connector, List<PartType> partTypes)
        {
            var fittings = new List<CRevProductElement>();
            if (connector?.neighbour()?.owner is FamilyInstance instance)
            {
                var fitting = new CRevProductElement(instance);
                if (partTypes.Contains(((CRevElement)fitting).partType))
                    fittings.Add(fitting);
            }
            return fittings;
        }

        /// <summary>The main run's connectors: the first two ends.</summary>
        public CRevConnectorSet mainConnectors() => new CRevConnectorSet(endConnectors.Take(2));

        /// <summary>The branch connectors: the ends past the main run.</summary>
        public CRevConnectorSet branchConnectors() => new CRevConnectorSet(endConnectors.Skip(2));

        public CRevConnector primaryConnector(bool electrical) => electrical ? electricalConnector : endConnectorsNonElectrical.connectorAt(0);

        /// <summary>The angle between the main run's two ends, in degrees (an elbow's bend).</summary>
        public double angle
        {
            get
            {
                var m = mainConnectors();
                return m.Count < 2 ? 0 : (Math.PI - m[0].direction.AngleTo(m[1].direction)) * 180.0 / Math.PI;
            }
        }

        public override XYZ normal => famInstance?.FacingOrientation ?? XYZ.BasisY;

        /// <summary>Copies the other element's values into the parameters that both have and that this one may set.</summary>
        public void inheritParameters(CRevElement other)
        {
            foreach (Parameter source in other.element.Parameters)
            {
                var target = element.LookupParameter(source.Definition.Name);
                if (target == null || target.IsReadOnly || target.StorageType != source.StorageType) continue;
                switch (source.StorageType)
                {
                    case StorageType.Double: target.Set(source.AsDouble()); break;
                    case StorageType.Integer: target.Set(source.AsInteger()); break;
                    case StorageType.String: target.Set(source.AsString()); break;
                    case StorageType.ElementId: target.Set(source.AsElementId()); break;
                }
            }
        }

        public bool moveToXy(XYZ point)
        {
            var current = locationPoint;
            return current != null && element.Location.Move(new XYZ(point.X - current.X, point.Y - current.Y, 0));
        }
    }
}
