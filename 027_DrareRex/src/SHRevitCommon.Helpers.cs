using System;
using System.Linq;
using Autodesk.Revit.DB;
using BrabeRex;

namespace DrareRex
{
    public partial class SHRevitCommon
    {
        /// <summary>The Escape key's virtual-key code, posted to end a host pick.</summary>
        public const int ESCKEY = 0x1B;

        /// <summary>Vertical when the run between the two points climbs more than it spreads.</summary>
        public static MEPSystemDirection GetDirectionTypeS(Point3D start, Point3D end)
        {
            double horizontal = Math.Sqrt((end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y));
            return Math.Abs(end.Z - start.Z) > horizontal ? MEPSystemDirection.VERTICAL : MEPSystemDirection.Horizontal;
        }

        /// <summary>A fabrication part's width and height directions: its first connector's X and Y axes.</summary>
        public static void GetFabricationDirections(FabricationPart part, ref XYZ widthDir, ref XYZ heightDir)
        {
            Connector connector = part.ConnectorManager.Connectors.Cast<Connector>().FirstOrDefault();
            if (connector == null)
                return;
            widthDir = connector.CoordinateSystem.BasisX;
            heightDir = connector.CoordinateSystem.BasisY;
        }

        /// <summary>The part type a family declares (tee, elbow, union, ...).</summary>
        public static PartType GetFamilySubType(Family family)
        {
            Parameter p = family?.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
            return p == null ? PartType.Undefined : (PartType)p.AsInteger();
        }

        /// <summary>
        /// The section of a fitting cut across normal at ptMid: the box of its bounding box's
        /// corners in the plane, its Length and Width across the cut, Height its depth along normal.
        /// </summary>
        public static IFCExchangerData.Box3D GetInstanceCutBox(FamilyInstance instance, XYZ ptMid, XYZ normal)
        {
            IFCExchangerData.Box3D box = new IFCExchangerData.Box3D();
            BoundingBoxXYZ bb = instance.get_BoundingBox(null);
            if (bb == null || normal == null || normal.GetLength() < 1e-9)
                return box;
            XYZ n = normal.Normalize();
            XYZ u = Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(n).Normalize() : XYZ.BasisX.CrossProduct(n).Normalize();
            XYZ v = n.CrossProduct(u);
            double uMin = double.MaxValue, uMax = double.MinValue, vMin = double.MaxValue, vMax = double.MinValue, nMin = double.MaxValue, nMax = double.MinValue;
            foreach (double x in new[] { bb.Min.X, bb.Max.X })
                foreach (double y in new[] { bb.Min.Y, bb.Max.Y })
                    foreach (double z in new[] { bb.Min.Z, bb.Max.Z })
                    {
                        XYZ d = new XYZ(x, y, z) - ptMid;
                        uMin = Math.Min(uMin, d.DotProduct(u)); uMax = Math.Max(uMax, d.DotProduct(u));
                        vMin = Math.Min(vMin, d.DotProduct(v)); vMax = Math.Max(vMax, d.DotProduct(v));
                        nMin = Math.Min(nMin, d.DotProduct(n)); nMax = Math.Max(nMax, d.DotProduct(n));
                    }
            XYZ center = ptMid + u * ((uMin + uMax) / 2) + v * ((vMin + vMax) / 2);
            box.CenterPoint = new IFCExchangerData.Point3D(center.X, center.Y, center.Z);
            box.AxisX = new IFCExchangerData.Vector3D(u.X, u.Y, u.Z);
            box.AxisY = new IFCExchangerData.Vector3D(v.X, v.Y, v.Z);
            box.AxisZ = new IFCExchangerData.Vector3D(n.X, n.Y, n.Z);
            box.Length = uMax - uMin;
            box.Width = vMax - vMin;
            box.Height = nMax - nMin;
            return box;
        }
    }
}
