// BelviLix element and calculation layer (Welvidor.BelviLix): a detailed element found by its id.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement
    {
        public CRevDetailedElement(Document document, ElementId id) : base(document, id)
        {
        }

        /// <summary>True for a product of BelviLix: its type carries the product's part class.</summary>
        public bool isBelvilixProduct() => TypeParameters?.paramExists(Welvidor.RevitCommonUtils.CParamId.AI_partClassID.ToString()) == true;

        /// <summary>
        /// Turns the element about its origin so that its direction becomes the given direction,
        /// then about that direction so that its normal becomes the given normal.
        /// </summary>
        public bool rotate(XYZ newDirection, XYZ newNormal)
        {
            XYZ from = direction?.Normalize();
            XYZ to = newDirection.Normalize();
            if (from == null)
                return false;
            XYZ axis = from.CrossProduct(to);
            if (axis.GetLength() > 1e-9 && !rotate(axis, from.AngleTo(to)))
                return false;
            if (axis.GetLength() <= 1e-9 && from.DotProduct(to) < 0 && !rotate(normal, System.Math.PI))
                return false;
            element.Document?.Regenerate();
            XYZ currentNormal = normal - to * normal.DotProduct(to);
            XYZ wantedNormal = newNormal - to * newNormal.DotProduct(to);
            if (currentNormal.GetLength() < 1e-9 || wantedNormal.GetLength() < 1e-9)
                return true;
            double angle = currentNormal.AngleTo(wantedNormal);
            if (angle < 1e-9)
                return true;
            if (currentNormal.CrossProduct(wantedNormal).DotProduct(to) < 0)
                angle = -angle;
            return rotate(to, angle);
        }
    }
}
