/*
 * Automatic root-plane picking for supports. Each public PickMuti...Auto method collects candidate
 * elements of one kind from m_document, chooses search directions and calls PickMutiAuto. That
 * method converts each millimetre point to model units and casts a ray along every direction. It
 * keeps the nearest face that faces back toward the point and lies within the element's bounding
 * box, and records it as a PlaneReference keyed by the point's index. The remaining methods read
 * levels and the cut sections of beams and columns in millimetres.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BrabeRex;
using AlveVia;
using Plane = BrabeRex.Plane;

namespace DrareRex
{
    /// <summary>
    /// The automatic root picks: from each reference point, the nearest face of a structure
    /// element (ceiling, floor, beam, column, wall, roof or another support) met along the search
    /// direction, as the plane the support stands on.
    /// </summary>
    internal partial class PickRevitModel
    {
        /// <summary>
        /// The four horizontal axis directions, tried together for walls, column sides and beam
        /// sides, so the nearest face on any side wins.
        /// </summary>
        private static readonly XYZ[] Horizontal = { XYZ.BasisX, -XYZ.BasisX, XYZ.BasisY, -XYZ.BasisY };

        private static IEnumerable<PlanarFace> ElementFaces(Element element)
        {
            // Family instances go through GetInstancePlanarFaces; other elements give only the
            // planar faces of their top-level solids, read with references computed.
            if (element is FamilyInstance instance)
                return GetInstancePlanarFaces(instance);
            GeometryElement geometry = element.get_Geometry(new Options { ComputeReferences = true });
            var faces = new List<PlanarFace>();
            if (geometry != null)
                foreach (GeometryObject obj in geometry)
                    if (obj is Solid solid)
                        faces.AddRange(solid.Faces.OfType<PlanarFace>());
            return faces;
        }

        /// <summary>The nearest face of the elements that the ray from origin along one of dirs meets, facing back at it.</summary>
        private static bool NearestFace(XYZ origin, IEnumerable<XYZ> dirs, IEnumerable<Element> elements, ref Element hitElement, ref PlanarFace hitFace, ref XYZ hitPoint)
        {
            // Smallest ray distance so far, in feet; a later face replaces the hit only when it is
            // strictly nearer.
            double best = double.MaxValue;
            foreach (Element element in elements)
            {
                BoundingBoxXYZ box = element.get_BoundingBox(null);
                foreach (PlanarFace face in ElementFaces(element))
                    foreach (XYZ dir in dirs)
                    {
                        // Only faces whose normal points against the ray count, so the ray meets
                        // their front; faces parallel to the ray give zero and are skipped too.
                        double along = dir.DotProduct(face.FaceNormal);
                        if (along > -1e-6)
                            continue;
                        // Ray and plane intersection: from origin (0,0,0) along +Z to a face with
                        // origin (0,0,3) and normal (0,0,-1), along is -1 and t is 3, so the hit
                        // is (0,0,3).
                        double t = (face.Origin - origin).DotProduct(face.FaceNormal) / along;
                        XYZ hit = origin + dir * t;
                        // Hits behind the point are dropped; because the face's plane is
                        // unbounded, the bounding box check keeps only hits near the element,
                        // though not necessarily on the face itself.
                        if (t < 0 || t >= best || (box != null && !Inside(box, hit)))
                            continue;
                        best = t;
                        hitElement = element;
                        hitFace = face;
                        hitPoint = hit;
                    }
            }
            // The caller must pass hitFace as null; a face left over from an earlier call would
            // count as found.
            return hitFace != null;
        }

        private static bool Inside(BoundingBoxXYZ box, XYZ p)
        {
            const double tol = 1e-4;
            // Tolerance in feet, so a hit lying exactly on the box's skin still counts.
            return p.X >= box.Min.X - tol && p.X <= box.Max.X + tol && p.Y >= box.Min.Y - tol && p.Y <= box.Max.Y + tol && p.Z >= box.Min.Z - tol && p.Z <= box.Max.Z + tol;
        }

        private bool PickMutiAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, IEnumerable<XYZ> defaultDirs, IList<Element> elements, RootPartType rootType, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            if (refPoints == null || refPoints.Count == 0)
                return false;
            // Always starts a new dictionary, so a false result still returns the planes that were
            // found.
            rootPlanes = new Dictionary<int, PlaneReference>();
            for (int index = 0; index < refPoints.Count; ++index)
            {
                IEnumerable<XYZ> dirs = defaultDirs;
                // A per-point condition with its search vector switched on and non-zero replaces
                // all default directions with that single normalised vector.
                if (pickConditions != null && index < pickConditions.Count && pickConditions[index].m_bUsesearchVec && !pickConditions[index].m_searchVec.isZero())
                {
                    Vector3D v = pickConditions[index].m_searchVec;
                    dirs = new[] { ConvertUtility.ConvertXYZ(ref v).Normalize() };
                }
                // Reference points arrive in millimetres; the ray is cast in model units.
                Point3D feet = ConvertUtility.ConvertInchValue(refPoints[index]);
                Element element = null;
                // Reset for each point because NearestFace fills these only on a hit.
                PlanarFace face = null;
                XYZ hit = null;
                if (!NearestFace(ConvertUtility.ConvertXYZ(ref feet), dirs, elements, ref element, ref face, ref hit))
                    continue;
                Plane plane = new Plane();
                plane.OrginalPt = ConvertUtility.ConvertMetricValue(hit);
                plane.Normal = new Vector3D(face.FaceNormal.X, face.FaceNormal.Y, face.FaceNormal.Z);
                // The plane origin is the hit point in millimetres, and its normal is the face
                // normal, which points back toward the reference point.
                rootPlanes.Add(index, new PlaneReference { ID = element.UniqueId, GeometryPlane = plane, RootType = rootType });
            }
            // True only when every reference point found a face.
            return rootPlanes.Count == refPoints.Count;
        }

        private IList<Element> OfCategory(BuiltInCategory category)
        {
            // Every instance, not type, of the category in m_document only.
            return new FilteredElementCollector(m_document).OfCategory(category).WhereElementIsNotElementType().ToElements();
        }

        private IList<Element> Instances(Func<FamilyInstance, bool> which)
        {
            // All family instances of m_document that pass the given test, such as IsBeam or
            // IsColumn.
            return new FilteredElementCollector(m_document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Where(which).Cast<Element>().ToList();
        }

        public bool PickMutiCeilingAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            // Casting upward along +Z finds ceiling faces whose normals point down, that is, their
            // undersides.
            return PickMutiAuto(refPoints, pickConditions, new[] { XYZ.BasisZ }, OfCategory(BuiltInCategory.OST_Ceilings), RootPartType.Ceiling, ref rootPlanes);
        }

        public bool PickMutiFloorTopAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            // Casting downward finds upward-facing faces, so the top of the floor below the point.
            return PickMutiAuto(refPoints, pickConditions, new[] { -XYZ.BasisZ }, OfCategory(BuiltInCategory.OST_Floors), RootPartType.ROOTTYPE_FLOOR, ref rootPlanes);
        }

        public bool PickMutiFloorBottomAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            // Upward from the point: the underside of the floor above.
            return PickMutiAuto(refPoints, pickConditions, new[] { XYZ.BasisZ }, OfCategory(BuiltInCategory.OST_Floors), RootPartType.ROOTTYPE_FLOOR, ref rootPlanes);
        }

        public bool PickMutiRoofBottomAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return PickMutiAuto(refPoints, pickConditions, new[] { XYZ.BasisZ }, OfCategory(BuiltInCategory.OST_Roofs), RootPartType.ROOTTYPE_ROOF, ref rootPlanes);
        }

        public bool PickMutiBeamBottomFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            // Beam bottom and top use opposite vertical rays; beam sides use the four horizontal
            // ones.
            return PickMutiAuto(refPoints, pickConditions, new[] { XYZ.BasisZ }, Instances(IsBeam), RootPartType.eBeam, ref rootPlanes);
        }

        public bool PickMutiBeamTopFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return PickMutiAuto(refPoints, pickConditions, new[] { -XYZ.BasisZ }, Instances(IsBeam), RootPartType.eBeam, ref rootPlanes);
        }

        public bool PickMutiBeamSideFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return PickMutiAuto(refPoints, pickConditions, Horizontal, Instances(IsBeam), RootPartType.eBeam, ref rootPlanes);
        }

        public bool PickMutiColumnSideFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return PickMutiAuto(refPoints, pickConditions, Horizontal, Instances(IsColumn), RootPartType.ROOTTYPE_COLUMN, ref rootPlanes);
        }

        public bool PickMutiWallAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return PickMutiAuto(refPoints, pickConditions, Horizontal, OfCategory(BuiltInCategory.OST_Walls), RootPartType.ROOTTYPE_WALL, ref rootPlanes);
        }

        /// <summary>Faces of the given supports met from each point along its normal.</summary>
        public bool PickMutiSHFaceAuto(List<Point3D> refPoints, List<Vector3D> refNormals, List<string> shList, ConnectTypeCode planeType, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            // Ids that do not resolve to an element in m_document are dropped before the search.
            IList<Element> shs = (shList ?? new List<string>()).Select(id => m_document.GetElement(id)).Where(e => e != null).ToList();
            return PickMutiSHFaces(refPoints, refNormals, shs, pickConditions, ref rootPlanes);
        }

        public bool PickMutiSHFaceFromQMDAuto(List<Point3D> refPoints, List<Vector3D> refNormals, List<SHInstance> shList, ConnectTypeCode planeType, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            // Null entries and entries without an InstanceID are skipped, as are ids that resolve
            // to nothing.
            IList<Element> shs = (shList ?? new List<SHInstance>()).Where(sh => sh?.InstanceID != null).Select(sh => m_document.GetElement(sh.InstanceID)).Where(e => e != null).ToList();
            return PickMutiSHFaces(refPoints, refNormals, shs, pickConditions, ref rootPlanes);
        }

        private bool PickMutiSHFaces(List<Point3D> refPoints, List<Vector3D> refNormals, IList<Element> shs, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            if (refPoints == null || refPoints.Count == 0)
                return false;
            var all = new Dictionary<int, PlaneReference>();
            for (int index = 0; index < refPoints.Count; ++index)
            {
                // Each point searches along its own normal; a missing or zero normal falls back to
                // +Z.
                Vector3D n = refNormals != null && index < refNormals.Count ? refNormals[index] : new Vector3D(0, 0, 1);
                XYZ dir = n.isZero() ? XYZ.BasisZ : ConvertUtility.ConvertXYZ(ref n).Normalize();
                Dictionary<int, PlaneReference> one = null;
                // Passes only this point's condition, so a search vector set in it still overrides
                // the normal.
                var conditions = pickConditions != null && index < pickConditions.Count ? new List<PickRootCondition> { pickConditions[index] } : null;
                if (PickMutiAuto(new List<Point3D> { refPoints[index] }, conditions, new[] { dir }, shs, RootPartType.ROOTTYPE_SH, ref one))
                    all.Add(index, one[0]);
            }
            // Assigned after the loop, so rootPlanes holds the found planes even when the result
            // is false.
            rootPlanes = all;
            return all.Count == refPoints.Count;
        }

        /// <summary>The elevations (mm) of the nearest level above the point and the nearest at or below it.</summary>
        private void GetCurLevel(Point3D refPoint, ref double fMaxZ, ref double fMinZ, ref bool bHasMax, ref bool bHasMin)
        {
            // A level exactly at the point's height counts as below. When the caller passes the
            // flags as false, the first level found on each side replaces the passed value.
            // Example: levels 0, 3000 and 6000 with the point at 3000 give fMaxZ 6000 and fMinZ
            // 3000.
            foreach (double z in GetAllLevel().Keys)
            {
                if (z > refPoint.Z && (!bHasMax || z < fMaxZ))
                {
                    fMaxZ = z;
                    bHasMax = true;
                }
                else if (z <= refPoint.Z && (!bHasMin || z > fMinZ))
                {
                    fMinZ = z;
                    bHasMin = true;
                }
            }
        }

        /// <summary>
        /// A beam's section where the plane cuts it (mm): centre on the beam's axis, axis along the
        /// beam, height up, width across; the steel's size from the cut of its geometry.
        /// </summary>
        private static bool GetSteelSectionBeamPara(FamilyInstance instance, Transform trans, Plane cutPlane, double offset, ref BeamSectionPara beamSectPara)
        {
            // The cut plane arrives in millimetres, with its normal taken as the beam axis; both
            // go to model units for the cut.
            Point3D origin = ConvertUtility.ConvertInchValue(cutPlane.OrginalPt);
            Vector3D normal = cutPlane.Normal;
            XYZ pt = ConvertUtility.ConvertXYZ(ref origin);
            XYZ axis = ConvertUtility.ConvertXYZ(ref normal).Normalize();
            IFCExchangerData.Box3D box = SHRevitCommon.GetInstanceCutBox(instance, pt, axis);
            // A cut that gives no real section, under 1e-4 feet on a side, returns false and
            // leaves beamSectPara unchanged.
            if (box.Length < 1e-4 || box.Width < 1e-4)
                return false;
            // The centre and directions are mapped through trans before conversion to millimetres.
            XYZ center = trans.OfPoint(new XYZ(box.CenterPoint.X, box.CenterPoint.Y, box.CenterPoint.Z));
            XYZ axisX = trans.OfVector(axis);
            XYZ up = trans.OfVector(XYZ.BasisZ);
            // For a vertical axis the cross product with up vanishes, so trans's X direction is
            // used as the width direction instead.
            XYZ across = axisX.CrossProduct(up).GetLength() < 1e-9 ? trans.OfVector(XYZ.BasisX) : up.CrossProduct(axisX).Normalize();
            if (beamSectPara == null)
                beamSectPara = new BeamSectionPara();
            beamSectPara.CenterPoint = ConvertUtility.ConvertMetricValue(center);
            beamSectPara.AxisVector = new Vector3D(axisX.X, axisX.Y, axisX.Z);
            beamSectPara.WidthVector = new Vector3D(across.X, across.Y, across.Z);
            beamSectPara.HeightVector = new Vector3D(up.X, up.Y, up.Z);
            // The box side whose axis is mostly vertical, over 0.5 along Z, is the steel height.
            // AxisX (0,0,1) with Length 1 ft and Width 0.5 ft gives SteelHeight 304.8 mm and
            // SteelWidth 152.4 mm.
            bool heightAlongU = Math.Abs(new XYZ(box.AxisX.X, box.AxisX.Y, box.AxisX.Z).DotProduct(XYZ.BasisZ)) > 0.5;
            beamSectPara.SteelHeight = (heightAlongU ? box.Length : box.Width) * 304.8;
            beamSectPara.SteelWidth = (heightAlongU ? box.Width : box.Length) * 304.8;
            return true;
        }

        /// <summary>A column's section where the plane cuts it (mm), width along X and height along Y of the cut.</summary>
        public bool GetColumnParaByUniqueID(ElementIdentify uniqueID, Plane refPlane, ref ColumnSectionPara columnSectPara)
        {
            Document doc = null;
            FamilyInstance column = GetElementIncludeLink(m_document, uniqueID.Id, ref doc) as FamilyInstance;
            // An element that is not a family instance arrives here as null.
            if (!IsColumn(column))
                return false;
            Point3D origin = ConvertUtility.ConvertInchValue(refPlane.OrginalPt);
            // The column is cut by a horizontal plane through the reference plane's origin,
            // whatever that plane's normal is.
            IFCExchangerData.Box3D box = SHRevitCommon.GetInstanceCutBox(column, ConvertUtility.ConvertXYZ(ref origin), XYZ.BasisZ);
            if (box.Length < 1e-4 || box.Width < 1e-4)
                return false;
            if (columnSectPara == null)
                columnSectPara = new ColumnSectionPara();
            columnSectPara.CenterPoint = ConvertUtility.ConvertMetricValue(new XYZ(box.CenterPoint.X, box.CenterPoint.Y, box.CenterPoint.Z));
            columnSectPara.WidthVector = new Vector3D(box.AxisX.X, box.AxisX.Y, box.AxisX.Z);
            columnSectPara.HeightVector = new Vector3D(box.AxisY.X, box.AxisY.Y, box.AxisY.Z);
            // Width is the cut's length along AxisX and Height its width along AxisY, both in
            // millimetres.
            columnSectPara.Width = box.Length * 304.8;
            columnSectPara.Height = box.Width * 304.8;
            return true;
        }
    }
}
