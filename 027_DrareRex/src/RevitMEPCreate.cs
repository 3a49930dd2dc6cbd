/*
 * Replaces pipe, duct and cable tray elements in a Revit document with native MEP curves, and also
 * creates such curves directly from exchange records. The replace path reads an element's solids
 * through GetElementGeometrys and parses the first solid into a segment record. It then resolves
 * system type, level and segment type, and creates the curve between two endpoints placed half the
 * length either side of the record's centre. Finally it copies parameters across and deletes the
 * source element. The public Create overloads take records as given, convert their values with
 * ConvertUtility and may add insulation. Static size caches and a map from new element ids to
 * records are shared by every call and stay null until Init runs; callers need an open
 * transaction, as Revit requires for creating and deleting elements.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using BrabeRex;

namespace DrareRex
{
    internal partial class RevitMEPCreate
    {
        public RevitMEPCreate()
        {
        }

        /// <summary>
        /// Maps the integer id value of each pipe or duct built by the replace path to the record
        /// it was built from; cable trays and the public Create overloads add nothing here. Null
        /// until Init creates it.
        /// </summary>
        private static System.Collections.Generic.Dictionary<long, IFCExchangerData.FlowSegment> m_allFlowSegments = null;
        /// <summary>
        /// Sorted, duplicate-free nominal pipe diameters, loaded once by GetPipeSegmentSizes; an
        /// empty list means not loaded yet.
        /// </summary>
        private static System.Collections.Generic.List<double> m_pipeSizes = null;
        /// <summary>
        /// Rectangular duct sizes filled by GetDuctSegmentSizes the first time
        /// GetRectDuctSegmentSizes finds the list empty; the round list below works the same way.
        /// </summary>
        private static List<double> m_rectDuctSizes = null;
        private static List<double> m_roundDuctSizes = null;

        /// <summary>
        /// Tolerance used throughout to treat values as equal or zero: width against height,
        /// near-zero insulation thickness, point-to-face distance and dot products against world Z.
        /// </summary>
        private static double SIZE_TOLERANCE = 0.0001;

        /// <summary>
        /// Resets the shared state for a new run: each cache is created the first time and cleared
        /// afterwards, so sizes from an earlier document are reloaded lazily and the segment map
        /// starts empty. Must run before the replace paths, which use these collections without
        /// null checks.
        /// </summary>
        public static void Init()
        {
            if (m_allFlowSegments == null)
            {
                m_allFlowSegments = new System.Collections.Generic.Dictionary<long, IFCExchangerData.FlowSegment>();
            }
            else
            {
                m_allFlowSegments.Clear();
            }

            if (m_rectDuctSizes == null)
            {
                m_rectDuctSizes = new List<double>();
            }
            else
            {
                m_rectDuctSizes.Clear();
            }

            if (m_roundDuctSizes == null)
            {
                m_roundDuctSizes = new List<double>();
            }
            else
            {
                m_roundDuctSizes.Clear();
            }

            if (m_pipeSizes == null)
            {
                m_pipeSizes = new List<double>();
            }
            else
            {
                m_pipeSizes.Clear();
            }
        }

        /// <summary>
        /// Dispatches on the element's built-in category. An element that is not a duct, pipe or
        /// cable tray is left untouched and reported as false, as is any element whose replacement
        /// fails.
        /// </summary>
        public static bool ReplaceMEPSegments(Element ele)
        {
            bool replace = false;
            BuiltInCategory categoryEnum = ElemId.GetCategoryValue(ele.Category.Id);
            if (categoryEnum == BuiltInCategory.OST_DuctCurves) //duct
            {
                replace = ReplaceDuct(ele);
            }
            else if (categoryEnum == BuiltInCategory.OST_PipeCurves) //pipe
            {
                replace = ReplacePipe(ele);
            }
            else if (categoryEnum == BuiltInCategory.OST_CableTray) //cable tray
            {
                replace = ReplaceCableTray(ele);
            }

            return replace;
        }

        /// <summary>
        /// Reads the element's first solid and lets ParseInsulationSolid turn it into a pipe or
        /// duct insulation record. It hands that record to the matching setter and deletes the
        /// source element only once the setter succeeds. An element with no solid, a failed parse,
        /// an unrecognised record type or a failed setter returns false and stays in the document.
        /// </summary>
        public static bool SetMEPInsulation(Element ele)
        {
            Document doc = ele.Document;
            // Identity transform, so the solid is parsed in the coordinates the geometry was
            // returned in.
            Transform transform = Transform.Identity;
            List<Solid> solids = new List<Solid>();
            List<Mesh> meshs = new List<Mesh>();
            GetElementGeometrys(ele, solids, meshs);

            if(solids.Count == 0)
            {
                return false;
            }

            // Only the first solid is used; further solids and all meshes are ignored.
            Solid solid = solids[0];
            IFCExchangerData.FlowSegmentInsulation segmentInsulation = null;
            if(!ParseInsulationSolid(solid, transform, ref segmentInsulation))
            {
                return false;
            }

            // Exact runtime type comparison, so a subclass of either insulation type falls through
            // to the final else and returns false.
            if(segmentInsulation.GetType() == typeof(IFCExchangerData.PipeInsulation) )
            {
                if(!SetPipeInsulation(doc, segmentInsulation))
                {
                    return false;
                }
            }
            else if(segmentInsulation.GetType() == typeof(IFCExchangerData.DuctInsulation))
            {
                if (!SetDuctInsulation(doc, segmentInsulation))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Deleting as the last step means every earlier failure leaves the original element
            // intact.
            doc.Delete(ele.Id);

            return true;
        }

        /// <summary>
        /// Fills innerBox and outerBox through CalculateProfileOfSegment from a set of the
        /// element's solids keyed by surface area rounded to three decimals. Solids whose areas
        /// agree at that precision count as one, and only the first of them is kept.
        /// </summary>
        public static bool GetCableTrayInnerSpace(Element ele, ref IFCExchangerData.Box3D innerBox, ref IFCExchangerData.Box3D outerBox)
        {
            Document doc = ele.Document;
            Transform transform = Transform.Identity;
            List<Solid> solids = new List<Solid>();
            List<Mesh> meshs = new List<Mesh>();
            GetElementGeometrys(ele, solids, meshs);
            if (solids.Count == 0)
            {
                return false;
            }
            Dictionary<string, Solid> solidsDict = new Dictionary<string, Solid>();
            // A lone solid is always kept, whatever its face count.
            if(solids.Count == 1)
            {
                string key = solids[0].SurfaceArea.ToString("f3");
                solidsDict.Add(key, solids[0]);
            }
            else
            {
                foreach (Solid solid in solids)
                {
                    FaceArray faceArray = solid.Faces;
                    double surfaceArea = solid.SurfaceArea;
                    string solidKey = surfaceArea.ToString("f3");
                    // With several solids, only those with more than six faces are kept, so plain
                    // six-faced blocks are dropped. Example: areas 12.34567 and 12.3461 both give
                    // the key "12.346", so the second solid is skipped.
                    if(faceArray.Size > 6 && !solidsDict.ContainsKey(solidKey))
                    {
                        solidsDict.Add(solidKey, solid);
                    }
                }
            }
            
            // Reached when several solids were found but each had six faces or fewer.
            if (solidsDict.Count == 0)
            {
                return false;
            }
            return CalculateProfileOfSegment(solidsDict, ref innerBox, ref outerBox);
        }

        /// <summary>
        /// Replaces oldPipe with a native pipe built from a record parsed from its solid. Centre,
        /// length and diameter are passed to Revit without ConvertUtility, unlike the public
        /// overload. The record is then stored in m_allFlowSegments under the new pipe's id.
        /// </summary>
        private static bool CreatePipe(Document doc, Element oldPipe, IFCExchangerData.PipeSegment pipe)
        {
            PipingSystemType systemType = null;
            // The system type name is written onto the record before CreatePipeSystemType receives
            // it.
            pipe.MEPSystemType.Name = "IFC Piping System";
            if (!CreatePipeSystemType(doc, pipe, ref systemType))
            {
                return false;
            }

            ElementId typeId = systemType.Id;

            // Defaults to a level named Base Level at elevation zero; ParseElementLevel may then
            // overwrite these from the old element before SetLevel resolves a Level from the
            // record.
            pipe.Level.Elevation = 0;
            pipe.Level.Name = "Base Level";
            // ParseElementLevel takes a FlowSegment by ref, so the pipe goes through a base-typed
            // local. Changes to the object's members are seen through pipe, but a reassignment of
            // segment would not be.
            IFCExchangerData.FlowSegment segment = pipe;
            ParseElementLevel(oldPipe, ref segment);

            Level level = null;
            if (!SetLevel(doc, pipe, ref level))
            {
                return false;
            }

            ElementId levelId = level.Id;

            // A DirectShape source lends the name of its element type to the record's MEPType; any
            // other element class gets a fixed name.
            if (oldPipe.GetType() == typeof(DirectShape))
            {
                Element targetElement = doc.GetElement(((DirectShape)oldPipe).TypeId);
                pipe.MEPType.Name = targetElement.Name;
            }
            else
            {
                pipe.MEPType.Name = "BelviLix Piping";
            }

            PipeType pipeType = null;
            // CreatePipeType finds or duplicates the pipe type and passes the record to
            // CheckIfContainPipeSegmentSizes.
            if (!CreatePipeType(doc, pipe, ref pipeType))
            {
                return false;
            }

            IFCExchangerData.Point3D pp = pipe.CenterPoint;
            Autodesk.Revit.DB.XYZ center = new Autodesk.Revit.DB.XYZ(pp.X, pp.Y, pp.Z);
            BrabeRex.Vector3D direction = new BrabeRex.Vector3D(pipe.Direction.X, pipe.Direction.Y, pipe.Direction.Z);
            Autodesk.Revit.DB.XYZ transDirectionXYZ = new Autodesk.Revit.DB.XYZ(direction.X, direction.Y, direction.Z);
            // Each endpoint is the centre moved half the length along Direction, one back and one
            // forward. Example: centre (10,0,3), direction (1,0,0) and length 4 give (8,0,3) and
            // (12,0,3). A direction longer than unit length stretches the pipe by the same factor.
            Autodesk.Revit.DB.XYZ transEndPoint = center - transDirectionXYZ * pipe.Length / 2;
            Autodesk.Revit.DB.XYZ transNewEndPoint = center + transDirectionXYZ * pipe.Length / 2;
            Autodesk.Revit.DB.Plumbing.Pipe newPipe = Pipe.Create(doc, typeId, pipeType.Id, levelId, transEndPoint, transNewEndPoint);
            if (null == newPipe)
            {
                return false;
            }
            // Pipe.Create takes no size, so the diameter is set afterwards; if the parameter is
            // absent the pipe keeps its default size and the method still succeeds.
            Parameter diameterLengthParameter = newPipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
            if (diameterLengthParameter != null)
            {
                double diameterValue = pipe.Diameter;
                diameterLengthParameter.Set(diameterValue);
            }

            // Parameters are copied while the old element still exists to be read, then it is
            // deleted.
            CopyElementParameters(oldPipe, newPipe);
            doc.Delete(oldPipe.Id);
            // Dictionary.Add keys the record by the new element's id value, so the record parsed
            // from the old geometry can be found from the new pipe.
            m_allFlowSegments.Add(ElemId.GetValue(newPipe.Id), pipe);

            return true;
        }

        /// <summary>
        /// Creates a pipe directly from an exchange record, converting centre, length, diameter and
        /// insulation thickness with ConvertUtility. It adds insulation when the thickness is
        /// non-zero. It leaves the record's system type name and level as given, copies no
        /// parameters and does not touch m_allFlowSegments.
        /// </summary>
        public static bool CreatePipe(Document doc, IFCExchangerData.PipeSegment pipe)
        {
            PipingSystemType systemType = null;
            if (!CreatePipeSystemType(doc, pipe, ref systemType))
            {
                return false;
            }

            ElementId typeId = systemType.Id;

            Level level = null;
            if (!SetLevel(doc, pipe, ref level))
            {
                return false;
            }

            ElementId levelId = level.Id;

            PipeType pipeType = null;
            if (!CreatePipeType(doc, pipe, ref pipeType))
            {
                return false;
            }

            // Only the centre is converted; the direction vector is used as is, since it gives
            // orientation and not distance.
            Autodesk.Revit.DB.XYZ transStart = ConvertUtility.ConvertToInchXYZ(new BrabeRex.Point3D(pipe.CenterPoint.X, pipe.CenterPoint.Y, pipe.CenterPoint.Z));
            BrabeRex.Vector3D direction = new BrabeRex.Vector3D(pipe.Direction.X, pipe.Direction.Y, pipe.Direction.Z);
            Autodesk.Revit.DB.XYZ transDirectionXYZ = new Autodesk.Revit.DB.XYZ(direction.X, direction.Y, direction.Z);
            Autodesk.Revit.DB.XYZ transEndPoint = transStart - transDirectionXYZ * ConvertUtility.ConvertInchValue(pipe.Length) / 2;
            Autodesk.Revit.DB.XYZ transNewEndPoint = transStart + transDirectionXYZ * ConvertUtility.ConvertInchValue(pipe.Length) / 2;
            Autodesk.Revit.DB.Plumbing.Pipe newPipe = Pipe.Create(doc, typeId, pipeType.Id, levelId, transEndPoint, transNewEndPoint);
            if (null == newPipe)
            {
                return false;
            }
            Parameter diameterLengthParameter = newPipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
            if (diameterLengthParameter != null)
            {
                double diameterValue = ConvertUtility.ConvertInchValue(pipe.Diameter);
                diameterLengthParameter.Set(diameterValue);
            }

            // Insulation is added only when the converted thickness exceeds SIZE_TOLERANCE in
            // magnitude, so a zero or near-zero value leaves the pipe bare.
            double inuslationThickness = ConvertUtility.ConvertInchValue(pipe.InsulationThickness);
            if (Math.Abs(inuslationThickness) > SIZE_TOLERANCE)
            {
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                collector.OfClass(typeof(PipeInsulationType));
                IList<Element> list = collector.ToElements();
                Element type = null;
                foreach (Element item in list)
                {
                    // Case-insensitive match against existing pipe insulation type names; the
                    // first match wins.
                    if (string.Compare(item.Name, pipe.InsulationName, true) == 0)
                    {
                        type = item;
                        break;
                    }
                }
                if (type == null)
                {
                    // With no match, the first existing insulation type is duplicated under the
                    // record's name, and the loop body runs at most once. With no pipe insulation
                    // types at all the method returns false, but the pipe created above stays in
                    // the document.
                    foreach (Element item in list)
                    {
                        ElementType pipeInsulationType = (ElementType)item;
                        type = pipeInsulationType.Duplicate(pipe.InsulationName);
                        break;
                    }
                    if (type == null)
                    {
                        return false;
                    }
                }

                // Insulation is attached to the new pipe with the converted thickness.
                Autodesk.Revit.DB.Plumbing.PipeInsulation.Create(doc, newPipe.Id, type.Id, inuslationThickness);
            }

            return true;
        }

        /// <summary>
        /// Replaces oldDuct with a native duct in the same order as the pipe replacement.
        /// Rectangular records get width and height, which may be swapped after a regenerate when
        /// the new geometry does not meet adjustPoint. Round records get only a diameter, taken
        /// from Width.
        /// </summary>
        private static bool CreateDuct(Document doc, Element oldDuct, IFCExchangerData.DuctSegment duct, XYZ adjustPoint)
        {
            MechanicalSystemType systemType = null;
            // As for pipes, the system type name is written onto the record before
            // CreateDuctSystemType receives it.
            duct.MEPSystemType.Name = "IFC Duct System";
            if (!CreateDuctSystemType(doc, duct, ref systemType))
            {
                return false;
            }

            ElementId systemTypeId = systemType.Id;

            duct.Level.Elevation = 0;
            duct.Level.Name = "Base Level";
            IFCExchangerData.FlowSegment segment = duct;
            ParseElementLevel(oldDuct, ref segment);

            Level level = null;
            if (!SetLevel(doc, duct, ref level))
            {
                return false;
            }

            ElementId levelId = level.Id;
            // IsCircle chooses between rectangular sizing (width and height) and round sizing
            // (diameter) for the rest of the method.
            bool needWidthHeightValue = !duct.IsCircle;
            DuctType ductType = null;

            if (oldDuct.GetType() == typeof(DirectShape))
            {
                Element targetElement = doc.GetElement(((DirectShape)oldDuct).TypeId);
                duct.MEPType.Name = targetElement.Name;
            }
            else
            {
                // For sources that are not DirectShapes the type name follows the shape: the round
                // name, replaced by the rectangular one when width and height are needed.
                duct.MEPType.Name = "IFC Round Duct";
                if(needWidthHeightValue)
                {
                    duct.MEPType.Name = "IFC Rect Duct";
                }
            }

            // CreateDuctType receives the system type and level ids and is told whether the type
            // must carry width and height.
            if (!CreateDuctType(doc, duct, ref ductType, systemTypeId, levelId, needWidthHeightValue))
            {
                return false;
            }

            IFCExchangerData.Point3D pp = duct.CenterPoint;
            Autodesk.Revit.DB.XYZ center = new Autodesk.Revit.DB.XYZ(pp.X, pp.Y, pp.Z);
            IFCExchangerData.Vector3D direction = duct.Direction;
            Autodesk.Revit.DB.XYZ transDirectionXYZ = new Autodesk.Revit.DB.XYZ(direction.X, direction.Y, direction.Z);
            // Same centred endpoint construction as for pipes, with values left unconverted.
            Autodesk.Revit.DB.XYZ transEndPoint = center - transDirectionXYZ * duct.Length / 2;
            Autodesk.Revit.DB.XYZ transNewEndPoint = center + transDirectionXYZ * duct.Length / 2;
            Autodesk.Revit.DB.Mechanical.Duct newDuct = Duct.Create(doc, systemTypeId, ductType.Id, levelId, transEndPoint, transNewEndPoint);
            if (newDuct == null)
            {
                return false;
            }

            if (needWidthHeightValue)
            {
                Parameter diameterLengthParameter = newDuct.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
                if (diameterLengthParameter != null)
                {
                    double diameterValue = duct.Width;
                    diameterLengthParameter.Set(diameterValue);
                }

                Parameter heightLengthParameter = newDuct.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM);
                if (heightLengthParameter != null)
                {
                    double heightValue = duct.Height;
                    heightLengthParameter.Set(heightValue);
                }

                // Regenerate so the duct's geometry reflects the width and height just set before
                // NeedToPostAdjustWidthAndHeight reads its solid.
                doc.Regenerate();
                // When the point taken from the old geometry lies on no planar face of the new
                // duct, the stored width is written into the height parameter and the stored
                // height into the width parameter.
                if (NeedToPostAdjustWidthAndHeight(doc, newDuct, adjustPoint))
                {
                    if (diameterLengthParameter != null)
                    {
                       diameterLengthParameter.Set(duct.Height);
                    }
                    if(heightLengthParameter != null)
                    {
                       heightLengthParameter.Set(duct.Width);
                    }
                }
            }
            else
            {
                Parameter diameterParameter = newDuct.get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM);
                if (diameterParameter != null)
                {
                    // Round records store their diameter in Width.
                    double diameterValue = duct.Width;
                    diameterParameter.Set(diameterValue);
                }
            }

            // The replaced element's parameters are copied, then it is deleted and the record is
            // stored in the map under the new duct's id.
            CopyElementParameters(oldDuct, newDuct);
            doc.Delete(oldDuct.Id);
            m_allFlowSegments.Add(ElemId.GetValue(newDuct.Id), duct);

            return true;
        }

        /// <summary>
        /// Creates a duct directly from an exchange record with ConvertUtility conversion and
        /// optional insulation. CreateDuctType is always told width and height are needed, both
        /// parameters are set whenever present, and there is no round branch, swap check or
        /// parameter copy.
        /// </summary>
        public static bool CreateDuct(Document doc, IFCExchangerData.DuctSegment duct)
        {
            MechanicalSystemType systemType = null;
            if (!CreateDuctSystemType(doc, duct, ref systemType))
            {
                return false;
            }

            ElementId systemTypeId = systemType.Id;

            Level values = null;
            if (!SetLevel(doc, duct, ref values))
            {
                return false;
            }

            // typeId holds the level's id and is passed as the level argument to Duct.Create.
            ElementId typeId = values.Id;
            DuctType ductType = null;
            if (!CreateDuctType(doc, duct, ref ductType, systemTypeId, typeId, true))
            {
                return false;
            }

            IFCExchangerData.Point3D pp = duct.CenterPoint;
            BrabeRex.Point3D transStartPoint = new BrabeRex.Point3D(pp.X, pp.Y, pp.Z);

            XYZ center = ConvertUtility.ConvertToInchXYZ(transStartPoint);
            BrabeRex.Vector3D direction = new BrabeRex.Vector3D(duct.Direction.X, duct.Direction.Y, duct.Direction.Z);
            XYZ transDirectionXYZ = new XYZ(direction.X, direction.Y, direction.Z);
            // Endpoints lie half the converted length either side of the converted centre along
            // the unconverted direction.
            XYZ transEndPoint = center - transDirectionXYZ * ConvertUtility.ConvertInchValue(duct.Length) / 2;
            XYZ transNewEndPoint = center + transDirectionXYZ * ConvertUtility.ConvertInchValue(duct.Length) / 2;
            Autodesk.Revit.DB.Mechanical.Duct newDuct = Duct.Create(doc, systemTypeId, ductType.Id, typeId, transEndPoint, transNewEndPoint);
            if (newDuct == null)
            {
                return false;
            }
            Parameter parameter = newDuct.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
            if (parameter != null)
            {
                double widthValue = ConvertUtility.ConvertInchValue(duct.Width);
                parameter.Set(widthValue);
            }
            parameter = newDuct.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM);
            if (parameter != null)
            {
                double heightValue = ConvertUtility.ConvertInchValue(duct.Height);
                parameter.Set(heightValue);
            }

            double insulationThicknessValue = ConvertUtility.ConvertInchValue(duct.InsulationThickness);
            // Mirrors the pipe insulation block: case-insensitive match, else duplicate the first
            // duct insulation type under the record's name. Otherwise it returns false after the
            // duct already exists.
            if (Math.Abs(insulationThicknessValue) > SIZE_TOLERANCE)
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc);
                filteredElementCollector.OfClass(typeof(DuctInsulationType));
                IList<Element> list = filteredElementCollector.ToElements();
                Element type = null;
                foreach (Element item in list)
                {
                    if (string.Compare(item.Name, duct.InsulationName, true) == 0)
                    {
                        type = item;
                        break;
                    }
                }
                if (type == null)
                {
                    foreach (Element item in list)
                    {
                        ElementType insulationType = (ElementType)item;
                        type = insulationType.Duplicate(duct.InsulationName);
                        break;
                    }
                    if (type == null)
                    {
                        return false;
                    }
                }
                Autodesk.Revit.DB.Mechanical.DuctInsulation.Create(doc, newDuct.Id, type.Id, insulationThicknessValue);
            }

            return true;
        }

        /// <summary>
        /// Replaces a cable tray element in the same order as ducts, but with no system type, no
        /// round case and no entry in m_allFlowSegments. adjustPoint is only read here.
        /// </summary>
        private static bool CreateCableTray(Document doc, Element oldCableTray, IFCExchangerData.CabletraySegment cable, ref XYZ adjustPoint)
        {
            cable.Level.Elevation = 0;
            cable.Level.Name = "Base Level";
            IFCExchangerData.FlowSegment segment = cable;
            ParseElementLevel(oldCableTray, ref segment);

            Level level = null;
            if (!SetLevel(doc, cable, ref level))
            {
                return false;
            }

            // typeId holds the level's id and is passed as the last argument to CableTray.Create.
            ElementId typeId = level.Id;
            CableTrayType cableTrayType = null;
            if (oldCableTray.GetType() == typeof(DirectShape))
            {
                Element targetElement = doc.GetElement(((DirectShape)oldCableTray).TypeId);
                cable.MEPType.Name = targetElement.Name;
            }
            else
            {
                cable.MEPType.Name = "IFC Cable Tray";
            }

            // CreateCableTrayType resolves the tray type from the record, whose MEPType name was
            // set just above.
            if (!CreateCableTrayType(doc, cable, ref cableTrayType))
            {
                return false;
            }

            IFCExchangerData.Point3D pp = cable.CenterPoint;
            XYZ center = new XYZ(pp.X, pp.Y, pp.Z);
            BrabeRex.Vector3D direction = new BrabeRex.Vector3D(cable.Direction.X, cable.Direction.Y, cable.Direction.Z);
            XYZ transDirectionXYZ = new XYZ(direction.X, direction.Y, direction.Z);
            // Centred endpoints as for pipes and ducts, unconverted.
            XYZ transEndPoint = center - transDirectionXYZ * cable.Length / 2;
            XYZ transNewEndPoint = center + transDirectionXYZ * cable.Length / 2;
            CableTray newCableTray = CableTray.Create(doc, cableTrayType.Id, transEndPoint, transNewEndPoint, typeId);
            if (null == newCableTray)
            {
                return false;
            }
            Parameter widthParameter = newCableTray.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM);
            if (widthParameter != null)
            {
                double widthValue = cable.Width;
                widthParameter.Set(widthValue);
            }

            Parameter heightParameter = newCableTray.get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM);
            if (heightParameter != null)
            {
                double heightValue = cable.Height;
                heightParameter.Set(heightValue);
            }

            // Regenerate before the swap check reads the new tray's solid; with a null adjustPoint
            // the check returns false at once.
            doc.Regenerate();
            if (NeedToPostAdjustWidthAndHeight(doc, newCableTray, adjustPoint))
            {
                if (widthParameter != null)
                {
                    // Swap: the stored height goes into the width parameter and the stored width
                    // into the height parameter.
                    widthParameter.Set(cable.Height);
                }
                if (heightParameter != null)
                {
                    heightParameter.Set(cable.Width);
                }
            }

            // Parameters are copied while the source still exists, then it is deleted.
            CopyElementParameters(oldCableTray, newCableTray);
            doc.Delete(oldCableTray.Id);
            return true;
        }

        /// <summary>
        /// Creates a cable tray from an exchange record, converting centre, length, width and
        /// height with ConvertUtility. No system type, insulation, parameter copy or swap check is
        /// involved.
        /// </summary>
        public static bool CreateCableTray(Document doc, IFCExchangerData.CabletraySegment cable)
        {
            Level level = null;
            if (!SetLevel(doc, cable, ref level))
            {
                return false;
            }

            ElementId typeId = level.Id;
            CableTrayType cableTrayType = null;
            if (!CreateCableTrayType(doc, cable, ref cableTrayType))
            {
                return false;
            }

            IFCExchangerData.Point3D pp = cable.CenterPoint;
            BrabeRex.Point3D transStartPoint = new BrabeRex.Point3D(pp.X, pp.Y, pp.Z);

            XYZ center = ConvertUtility.ConvertToInchXYZ(transStartPoint);
            BrabeRex.Vector3D direction = new BrabeRex.Vector3D(cable.Direction.X, cable.Direction.Y, cable.Direction.Z);
            XYZ transDirectionXYZ = new XYZ(direction.X, direction.Y, direction.Z);
            XYZ transEndPoint = center - transDirectionXYZ * ConvertUtility.ConvertInchValue(cable.Length) / 2;
            XYZ transNewEndPoint = center + transDirectionXYZ * ConvertUtility.ConvertInchValue(cable.Length) / 2;
            CableTray newCableTray = CableTray.Create(doc, cableTrayType.Id, transEndPoint, transNewEndPoint, typeId);
            if (null == newCableTray)
            {
                return false;
            }
            Parameter parameter = newCableTray.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM);
            if (parameter != null)
            {
                double widthValue = ConvertUtility.ConvertInchValue(cable.Width);
                parameter.Set(widthValue);
            }
            parameter = newCableTray.get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM);
            if (parameter != null)
            {
                double heightValue = ConvertUtility.ConvertInchValue(cable.Height);
                parameter.Set(heightValue);
            }

            return true;
        }

        /// <summary>
        /// Deletes every DirectShape in the document whose category is pipe, duct or cable tray.
        /// Native pipes, ducts and trays are not DirectShapes, so they remain.
        /// </summary>
        public static void EraseMEPSegments(Document doc)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc);
            ElementCategoryFilter Pipefilter = new ElementCategoryFilter(BuiltInCategory.OST_PipeCurves);
            ElementCategoryFilter DuctFilter = new ElementCategoryFilter(BuiltInCategory.OST_DuctCurves);
            ElementCategoryFilter CableTrayFilter = new ElementCategoryFilter(BuiltInCategory.OST_CableTray);
            List<ElementFilter> list = new List<ElementFilter>();
            list.Add(Pipefilter);
            list.Add(DuctFilter);
            list.Add(CableTrayFilter);

            // Chained WherePasses calls combine as AND: the category must be in the OR set and the
            // class must be DirectShape.
            LogicalOrFilter OrFilter = new LogicalOrFilter(list);
            ElementClassFilter filter = new ElementClassFilter(typeof(DirectShape));

            // ToElements builds the whole list before the loop, so deleting inside the loop does
            // not alter what is being iterated.
            foreach (Element item in filteredElementCollector.WherePasses(OrFilter).WherePasses(filter).ToElements())
            {
                doc.Delete(item.Id);
            }
        }

        /// <summary>
        /// Appends to the caller's lists, without clearing them, every solid with at least one face
        /// and every mesh with at least one triangle at fine detail. It looks one level into
        /// geometry instances; geometry nested deeper is not collected. A null element or null
        /// geometry leaves both lists unchanged.
        /// </summary>
        public static void GetElementGeometrys(Element ele, List<Solid> retSolids, List<Mesh> retMeshs)
        {
            if (ele == null)
            {
                return;
            }

            Options options = new Options();
            options.ComputeReferences = true;
            options.DetailLevel = ViewDetailLevel.Fine;
            GeometryElement geometryElement = ele.get_Geometry(options);

            if (geometryElement == null)
            {
                return;
            }

            foreach (GeometryObject geometryObject in geometryElement)
            {
                // Exact runtime type checks: only objects whose type is exactly Mesh or Solid
                // match here, and anything else is tried as a GeometryInstance.
                if (geometryObject.GetType() == typeof(Mesh))
                {
                    Mesh mesh = geometryObject as Mesh;
                    if (mesh != null && mesh.NumTriangles > 0)
                    {
                        retMeshs.Add(mesh);
                    }
                }
                else if (geometryObject.GetType() == typeof(Solid))
                {
                    Solid solid = geometryObject as Solid;
                    // Solids without faces are skipped so callers can take retSolids[0] as real
                    // geometry.
                    if (!solid.Faces.IsEmpty)
                    {
                        retSolids.Add(solid);
                    }
                }
                else
                {
                    GeometryInstance geometryInstance = geometryObject as GeometryInstance;
                    if (geometryInstance != null)
                    {
                        try
                        {
                            // GetInstanceGeometry returns the instance's geometry with its
                            // transform applied, so these objects are in the same coordinates as
                            // the directly held ones.
                            foreach (GeometryObject geoObj in geometryInstance.GetInstanceGeometry())
                            {
                                if (geoObj.GetType() == typeof(Mesh))
                                {
                                    Mesh mesh = geoObj as Mesh;
                                    if (mesh != null && mesh.NumTriangles > 0)
                                    {
                                        retMeshs.Add(mesh);
                                    }
                                }
                                else if (geoObj.GetType() == typeof(Solid))
                                {
                                    Solid solid = geoObj as Solid;
                                    if (!solid.Faces.IsEmpty)
                                    {
                                        retSolids.Add(solid);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // An exception while reading one instance skips the rest of that
                            // instance and moves on; anything already added from it stays in the
                            // lists.
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries the solid-based parse first. On failure it fits a tilted box around all the
        /// element's points and takes the box axis that is clearly longest as the pipe axis, the
        /// box centre as the centre and a cross-section side as the diameter.
        /// </summary>
        public static bool ParsePipeElement(Element ele, ref IFCExchangerData.PipeSegment pipe)
        {
            if(ParsePipeElementBySolid(ele, ref pipe))
            {
                return true;
            }

            IFCExchangerData.Box3D box3d = new IFCExchangerData.Box3D();
            if (!GetElementTiltBox(ele, ref box3d))
            {
                return false;
            }

            IFCExchangerData.Vector3D revitDirection = new IFCExchangerData.Vector3D();
            double width = box3d.Width;
            // An axis counts as the length only if it exceeds both others by more than 10%.
            // Example: a 10 x 2 x 2 box gives length 10 along AxisX and diameter 2. A 10 x 9.5 x 2
            // box fails, since 10 is not above 9.5 * 1.1 = 10.45 and 9.5 is not above 11.
            double width1 = width * 1.1;
            double length = box3d.Length;
            double diameter;
            double length1;
            if (length > width1 && length > box3d.Height * 1.1)
            {
                length1 = length;
                diameter = width;
                revitDirection = box3d.AxisX;
            }
            else
            {
                double length2 = length * 1.1;
                if (width > length2 && width > box3d.Height * 1.1)
                {
                    length1 = width;
                    diameter = length;
                    revitDirection = box3d.AxisY;
                }
                else
                {
                    // When the Z extent is longest, the diameter still comes from Width.
                    double height = box3d.Height;
                    if(height > width1 && height > length2)
                    {
                        length1 = height;
                        diameter = width;
                        revitDirection = box3d.AxisZ;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // A new record replaces whatever pipe referred to; Diameter is set through the local
            // and the other values through pipe, both naming the same object.
            IFCExchangerData.PipeSegment flowSegment = new IFCExchangerData.PipeSegment();
            pipe = flowSegment;
            flowSegment.Diameter = diameter;
            pipe.Length = length1;
            pipe.CenterPoint = box3d.CenterPoint;
            pipe.Direction = revitDirection;
            return true;
        }

        /// <summary>
        /// Gathers points from the tessellated edges of every solid and from the three vertices of
        /// every mesh triangle, then returns the result of TiltBoxUtils.GetTiltBoxInfo on them.
        /// Shared corners are added once for each edge or triangle they belong to, so the list
        /// holds repeats.
        /// </summary>
        public static bool GetElementTiltBox(Element ele, ref IFCExchangerData.Box3D box3d)
        {
            IFCExchangerData.Point3D point3D;
            List<IFCExchangerData.Point3D> point3Ds = null;
            List<Solid> retSolids = new List<Solid>();
            List<Mesh> retMeshs = new List<Mesh>();
            GetElementGeometrys(ele, retSolids, retMeshs);

            point3Ds = new List<IFCExchangerData.Point3D>();
            foreach (Solid retSolid in retSolids)
            {
                foreach (Edge edge in retSolid.Edges)
                {
                    foreach (Autodesk.Revit.DB.XYZ edgePoint in edge.Tessellate())
                    {
                        point3D = new IFCExchangerData.Point3D(edgePoint.X, edgePoint.Y, edgePoint.Z);
                        point3Ds.Add(point3D);
                    }
                }
            }
            foreach (Mesh retMesh in retMeshs)
            {
                int i = 0;
                // The guard keeps the do-while from reading triangle 0 of an empty mesh.
                if (0 < retMesh.NumTriangles)
                {
                    do
                    {
                        MeshTriangle triangle = retMesh.get_Triangle(i);
                        Autodesk.Revit.DB.XYZ v0 = triangle.get_Vertex(0);
                        Autodesk.Revit.DB.XYZ v1 = triangle.get_Vertex(1);
                        Autodesk.Revit.DB.XYZ v2 = triangle.get_Vertex(2);
                        IFCExchangerData.Point3D point3D1 = new IFCExchangerData.Point3D(v0.X, v0.Y, v0.Z);
                        point3Ds.Add(point3D1);
                        IFCExchangerData.Point3D point2 = new IFCExchangerData.Point3D(v1.X, v1.Y, v1.Z);
                        point3Ds.Add(point2);
                        IFCExchangerData.Point3D point3 = new IFCExchangerData.Point3D(v2.X, v2.Y, v2.Z);
                        point3Ds.Add(point3);
                        i++;
                    }
                    while (i < retMesh.NumTriangles);
                }
            }

            return IFCExchanger.TiltBoxUtils.GetTiltBoxInfo(ref point3Ds, ref box3d);
        }

        /// <summary>
        /// Only the first solid is passed to ParsePipeSolid, with no transform; meshes are ignored
        /// and no solid means false.
        /// </summary>
        public static bool ParsePipeElementBySolid(Element ele, ref IFCExchangerData.PipeSegment pipe)
        {
            List<Solid> retSolids = new List<Solid>();
            List<Mesh> retMeshs = new List<Mesh>();
            GetElementGeometrys(ele, retSolids, retMeshs);

            if (retSolids.Count == 0)
            {
                return false;
            }

            if (ParsePipeSolid(retSolids[0], ref pipe, null))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// As for pipes, the first solid goes to ParseCableTraySolid with no transform, and
        /// adjuctPoint is passed through by ref for it to fill.
        /// </summary>
        public static bool ParseCableTrayElementBySolid(Element ele, ref IFCExchangerData.CabletraySegment cable, ref XYZ adjuctPoint)
        {
            List<Solid> retSolids = new List<Solid>();
            List<Mesh> retMeshs = new List<Mesh>();
            GetElementGeometrys(ele, retSolids, retMeshs);

            if (retSolids.Count == 0)
            {
                return false;
            }

            if (ParseCableTraySolid(retSolids[0], ref cable, ref adjuctPoint, null))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first solid goes to ParseDuctSolid with no transform; adjustPoint is passed through
        /// by ref and later drives the width and height swap in CreateDuct.
        /// </summary>
        public static bool ParseDuctElementBySolid(Element ele, ref IFCExchangerData.DuctSegment duct, ref XYZ adjustPoint)
        {
            List<Solid> retSolids = new List<Solid>();
            List<Mesh> retMeshs = new List<Mesh>();
            GetElementGeometrys(ele, retSolids, retMeshs);

            if (retSolids.Count == 0)
            {
                return false;
            }

            if (ParseDuctSolid(retSolids[0], ref duct, ref adjustPoint, null))
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Looks for a pipe type named IFC Pipe Type, ignoring case. If none exists, it duplicates
        /// the first pipe type the collector yields under that name. The type name is fixed and
        /// does not depend on the record.
        /// </summary>
        private static bool CreatePipeType(Document doc, IFCExchangerData.PipeSegment pipe, ref PipeType pipeType)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc);
            filteredElementCollector.OfCategory(BuiltInCategory.OST_PipeCurves);
            filteredElementCollector.OfClass(typeof(PipeType));
            string strTypeName = "IFC Pipe Type";
            foreach (Element element in filteredElementCollector)
            {
                if (string.Compare(element.Name, strTypeName, true) == 0)
                {
                    pipeType = (PipeType)element;
                    break;
                }
            }

            if (pipeType == null)
            {
                // The duplicate is a copy of whichever pipe type the collector yields first.
                pipeType = (PipeType)((ElementType)filteredElementCollector.FirstElement()).Duplicate(strTypeName);
                if (pipeType == null)
                {
                    return false;
                }
            }

            // Runs for both found and newly duplicated types, with the type's routing preference
            // manager and the record.
            CheckIfContainPipeSegmentSizes(pipeType.RoutingPreferenceManager, pipe, doc);

            return true;
        }

        /// <summary>
        /// Parse, then create. A failed parse returns false without touching the document, and
        /// deletion happens only inside a successful CreatePipe.
        /// </summary>
        private static bool ReplacePipe(Element ele)
        {
            IFCExchangerData.PipeSegment pipe = null;
            Document doc = ele.Document;
            pipe = null;
            if (!ParsePipeElementBySolid(ele, ref pipe))
            {
                return false;
            }

            if (!CreatePipe(doc, ele, pipe))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// adjustPoint starts null and may be filled by the duct parse; CreateDuct then uses it to
        /// decide whether width and height need swapping.
        /// </summary>
        private static bool ReplaceDuct(Element ele)
        {
            IFCExchangerData.DuctSegment duct = null;
            XYZ adjustPoint = null;
            adjustPoint = null;
            Document doc = ele.Document;
            duct = null;
            adjustPoint = null;
            if (!ParseDuctElementBySolid(ele, ref duct, ref adjustPoint))
            {
                return false;
            }

            if (!CreateDuct(doc, ele, duct, adjustPoint))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same flow as ReplaceDuct: adjuctPoint may be filled by the parse and is then read by
        /// CreateCableTray for its swap check.
        /// </summary>
        private static bool ReplaceCableTray(Element ele)
        {
            IFCExchangerData.CabletraySegment cable = null;
            Document doc;
            XYZ adjuctPoint = null;
            doc = ele.Document;
            cable = null;
            adjuctPoint = null;

            if (!ParseCableTrayElementBySolid(ele, ref cable, ref adjuctPoint))
            {
                return false;
            }

            if (!CreateCableTray(doc, ele, cable, ref adjuctPoint))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Derives a rectangular cable tray record from a solid. A box computed from the solid's
        /// points gives the centre, and the direction and face helpers give the axis, length,
        /// cross-section sizes and their direction vectors. An optional transform maps the centre,
        /// axis and adjust point afterwards.
        /// </summary>
        private static bool ParseRectangularCableTraySolid(Solid solid, ref IFCExchangerData.CabletraySegment cabletray, ref XYZ adjustPoint, Transform transform)
        {
            List<IFCExchangerData.Point3D> list = new List<IFCExchangerData.Point3D>();
            GetSolidPoints(solid, ref list);

            IFCExchangerData.Box3D oriBox3d = new IFCExchangerData.Box3D();
            if (!CalculateProfileInfoOfPoints(list, ref oriBox3d))
            {
                return false;
            }

            // dir is filled by CalculateProfileInfoOfDirection and may be changed again by
            // CalculateProfileInfoOfFace, which also takes it by ref.
            XYZ dir = null;
            List<XYZ> planeXYZ = new List<XYZ>();
            CalculateProfileInfoOfDirection(solid, ref dir, ref planeXYZ);

            double length = 0;
            XYZ center = new XYZ(oriBox3d.CenterPoint.X, oriBox3d.CenterPoint.Y, oriBox3d.CenterPoint.Z);
            double width = 0;
            double height = 0;
            XYZ faceCenter = null;
            XYZ widthDir = null;
            XYZ heightDir = null;
            XYZ refDir = null;
            if (!CalculateProfileInfoOfFace(oriBox3d, planeXYZ, true, ref length, ref width, ref height, ref faceCenter, ref widthDir, ref heightDir, ref dir, ref refDir))
            {
                return false;
            }

            cabletray = new IFCExchangerData.CabletraySegment(false);
            // When NeedToAdjustWidthAndHeight holds, the face's width and height are swapped
            // together with their direction vectors; otherwise they are kept as measured.
            if(NeedToAdjustWidthAndHeight(oriBox3d, dir, refDir, transform))
            {
                cabletray.Width = height;
                cabletray.Height = width;
                IFCExchangerData.Vector3D widthdirPoint3D = new IFCExchangerData.Vector3D(heightDir.X, heightDir.Y, heightDir.Z);
                cabletray.WidthDir = widthdirPoint3D;
                IFCExchangerData.Vector3D heightDirPoint3D = new IFCExchangerData.Vector3D(widthDir.X, widthDir.Y, widthDir.Z);
                cabletray.HeightDir = heightDirPoint3D;
            }
            else
            {
                cabletray.Width = width;
                cabletray.Height = height;
                IFCExchangerData.Vector3D widthdirPoint3D = new IFCExchangerData.Vector3D(widthDir.X, widthDir.Y, widthDir.Z);
                cabletray.WidthDir = widthdirPoint3D;
                IFCExchangerData.Vector3D heightDirPoint3D = new IFCExchangerData.Vector3D(heightDir.X, heightDir.Y, heightDir.Z);
                cabletray.HeightDir = heightDirPoint3D;
            }

            // A point for the later swap check is recorded only for non-square trays whose axis
            // passes CalculateIfNeedToConvert against world Z. Otherwise adjustPoint is left as
            // the caller passed it. The first collected point of the solid is used, mapped by the
            // transform when one is given.
            if(CalculateIfNeedToConvert(dir, XYZ.BasisZ) && Math.Abs(cabletray.Width - cabletray.Height) > SIZE_TOLERANCE)
            {
                IFCExchangerData.Point3D firstPoint = list[0];

                XYZ xyz2 = new XYZ(firstPoint.X, firstPoint.Y, firstPoint.Z);
                adjustPoint = xyz2;
                if (transform != null)
                {
                    adjustPoint = transform.OfPoint(xyz2);
                }
            }

            cabletray.Length = length;
            // Centre and axis are mapped only after the face analysis, which worked in the solid's
            // own coordinates.
            if (transform != null)
            {
                center = transform.OfPoint(center);
                dir = transform.OfVector(dir);
            }

            IFCExchangerData.Point3D point = new IFCExchangerData.Point3D(center.X, center.Y, center.Z);
            cabletray.CenterPoint = point;

            IFCExchangerData.Vector3D vector3D = new IFCExchangerData.Vector3D(dir.X, dir.Y, dir.Z);
            cabletray.Direction = vector3D;


            return true;
        }

        /// <summary>
        /// Returns true only when the box's width and height differ by at least the tolerance, the
        /// transformed axis fails CalculateIfNeedToConvert against world Z, and the transformed
        /// refDir has a Z component of at least the tolerance. Example: refDir (0,0,1) gives a dot
        /// product of 1 and allows the swap; refDir (1,0,0) gives 0 and returns false.
        /// </summary>
        private static bool NeedToAdjustWidthAndHeight(IFCExchangerData.Box3D box3d, XYZ dir, XYZ refDir, Transform transform)
        {
            if(Math.Abs(box3d.Width - box3d.Height) < SIZE_TOLERANCE)
            {
                return false;
            }

            // dir and refDir are local parameters, so reassigning them here leaves the caller's
            // vectors unchanged.
            if(transform != null)
            {
                dir = transform.OfVector(dir);
                refDir = transform.OfVector(refDir);
            }

            if (CalculateIfNeedToConvert(dir, XYZ.BasisZ))
            {
                return false;
            }

            if (Math.Abs(refDir.DotProduct(XYZ.BasisZ)) < SIZE_TOLERANCE)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when adjustPoint is not within tolerance of any planar face of the
        /// element's first solid that it projects onto, including when it projects onto none. A
        /// null adjustPoint, no solids, or any planar face within tolerance all give false.
        /// </summary>
        private static bool NeedToPostAdjustWidthAndHeight(Document doc, Element ele, XYZ adjustPoint)
        {
            if(adjustPoint == null)
            {
                return false;
            }
            List<Solid> retSolids = new List<Solid>();
            List<Mesh> retMeshs = new List<Mesh>();
            GetElementGeometrys(ele, retSolids, retMeshs);
            if (retSolids.Count == 0)
            {
                return false;
            }

            FaceArray faceArray = retSolids[0].Faces;
            int faceSize = faceArray.Size;
            List<XYZ> planeXYZ = new List<XYZ>();
            bool apart = false;
            foreach (Face face in faceArray)
            {
                if (face.GetType() != typeof(PlanarFace))
                {
                    continue;
                }

                PlanarFace planarFace = (PlanarFace)face;
                // Project returns null when the point does not project onto the face; such faces
                // are skipped.
                IntersectionResult result = face.Project(adjustPoint);
                if (result == null)
                {
                    continue;
                }

                if (result.Distance < SIZE_TOLERANCE)
                {
                    apart = true;
                    break;
                }
            }

            if (apart)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads rectangular duct sizes at most once per Init while the list stays non-empty.
        /// Because the test is Count == 0, a document with no rectangular sizes is queried again on
        /// every call.
        /// </summary>
        private static List<double> GetRectDuctSegmentSizes(Document doc)
        {
            if (m_rectDuctSizes.Count == 0)
            {
                GetDuctSegmentSizes(doc, DuctShape.Rectangular, ref m_rectDuctSizes);
            }

            return m_rectDuctSizes;
        }

        /// <summary>
        /// Same lazy load for round duct sizes, into its own cache.
        /// </summary>
        private static List<double> GetRoundDuctSegmentSizes(Document doc)
        {
            if (m_roundDuctSizes.Count == 0)
            {
                GetDuctSegmentSizes(doc, DuctShape.Round, ref m_roundDuctSizes);
            }

            return m_roundDuctSizes;
        }

        /// <summary>
        /// Loads nominal diameters from the first segment seen after Init, removing repeats through
        /// a HashSet and sorting ascending. Example: nominals 0.5, 0.25 and 0.5 give [0.25, 0.5].
        /// Later calls return the cached list even for a different segment.
        /// </summary>
        private static List<double> GetPipeSegmentSizes(Document doc, Segment segment)
        {
            if (m_pipeSizes.Count == 0)
            {
                HashSet<double> allSizes = new HashSet<double>();

                foreach (MEPSize item in segment.GetSizes())
                {
                    allSizes.Add(item.NominalDiameter);
                }

                // A new list object replaces the cached one, so a caller still holding the old
                // empty list does not see the loaded sizes.
                m_pipeSizes = new List<double>(allSizes);

                m_pipeSizes.Sort();
            }

            return m_pipeSizes;
        }

        /// <summary>
        /// Passes the record's sizes and the document's duct size settings to AddDuctSegmentSize.
        /// Rectangular records send width and height against the rectangular list. Round records
        /// send Width alone against the round list. The routing preference manager argument is not
        /// read here.
        /// </summary>
        private static void CheckIfContainDuctSegmentSizes(RoutingPreferenceManager rpm, IFCExchangerData.DuctSegment duct, Document doc)
        {
            DuctSizeSettings dsc = null;
            List<double> sizeList = null;
            dsc = DuctSizeSettings.GetDuctSizeSettings(doc);

            if (!duct.IsCircle)
            {
                sizeList = GetRectDuctSegmentSizes(doc);
                AddDuctSegmentSize(sizeList, DuctShape.Rectangular, duct.Width, ref dsc);
                AddDuctSegmentSize(sizeList, DuctShape.Rectangular, duct.Height, ref dsc);
            }
            else
            {
                AddDuctSegmentSize(GetRoundDuctSegmentSizes(doc), DuctShape.Round, duct.Width, ref dsc);
            }
        }
    }
}
