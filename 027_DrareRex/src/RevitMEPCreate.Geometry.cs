/*
 * Reads imported MEP solids as oriented boxes and turns them into pipe, duct, cable tray and
 * insulation segment data, then finds or makes the Revit types, system types, levels and sizes
 * needed to build native runs from that data. Every solid's tessellated edge points go to
 * GetTiltBoxInfo to fit a box. CalculateProfileInfoOfFace then splits the box into a run axis, a
 * width across it and a height across it, and the parsers build segments from these, optionally
 * carrying centre and direction through a transform. Insulation is matched to an existing run by
 * scanning the model for the run whose axis passes nearest the insulation box's centre. All size
 * and direction comparisons share the tolerance SIZE_TOLERANCE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace DrareRex
{
    /// <summary>
    /// The imported runs read from their solids (an oriented box over the solid's points, the run
    /// along its longest side), and the types, systems, levels and sizes the native runs that
    /// replace them need.
    /// </summary>
    internal partial class RevitMEPCreate
    {
        /// <summary>
        /// Appends to the caller's list and never clears it, so calling it once per solid gathers
        /// several solids into one cloud, as CalculateProfileOfSegment does. Points stay in the
        /// solid's own coordinates; no transform is applied here.
        /// </summary>
        private static void GetSolidPoints(Solid solid, ref List<IFCExchangerData.Point3D> points)
        {
            foreach (Edge edge in solid.Edges)
                foreach (XYZ p in edge.Tessellate())
                    points.Add(new IFCExchangerData.Point3D(p.X, p.Y, p.Z));
        }

        private static bool CalculateProfileInfoOfPoints(List<IFCExchangerData.Point3D> points, ref IFCExchangerData.Box3D box)
        {
            // An empty cloud returns false without calling GetTiltBoxInfo; otherwise the result
            // and the filled box come from that call.
            return points.Count > 0 && IFCExchanger.TiltBoxUtils.GetTiltBoxInfo(ref points, ref box);
        }

        /// <summary>The normals of the solid's plane faces, and the run direction: the normal of the two parallel faces farthest apart.</summary>
        private static void CalculateProfileInfoOfDirection(Solid solid, ref XYZ dir, ref List<XYZ> planeXYZ)
        {
            // Only planar faces take part, so a solid made of curved faces alone yields no pairs
            // and dir keeps whatever value the caller passed in.
            List<PlanarFace> faces = solid.Faces.OfType<PlanarFace>().ToList();
            planeXYZ.AddRange(faces.Select(f => f.FaceNormal));
            // far starts below zero so that the first opposed pair is accepted even when the
            // planes coincide.
            double far = -1;
            foreach (PlanarFace a in faces)
                foreach (PlanarFace b in faces)
                {
                    // Keeps only pairs whose normals are nearly opposite (dot product at most -1 +
                    // SIZE_TOLERANCE). Each pair is met twice, as (a, b) and (b, a), with the same
                    // distance, and the strict comparison keeps the first, so dir may point either
                    // way along the run.
                    if (a.FaceNormal.DotProduct(b.FaceNormal) > -1 + SIZE_TOLERANCE)
                        continue;
                    // The gap between the two parallel planes, measured along a's normal: faces at
                    // x = 0 and x = 5 with normals -X and +X give 5.
                    double d = Math.Abs((b.Origin - a.Origin).DotProduct(a.FaceNormal));
                    if (d > far)
                    {
                        far = d;
                        dir = a.FaceNormal;
                    }
                }
        }

        private static XYZ Axis(IFCExchangerData.Vector3D v)
        {
            return new XYZ(v.X, v.Y, v.Z).Normalize();
        }

        /// <summary>
        /// The box's side nearest to dir is the run (its length); of the two across, the one
        /// nearer the horizontal is the width. faceCenter is the start face's centre, refDir the
        /// height direction. With no direction given, the longest side is the run.
        /// </summary>
        private static bool CalculateProfileInfoOfFace(IFCExchangerData.Box3D box, List<XYZ> planeXYZ, bool rectangular, ref double length, ref double width, ref double height,
            ref XYZ faceCenter, ref XYZ widthDir, ref XYZ heightDir, ref XYZ dir, ref XYZ refDir)
        {
            // Pairs each box axis with its extent. The Box3D names Length, Width and Height do not
            // decide which side is the run; the ordering below does.
            var sides = new List<KeyValuePair<XYZ, double>>
            {
                new KeyValuePair<XYZ, double>(Axis(box.AxisX), box.Length),
                new KeyValuePair<XYZ, double>(Axis(box.AxisY), box.Width),
                new KeyValuePair<XYZ, double>(Axis(box.AxisZ), box.Height),
            };
            XYZ runDir = dir;
            // When a direction is given, the side most parallel to it wins whatever its length.
            // Otherwise the longest side wins: for a 10 × 0.3 × 0.2 box with dir null, AxisX (10)
            // becomes the run.
            KeyValuePair<XYZ, double> run = runDir == null ? sides.OrderByDescending(s => s.Value).First() : sides.OrderByDescending(s => Math.Abs(s.Key.DotProduct(runDir))).First();
            sides.Remove(run);
            // The two remaining sides are ordered by how vertical they are, so the more horizontal
            // becomes the width and the more vertical the height. For a level run whose cross
            // sides lie along Y and Z, Y gives the width.
            sides = sides.OrderBy(s => Math.Abs(s.Key.DotProduct(XYZ.BasisZ))).ToList();
            // The caller's dir is replaced by the box's own unit axis, whose sign comes from the
            // box and not from the input.
            dir = run.Key;
            length = run.Value;
            widthDir = sides[0].Key;
            width = sides[0].Value;
            heightDir = sides[1].Key;
            height = sides[1].Value;
            refDir = heightDir;
            XYZ center = new XYZ(box.CenterPoint.X, box.CenterPoint.Y, box.CenterPoint.Z);
            // Steps back half the length from the centre: centre (5,0,0), dir +X and length 10
            // give (0,0,0).
            faceCenter = center - dir * (length / 2);
            // A flat or degenerate box, with any side at or below tolerance, is rejected, although
            // every out value has already been written.
            return length > SIZE_TOLERANCE && width > SIZE_TOLERANCE && height > SIZE_TOLERANCE;
        }

        /// <summary>True when the run goes along the reference direction (a vertical run for Z).</summary>
        private static bool CalculateIfNeedToConvert(XYZ dir, XYZ reference)
        {
            // Only dir is normalized, so reference must already be a unit vector. The sign is
            // ignored, so a run going either up or down counts.
            return Math.Abs(dir.Normalize().DotProduct(reference)) > 1 - SIZE_TOLERANCE;
        }

        private static bool HasCurvedFace(Solid solid)
        {
            // Any face that is not planar, such as a cylinder or cone, counts as curved. This
            // decides round ducts and pipe insulation.
            return solid.Faces.Cast<Face>().Any(f => !(f is PlanarFace));
        }

        /// <summary>A pipe: the box's run, its diameter the mean of the two sides across.</summary>
        private static bool ParsePipeSolid(Solid solid, ref IFCExchangerData.PipeSegment pipe, Transform transform)
        {
            var points = new List<IFCExchangerData.Point3D>();
            GetSolidPoints(solid, ref points);
            IFCExchangerData.Box3D box = new IFCExchangerData.Box3D();
            if (!CalculateProfileInfoOfPoints(points, ref box))
                return false;
            double length = 0, width = 0, height = 0;
            XYZ face = null, widthDir = null, heightDir = null, dir = null, refDir = null;
            // dir starts as null, so the longest box side is taken as the pipe axis.
            if (!CalculateProfileInfoOfFace(box, new List<XYZ>(), false, ref length, ref width, ref height, ref face, ref widthDir, ref heightDir, ref dir, ref refDir))
                return false;
            // Uses the box centre and not faceCenter, so the pipe's CenterPoint is the middle of
            // the run.
            XYZ center = new XYZ(box.CenterPoint.X, box.CenterPoint.Y, box.CenterPoint.Z);
            // Only the centre and direction are carried through the transform; length and diameter
            // stay as measured.
            if (transform != null)
            {
                center = transform.OfPoint(center);
                dir = transform.OfVector(dir);
            }
            pipe = new IFCExchangerData.PipeSegment
            {
                Diameter = (width + height) / 2,
                Length = length,
                CenterPoint = new IFCExchangerData.Point3D(center.X, center.Y, center.Z),
                Direction = new IFCExchangerData.Vector3D(dir.X, dir.Y, dir.Z),
            };
            return true;
        }

        /// <summary>A cable tray: a rectangular run.</summary>
        private static bool ParseCableTraySolid(Solid solid, ref IFCExchangerData.CabletraySegment cable, ref XYZ adjustPoint, Transform transform)
        {
            // All the work, including adjustPoint and the transform, is done by the rectangular
            // parser.
            return ParseRectangularCableTraySolid(solid, ref cable, ref adjustPoint, transform);
        }

        /// <summary>A duct: round when the solid has curved faces (its width the diameter), else rectangular.</summary>
        private static bool ParseDuctSolid(Solid solid, ref IFCExchangerData.DuctSegment duct, ref XYZ adjustPoint, Transform transform)
        {
            // Both round and rectangular ducts are measured by the rectangular parser; the duct
            // then copies the resulting segment's values.
            IFCExchangerData.CabletraySegment shape = null;
            if (!ParseRectangularCableTraySolid(solid, ref shape, ref adjustPoint, transform))
                return false;
            // Roundness comes from the faces, not from the box's proportions.
            bool round = HasCurvedFace(solid);
            duct = new IFCExchangerData.DuctSegment
            {
                IsCircle = round,
                Width = round ? (shape.Width + shape.Height) / 2 : shape.Width,
                Height = round ? (shape.Width + shape.Height) / 2 : shape.Height,
                WidthDir = shape.WidthDir,
                HeightDir = shape.HeightDir,
                Length = shape.Length,
                CenterPoint = shape.CenterPoint,
                Direction = shape.Direction,
            };
            // A round duct returns no adjust point, whatever the rectangular parse set.
            if (round)
                adjustPoint = null;
            return true;
        }

        /// <summary>Insulation around a pipe when its solid is round, around a duct when it is square-edged; its box kept.</summary>
        private static bool ParseInsulationSolid(Solid solid, Transform transform, ref IFCExchangerData.FlowSegmentInsulation insulation)
        {
            var points = new List<IFCExchangerData.Point3D>();
            GetSolidPoints(solid, ref points);
            IFCExchangerData.Box3D box = new IFCExchangerData.Box3D();
            if (!CalculateProfileInfoOfPoints(points, ref box))
                return false;
            // The kind is chosen only by whether the solid has a curved face.
            insulation = HasCurvedFace(solid) ? (IFCExchangerData.FlowSegmentInsulation)new IFCExchangerData.PipeInsulation() : new IFCExchangerData.DuctInsulation();
            // The box stays in the solid's own coordinates; FindInsulatedRun compares its centre
            // with the model's runs.
            insulation.Box = box;
            return true;
        }

        /// <summary>The run (of the given kind) that lies inside the insulation's box, and the thickness of the insulation around it.</summary>
        private static bool FindInsulatedRun<T>(Document doc, IFCExchangerData.FlowSegmentInsulation insulation, Func<T, double> size, out T run, out double thickness) where T : MEPCurve
        {
            IFCExchangerData.Box3D box = insulation.Box;
            XYZ center = new XYZ(box.CenterPoint.X, box.CenterPoint.Y, box.CenterPoint.Z);
            run = null;
            thickness = 0;
            double best = double.MaxValue;
            // A linear scan over every element of type T in the document.
            foreach (T candidate in new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>())
            {
                // Runs without a location curve are skipped.
                if (!(candidate.Location is LocationCurve lc))
                    continue;
                XYZ a = lc.Curve.GetEndPoint(0), b = lc.Curve.GetEndPoint(1);
                XYZ d = (b - a).Normalize();
                // The foot of the perpendicular is on the infinite line through the run's end
                // points, so off ignores where the segment ends. With a = (0,0,0), b = (10,0,0)
                // and centre (3,0.5,0), the foot is (3,0,0) and off is 0.5.
                XYZ foot = a + d * (center - a).DotProduct(d);
                double off = foot.DistanceTo(center);
                if (off < best)
                {
                    best = off;
                    run = candidate;
                }
            }
            if (run == null)
                return false;
            // The smaller cross side of the box is taken as the insulation's outer size.
            double across = Math.Min(box.Width, box.Height);
            // Half of the outer size minus the run's size: 0.30 across around a 0.20 pipe gives
            // 0.05.
            thickness = (across - size(run)) / 2;
            // Succeeds only when the insulation is thicker than tolerance and the nearest axis
            // lies within half the cross size of the box centre.
            return thickness > SIZE_TOLERANCE && best < across / 2;
        }

        private static bool SetPipeInsulation(Document doc, IFCExchangerData.FlowSegmentInsulation insulation)
        {
            // A pipe without the outer diameter parameter counts as size 0, which makes the
            // thickness half the box's cross size.
            if (!FindInsulatedRun<Pipe>(doc, insulation, p => p.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER)?.AsDouble() ?? 0, out Pipe pipe, out double thickness))
                return false;
            // Takes the first pipe insulation type in the model, whatever its name. With none
            // there is no insulation and the result is false.
            Element type = new FilteredElementCollector(doc).OfClass(typeof(PipeInsulationType)).FirstElement();
            return type != null && PipeInsulation.Create(doc, pipe.Id, type.Id, thickness) != null;
        }

        private static bool SetDuctInsulation(Document doc, IFCExchangerData.FlowSegmentInsulation insulation)
        {
            // The smaller of width and height is the duct's size, matching the smaller box side
            // used for the outer size. A missing parameter counts as 0.
            if (!FindInsulatedRun<Duct>(doc, insulation, d => Math.Min(d.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM)?.AsDouble() ?? 0, d.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM)?.AsDouble() ?? 0), out Duct duct, out double thickness))
                return false;
            // Takes the first duct insulation type in the model, whatever its name.
            Element type = new FilteredElementCollector(doc).OfClass(typeof(DuctInsulationType)).FirstElement();
            return type != null && DuctInsulation.Create(doc, duct.Id, type.Id, thickness) != null;
        }

        /// <summary>
        /// A cable tray's outer box over all its solids, and its inner space: the box less the wall
        /// (thickness from volume over half the surface) on both sides and at the bottom.
        /// </summary>
        private static bool CalculateProfileOfSegment(Dictionary<string, Solid> solids, ref IFCExchangerData.Box3D innerBox, ref IFCExchangerData.Box3D outerBox)
        {
            // The points of every solid go into one cloud, so a single box covers the whole tray.
            var points = new List<IFCExchangerData.Point3D>();
            foreach (Solid solid in solids.Values)
                GetSolidPoints(solid, ref points);
            IFCExchangerData.Box3D box = new IFCExchangerData.Box3D();
            if (!CalculateProfileInfoOfPoints(points, ref box))
                return false;
            double area = solids.Values.Sum(s => s.SurfaceArea);
            // Wall thickness is volume over half the surface area, which is about t for thin
            // plates of thickness t. For example, volume 0.01 over area 2 gives 0.01. Zero area
            // gives a wall of 0.
            double wall = area > 0 ? solids.Values.Sum(s => s.Volume) / (area / 2) : 0;
            double length = 0, width = 0, height = 0;
            XYZ face = null, widthDir = null, heightDir = null, dir = null, refDir = null;
            // With no direction passed in, the longest side becomes the tray's run.
            if (!CalculateProfileInfoOfFace(box, new List<XYZ>(), true, ref length, ref width, ref height, ref face, ref widthDir, ref heightDir, ref dir, ref refDir))
                return false;
            XYZ center = new XYZ(box.CenterPoint.X, box.CenterPoint.Y, box.CenterPoint.Z);
            // Reorders the axes so that AxisX is the run, AxisY the width and AxisZ the height.
            // The centre stays the fitted box's centre.
            outerBox = new IFCExchangerData.Box3D
            {
                CenterPoint = box.CenterPoint,
                AxisX = new IFCExchangerData.Vector3D(dir.X, dir.Y, dir.Z),
                AxisY = new IFCExchangerData.Vector3D(widthDir.X, widthDir.Y, widthDir.Z),
                AxisZ = new IFCExchangerData.Vector3D(heightDir.X, heightDir.Y, heightDir.Z),
                Length = length,
                Width = width,
                Height = height,
            };
            // heightDir is flipped when it points down, so the inner box always moves upward
            // whatever the sign of the box axis.
            XYZ up = heightDir.DotProduct(XYZ.BasisZ) < 0 ? -heightDir : heightDir;
            // The inner space loses one wall at the bottom and one on each side. Outer 0.5 wide by
            // 0.1 high with a 0.002 wall gives 0.496 by 0.098, with the centre raised 0.001.
            XYZ innerCenter = center + up * (wall / 2);
            innerBox = new IFCExchangerData.Box3D
            {
                CenterPoint = new IFCExchangerData.Point3D(innerCenter.X, innerCenter.Y, innerCenter.Z),
                AxisX = outerBox.AxisX,
                AxisY = outerBox.AxisY,
                AxisZ = outerBox.AxisZ,
                Length = length,
                Width = Math.Max(0, width - 2 * wall),
                Height = Math.Max(0, height - wall),
            };
            return true;
        }

        private static T TypeNamed<T>(Document doc, string name) where T : ElementType
        {
            List<T> types = new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().ToList();
            // Names match case-insensitively.
            T found = types.FirstOrDefault(t => string.Compare(t.Name, name, true) == 0);
            if (found == null && types.Count > 0)
                found = types[0].Duplicate(name) as T;
            return found;
        }

        private static bool CreatePipeSystemType(Document doc, IFCExchangerData.PipeSegment pipe, ref PipingSystemType systemType)
        {
            // The fallback name is used when the segment carries no system type.
            systemType = TypeNamed<PipingSystemType>(doc, pipe.MEPSystemType?.Name ?? "IFC Piping System");
            return systemType != null;
        }

        private static bool CreateDuctSystemType(Document doc, IFCExchangerData.DuctSegment duct, ref MechanicalSystemType systemType)
        {
            systemType = TypeNamed<MechanicalSystemType>(doc, duct.MEPSystemType?.Name ?? "IFC Duct System");
            return systemType != null;
        }

        /// <summary>A duct type of the segment's name (round or rectangular), its sizes added to the model's duct sizes.</summary>
        private static bool CreateDuctType(Document doc, IFCExchangerData.DuctSegment duct, ref DuctType ductType, ElementId systemTypeId, ElementId levelId, bool needWidthHeight)
        {
            // The fallback name depends on needWidthHeight, giving a rectangular or a round type.
            ductType = TypeNamed<DuctType>(doc, duct.MEPType?.Name ?? (needWidthHeight ? "IFC Rect Duct" : "IFC Round Duct"));
            if (ductType == null)
                return false;
            // Sizes are registered only after the type is settled; this step cannot make the
            // method fail.
            CheckIfContainDuctSegmentSizes(ductType.RoutingPreferenceManager, duct, doc);
            return true;
        }

        private static bool CreateCableTrayType(Document doc, IFCExchangerData.CabletraySegment cable, ref CableTrayType cableTrayType)
        {
            cableTrayType = TypeNamed<CableTrayType>(doc, cable.MEPType?.Name ?? "IFC Cable Tray");
            return cableTrayType != null;
        }

        /// <summary>The imported element's level (name and elevation) into the segment; left as it is when the element has none.</summary>
        private static void ParseElementLevel(Element element, ref IFCExchangerData.FlowSegment segment)
        {
            // A missing level id resolves to no Level, which leaves segment.Level unchanged.
            // segment.Level itself must not be null.
            if (element.Document.GetElement(element.LevelId) is Level level)
            {
                segment.Level.Name = level.Name;
                segment.Level.Elevation = level.Elevation;
            }
        }

        /// <summary>The model's level of the segment's name, else one at its elevation, else a new level there.</summary>
        private static bool SetLevel(Document doc, IFCExchangerData.FlowSegment segment, ref Level level)
        {
            List<Level> levels = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().ToList();
            // The name match is exact and case-sensitive, unlike TypeNamed. The elevation match
            // uses SIZE_TOLERANCE. Creating a new level needs an open transaction.
            level = levels.FirstOrDefault(l => l.Name == segment.Level.Name)
                ?? levels.FirstOrDefault(l => Math.Abs(l.Elevation - segment.Level.Elevation) < SIZE_TOLERANCE)
                ?? Level.Create(doc, segment.Level.Elevation);
            return level != null;
        }

        /// <summary>The imported element's writable text and number values onto the new run's parameters of the same name.</summary>
        private static void CopyElementParameters(Element from, Element to)
        {
            foreach (Parameter source in from.Parameters)
            {
                // Matched by the parameter's definition name.
                Parameter target = to.LookupParameter(source.Definition.Name);
                // Skips read-only targets and any whose storage type differs from the source's.
                if (target == null || target.IsReadOnly || target.StorageType != source.StorageType)
                    continue;
                // ElementId values and parameters with no storage are not copied.
                if (source.StorageType == StorageType.String)
                    target.Set(source.AsString() ?? "");
                else if (source.StorageType == StorageType.Double)
                    target.Set(source.AsDouble());
                else if (source.StorageType == StorageType.Integer)
                    target.Set(source.AsInteger());
            }
        }

        /// <summary>The pipe's diameter made one of the sizes of the pipe type's first segment.</summary>
        private static void CheckIfContainPipeSegmentSizes(RoutingPreferenceManager rpm, IFCExchangerData.PipeSegment pipe, Document doc)
        {
            // Only the first segment rule of the type's routing preferences is considered.
            if (rpm.GetNumberOfRules(RoutingPreferenceRuleGroupType.Segments) == 0)
                return;
            Segment segment = doc.GetElement(rpm.GetRule(RoutingPreferenceRuleGroupType.Segments, 0).MEPPartId) as Segment;
            if (segment == null)
                return;
            List<double> sizes = GetPipeSegmentSizes(doc, segment);
            // A size already within tolerance of the diameter leaves the segment unchanged.
            if (sizes.Any(s => Math.Abs(s - pipe.Diameter) < SIZE_TOLERANCE))
                return;
            // Nominal, inner and outer diameters are all set to the pipe's diameter, and the size
            // is marked for both size lists and sizing.
            segment.AddSize(new MEPSize(pipe.Diameter, pipe.Diameter, pipe.Diameter, true, true));
            sizes.Add(pipe.Diameter);
            sizes.Sort();
        }

        private static void GetDuctSegmentSizes(Document doc, DuctShape shape, ref List<double> sizes)
        {
            // Reads the document's duct size settings for the given shape only.
            DuctSizes ductSizes = DuctSizeSettings.GetDuctSizeSettings(doc)[shape];
            // Appends nominal diameters to the caller's list, skipping exact duplicates, then
            // sorts the list.
            foreach (MEPSize size in ductSizes)
                if (!sizes.Contains(size.NominalDiameter))
                    sizes.Add(size.NominalDiameter);
            sizes.Sort();
        }

        private static void AddDuctSegmentSize(List<double> sizes, DuctShape shape, double size, ref DuctSizeSettings settings)
        {
            // Skips sizes within tolerance of one already listed. Adding the new size to the local
            // list keeps later calls on the same list from adding it twice.
            if (sizes.Any(s => Math.Abs(s - size) < SIZE_TOLERANCE))
                return;
            settings.AddSize(shape, new MEPSize(size, size, size, true, true));
            sizes.Add(size);
            sizes.Sort();
        }
    }
}
