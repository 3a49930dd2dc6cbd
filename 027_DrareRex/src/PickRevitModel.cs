/*
 * Builds reference planes for points in a Revit model and reads beam sections, working from the
 * host document given to the constructor and any loaded linked documents. Each single-point
 * Pick*Auto method wraps its point and condition in one-element lists, calls its PickMuti*
 * counterpart and returns the plane stored under key 0. The top- and bottom-level pickers take
 * their bounding heights from GetCurLevel for the first point only, then drop any point whose
 * range condition does not span that height. Static helpers gather planar faces of family
 * instances, resolve elements across links and build a bounding-box filter around the reference
 * points.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BrabeRex;
using AlveVia;
using Welvidor.RevitAPI.Element;
using Plane = BrabeRex.Plane;
using Reference = Autodesk.Revit.DB.Reference;

namespace DrareRex
{
    internal partial class PickRevitModel
    {
        /// <summary>
        /// Host document used by every instance method; link lookups start from its
        /// RevitLinkInstance elements.
        /// </summary>
        private Document m_document;

        public PickRevitModel(Document doc)
        {
            m_document = doc;
        }

        /// <summary>
        /// Maps each level's converted project elevation to its id, sorted ascending by that
        /// elevation. When two levels share an elevation, only the one the collector yields first
        /// is kept, because the key is checked before adding. For example, two levels both at 3000
        /// give a single entry.
        /// </summary>
        public SortedList<double, ElementId> GetAllLevel()
        {
            SortedList<double, ElementId> retVal = new SortedList<double, ElementId>();
            foreach (Element element in new FilteredElementCollector(m_document).OfClass(typeof(Level)).ToElements())
            {
                Level level = element as Level;
                if (level != null)
                {
                    double key = ConvertUtility.ConvertMetricValue(level.ProjectElevation);
                    if (!retVal.ContainsKey(key))
                    {
                        retVal.Add(key, level.Id);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Single-point wrapper around PickMutiCeilingAuto. The multi-point method keys its results
        /// by point index, so the only point's plane sits under key 0. On failure rootPlane is left
        /// exactly as the caller passed it.
        /// </summary>
        public bool PickCeilingAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            rootPlanes = null;
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            if (this.PickMutiCeilingAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same single-point wrapping as PickCeilingAuto, delegating to PickMutiFloorTopAuto.
        /// </summary>
        public bool PickFloorTopAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            rootPlanes = null;
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            if (this.PickMutiFloorTopAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same single-point wrapping, delegating to PickMutiFloorBottomAuto.
        /// </summary>
        public bool PickFloorBottomAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiFloorBottomAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same single-point wrapping, delegating to PickMutiTopLevelAuto, which fails when no
        /// level lies above the point.
        /// </summary>
        public bool PickTopLevelAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiTopLevelAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one downward-facing horizontal plane per point at the height fMaxZ that
        /// GetCurLevel finds for the first point, so every point shares that height. It returns
        /// true only when every point got a plane. Planes already added stay in rootPlanes even
        /// when the result is false.
        /// </summary>
        public bool PickMutiTopLevelAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int,PlaneReference> rootPlanes)
        {
            if (refPoints == null || refPoints.Count == 0)
            {
                return false;
            }
            // Created only after the null/empty check, so an early return leaves the caller's
            // dictionary reference untouched.
            rootPlanes = new Dictionary<int,PlaneReference>();
            // Starting values only; the bHasMax and bHasMin flags, not these numbers, decide
            // whether a level was found.
            double fMaxZ = Double.MaxValue;
            double fMinZ = Double.MinValue;
            bool bHasMax = false;
            bool bHasMin = false;
            Point3D refPoint = refPoints[0];
            GetCurLevel(refPoint, ref fMaxZ, ref fMinZ, ref bHasMax, ref bHasMin);
            if (!bHasMax)
            {
                return false;
            }
            for (int index = 0; index < refPoints.Count; ++index)
            {
                // Points past the end of pickConditions have no condition and always get a plane.
                if(index < pickConditions.Count)
                {
                    PickRootCondition condition = pickConditions[index];
                    if(condition.m_bUseRange)
                    {
                        double d = condition.m_pointS.Z;
                        // The point is skipped when the level height lies strictly above both
                        // range ends or strictly below both. Example: with S.Z=0, E.Z=3000 and
                        // fMaxZ=3500, both ends are lower, so the point is skipped and the method
                        // returns false. A level exactly at an end is kept.
                        if((fMaxZ < d &&fMaxZ < condition.m_pointE.Z) || (fMaxZ > d && fMaxZ > condition.m_pointE.Z))
                        {
                            continue;
                        }
                    }
                }
                Point3D refPt = refPoints[index];
                Plane geometryPlane = new Plane();
                // The plane passes through the point's X/Y at the level height and has no element
                // id, so it is purely geometric.
                Point3D orgPt = new Point3D(refPt.X, refPt.Y, fMaxZ);
                geometryPlane.OrginalPt = orgPt;
                Vector3D normal = new Vector3D(0, 0, -1);
                geometryPlane.Normal = normal;
                PlaneReference planeRef = new PlaneReference();
                planeRef.ID = null;
                planeRef.GeometryPlane = geometryPlane;
                planeRef.RootType = RootPartType.Ceiling;
                rootPlanes.Add(index, planeRef);
            }
            if (rootPlanes.Count == refPoints.Count)
            {
                return true;
            }
            return false;
        }

        public bool PickBottomLevelAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiBottomLevelAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors PickMutiTopLevelAuto using the lower height fMinZ and an upward normal. Unlike
        /// the top-level version, it reports success when at least one point got a plane, not only
        /// when all did.
        /// </summary>
        public bool PickMutiBottomLevelAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int,PlaneReference> rootPlanes)
        {
            if (refPoints == null || refPoints.Count == 0)
            {
                return false;
            }
            rootPlanes = new Dictionary<int,PlaneReference>();
            double fMinZ = Double.MinValue;
            double fMaxZ = Double.MaxValue;
            bool bHasMax = false;
            bool bHasMin = false;
            Point3D refPoint = refPoints[0];
            GetCurLevel(refPoint, ref fMaxZ, ref fMinZ, ref bHasMax, ref bHasMin);
            if (!bHasMin)
			{
				return false;
			}
            

            for (int index = 0; index < refPoints.Count; ++index)
            {
                if(index < pickConditions.Count)
                {
                    PickRootCondition condition = pickConditions[index];
                    if (condition.m_bUseRange)
                    {
                        // Skips when the start lies more than 1e-06 above the level and the end is
                        // also above it. Example: S.Z=100, E.Z=3000, fMinZ=0 is skipped. S.Z=-100,
                        // E.Z=3000 passes this test and the next one.
                        if((condition.m_pointS.Z - fMinZ > 1e-06) && (fMinZ < condition.m_pointE.Z))
                        {
                            continue;
                        }
                        // Skips when the level lies more than 1e-06 above both ends, meaning the
                        // range sits entirely below it.
                        if(fMinZ - condition.m_pointS.Z > 1e-06 && fMinZ - condition.m_pointE.Z > 1e-06)
                        {
                            continue;
                        }
                    }

                }
                Point3D refPt = refPoints[index];
                Plane geometryPlane = new Plane();
                Point3D orgPt = new Point3D(refPt.X, refPt.Y, fMinZ);
                geometryPlane.OrginalPt = orgPt;
                Vector3D normal = new Vector3D(0, 0, 1);
                geometryPlane.Normal = normal;
                PlaneReference planeRef = new PlaneReference();
                planeRef.ID = null;
                planeRef.GeometryPlane = geometryPlane;
                // The root type is set to Ceiling here as well, even though the normal points up.
                planeRef.RootType = RootPartType.Ceiling;
                rootPlanes.Add(index, planeRef);
            }
            if (rootPlanes.Count == refPoints.Count)
            {
                return true;
            }
            // Partial success counts. With refPoints of 3 and planes for indices 0 and 2, the
            // result is true and index 1 is simply absent.
            return (rootPlanes.Count > 0 ? true : false);
        }

        /// <summary>
        /// Same single-point wrapping, delegating to PickMutiWallAuto.
        /// </summary>
        public bool PickWallAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiWallAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same single-point wrapping, delegating to PickMutiBeamBottomFaceAuto.
        /// </summary>
        public bool PickBeamBottomFaceAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiBeamBottomFaceAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same single-point wrapping, delegating to PickMutiBeamTopFaceAuto.
        /// </summary>
        public bool PickBeamTopFaceAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiBeamTopFaceAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same single-point wrapping, delegating to PickMutiBeamSideFaceAuto.
        /// </summary>
        public bool PickBeamSideFaceAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiBeamSideFaceAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same single-point wrapping, delegating to PickMutiColumnSideFaceAuto.
        /// </summary>
        public bool PickColumnSideFaceAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiColumnSideFaceAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps the point and its normal in one-element lists. shList and planeType are passed
        /// through unchanged to PickMutiSHFaceAuto.
        /// </summary>
        public bool PickSHFaceAuto(Point3D refPoint, Vector3D refNormal, List<string> shList, ConnectTypeCode planeType, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<Vector3D> refNormals = new List<Vector3D>();
            refNormals.Add(refNormal);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiSHFaceAuto(refPoints, refNormals, shList, planeType, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as PickSHFaceAuto, but shList holds SHInstance objects and the call goes to
        /// PickMutiSHFaceFromQMDAuto.
        /// </summary>
        public bool PickSHFaceFromQMDAuto(Point3D refPoint, Vector3D refNormal, List<SHInstance> shList, ConnectTypeCode planeType, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int, PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<Vector3D> refNormals = new List<Vector3D>();
            refNormals.Add(refNormal);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiSHFaceFromQMDAuto(refPoints, refNormals, shList, planeType, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same single-point wrapping, delegating to PickMutiRoofBottomAuto.
        /// </summary>
        public bool PickRoofBottomAuto(Point3D refPoint, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            Dictionary<int,PlaneReference> rootPlanes = null;
            List<Point3D> refPoints = new List<Point3D>();
            refPoints.Add(refPoint);
            List<PickRootCondition> pickConditions = new List<PickRootCondition>();
            pickConditions.Add(pickCondition);
            rootPlanes = null;
            if (this.PickMutiRoofBottomAuto(refPoints, pickConditions, ref rootPlanes))
            {
                rootPlane = rootPlanes[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves the element either in the host or in a linked document, and only structural
        /// beams with a straight location line go on. It cuts the beam across its middle: for a
        /// line from (0,0,10) to (20,0,10) the plane origin is (10,0,10) before conversion and the
        /// normal is (1,0,0).
        /// </summary>
        public bool GetBeamParaByUniqueID(ElementIdentify uniqueID, ref BeamSectionPara beamSectPara)
        {
            if (string.IsNullOrWhiteSpace(uniqueID.Id))
            {
                return false;
            }
            Element element = null;
            Autodesk.Revit.DB.Transform trans = Autodesk.Revit.DB.Transform.Identity;
            // For a linked element, the link's total transform is kept so GetSteelSectionBeamPara
            // can map link coordinates into the host. If the link instance id does not resolve,
            // element stays null and the method returns false.
            if (uniqueID.IsFromLinked())
            {
                RevitLinkInstance linkInst = m_document.GetElement(uniqueID.LinkInstanceID) as RevitLinkInstance;
                if (linkInst != null)
                {
                    Document linkDoc = linkInst.GetLinkDocument();
                    if (linkDoc == null)
                    {
                        return false;
                    }
                    element = linkDoc.GetElement(uniqueID.Id);
                    trans = linkInst.GetTotalTransform();
                }
            }
            else 
            {
                element = m_document.GetElement(uniqueID.Id);
            }
            FamilyInstance instance = element as FamilyInstance;
            if (instance != null)
            {
                bool bIsBeam = instance.StructuralType == StructuralType.Beam;
                if (bIsBeam)
                {
                    // Arced or other non-line beams yield null here and return false.
                    Line  line = (instance.Location as LocationCurve).Curve as Line;
                    if (line == null)
                    {
                        return false;
                    }
                    XYZ vec = line.Direction;
                    XYZ startPt = line.GetEndPoint(0);
                    XYZ endPt = line.GetEndPoint(1);
                    Plane beamCutPlane = new Plane();
                    // The midpoint is in the element's own document coordinates; the link
                    // transform is passed on separately rather than applied here.
                    Point3D midPoint = new Point3D((endPt.X + startPt.X) * 0.5, (endPt.Y + startPt.Y) * 0.5, (endPt.Z + startPt.Z) * 0.5);
                    Point3D midOrgPt = ConvertUtility.ConvertMetricValue(midPoint);
                    beamCutPlane.OrginalPt = midOrgPt;
                    // The direction is left unconverted; only the origin goes through
                    // ConvertMetricValue.
                    Vector3D normal = new Vector3D(vec.X, vec.Y, vec.Z);
                    beamCutPlane.Normal = normal;
                    return GetSteelSectionBeamPara(instance, trans, beamCutPlane, 0.0d, ref beamSectPara);
                }
            }
            return false;
        }
        /// <summary>
        /// Same element resolution as the overload above, but the caller supplies the cut plane
        /// instead of the beam's mid-section.
        /// </summary>
        public bool GetBeamParaByUniqueID(ElementIdentify uniqueID, Plane beamCutSect, ref BeamSectionPara beamSectPara)
        {
            if (string.IsNullOrWhiteSpace(uniqueID.Id))
            {
                return false;
            }
            Element element = null;
            Autodesk.Revit.DB.Transform trans = Autodesk.Revit.DB.Transform.Identity;
            if (uniqueID.IsFromLinked())
            {
                RevitLinkInstance linkInst = m_document.GetElement(uniqueID.LinkInstanceID) as RevitLinkInstance;
                if (linkInst != null)
                {
                    Document linkDoc = linkInst.GetLinkDocument();
                    if (linkDoc == null)
                    {
                        return false;
                    }
                    element = linkDoc.GetElement(uniqueID.Id);
                    trans = linkInst.GetTotalTransform();
                }
            }
            else 
            {
                element = m_document.GetElement(uniqueID.Id);
            }
            FamilyInstance instance = element as FamilyInstance;
            if (instance != null) 
            {
                bool bIsBeam = instance.StructuralType == StructuralType.Beam;
                if (bIsBeam)
                {   
                    return GetSteelSectionBeamPara(instance, trans, beamCutSect, 0.0d, ref beamSectPara);
                }
            }
            return false;
        }
        /// <summary>
        /// Appends to the caller's list without clearing it. Faces whose normal Z component is
        /// under 0.01 in magnitude count as near-vertical sides. The result reflects the list's
        /// total count, so entries already in the list also make it return true.
        /// </summary>
        public static bool GetColumnSidePlanarFaces(FamilyInstance instance, List<PlanarFace> sideFaces)
        {
            if (IsColumn(instance) &&  sideFaces != null)
            {
                List<PlanarFace> planarFaces = GetInstancePlanarFaces(instance);
                if (planarFaces.Count == 0)
                {
                    return false;
                }
                foreach (PlanarFace item in planarFaces)
                {
                    if (Math.Abs(item.FaceNormal.Z) < 0.01)
                    {
                        sideFaces.Add(item);
                    }
                }
                return (sideFaces.Count == 0 ? false : true);
            }
            return false;
        }

        /// <summary>
        /// Null-safe test on the instance's structural type.
        /// </summary>
        public static bool IsBeam(FamilyInstance beam)
        {
            if (beam == null)
            {
                return false;
            }
            bool bIsBeam = beam.StructuralType == StructuralType.Beam;
            return bIsBeam;
        }

        /// <summary>
        /// Instances in the category whose id value is -2000100 count as columns whatever their
        /// structural type; any other instance needs StructuralType.Column.
        /// </summary>
        public static bool IsColumn(FamilyInstance column)
		{
			if (column == null)
			{
				return false;
			}
            bool isColumn;
            if ((long)ElemId.GetCategoryValue(column.Category.Id) != -2000100)
            {
                isColumn = column.StructuralType == StructuralType.Column;
            }
            else 
            {
                isColumn = true;
            }
            return isColumn;
		}
        /// <summary>
        /// Reads medium-detail geometry with references computed, so the returned faces can be used
        /// as Revit references. It collects faces from top-level solids and from solids one
        /// GeometryInstance level down. Solids with no faces are skipped.
        /// </summary>
        public static List<Face> GetInstanceFaces(FamilyInstance instance)
        {
            List<Face> faces = new List<Face>();
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            opt.ComputeReferences = true;
            opt.DetailLevel = ViewDetailLevel.Medium;
            GeometryElement geometryElement = instance.get_Geometry(opt);
            foreach (GeometryObject geometryObject in geometryElement)
            {
                Solid solid = geometryObject as Solid;
                if (solid != null && solid.Faces.Size > 0)
                {
                    foreach (Face item in solid.Faces)
                    {
                        faces.Add(item);
                    }
                }
                GeometryInstance geometryInstance = geometryObject as GeometryInstance;
                if (geometryInstance != null)
                {
                    // GetInstanceGeometry returns the nested geometry with the instance transform
                    // already applied, so these faces share coordinates with the top-level ones.
                    foreach (GeometryObject item in geometryInstance.GetInstanceGeometry())
                    {
                        Solid tmpSolid = item as Solid;
                        if (tmpSolid != null && tmpSolid.Faces.Size > 0)
                        {
                            foreach (Face face in tmpSolid.Faces)
                            {
                                faces.Add(face);
                            }
                        }
                    }
                }
            }
            return faces;
        }

        public static List<PlanarFace> GetInstancePlanarFaces(FamilyInstance instance)
        {
            List<PlanarFace> retFaces = new List<PlanarFace>();
            List<Face> faces = GetInstanceFaces(instance);
            foreach (Face item in faces)
            {
                PlanarFace tmpPlanarFace = item as PlanarFace;
                if (tmpPlanarFace != null)
                {
                    retFaces.Add(tmpPlanarFace);
                }
            }
            return retFaces;
        }

        /// <summary>
        /// Returns the transform of the first GeometryInstance in the geometry, or null when the
        /// geometry holds none.
        /// </summary>
        public static Autodesk.Revit.DB.Transform GetFamilyInstanceTransform(FamilyInstance instance)
        {
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            opt.ComputeReferences = true;
            opt.DetailLevel = ViewDetailLevel.Medium;
            GeometryElement geometryElement = instance.get_Geometry(opt);
            foreach (GeometryObject geometryObject in geometryElement)
            {
                GeometryInstance geometryInstance = geometryObject as GeometryInstance;
                if (geometryInstance != null)
                {
                    return geometryInstance.Transform;
                }
            }
            return null;
        }
        /// <summary>
        /// Lists the document of each link instance in curDoc. Unloaded links, whose
        /// GetLinkDocument is null, are skipped. Several instances of one link add the same
        /// document more than once.
        /// </summary>
        public static List<Document> GetReferenceDocList(Document curDoc)
        {
            List<Document> retVal = new List<Document>();
            ElementClassFilter linkInstFilter = new ElementClassFilter(typeof(RevitLinkInstance));
            FilteredElementCollector collector = new FilteredElementCollector(curDoc);
            collector = collector.WherePasses(linkInstFilter);
            retVal = new List<Document>();
            foreach(Element e in collector)
            {
                Document linkDoc = (e as RevitLinkInstance).GetLinkDocument();
                if (linkDoc != null)
                {
                    retVal.Add(linkDoc);
                }
            }
            return retVal;
        }
        /// <summary>
        /// When the reference hits a link instance, the linked element is fetched through
        /// LinkedElementId and retDoc is set to the link document. Otherwise the host element is
        /// returned with retDoc set to curDoc, even when that element is null.
        /// </summary>
        public static Element GetElementIncludeLink(Document curDoc, Reference reference, ref Document retDoc)
        {
            Element element = curDoc.GetElement(reference.ElementId);
            // Exact type comparison: only elements whose runtime type is RevitLinkInstance take
            // the link path.
            if (element != null && element.GetType() == typeof(RevitLinkInstance))
            {
                List<Document> refDocList = GetReferenceDocList(curDoc);
                foreach (Document doc in refDocList)
                {
                    // The link document is matched against the document of the referenced link
                    // instance. If none matches, the link instance itself is
                    // returned and retDoc is left unchanged.
                    if (doc.Equals((element as RevitLinkInstance).GetLinkDocument()))
                    {
                        element = doc.GetElement(reference.LinkedElementId);
                        retDoc = doc;
                        return element;
                    }
                }
                return element;
            }
            else
            {
                retDoc = curDoc;
                return element;
            }
        }
        /// <summary>
        /// Searches the host first and then each loaded link; the first document holding the unique
        /// id wins. If none does, null is returned and retDoc is left unchanged.
        /// </summary>
        public static Element GetElementIncludeLink(Document curDoc, string eleUniqueId, ref Document retDoc)
        {
            List<Document> refDocList = GetReferenceDocList(curDoc);
            List<Document> allDocList = new List<Document>();
            allDocList.Add(curDoc);
            allDocList.AddRange(refDocList);
            Element element = null;
            foreach (Document doc in allDocList)
            {
                element = doc.GetElement(eleUniqueId);
                if (element != null)
                {
                    retDoc = doc;
                    return element;
                }
            }
            return element;
        }

        /// <summary>
        /// Returns true for any non-null edge. Lines and arcs fill both end points, while other
        /// curve kinds leave startPt and endPt as the caller passed them.
        /// </summary>
        private static bool GetEdgeEndPoints(Edge edge, ref XYZ startPt, ref XYZ endPt)
        {
            if(edge == null)
            {
                return false;
            }
            var curve = edge.AsCurve();
            Line line = curve as Line;
            if (line != null)
            {
                startPt = line.GetEndPoint(0);
                endPt = line.GetEndPoint(1);
                return true;
            }
            else 
            {
                Arc arc = curve as Arc;
                if (arc != null)
                {
                    startPt = arc.GetEndPoint(0);
                    endPt = arc.GetEndPoint(1);
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the axis-aligned bounds of all reference points, pads them by 8000 in X and Y and
        /// 5000 in Z, then lets the level heights replace the Z limits when present. Example: one
        /// point (1000,2000,3000) with no levels gives X -7000..9000, Y -6000..10000 and Z
        /// -2000..8000. With bHasTop and topZ=6000, the Z range becomes -2000..6000.
        /// </summary>
        private static BoundingBoxIntersectsFilter CreateRoughBoxFilterByLevel(List<Point3D> refPoints, bool bHasTop, double topZ, bool bHasBot, double bottomZ)
        {
            double minX = Double.MaxValue;
            double minY = Double.MaxValue;
            double minZ = Double.MaxValue;
            double maxX = Double.MinValue;
            double maxY = Double.MinValue;
            double maxZ = Double.MinValue;
            for (int index = 0; index < refPoints.Count; ++index)
            {
                if (refPoints[index].X < minX)
                {
                    minX = refPoints[index].X;
                }
                if (refPoints[index].Y < minY)
                {
                    minY = refPoints[index].Y;
                }
                if (refPoints[index].Z < minZ)
                {
                    minZ = refPoints[index].Z;
                }

                if (refPoints[index].X > maxX)
                {
                    maxX = refPoints[index].X;
                }
                if (refPoints[index].Y > maxY)
                {
                    maxY = refPoints[index].Y;
                }
                if (refPoints[index].Z > maxZ)
                {
                    maxZ = refPoints[index].Z;
                }
            }
            double seekBeginX = minX - 8000;
            double seekBeginY = minY - 8000;
            double seekBeginZ = minZ - 5000;

            double seekEndX = maxX + 8000;
            double seekEndY = maxY + 8000;
            double seekEndZ = maxZ + 5000;
            if(bHasTop)
            {
                seekEndZ = topZ;
            }
            if(bHasBot)
            {
                seekBeginZ = bottomZ;
            }
            // The bounds are built in the reference-point units, so they are converted with
            // ConvertInchValue before forming the Revit XYZ corners.
            XYZ lowerLeft = new XYZ(ConvertUtility.ConvertInchValue(seekBeginX), ConvertUtility.ConvertInchValue(seekBeginY), ConvertUtility.ConvertInchValue(seekBeginZ));
            XYZ upperRight = new XYZ(ConvertUtility.ConvertInchValue(seekEndX), ConvertUtility.ConvertInchValue(seekEndY), ConvertUtility.ConvertInchValue(seekEndZ));

            // The filter passes elements whose bounding boxes intersect this outline, giving a
            // coarse candidate set around the points.
            BoundingBoxIntersectsFilter roughBoxFilter = new BoundingBoxIntersectsFilter(new Outline(lowerLeft, upperRight));
            return roughBoxFilter;
        }
    }
}
