/*
 * Draws 2D detail lines for a family instance's operation areas and records the link between the
 * instance and those lines in element settings. For each area, a 3D solid is built from its
 * orientation and optionally intersected with the instance's space. The solid is then sliced at
 * the view's sketch plane height, and the slice's edges become detail curves. Each curve stores
 * the owner's UniqueId, and the owner stores a serialized list of the curves' ids. Delete, check
 * and cleanup operations use this two-way link, with no transaction of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Geometry.OperationArea;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Utils
{
    public class OperationAreaManager
    {
        /// <summary>
        /// Returns false, without saving anything, when the active view is not a floor plan or when
        /// no curves were produced.
        /// </summary>
        public static bool CreateOperationAreas(OperationAreaArrangement arrangement)
        {
            if (arrangement == null)
                throw new ArgumentNullException(nameof(arrangement));

            // Get the active view from the Revit application
            var activeView = arrangement.Instance.Document.ActiveView;
            if (activeView.ViewType != ViewType.FloorPlan)
            {
                MTrace.WriteLine(MTrace.Note, "Please keep Sprinkler floor plan view as the active view");
                return false;
            }

           
            var oprSettings = new OperationAreaSettings
            {
                OprTwoDItems = new List<OPRTwoDItem>()
            };

            // All areas append to one shared settings object, so the saved list covers every area
            // of the arrangement.
            arrangement.OperationAreas.ToList().ForEach(oa =>
            {
                DrawOperationArea(arrangement.Instance, arrangement.TargetView, oa, oprSettings);
                MTrace.WriteLine(MTrace.Note, "OPR completed.");
            });

            if (oprSettings.OprTwoDItems.Count == 0)
            {
                MTrace.WriteLine(MTrace.Warning, "No OPR items created.");
                return false;
            }
            var data = string.Empty;
            // The whole curve list is serialized and written to the owner instance, replacing any
            // earlier value under the same setting name.
            oprSettings.SaveToString(out data);

            var oprSetting = new CRevElementSettings(arrangement.Instance);
            oprSetting.setValue(CRevSettingNames.OPRSetting, data);
            oprSetting.saveWithoutCommit();

            MTrace.WriteLine(MTrace.Note, "Draw OPR Complete.");
            return true;
        }
        /// <summary>
        /// An empty or missing setting counts as success, because there is nothing to remove.
        /// </summary>
        public static bool DeleteOperationArea(FamilyInstance familyIns)
        {
            CRevElementSettings oprSetting = new CRevElementSettings(familyIns);
            oprSetting.load();
            string data = oprSetting.value(CRevSettingNames.OPRSetting);
            OperationAreaSettings elemSettings = string.IsNullOrEmpty(data)
                ? new OperationAreaSettings()
                : SerializeXmlBase.FromXmlString<OperationAreaSettings>(data);
            if (elemSettings.OprTwoDItems?.Count > 0)
            {
                MTrace.WriteLine(MTrace.Note, "found existing OPR.");
                MTrace.WriteLine(MTrace.Note, $"Opr Ids: {elemSettings.OprTwoDItems.Count}");
            }
            else
            {
                MTrace.WriteLine(MTrace.Note, "Not found existing OPR.");
                return true;
            }
            MTrace.WriteLine(MTrace.Note, "Deleting OPR...");
            // After removal, the remaining settings are serialized and written back to the
            // instance.
            elemSettings.RemoveFromDocument(familyIns.Document, true);
            elemSettings.SaveToString(out data);
            oprSetting.setValue(CRevSettingNames.OPRSetting, data);
            oprSetting.saveWithoutCommit();
            MTrace.WriteLine(MTrace.Note, "Complete.");
            return true;
        }
        /// <summary>
        /// A match needs both directions of the link: the owner lists the curve, and the curve's
        /// own setting holds the owner's UniqueId. A curve that was deleted or reassigned does not
        /// count.
        /// </summary>
        public static bool HasElementOperationArea(Element elem)
        {
            CRevElementSettings oprSetting = new CRevElementSettings(elem);
            oprSetting.load();
            string data = oprSetting.value(CRevSettingNames.OPRSetting);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }
            OperationAreaSettings elemSettings = SerializeXmlBase.FromXmlString<OperationAreaSettings>(data);
            if (elemSettings == null)
                return false;

            if (elemSettings.OprTwoDItems?.Count > 0)
            {
                MTrace.WriteLine(MTrace.Note, $"Opr Ids: {elemSettings.OprTwoDItems?.Count}");
                foreach (OPRTwoDItem oprItem in elemSettings.OprTwoDItems)
                {
                    if (!string.IsNullOrEmpty(oprItem.UId))
                    {
                        Element curElem = elem.Document.GetElement(oprItem.UId);
                        if (curElem != null)
                        {
                            CRevElementSettings curSetting = new CRevElementSettings(curElem);
                            curSetting.load();
                            string psetData = curSetting.value(CRevSettingNames.OPRSetting);
                            if (!string.IsNullOrEmpty(psetData) && psetData == elem.UniqueId)
                            {
                                MTrace.WriteLine(MTrace.Note, "found existing OPR.");
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Only curve elements of the Lines category that carry this settings schema are examined,
        /// and always returns true.
        /// </summary>
        public static bool CleanUnusedOperationAreas(Document doc)
        {
            var curveEl = doc.ElementsCollector<CurveElement>()
                .WherePasses(new Autodesk.Revit.DB.ExtensibleStorage.ExtensibleStorageFilter(CRevElementSettings.schemaId()))
                .WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Lines))
                .WhereElementIsNotElementType();
            curveEl.ToElements().ToList().ForEach(e =>
            {
                CRevElementSettings oprSetting = new CRevElementSettings(e);
                oprSetting.load();
                string data = oprSetting.value(CRevSettingNames.OPRSetting);
                if (!string.IsNullOrEmpty(data))
                {
                    var curEle = doc.GetElement(data);
                    // A null lookup means the owner stored in the curve no longer exists, so the
                    // orphaned line is deleted when the document allows editing it.
                    if (curEle == null && ElementBase.PermissionToEditElement(doc, e.Id))
                        doc.Delete(e.Id);
                }
            });
            return true;
        }

        /// <summary>
        /// Each resulting curve is tagged with the instance's UniqueId and added to elemSettings.
        /// When no solid is produced, nothing is added.
        /// </summary>
        private static void DrawOperationArea(FamilyInstance fi, View view, OperationArea oa, OperationAreaSettings elemSettings)
        {
            Document doc = fi.Document;
            ElementId matId = null;
            ElementId graphicsStyleId = null;
            GetGraphicStyle(doc, ref graphicsStyleId, ref matId);

            // Create OPR 3D solid, modify the solid based on space cutting property.

            Solid solidOpr3D = Create3DOperationArea(doc, oa.Orientation, new SolidOptions(graphicsStyleId, matId));
            if (solidOpr3D != null)
            {
                // The cut works on a clone, because CutSolidBy modifies its target in place, and
                // the uncut solid is kept as the fallback when the intersection has zero volume.
                Solid solidOpr = SolidUtils.Clone(solidOpr3D);
                if (fi.Space != null)
                {
                    // If space is found, cut the OPR solid with space's solid.
                    CutSolidBy(solidOpr, fi.Space);
                }
                // If the solid's volume is 0, directly use solid3D.
                if (SolidHelper.GetSolidVolume(solidOpr) == 0)
                    solidOpr = solidOpr3D;

                DetailCurveArray lines = Create2DCurves(view, solidOpr, oa);
                foreach (DetailCurve detailCurve in lines)
                {
                    CRevElementSettings detailSetting = new CRevElementSettings(detailCurve);
                    detailSetting.load();
                    detailSetting.setValue(CRevSettingNames.OPRSetting, fi.UniqueId);
                    detailSetting.saveWithoutCommit();

                    // Both the numeric id and the UniqueId are recorded for each curve.
                    elemSettings?.OprTwoDItems?.Add(new OPRTwoDItem(detailCurve.Id.GetValue(), detailCurve.UniqueId));
                }
            }
        }
        /// <summary>
        /// Fallback extrusion height in millimetres, about 0.328 ft, used when the computed height
        /// is shorter than the short-curve tolerance.
        /// </summary>
        const double _100mm = 100.0;
        private static DetailCurveArray Create2DCurves(View view, Solid opa3D, OperationArea oa)
        {
            XYZ sketchPlaneOrgin = view.SketchPlane.GetPlane().Origin;
            // Solid is generated from operation area, which is created based on user input.
            // The z value of the solid sometime may be 300 or 450mm above view plane, so we use the view plane z to create a
            // new plane.
            // The plane is used to slice the solid to get a face geometry. The 2D curves using this geometry are not precisely
            // close with operation area's 3D geometry.  Plane use view'sz value will make the 2D curve closer to operation
            // area's 3D geometry.
            XYZ newPlaneOrigin = oa.Orientation.Origin.ToInternalUnits(UnitTypeId.Millimeters);
            // Keeps the area's X and Y but replaces Z with the sketch plane height, so the slice
            // lies in the view plane rather than at the area's own elevation.
            newPlaneOrigin = new XYZ(newPlaneOrigin.X, newPlaneOrigin.Y, sketchPlaneOrgin.Z);
            // The analyzer projects the solid along Z onto this plane, and the base face gives the
            // outline in the plan.
            ExtrusionAnalyzer ea = ExtrusionAnalyzer.Create(opa3D, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, newPlaneOrigin), XYZ.BasisZ);
            DetailCurveArray curveArray = new DetailCurveArray();
            Face curFace = ea.GetExtrusionBase();
            if (curFace == null)
                return curveArray;
            foreach (EdgeArray edarr in curFace.EdgeLoops)
            {
                foreach (Edge ed in edarr)
                {
                    Curve edgeCurve = ed.AsCurve();
                    // Edges no longer than the document's short-curve tolerance are skipped,
                    // because such short detail curves cannot be created.
                    if (edgeCurve.ApproximateLength > view.Document.Application.ShortCurveTolerance)
                    {

                        curveArray.Append(CurveUtils.CreateNewDetailCurve(view, edgeCurve, oa.LineStyle, false));
                    }
                }
            }
            return curveArray;
        }
        /// <summary>
        /// The space's combined solid is intersected into the target, and a failed boolean
        /// operation is logged and not rethrown.
        /// </summary>
        private static void CutSolidBy(Solid target, Space space)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            if (space == null)
                throw new ArgumentNullException(nameof(space));

            Solid spaceSolid = CreateCuttingSolid(space);
            if (spaceSolid != null)
            {
                try
                {
                    BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(target, spaceSolid, BooleanOperationsType.Intersect);
                }
                catch (Exception ex)
                {
                    MTrace.WriteLine(MTrace.Error, ex.Message);
                }
            }
        }
        /// <summary>
        /// Coordinates are given in millimetres and converted to feet. Shapes other than FourLeaf,
        /// Round, RoundSector and Rectangle return null.
        /// </summary>
        private static Solid Create3DOperationArea(Document doc, OperationAreaOrientation orientation, SolidOptions solidOptions)
        {
            if (orientation == null)
            {
                MTrace.WriteLine(MTrace.Error, "elem is null.");
                throw new ArgumentException("elem is null");
            }

            if (solidOptions == null)
            {
                MTrace.WriteLine(MTrace.Error, "solidOptions is null.");
                throw new ArgumentException("solidOptions is null");
            }

            if (solidOptions.MaterialId == ElementId.InvalidElementId)
            {
                MTrace.WriteLine(MTrace.Error, "solidOptions MaterialId is InvalidElementId.");
                throw new ArgumentException("solidOptions MaterialId is InvalidElementId");
            }

            if (solidOptions.GraphicsStyleId == ElementId.InvalidElementId)
            {
                MTrace.WriteLine(MTrace.Error, "solidOptions GraphicsStyleId is InvalidElementId.");
                throw new ArgumentException("solidOptions GraphicsStyleId is InvalidElementId");
            }

            // All input values are in milimeter, therefore converting them to internal unit, which is feet.
            XYZ viewPlaneOrigin = doc.ActiveView.SketchPlane.GetPlane().Origin;


            // Height is the vertical gap between the area's origin and the sketch plane. For
            // example, an origin at Z 450 mm over a plane at 0 gives about 1.476 ft.
            double height = Math.Abs(orientation.Origin.ToInternalUnits(UnitTypeId.Millimeters).Z - viewPlaneOrigin.Z);

            if (height < doc.Application.ShortCurveTolerance)
                height = UnitUtils.Convert(_100mm, UnitTypeId.Millimeters, UnitTypeId.Feet);

            Solid solid = null;

            if (orientation.AreaShape == OperationAreaShape.FourLeaf)
            {
                Transform t = Transform.CreateRotation(XYZ.BasisZ, (orientation.StartAngle + (Math.PI / 4)));
                XYZ xVector = t.OfVector(XYZ.BasisX).Normalize();
                // For example, a radius of 1000 mm gives 1000 / √2 × 2 ≈ 1414.2 mm per side, about
                // 4.64 ft. The box axis is turned by StartAngle plus 45°.
                double dRx = orientation.Radius / Math.Sqrt(2) * 2;
                double iRx = UnitUtils.ConvertToInternalUnits(dRx, UnitTypeId.Millimeters);
                Box box = new Box(
                    iRx,
                    iRx,
                    iRx,
                    orientation.Origin.ToInternalUnits(UnitTypeId.Millimeters),
                    XYZ.BasisZ.Negate(),
                    xVector
                    );
                solid = box.CreateSolid();
            }
            else if (orientation.AreaShape == OperationAreaShape.Round || orientation.AreaShape == OperationAreaShape.RoundSector)
            {
                double iRadius = UnitUtils.ConvertToInternalUnits(
                    orientation.Radius,
                    UnitTypeId.Millimeters
                    );
                Cylinder orientCylinder = new Cylinder(
                    orientation.Origin.ToInternalUnits(UnitTypeId.Millimeters),
                    XYZ.BasisZ.Negate(),
                    iRadius,
                    height
                    );
                // Round and RoundSector share the cylinder path, and the StartAngle and EndAngle
                // pair decides how much of it is revolved.
                solid = orientCylinder.CreateRevolvedSolid(XYZ.BasisX, orientation.StartAngle, orientation.EndAngle, solidOptions);

            }
            else if (orientation.AreaShape == OperationAreaShape.Rectangle)
            {
                // RectangleHeight is used as the box depth in plan. The box axis is rotated by
                // StartAngle alone, because the added term is zero.
                double width = UnitUtils.ConvertToInternalUnits(orientation.RectangleWidth, UnitTypeId.Millimeters);
                double depth = UnitUtils.ConvertToInternalUnits(orientation.RectangleHeight, UnitTypeId.Millimeters);
                Transform t = Transform.CreateRotation(XYZ.BasisZ, (orientation.StartAngle + (0 * Math.PI / 4)));
                XYZ xVector = t.OfVector(XYZ.BasisX).Normalize();
                Box box = new Box(
                    width,
                    depth,
                    width,
                    orientation.Origin.ToInternalUnits(UnitTypeId.Millimeters),
                    XYZ.BasisZ.Negate(),
                    xVector
                    );
                solid = box.CreateSolid();
            }
            MTrace.WriteLine(MTrace.Note, "OPR solid Complete.");
            return solid;
        }
        /// <summary>
        /// Unions every solid of the space into one, and returns null when the space has no solid
        /// geometry.
        /// </summary>
        private static Solid CreateCuttingSolid(Space spc)
        {

            if (spc == null)
            {
                MTrace.WriteLine(MTrace.Error, "elem is null.");
                throw new ArgumentException("elem is null");
            }

            CRevElementGeometry spcGeo = new CRevElementGeometry(spc, false);
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options { IncludeNonVisibleObjects = false };
            Solid targetSolid = null;
            foreach (Solid sol in spcGeo.getGeometrySolids(opt))
            {

                if (targetSolid == null)
                {
                    // Clones are used so the boolean union never modifies the geometry returned
                    // for the space.
                    targetSolid = SolidUtils.Clone(sol);

                }
                else
                {

                    BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(targetSolid, SolidUtils.Clone(sol), BooleanOperationsType.Union);
                }
            }
            if (targetSolid == null)
            {
                MTrace.WriteLine(MTrace.Note, "Space solid not found.");
            }
            else
            {
                MTrace.WriteLine(MTrace.Note, "Space solid found.");
            }

            return targetSolid;
        }

        /// <summary>
        /// Throws for a null document or a family document. The style parameter is left unchanged
        /// when no Generic Models style is found.
        /// </summary>
        private static bool GetGraphicStyle(Document doc, ref ElementId matId, ref ElementId graphicsStyleId)
        {
            if (doc == null)
            {
                MTrace.WriteLine(MTrace.Error, "doc is null.");
                throw new ArgumentException("doc is null");
            }

            if (doc.IsFamilyDocument)
            {
                MTrace.WriteLine(MTrace.Error, "dcument is family RevitDocument.");
                throw new ArgumentException("dcument is family RevitDocument");
            }

            GraphicsStyle graphicsStyle = ElementIter.SeekGraphicStyle(doc, BuiltInCategory.OST_GenericModel);
            if (graphicsStyle != null)
            {
                graphicsStyleId = graphicsStyle.Id;
            }

            FilteredElementCollector materilCollect = doc.ElementsCollector<Material>();
            // Takes the first material the collector returns, which is InvalidElementId when the
            // document has no materials.
            matId = materilCollect.FirstElementId();
            return true;
        }
    }
}
