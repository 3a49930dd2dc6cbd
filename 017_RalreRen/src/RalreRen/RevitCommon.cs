/*
 * Supplies the static geometry, height-range, connector-walk and filter helpers that Revit
 * clearance and clash checks call. Most methods take an optional link Transform and move linked
 * coordinates into host coordinates, either with Transform.OfPoint or with GetBoundingBoxCoor,
 * before comparing anything. A region's height range is resolved in stages:
 * GetBottomAndTopOffsetForTargetRegionObject picks a per-type helper, then applies a level lookup
 * and roof clipping. Shared state lives in public static fields; HasLoadSHModule, once cleared,
 * stays off for the process. SafeDeleteElementIds and the model-curve creators need the caller's
 * open transaction, while GetExteriorWallCurves opens its own changes and rolls them all back.
 */
#region Using Directives
using System;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using RalreRen;
using System.Collections.Generic;
using System.IO;
using BelviLixPluginsClashSHCommonData;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
#endregion

namespace RalreRen
{
    public partial class RevitCommon
    {
        /// <summary>
        /// Public mutable static, so a change made by any caller is seen by every later user of the
        /// class in the same process.
        /// </summary>
        public static double MaxClearanceHeight = 99999.0;   //最大清除高度
        /// <summary>
        /// Revit's internal length unit is the foot, so 0.00328 here is about one millimetre
        /// (0.00328 × 304.8 ≈ 1.0).
        /// </summary>
        public static double ShortLineTol = 0.00328;   //排序用的短路阀, 单位为 feet

        /// <summary>
        /// GetExteriorWallCurves uses this as the duplicate-table key for walls of the host
        /// document. Walls found inside links are keyed by their link instance's UniqueId instead,
        /// so this value must not equal any such UniqueId.
        /// </summary>
        public static string CurrentProjectId = "Current";   //当前选择项目Id

        /// <summary>
        /// Process-wide static flag; no method in this class resets it.
        /// </summary>
        public static bool IsClearance = false;   //是否为净空检查

        /// <summary>
        /// Starts true. The SH related-ids lookup below sets it false when its external call raises
        /// FileNotFoundException. From then on, that lookup returns false at once without retrying,
        /// for the rest of the process.
        /// </summary>
        public static bool HasLoadSHModule = true;   //是否已经装载了SH模块

        /// <summary>
        /// (生成防护层时需要)判断楼板是否过高(过高就认为是不用生成防护层的)或者过低(认为是异常情况, 也不需要处理的)
        /// </summary>
        /// <param name="levelHeight">本层高度</param>
        /// <param name="topHeightOfFloor">楼板顶边高度(通常是板的底标高+板的厚度)</param>
        /// <param name="highestRiseFloor">允许的最大升板高度</param>
        /// <param name="lowestFallFloor">允许的最大降板高度</param>
        /// <returns>返回为true表示为正常层; 返回为false认为是异常层或者不用处理的层</returns>
        public static bool IsRiseOrFallFloor(double levelHeight, double topHeightOfFloor, double highestRiseFloor, double lowestFallFloor)
        {
            // Offset of the slab top from the level: positive means a raised slab, negative a
            // dropped one. Example: level 10.0, top 9.5, lowestFallFloor 0.6 and highestRiseFloor
            // 0.3 give −0.5, which lies in [−0.6, 0.3], so the floor counts as normal.
            double heightOffset = topHeightOfFloor - levelHeight;

            // Both bounds are inclusive and widened by 1e-6, so an offset exactly at the allowed
            // rise or drop still passes after rounding. lowestFallFloor is passed as a positive
            // depth and negated here.
            if (heightOffset >= - lowestFallFloor - 1e-6 && heightOffset <= highestRiseFloor + 1e-6)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false in one case only: the floor's box height equals its default thickness
        /// within 0.001, and its height-above-level and level-offset parameters are not both zero.
        /// Every other combination reports a slope. All three built-in parameters are read with
        /// get_Parameter(...).AsDouble(), so the floor must carry them.
        /// </summary>
        public static bool IsSlopeFloor(Floor floor, Transform linkTrans)
        {
            // Set to 1 when both height parameters read as zero and to 0 otherwise; it takes no
            // other values.
            int bRetSlopeFloor;
            BoundingBoxXYZ boxXYZ = RevitCommon.ElementBoundingBox(floor, linkTrans);
            double thickness = floor.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).AsDouble();
            // Box height in the host frame, after ElementBoundingBox has applied the link
            // transform; for a flat slab it equals the thickness. Example: thickness 0.5 and a box
            // from Z 10.0 to 10.5 give 0.5, so bSameThickness is true.
            double boxHeight = Math.Abs((boxXYZ.Max.Z - boxXYZ.Min.Z));
            bool bSameThickness = Math.Abs((thickness - boxHeight)) < 0.001;
            double heightAboveLevel = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();
            double levelOffset = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_LEVEL_OFFSET_PARAM).AsDouble();
            // 1.0E-07 treats rounding noise as zero. When both values are zero the flag is set,
            // and that alone makes the method return true, whatever the thickness comparison gave.
            if (Math.Abs(heightAboveLevel) < 1.0E-07 && Math.Abs(levelOffset) < 1.0E-07)
            {
                bRetSlopeFloor = 1;
            }
            else
            {
                bRetSlopeFloor = 0;
            }
            // Example: thickness 0.5, box height 0.5 and heightAboveLevel 0.2 give false. The same
            // floor with both parameters at 0 gives true, and a box 0.9 high gives true whatever
            // the parameters are.
            if (bSameThickness && bRetSlopeFloor == 0)
            {
                return false;
            }
            return true;
        }
        public static bool IsSlopeCeiling(Ceiling ceiling, Transform linkTrans)
        {
            // A box height that differs from the ceiling thickness by 0.001 or more, or a link
            // transform that is not a pure translation, marks the ceiling as sloped. Under rotation
            // the box comparison could not be trusted.
            BoundingBoxXYZ boxXYZ = RevitCommon.ElementBoundingBox(ceiling, linkTrans);
            double thickness = ceiling.get_Parameter(BuiltInParameter.CEILING_THICKNESS).AsDouble();
            double boxHeight = Math.Abs((boxXYZ.Max.Z - boxXYZ.Min.Z));
            // Example: thickness 0.25 and a box 0.25 high under a pure translation give false. The
            // same ceiling under a link rotated about Z returns true even though the heights
            // agree.
            return Math.Abs((thickness - boxHeight)) >= 0.001 || !linkTrans.IsTranslation;
        }
        public static bool IsSlopeRoof(RoofBase roof, Transform linkTrans)
        {
            // The box is in host coordinates, while ROOF_LEVEL_OFFSET_PARAM is a raw parameter
            // value read from the roof itself.
            BoundingBoxXYZ boxXYZ = RevitCommon.ElementBoundingBox(roof, linkTrans);
            double roofOffset = roof.get_Parameter(BuiltInParameter.ROOF_LEVEL_OFFSET_PARAM).AsDouble();
            double boxHeight = Math.Abs((boxXYZ.Max.Z - boxXYZ.Min.Z));
            // The roof counts as not sloped only when its level offset equals its bounding-box
            // height within 0.001. Example: offset 1.0 with box height 1.0 gives false; offset 1.0
            // with box height 3.2 gives true.
            bool bSameHeight = (Math.Abs((roofOffset - boxHeight)) < 0.001);
            return !bSameHeight;
        }
        /// <summary>
        /// 安全删除Element
        /// </summary>
        /// <param name="document"></param>
        /// <param name="toBeDeletedIds"></param>
        public static void SafeDeleteElementIds(Autodesk.Revit.DB.Document document, System.Collections.Generic.List<Autodesk.Revit.DB.ElementId> toBeDeletedIds)
        {

            // A null document or a null list is a silent no-op. Any later failure is also silent,
            // because exceptions from lookup or deletion are caught and nothing is reported.
            if (document == null || toBeDeletedIds == null)
            {
                return;
            }
            try
            {
                // The set collapses duplicate ids, so an id passed twice is deleted once. Example:
                // [A, A, B], where B no longer resolves, leaves {A} to delete.
                System.Collections.Generic.HashSet<Autodesk.Revit.DB.ElementId> elementIdSet = new HashSet<ElementId>(toBeDeletedIds);
                System.Collections.Generic.HashSet<Autodesk.Revit.DB.ElementId> elementIdSetNotFind = new HashSet<ElementId>();
                // Ids that no longer resolve to an element are removed first, so the single Delete
                // call below names only ids that still exist in this document.
                foreach (Autodesk.Revit.DB.ElementId elementId in toBeDeletedIds)
                {
                    if (document.GetElement(elementId) == null)
                    {
                        elementIdSetNotFind.Add(elementId);
                    }
                }
                elementIdSet.ExceptWith(elementIdSetNotFind);
                // Document.Delete needs an open transaction owned by the caller. Revit also
                // deletes elements that depend on the ones named, and those extra deletions are
                // not reflected in the input list.
                document.Delete(elementIdSet);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 计算一个curveLoopList的中心点
        /// </summary>
        /// <param name="curveLoopList"></param>
        /// <returns></returns>
        public static XYZ CalculateGravityForCurveLoopList(List<CurveLoop> curveLoopList)
        {
            // Null input returns null. A list that is empty, or whose curves are all unbound,
            // returns the origin (0,0,0) rather than null.
            if (curveLoopList == null)
            {
                return null;
            }
            int totalCount = 0;
            XYZ totalXYZ = new XYZ(0, 0, 0);
            // The result is the plain average of curve midpoints across all loops, not an area
            // centroid, so every bound curve counts equally whatever its length. Example: a square
            // with corners (0,0), (2,0), (2,2), (0,2) has edge midpoints (1,0), (2,1), (1,2),
            // (0,1), which average to (1,1).
            foreach (CurveLoop curveLoop in curveLoopList)
            {
                foreach(Curve curve in curveLoop)
                {
                    // Unbound curves have no end parameters to average, so they are left out of
                    // both the sum and the count.
                    if (!curve.IsBound)
                    {
                        continue;
                    }
                    // Midpoint in parameter space. Evaluate with normalized set to false takes
                    // this raw parameter, which for lines and arcs is the geometric midpoint of
                    // the curve.
                    double parameter = (curve.GetEndParameter(1) + curve.GetEndParameter(0)) * 0.5;
                    XYZ tempXYZ = curve.Evaluate(parameter, false);
                    ++totalCount;
                    totalXYZ += tempXYZ;
                }
            }
            if(totalCount == 0)
            {
                return totalXYZ;
            }
            return totalXYZ / totalCount;
        }
        /// <summary>
        /// 计算一个curveLoop的中心点
        /// </summary>
        /// <param name="curveLoop"></param>
        /// <returns></returns>
        public static XYZ CalculateGravityForCurveLoop(CurveLoop curveLoop)
        {
            if (curveLoop == null)
            {
                return null;
            }
            // Same midpoint averaging as the list overload, restricted to one loop. An empty loop,
            // or one made only of unbound curves, returns (0,0,0); null returns null.
            int totalCount = 0;
            XYZ totalXYZ = new XYZ(0, 0, 0);
            foreach (Curve curve in curveLoop)
            {
                if (!curve.IsBound)
                {
                    continue;
                }
                double parameter = (curve.GetEndParameter(1) + curve.GetEndParameter(0)) * 0.5;
                XYZ tempXYZ = curve.Evaluate(parameter, false);
                ++totalCount;
                totalXYZ += tempXYZ;
            }
            if (totalCount == 0)
            {
                return totalXYZ;
            }
            return totalXYZ / totalCount;
        }
        
        /// <summary>
        /// 给定一个几何轮廓列表, 生成其模型线
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="curveLoopList"></param>
        /// <returns>0表示生成失败, >1表示生成个数</returns>
        public static int CreateModelCurvesByCurveLoopList(Autodesk.Revit.DB.Document doc, IList<CurveLoop> curveLoopList)
        {
            // Incremented before each NewModelCurve call, so the return value equals the number of
            // curves across all loops; an empty list returns 0.
            int createCurveNum = 0;
            // A view with no associated level has an invalid LevelId. GetElement then returns
            // null, the cast passes null through, and the view-origin branch below is taken.
            Level level = (Level)doc.GetElement(doc.ActiveView.LevelId);
            XYZ zeroPt = XYZ.Zero;
            if (null == level)
            {
                zeroPt = new XYZ(zeroPt.X, zeroPt.Y, doc.ActiveView.Origin.Z);
            }
            else
            {
                zeroPt = new XYZ(zeroPt.X, zeroPt.Y, level.ProjectElevation);
            }
            // One horizontal sketch plane serves all curves, at the level's project elevation or
            // at the view origin's Z. NewModelCurve needs each curve to lie in this plane, so
            // profiles at other heights must be moved onto it first. Requires the caller's open
            // transaction.
            SketchPlane sketchPlane = SketchPlane.Create(doc, Plane.CreateByOriginAndBasis(zeroPt, XYZ.BasisX, XYZ.BasisY));
            foreach (CurveLoop curveLoop in curveLoopList)
            {
                foreach (Curve curve in curveLoop)
                {
                    ++createCurveNum;
                    ModelCurve modelCurve = doc.Create.NewModelCurve(curve, sketchPlane);
                }
            }
            return createCurveNum;
        }
        /// <summary>
        /// 根据几何体生成模型线
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static int CreateModelCurvesByCurve(Autodesk.Revit.DB.Document doc, Curve curve)
        {
            // Only straight lines are drawn; other curve types are ignored. The method returns 0
            // in every case, so its result does not report what was created.
            Level level = (Level)doc.GetElement(doc.ActiveView.LevelId);
            XYZ zeroPt = XYZ.Zero;
            Line line = curve as Line;
            XYZ tempDir;
            if (null != line)
            {
                tempDir = line.Direction;
                SketchPlane sketchPlane;
                // disturbXYZ permutes and negates the direction's components, so for axis-aligned
                // directions it is never parallel to the line and the cross product gives a usable
                // plane normal. Example: direction (1,0,0) gives disturbXYZ (0,−1,0) and normal
                // (0,0,−1), a horizontal plane through the line's start.
                XYZ disturbXYZ = new XYZ(tempDir.Z, -tempDir.X, tempDir.Y);
                sketchPlane = SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(tempDir.CrossProduct(disturbXYZ), line.GetEndPoint(0)));
                ModelCurve modelCurve = doc.Create.NewModelCurve(curve, sketchPlane);
            }
            return 0;
        }
        /// <summary>
        /// 自动处理CurveLoopList(处理即将消亡很短的线段, 将其连接起来组成最终结果)
        /// </summary>
        /// <param name="tooShortLength"></param>
        /// <param name="curveLoopList"></param>
        /// <param name="dealtCurveLoopList"></param>
        /// <returns>返回原来处理前即将消亡很短的线段的个数</returns>
        public static int PretreatCurveLoopList(double tooShortLength, IList<CurveLoop> curveLoopList, ref IList<CurveLoop> dealtCurveLoopList)
        {
            // The output list is always replaced, even for empty input. curveLoopList itself must
            // not be null, since it is enumerated directly.
            dealtCurveLoopList = new List<CurveLoop>();
            int shortCurveCount = 0;
            foreach (CurveLoop loop in curveLoopList)
            {
                Curve curveLastShort = null;
                Curve curveMustBeTransformed;
                CurveLoop tempCurveLoop = new CurveLoop();
                // Within one loop, a run of consecutive short curves is dropped and bridged. The
                // first short curve of the run gives the start point, and the next long curve
                // gives the end point, of one straight replacement line. Example: lines A (long),
                // b (short), c (short), D (long) become A and Line(b.start, D.end).
                foreach (Curve curve in loop)
                {
                    curveMustBeTransformed = curve;
                    // A curve is short when its length is below tooShortLength + 0.0001, so a
                    // curve exactly at the threshold also counts as short.
                    if (curve.Length < tooShortLength + 0.0001)
                    {
                        ++shortCurveCount;
                        // Only the first short curve of a run is remembered, because its start
                        // point is where the bridge must begin. Later short curves in the same run
                        // are counted and discarded.
                        if (curveLastShort == null)
                        {
                            curveLastShort = curve;
                        }
                    }
                    else
                    {
                        Curve curveReplace = curveMustBeTransformed;
                        if (curveLastShort != null)
                        {
                            // Both branches build a straight line, so an arc that follows a short
                            // run is replaced by its chord from the run's start to the arc's end.
                            if (curveMustBeTransformed.GetType() == typeof(Line))
                            {
                                curveReplace = Autodesk.Revit.DB.Line.CreateBound(curveLastShort.GetEndPoint(0), curveMustBeTransformed.GetEndPoint(1));
                            }
                            else
                            {
                                curveReplace = Autodesk.Revit.DB.Line.CreateBound(curveLastShort.GetEndPoint(0), curveMustBeTransformed.GetEndPoint(1));
                            }
                            // shortCurveCount counts every short curve dropped, not the number of merges.
                            curveLastShort = null;
                        }
                        // CurveLoop.Append needs each curve to start where the previous one ended.
                        // The bridge keeps that continuity, because it starts at the dropped run's
                        // start, which is where the previous kept curve ended.
                        tempCurveLoop.Append(curveReplace);
                    }
                }
                //最后一条, 如果收尾都是很短的线段, 牺牲第一条线, 拼接到最后上线上
                if (curveLastShort == null)
                {
                    dealtCurveLoopList.Add(tempCurveLoop);
                }
                else
                {
                    // A run still open here wrapped past the end of the loop. Example: A, B (long)
                    // followed by c (short) becomes Line(c.start, A.end), B. If every curve in the
                    // loop was short, tempCurveLoop is empty and an empty CurveLoop is added for
                    // this input loop.
                    CurveLoop tempCurveLoopTemp = new CurveLoop();
                    int index = -1;
                    foreach (Curve curve in tempCurveLoop)
                    {
                        ++index;
                        curveMustBeTransformed = curve;
                        if (index == 0)
                        {
                            Curve curveReplace = curveMustBeTransformed;
                            if (curveMustBeTransformed.GetType() == typeof(Line))
                            {
                                curveReplace = Line.CreateBound(curveLastShort.GetEndPoint(0), curveMustBeTransformed.GetEndPoint(1));
                            }
                            else
                            {
                                curveReplace = Line.CreateBound(curveLastShort.GetEndPoint(0), curveMustBeTransformed.GetEndPoint(1));
                            }
                            curveLastShort = null;
                            tempCurveLoopTemp.Append(curveReplace);
                        }
                        else
                        {
                            tempCurveLoopTemp.Append(curveMustBeTransformed);
                        }
                    }
                    dealtCurveLoopList.Add(tempCurveLoopTemp);
                }
            }

            // The total spans all loops, so a result of zero tells the caller that no curve was
            // short. The output loops are new objects even in that case.
            return shortCurveCount;
        }
        /// <summary>
        /// Maps the part's connector domain to a MEPSystem value: Piping to Piping, Hvac to
        /// Ventilation, CableTrayConduit to Electrical. Null parts and any other domain give
        /// Unknown.
        /// </summary>
        public static MEPSystem GetFabricationMEPSystemType(FabricationPart fpart)
        {
            if (fpart == null)
            {
                return MEPSystem.Unknown;
            }
            if (fpart.DomainType == ConnectorDomainType.Piping)
            {
                return MEPSystem.Piping;
            }
            if (fpart.DomainType == ConnectorDomainType.Hvac)
            {
                return MEPSystem.Ventilation;
            }
            if (fpart.DomainType == ConnectorDomainType.CableTrayConduit)
            {
                return MEPSystem.Electrical;
            }
            return MEPSystem.Unknown;
        }
        public static bool IsMEPFabricationPart(Element element)
        {
            FabricationPart fpart;
            // The type must match exactly, the part must be straight, and it must have exactly two
            // connectors, both of End type. It must also belong to the HVAC, piping or cable
            // tray/conduit domain. A connector of any other type rejects the part.
            if (element.GetType() == typeof(FabricationPart))
            {
                fpart = element as FabricationPart;
                if (fpart != null && fpart.IsAStraight() == true && fpart.ConnectorManager.Connectors.Size == 2)
                {
                    foreach (Connector connector in fpart.ConnectorManager.Connectors)
                    {
                        if (connector.ConnectorType != ConnectorType.End)
                        {
                            return false;
                        }
                    }
                    if (fpart.DomainType == ConnectorDomainType.Hvac || fpart.DomainType == ConnectorDomainType.Piping || fpart.DomainType == ConnectorDomainType.CableTrayConduit)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public static void GetConnectorPtList(FamilyInstance instance, ref List<XYZ> ptList)
        {
            // The output list is replaced only when the instance has at least one connector;
            // otherwise the caller's list, even null, is left unchanged. Origins are in the
            // instance document's coordinates, with no link transform applied. instance.MEPModel
            // is dereferenced directly, so the instance must have one.
            if (instance.MEPModel.ConnectorManager != null)
            {
                ConnectorSet connectorSet = instance.MEPModel.ConnectorManager.Connectors;
                if (connectorSet != null && connectorSet.Size > 0)
                {
                    ptList = new List<XYZ>();
                    foreach (Connector conn in connectorSet)
                    {
                        XYZ xyz = conn.Origin;
                        ptList.Add(xyz);
                    }
                }
            }
        }
        public static Dictionary<long, Element> GetConnectElements(Element ele)
        {
            // Owners are keyed by their ElementId value, read through the GetValue extension. An
            // element reached through several connectors, or through both ends, is therefore
            // stored once. No category filter is applied, so every owner that AllRefs yields is
            // included.
            Dictionary<long, Element> retVal = new Dictionary<long, Element>();
            ConnectorSet connectorSet = GetConnectors(ele);
            if (connectorSet != null)
            {
                ConnectorSetIterator iter = connectorSet.ForwardIterator();
                while (iter.MoveNext())
                {
                    // A failure on one connector is caught so that the remaining connectors are
                    // still walked.
                    try
                    {
                        Connector connThis = iter.Current as Connector;
                        if (true == connThis.IsConnected)
                        {
                            ConnectorSetIterator refIter = connThis.AllRefs.ForwardIterator();
                            while (refIter.MoveNext())
                            {
                                Connector connRef = refIter.Current as Connector;
                                if (connRef != null && connRef.Owner != null)
                                {
                                    if (retVal.ContainsKey(connRef.Owner.Id.GetValue()) == false)
                                    {
                                        retVal.Add(connRef.Owner.Id.GetValue(), connRef.Owner);   //连接元素
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            return retVal;
        }
        public static ConnectorSet GetConnectors(Element ele)
        {
            // IsSubclassOf excludes MEPCurve itself but admits Duct, Pipe, CableTray, Conduit and
            // the other derived curve types. FamilyInstance and FabricationPart must match
            // exactly, so their subclasses fall through to null.
            if (ele.GetType().IsSubclassOf(typeof(MEPCurve)))
            {
                MEPCurve mepEle = ele as MEPCurve;

                if (mepEle.ConnectorManager != null)
                {
                    return mepEle.ConnectorManager.Connectors;
                }
            }
            else if (ele.GetType() == typeof(FamilyInstance))
            {
                FamilyInstance instance = ele as FamilyInstance;
                if (instance.MEPModel != null)
                {
                    MEPModel model = instance.MEPModel;
                    if (model.ConnectorManager != null)
                    {
                        return model.ConnectorManager.Connectors;
                    }
                }
            }
            else if (ele.GetType() == typeof(FabricationPart))
            {
                FabricationPart fpart = ele as FabricationPart;
                if (fpart.ConnectorManager != null)
                {
                    return fpart.ConnectorManager.Connectors;
                }
            }
            // Null also results when the matching element has no connector manager, for example a
            // family instance with no MEPModel.
            return null;
        }

        /// <summary>
        /// Computes each connector's outer section size from its face geometry rather than from the
        /// connector's own size values. Each entry holds (width, height) with the insulation
        /// thickness added on both sides. Only the first edge loop of each face is read. Null or
        /// empty input returns null, and connectors whose edges do not match the expected curve
        /// type are omitted.
        /// </summary>
        public static Dictionary<Connector, KeyValuePair<double, double>> GetSectionSizeOfConnector(double insultaionThick, Dictionary<Connector, Autodesk.Revit.DB.PlanarFace> connectorAndPlanarFaceMap)
        {
            if (null != connectorAndPlanarFaceMap && connectorAndPlanarFaceMap.Count > 0)
            {
                Dictionary<Connector, KeyValuePair<double, double>> retVal = new Dictionary<Connector, KeyValuePair<double, double>>();

                foreach (KeyValuePair<Connector, PlanarFace> item in connectorAndPlanarFaceMap)
                {
                    EdgeArrayArray edgeArrayArray = item.Value.EdgeLoops;
                    // Faces with no edge loops are skipped; the first loop is taken as the
                    // opening's outline.
                    if (0 != edgeArrayArray.Size && null != edgeArrayArray[0])
                    {
                        Connector conn = item.Key;
                        ConnectorProfileType connectorProfileType = conn.Shape;
                        switch (connectorProfileType)
                        {
                            case ConnectorProfileType.Round:
                                {
                                    if (edgeArrayArray[0].Size > 0)
                                    {
                                        // For a round opening the first edge must itself be an
                                        // Arc; a circle made of other curve types yields no entry.
                                        Edge edge = edgeArrayArray[0][0];
                                        if (edge != null)
                                        {
                                            Autodesk.Revit.DB.Arc arc = edge.AsCurve() as Autodesk.Revit.DB.Arc;
                                            if (arc != null)
                                            {
                                                // Example: radius 0.25 and insultaionThick 0.05 give
                                                // a diameter of 0.5 and an entry of (0.6, 0.6).
                                                double diatance = arc.Radius * 2;
                                                //下面这段2个意思: 一个是取第一个参数判断是否为矩形或者方形, 一个是返回值本身一定有值.
                                                double insultaionLength = insultaionThick * 2 + diatance;

                                                KeyValuePair<double, double> insultaionVal = new KeyValuePair<double, double>(insultaionLength, insultaionLength);
                                                retVal.Add(conn, insultaionVal);
                                            }
                                        }
                                    }
                                    break;
                                }
                            case ConnectorProfileType.Rectangular:
                                {
                                    // Exactly four edges are required, and only the first two are
                                    // measured; they are taken as the rectangle's two side
                                    // lengths.
                                    if (edgeArrayArray[0].Size == 4)
                                    {
                                        Edge edge1 = edgeArrayArray[0][0];
                                        Edge edge2 = edgeArrayArray[0][1];
                                        if (edge1 != null && edge2 != null)
                                        {
                                            Autodesk.Revit.DB.Line line1 = edge1.AsCurve() as Autodesk.Revit.DB.Line;
                                            Autodesk.Revit.DB.Line line2 = edge2.AsCurve() as Autodesk.Revit.DB.Line;
                                            if (line1 != null && line2 != null)
                                            {
                                                double length1 = line1.Length;
                                                double length2 = line2.Length;
                                                // The side parallel to the connector's BasisX, in
                                                // either direction, is treated as the width.
                                                // Example: line1 along BasisX with length 1.0, line2
                                                // with length 0.5 and insultaionThick 0.1 give (1.2,
                                                // 0.7). If line2 were the one along BasisX, the pair
                                                // would be (0.7, 1.2).
                                                bool bLine1Aparallel = true;

                                                //哪一个是横着的, 横着的表示宽
                                                if (conn.CoordinateSystem.BasisX.IsAlmostEqualTo(line1.Direction) || conn.CoordinateSystem.BasisX.IsAlmostEqualTo(-line1.Direction))
                                                {
                                                    bLine1Aparallel = true;
                                                }
                                                else if (conn.CoordinateSystem.BasisX.IsAlmostEqualTo(line2.Direction) || conn.CoordinateSystem.BasisX.IsAlmostEqualTo(-line2.Direction))
                                                {
                                                    bLine1Aparallel = false;
                                                }
                                                else
                                                {
                                                    // This break leaves the switch, not a loop. A
                                                    // connector whose first two edges both miss BasisX
                                                    // gets no entry, and the outer loop continues with
                                                    // the next connector.
                                                    break;//不可能出现这种情况, 仅防止误操作
                                                }
                                                double insultaionLength = insultaionThick * 2;
                                                if (bLine1Aparallel == true)
                                                {
                                                    KeyValuePair<double, double> insultaionVal = new KeyValuePair<double, double>(insultaionLength + length1, insultaionLength + length2);
                                                    retVal.Add(conn, insultaionVal);
                                                }
                                                else
                                                {
                                                    KeyValuePair<double, double> insultaionVal = new KeyValuePair<double, double>(insultaionLength + length2, insultaionLength + length1);
                                                    retVal.Add(conn, insultaionVal);
                                                }
                                            }
                                        }                               
                                    }
                                    break;
                                }
                            case ConnectorProfileType.Oval:
                                {
                                    if (edgeArrayArray[0].Size > 0)
                                    {
                                        Edge edge = edgeArrayArray[0][0];
                                        if (edge != null)
                                        {
                                            Autodesk.Revit.DB.Ellipse ellipse = edge.AsCurve() as Autodesk.Revit.DB.Ellipse;
                                            if (ellipse != null)
                                            {
                                                // Full axes are twice the ellipse radii, RadiusX
                                                // giving the width and RadiusY the height. Example:
                                                // RadiusX 0.4, RadiusY 0.2 and insultaionThick 0.05
                                                // give (0.9, 0.5).
                                                double width = ellipse.RadiusX;
                                                double insultaionLength = insultaionThick * 2;
                                                double height = ellipse.RadiusY * 2 + insultaionLength;
                                                width = width * 2 + insultaionLength;
                                                KeyValuePair<double, double> insultaionVal = new KeyValuePair<double, double>(width, height);
                                                retVal.Add(conn, insultaionVal);
                                            }
                                        }
                                    }
                                    break;
                                }
                            // Connector shapes other than round, rectangular and oval produce no
                            // entry.
                            default:
                                {
                                    break;
                                }
                        }
                    }
                }
                
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// 得到连接件的截面大小
        /// </summary>
        /// <param name="insultaionThick"></param>
        /// <param name="connectors"></param>
        /// <returns></returns>
        public static Dictionary<Connector, KeyValuePair<double, double>> GetSectionSizeOfConnector(double insultaionThick, ConnectorSet connectors)
        {
            // Same (width, height) result as the face-based overload, but the sizes come straight
            // from the connector's Radius, Width and Height, so no geometry is read. Null or empty
            // sets return null, and shapes other than the three handled ones are omitted.
            if (connectors != null && connectors.Size > 0)
            {
                Dictionary<Connector, KeyValuePair<double, double>> retVal = new Dictionary<Connector, KeyValuePair<double, double>>();
                foreach (Connector conn in connectors)
                {
                    double width, height;
                    ConnectorProfileType connectorProfileType = conn.Shape;
                    switch (connectorProfileType)
                    {
                        case ConnectorProfileType.Round:
                            {
                                // Example: Radius 0.1 and insultaionThick 0.02 give 0.2 + 0.04 =
                                // 0.24, stored as (0.24, 0.24).
                                double diatance = conn.Radius * 2;
                                //下面这段2个意思: 一个是取第一个参数判断是否为矩形或者方形, 一个是返回值本身一定有值.
                                double insultaionLength = insultaionThick * 2 + diatance;
                                

                                KeyValuePair<double, double> insultaionVal = new KeyValuePair<double, double>(insultaionLength, insultaionLength);
                                retVal.Add(conn, insultaionVal);
                                break;
                            }
                        case ConnectorProfileType.Rectangular:
                            {
                                // Width and Height are the connector's nominal sizes, and each
                                // gets insulation on both sides. Example: Width 0.8, Height 0.4
                                // and insultaionThick 0.1 give (1.0, 0.6).
                                width = conn.Width;
                                double insultaionLength = insultaionThick * 2;
                                width = insultaionLength + width;
                                height = conn.Height;
                                height = insultaionLength + height;
                                KeyValuePair<double, double> insultaionVal = new KeyValuePair<double, double>(width, height);
                                retVal.Add(conn, insultaionVal);
                                break;
                            }
                        case ConnectorProfileType.Oval:
                            {
                                // Oval connectors use the same formula as rectangular ones,
                                // reading Width and Height directly.
                                width = conn.Width;
                                double insultaionLength = insultaionThick * 2;
                                width = insultaionLength + width;
                                height = conn.Height;
                                height = insultaionLength + height;
                                KeyValuePair<double, double> insultaionVal = new KeyValuePair<double, double>(width, height);
                                retVal.Add(conn, insultaionVal);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }

                return retVal;
            }
            return null;
        }
        /// <summary>
        /// Revit接口得到几何图像
        /// </summary>
        /// <param name="ele"></param>
        /// <param name="solids"></param>
        /// <param name="meshs"></param>
        public static void GetElementGeometrysByRevit(Element ele, List<Solid> solids, List<Mesh> meshs)
        {
            // Appends to the caller's lists without clearing them, so repeated calls accumulate
            // geometry; a null element adds nothing.
            if (ele != null)
            {
                // Curtain walls are read through their panels (see GetCurtainWallSolidsByRevit)
                // and contribute solids only, never meshes.
                if (ele.GetType() == typeof(Wall) && ((Wall)ele).WallType.Kind == WallKind.Curtain)   //幕墙体
                {
                    List<Solid> tempSolids = RevitCommon.GetCurtainWallSolidsByRevit((Wall)ele);
                    if (tempSolids != null)
                    {
                        solids.AddRange(tempSolids);
                    }
                }
                else
                {
                    //得到几何体信息
                    Autodesk.Revit.DB.Options options = new Options();
                    options.ComputeReferences = true;           //计算元素的引用, 确切的说就是柱子有长宽高几个面, 引入时可以引用指定面来生成help
                    // Fine is the default. Elements that are exactly CableTray, or exactly
                    // FamilyInstance, and sit in the cable tray or cable tray fitting category are
                    // lowered to Medium below.
                    options.DetailLevel = ViewDetailLevel.Fine;
                    //对于需要简化几何体的部件做专门处理
                    if (ele.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray) || ele.GetType() == typeof(FamilyInstance))
                    {
                        if (ele.Category != null)
                        {
                            BuiltInCategory tempCatId = ele.Category.Id.GetCategoryValue();
                            if (tempCatId == BuiltInCategory.OST_CableTray || tempCatId == BuiltInCategory.OST_CableTrayFitting)
                            {
                                options.DetailLevel = ViewDetailLevel.Medium;           //桥架直接用中粒度获得
                            }
                        }
                    }
                    GeometryElement geometryElement = ele.get_Geometry(options);
                    if (geometryElement != null)
                    {
                        // At the top level, only meshes with at least one triangle and solids with
                        // at least one face are kept; the exact-type checks skip every other kind
                        // of object except geometry instances.
                        foreach (GeometryObject geometryObject in geometryElement)
                        {
                            if (geometryObject.GetType() == typeof(Mesh))
                            {
                                Mesh meshGeo = geometryObject as Mesh;
                                if (meshGeo != null && meshGeo.NumTriangles > 0)
                                {
                                    meshs.Add(meshGeo);
                                }
                            }
                            else if (geometryObject.GetType() == typeof(Solid))
                            {
                                Solid solidGeo = geometryObject as Solid;
                                if (false == solidGeo.Faces.IsEmpty)
                                {
                                    solids.Add(solidGeo);
                                }
                            }
                            else
                            {
                                //InstanceCharacteristics    族, 也涉及到另外的一个概念: Reference的问题
                                GeometryInstance geoInstance = geometryObject as GeometryInstance;
                                // Family geometry is expanded one level through
                                // GetInstanceGeometry, which returns objects already placed in the
                                // model. Nested instances inside it are not expanded further, and
                                // objects that are neither meshes nor solids are ignored.
                                if (geoInstance != null)
                                {
                                    // A failure while reading one instance's geometry is caught,
                                    // so the other top-level objects are still collected.
                                    try
                                    {
                                        //得到族诺引用有别于引用 族类型 得到的那个有关参数的专项, 此函数调用到 族的 坐标的时候需要考虑到父子两次布局, 而且如果
                                        //直接得到族的Solid则不能直接再进行一层转换
                                        foreach (GeometryObject instGeometryObject in geoInstance.GetInstanceGeometry())
                                        {
                                            if (instGeometryObject.GetType() == typeof(Mesh))
                                            {
                                                Mesh meshGeo = instGeometryObject as Mesh;
                                                if (meshGeo != null && meshGeo.NumTriangles > 0)
                                                {
                                                    meshs.Add(meshGeo);
                                                }
                                            }
                                            else if (instGeometryObject.GetType() == typeof(Solid))
                                            {
                                                Solid solidGeo = instGeometryObject as Solid;
                                                if (false == solidGeo.Faces.IsEmpty)
                                                {
                                                    solids.Add(solidGeo);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// 得到当前目标的Revit几何信息
        /// </summary>
        /// <param name="targetRegionObject"></param>
        /// <param name="solids"></param>
        public static void GetTargetRegionElementGeometrysByRevit_WithLink(Autodesk.Revit.DB.Document document, List<Autodesk.Revit.DB.BoundingBoxXYZ> roofBoundingBoxList, Autodesk.Revit.DB.Element targetRegionObject, Transform regionlinkTrans, List<Level> allSortedLevels, double lowestFallFloor, List<Solid> solids)
        {
            // Only rooms, spaces and filled regions pass this gate, so only those types reach the
            // height and profile steps below.
            if (targetRegionObject != null && RevitCommon.IsRegionObjectForClearanceCheck(targetRegionObject))
            {
                double bottomOffset = 0;
                double topOffset = 0;
                // The height range is computed before the profile. The solid's height is topOffset
                // − bottomOffset, including any raise from the view's level range and any roof
                // clipping done inside that call.
                if (true == RevitCommon.GetBottomAndTopOffsetForTargetRegionObject(document, roofBoundingBoxList, targetRegionObject, regionlinkTrans, allSortedLevels, lowestFallFloor, ref bottomOffset, ref topOffset))
                {
                    double height = topOffset - bottomOffset;
                    // A height below 1e-6, zero or negative, produces no solid and leaves the
                    // caller's list unchanged.
                    if (height == 0 || height < 0.000001)
                    {
                        return;
                    }

                    IList<CurveLoop> boundaryList = RevitCommon.GetTargetRegionProfiles_WithLink(targetRegionObject, regionlinkTrans);
                    if (null != boundaryList && boundaryList.Count > 0)
                    {
                        Solid solid = null;
                        try
                        {
                            // The extrusion starts at the profile curves' own elevation and rises
                            // by height along +Z. bottomOffset only sets the height, not where the
                            // solid starts.
                            solid = GeometryCreationUtilities.CreateExtrusionGeometry(boundaryList, XYZ.BasisZ, height);
                        }
                        catch (Exception ex)
                        {
                            // If Revit rejects the profile, for example a loop that is not closed
                            // or not planar, the fallback extrudes the axis-aligned rectangle
                            // around every curve endpoint instead. The region still gets a solid,
                            // only a coarser one.
                            string str1 = ex.Message;
                            double minX = Double.MaxValue, minY = Double.MaxValue, maxX = Double.MinValue, maxY = Double.MinValue;
                            double curveHeightTemp = 0.0;
                            foreach (CurveLoop curveLoop in boundaryList)
                            {
                                foreach (Curve curve1 in curveLoop)
                                {
                                    XYZ ptLeft = curve1.GetEndPoint(0);
                                    XYZ ptRight = curve1.GetEndPoint(1);
                                    // The rectangle's elevation is the Z of the last start point
                                    // visited, which equals the profile's plane when all curves
                                    // are horizontal.
                                    curveHeightTemp = ptLeft.Z;
                                    if (ptLeft.X < minX)
                                    {
                                        minX = ptLeft.X;
                                    }
                                    if (ptLeft.X > maxX)
                                    {
                                        maxX = ptLeft.X;
                                    }
                                    if (ptLeft.Y < minY)
                                    {
                                        minY = ptLeft.Y;
                                    }
                                    if (ptLeft.Y > maxY)
                                    {
                                        maxY = ptLeft.Y;
                                    }

                                    if (ptRight.X < minX)
                                    {
                                        minX = ptRight.X;
                                    }
                                    if (ptRight.X > maxX)
                                    {
                                        maxX = ptRight.X;
                                    }
                                    if (ptRight.Y < minY)
                                    {
                                        minY = ptRight.Y;
                                    }
                                    if (ptRight.Y > maxY)
                                    {
                                        maxY = ptRight.Y;
                                    }
                                }
                            }
                            // Example: endpoints spanning X 0 to 5 and Y 2 to 8 at Z 3 give
                            // corners (0,2), (0,8), (5,8) and (5,2) at Z 3, joined in that order
                            // into a closed loop.
                            XYZ point1 = new XYZ(minX, minY, curveHeightTemp);
                            XYZ point2 = new XYZ(minX, maxY, curveHeightTemp);
                            XYZ point3 = new XYZ(maxX, maxY, curveHeightTemp);
                            XYZ point4 = new XYZ(maxX, minY, curveHeightTemp);
                            Autodesk.Revit.DB.Line line1 = Autodesk.Revit.DB.Line.CreateBound(point1, point2);
                            Autodesk.Revit.DB.Line line2 = Autodesk.Revit.DB.Line.CreateBound(point2, point3);
                            Autodesk.Revit.DB.Line line3 = Autodesk.Revit.DB.Line.CreateBound(point3, point4);
                            Autodesk.Revit.DB.Line line4 = Autodesk.Revit.DB.Line.CreateBound(point4, point1);
                            CurveLoop curves = new CurveLoop();
                            curves.Append(line1);
                            curves.Append(line2);
                            curves.Append(line3);
                            curves.Append(line4);
                            IList<CurveLoop> loops = new List<CurveLoop>();
                            loops.Add(curves);
                            solid = GeometryCreationUtilities.CreateExtrusionGeometry(loops, XYZ.BasisZ, height);
                        }
                        solids.Add(solid);
                    }
                }
            }
        }
        /// <summary>
        /// Revit转化后的Solid
        /// </summary>
        /// <param name="curtainWall"></param>
        /// <returns></returns>
        public static List<Solid> GetCurtainWallSolidsByRevit(Wall curtainWall)
        {
            // A null wall returns null; otherwise a list is always returned, possibly empty.
            if (curtainWall == null)
            {
                return null;
            }
            List<Solid> retVal = new List<Solid>();
            
            Options options = new Options();
            options.ComputeReferences = true;//计算元素的引用, 确切的说就是柱子有长宽高几个面, 引入时可以引用指定面来生成help
            options.DetailLevel = ViewDetailLevel.Fine;
            Document doc = curtainWall.Document;

            List<Autodesk.Revit.DB.Element> eleList = new List<Autodesk.Revit.DB.Element>();
            // Panel ids come from the curtain grid. A curtain wall without a grid contributes no
            // panels, which leads to the fallback below.
            if (doc != null && curtainWall.CurtainGrid != null)
            {
                foreach (Autodesk.Revit.DB.ElementId elementId in curtainWall.CurtainGrid.GetPanelIds())
                {
                    Autodesk.Revit.DB.Element element = doc.GetElement(elementId);
                    if (null != element)
                    {
                        eleList.Add(element);
                    }
                }
            }

            //提取几何信息
            foreach (Autodesk.Revit.DB.Element element in eleList)
            {
                GeometryElement geometryElement = element.get_Geometry(options);
                // Panel geometry is taken as it is, or expanded one level from family instances.
                // Only solids with faces count, so panels made only of meshes or curves add
                // nothing.
                foreach (GeometryObject geometryObject in geometryElement)
                {
                    Solid solidGeo = geometryObject as Solid;
                    if (solidGeo != null)
                    {
                        if (false == solidGeo.Faces.IsEmpty)
                        {
                            retVal.Add(solidGeo);
                        }
                    }
                    else
                    {
                        GeometryInstance geoInstance = geometryObject as GeometryInstance;
                        if (geoInstance != null)
                        {
                            try
                            {
                                foreach (GeometryObject instGeometryObject in geoInstance.GetInstanceGeometry())
                                {
                                    solidGeo = instGeometryObject as Solid;
                                    if (solidGeo != null && false == solidGeo.Faces.IsEmpty)   //Solid有实体
                                    {
                                        retVal.Add(solidGeo);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
            }
            //如果没有提取到分格, 则使用自身轮廓
            if (retVal.Count == 0)
            {
                // Runs when no panel solid was found. The wall's own geometry is read with the
                // same options, and here solids are kept when their volume exceeds 1e-12 rather
                // than when they have faces.
                eleList.Clear();
                eleList.Add(curtainWall);
                foreach (Autodesk.Revit.DB.Element element in eleList)
                {
                    GeometryElement geometryElement = element.get_Geometry(options);
                    foreach (GeometryObject geometryObject in geometryElement)
                    {
                        Solid solidGeo = geometryObject as Solid;
                        if (solidGeo != null)
                        {
                            if (solidGeo.Volume > 1e-12)
                            {
                                retVal.Add(solidGeo);
                            }
                        }
                        else
                        {
                            GeometryInstance geoInstance = geometryObject as GeometryInstance;
                            if (geoInstance != null)
                            {
                                try
                                {
                                    foreach (GeometryObject instGeometryObject in geoInstance.GetInstanceGeometry())
                                    {
                                        solidGeo = instGeometryObject as Solid;
                                        if (solidGeo != null && solidGeo.Volume > 1e-12)
                                        {
                                            retVal.Add(solidGeo);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                    }
                }
            }

            return retVal;
        }
        /// <summary>
        /// 根据提供的数据, 查找并且得到目标Region的几何轮廓
        /// </summary>
        /// <param name="targetRegionObject"></param>
        /// <param name="regionlinkTrans"></param>
        /// <returns></returns>
        public static IList<CurveLoop> GetTargetRegionProfiles_WithLink(Autodesk.Revit.DB.Element targetRegionObject, Transform regionlinkTrans)
        {
            // Returns null for null input and for any type other than room, space and filled
            // region. Otherwise it returns whatever list the type-specific step produced, which
            // may be null or empty.
            if (targetRegionObject == null)
            {
                return null;
            }
            if (false == RevitCommon.IsRegionObjectForClearanceCheck(targetRegionObject))
            {
                return null;
            }
            IList<CurveLoop> curveLoopList = null;
            if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Architecture.Room) || targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Space))
            {
                // Rooms and spaces are passed to GetRoomSpaceProfileByGeometry; filled regions use
                // their sketched boundaries from GetBoundaries.
                curveLoopList = GetRoomSpaceProfileByGeometry(targetRegionObject);
            }
            else if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.FilledRegion))
            {
                Autodesk.Revit.DB.FilledRegion filledRegion = targetRegionObject as Autodesk.Revit.DB.FilledRegion;
                if (null != filledRegion)
                {
                    curveLoopList = filledRegion.GetBoundaries();
                }
            }
            else
            {
                return null;
            }
            if (null != curveLoopList && curveLoopList.Count > 0)
            {
                // Each loop is transformed in place, so the returned loops are in host
                // coordinates. The list returned is the same object the profile step produced.
                if (regionlinkTrans != null && false == regionlinkTrans.IsIdentity)
                {
                    //转换到最终位置
                    foreach (CurveLoop cloop in curveLoopList)
                    {
                        cloop.Transform(regionlinkTrans);
                    }
                }
                return curveLoopList;
            }
            return curveLoopList;
        }
        /// <summary>
        /// 获得包围框最大最小坐标
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.BoundingBoxXYZ CalculateBoundingBoxBySolidAndMesh(Autodesk.Revit.DB.Element ele, Transform linkTrans)
        {
            // Builds one axis-aligned box in host coordinates from an element's solids and meshes:
            // solid boxes are unioned first, then mesh vertices extend that box. Returns null when
            // neither source yields a point.
            XYZ maxtemp = null;
            XYZ mintemp = null;
            XYZ minXYZ = null;
            XYZ maxXYZ = null;

            double xMax = 0, xMin = 0, yMax = 0, yMin = 0, zMax = 0, zMin = 0;
            BoundingBoxXYZ boundingBoxXYZ;

            int index;
            Autodesk.Revit.DB.Mesh mesh;
            XYZ point1;
            XYZ point2;
            XYZ point3;

            // true means no transform is needed, because either no link transform was given or it
            // is the identity.
            bool bTransInited = true;
            if (linkTrans != null)
            {
                bTransInited = linkTrans.IsIdentity;
            }

            //筹措包围盒
            List<Solid> solids = new List<Solid>();
            List<Autodesk.Revit.DB.Mesh> meshs = new List<Mesh>();
            // Geometry comes from GetElementGeometrysByRevit, so curtain walls are measured by
            // their panels and cable trays at Medium detail.
            GetElementGeometrysByRevit(ele, solids, meshs);
            List< BoundingBoxXYZ >boundingBoxXYZList = new List<BoundingBoxXYZ>();
            foreach (Solid solid in solids)
            {
                try
                {
                    // Solid.GetBoundingBox returns a box in the solid's own frame together with a
                    // Transform. Mapping the corners through that transform brings the box into
                    // model coordinates before the union.
                    BoundingBoxXYZ tempBoundingBoxXYZ = solid.GetBoundingBox();
                    if (tempBoundingBoxXYZ != null)
                    {
                        Autodesk.Revit.DB.Transform transformTemp = tempBoundingBoxXYZ.Transform;
                        if (transformTemp != null && transformTemp.IsIdentity == false)
                        {
                            //需要将本身转换成原来本色
                            minXYZ = tempBoundingBoxXYZ.Min;
                            maxXYZ = tempBoundingBoxXYZ.Max;
                            // GetBoundingBoxCoor maps only the Min and Max corners and then
                            // reorders each axis, so Min ≤ Max holds afterwards.
                            GetBoundingBoxCoor(tempBoundingBoxXYZ, transformTemp, ref minXYZ, ref maxXYZ);
                            tempBoundingBoxXYZ.Min = minXYZ;
                            tempBoundingBoxXYZ.Max = maxXYZ;
                        }
                        boundingBoxXYZList.Add(tempBoundingBoxXYZ);
                    }
                }
                catch (Exception ex)
                {

                }
            }
            // The union is taken in the element's own document coordinates. The link transform is
            // then applied once to the combined box, not to each solid box.
            boundingBoxXYZ = RevitCommon.CalculateTotalBoundingBox(boundingBoxXYZList);
            bool bHasValue = false;
            if (boundingBoxXYZ != null)
            {
                mintemp = boundingBoxXYZ.Min;
                maxtemp = boundingBoxXYZ.Max;
                if (false == bTransInited)
                {
                    GetBoundingBoxCoor(boundingBoxXYZ, linkTrans, ref mintemp, ref maxtemp);
                }
                xMax = maxtemp.X;
                xMin = mintemp.X;
                yMax = maxtemp.Y;
                yMin = mintemp.Y;
                zMax = maxtemp.Z;
                zMin = mintemp.Z;
                bHasValue = true;

            }
            //如果bHasValue为false, 那么solids当中可能依然含有信息, 比如五边形, 那么就遍历三角
            //如果bHasValue为true, 那么最大最小值和solids中将会存在完全相同的的最大最小值, 尽量采用solid计算, 从而防止老百分误差
            foreach (Autodesk.Revit.DB.Mesh meshO in meshs)
            {
                try
                {
                    // Meshes are moved into host coordinates before their vertices are read, so
                    // mesh points and the transformed solid box share one frame.
                    mesh = meshO;
                    if (false == bTransInited)
                    {
                        mesh = meshO.get_Transformed(linkTrans);
                    }
                    //获取包围盒
                    for (index = 0; index < mesh.NumTriangles; index++)
                    {
                        point1 = mesh.get_Triangle(index).get_Vertex(0);
                        point3 = mesh.get_Triangle(index).get_Vertex(1);
                        point2 = mesh.get_Triangle(index).get_Vertex(2);
                        // Triangles with two coincident vertices are skipped, and each vertex of
                        // the remaining ones extends the box. The first accepted vertex seeds the
                        // bounds only when no solid box exists; otherwise it extends the
                        // solid-derived box.
                        if (false == point1.IsAlmostEqualTo(point3) && false == point1.IsAlmostEqualTo(point2) && false == point3.IsAlmostEqualTo(point2))
                        {
                            if (false == bHasValue)
                            {
                                xMax = point1.X;
                                xMin = point1.X;
                                yMax = point1.Y;
                                yMin = point1.Y;
                                zMax = point1.Z;
                                zMin = point1.Z;
                                bHasValue = true;
                            }
                            if (point1.X >= xMax)
                            {
                                xMax = point1.X;
                            }

                            if (point3.X >= xMax)
                            {
                                xMax = point3.X;
                            }

                            if (point2.X >= xMax)
                            {
                                xMax = point2.X;
                            }

                            if (point1.X < xMin)
                            {
                                xMin = point1.X;
                            }

                            if (point3.X < xMin)
                            {
                                xMin = point3.X;
                            }

                            if (point2.X < xMin)
                            {
                                xMin = point2.X;
                            }

                            if (point1.Y >= yMax)
                            {
                                yMax = point1.Y;
                            }

                            if (point3.Y >= yMax)
                            {
                                yMax = point3.Y;
                            }

                            if (point2.Y >= yMax)
                            {
                                yMax = point2.Y;
                            }

                            if (point1.Y < yMin)
                            {
                                yMin = point1.Y;
                            }

                            if (point3.Y < yMin)
                            {
                                yMin = point3.Y;
                            }

                            if (point2.Y < yMin)
                            {
                                yMin = point2.Y;
                            }

                            if (point1.Z >= zMax)
                            {
                                zMax = point1.Z;
                            }

                            if (point3.Z >= zMax)
                            {
                                zMax = point3.Z;
                            }

                            if (point2.Z >= zMax)
                            {
                                zMax = point2.Z;
                            }

                            if (point1.Z < zMin)
                            {
                                zMin = point1.Z;
                            }

                            if (point3.Z < zMin)
                            {
                                zMin = point3.Z;
                            }

                            if (point2.Z < zMin)
                            {
                                zMin = point2.Z;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
            // A new BoundingBoxXYZ with the default identity Transform carries the final bounds,
            // so callers can read Min and Max directly as host coordinates.
            if (bHasValue)
            {
                //输出包围盒
                boundingBoxXYZ = new BoundingBoxXYZ();
                boundingBoxXYZ.Min = new XYZ(xMin, yMin, zMin);
                boundingBoxXYZ.Max = new XYZ(xMax, yMax, zMax);
                return boundingBoxXYZ;
            }


            return null;
        }
        /// <summary>
        /// 根据boundingBox集合计算出总的boundingBox
        /// </summary>
        /// <param name="boundingBoxList"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.BoundingBoxXYZ CalculateTotalBoundingBox(List<Autodesk.Revit.DB.BoundingBoxXYZ> boundingBoxList)
        {
            // Null or empty input returns null. Otherwise the result is the smallest box holding
            // every input box's Min and Max, with the first box seeding the bounds. Example:
            // (0,0,0)-(1,1,1) and (−2,0.5,0)-(0.5,3,2) give (−2,0,0)-(1,3,2). Each box's own
            // Transform is ignored, so all inputs must already share one frame.
            if (boundingBoxList == null || boundingBoxList.Count == 0)
            {
                return null;
            }
            Autodesk.Revit.DB.BoundingBoxXYZ totalBoxXYZ = new BoundingBoxXYZ();
            double xMax = 0, xMin = 0, yMax = 0, yMin = 0, zMax = 0, zMin = 0;
            XYZ point1 = null;
            XYZ point2 = null;
            bool bHasInitXYZ = false;
            foreach (BoundingBoxXYZ box in boundingBoxList)
            {
                point2 = box.Min;
                point1 = box.Max;
                if (false == bHasInitXYZ)
                {
                    xMin = point2.X; yMin = point2.Y; zMin = point2.Z;
                    xMax = point1.X; yMax = point1.Y; zMax = point1.Z;
                    bHasInitXYZ = true;
                }
                else
                {
                    //找出一个最大得
                    if (point2.X < xMin)
                    {
                        xMin = point2.X;
                    }
                    if (point2.Y < yMin)
                    {
                        yMin = point2.Y;
                    }
                    if (point2.Z < zMin)
                    {
                        zMin = point2.Z;
                    }
                    if (point1.X > xMax)
                    {
                        xMax = point1.X;
                    }
                    if (point1.Y > yMax)
                    {
                        yMax = point1.Y;
                    }
                    if (point1.Z > zMax)
                    {
                        zMax = point1.Z;
                    }
                }
            }
            totalBoxXYZ = new BoundingBoxXYZ();
            totalBoxXYZ.Min = new XYZ(xMin, yMin, zMin);
            totalBoxXYZ.Max = new XYZ(xMax, yMax, zMax);
            return totalBoxXYZ;
        }
        /// <summary>
        /// 计算总的BundingXXYZ
        /// </summary>
        /// <param name="boundingBox1"></param>
        /// <param name="boundingBox2"></param>
        /// <returns></returns>
        public static BoundingBoxXYZ MergeBoundingBox(BoundingBoxXYZ boundingBox1, BoundingBoxXYZ boundingBox2)
        {
            // When one input is null, the other is returned as the same object, not a copy, so a
            // caller that later changes the result also changes that input. Both null gives null.
            if (boundingBox1 == null)
            {
                if (boundingBox2 == null)
                {
                    return null;
                }
                else
                {
                    return boundingBox2;
                }
            }
            else
            {
                if (boundingBox2 == null)
                {
                    return boundingBox1;
                }
                else
                {
                    // Example: (0,0,0)-(2,2,2) merged with (1,−1,1)-(3,1,1) gives
                    // (0,−1,0)-(3,2,2). A new box is created here, so neither input changes.
                    XYZ point1 = boundingBox1.Min;
                    XYZ point2 = boundingBox1.Max;
                    double xMin = point1.X;
                    double yMin = point1.Y;
                    double zMin = point1.Z;
                    double xMax = point2.X;
                    double yMax = point2.Y;
                    double zMax = point2.Z;

                    
                    point1 = boundingBox2.Min;
                    point2 = boundingBox2.Max;
                    if (point1.X < xMin)
                    {
                        xMin = point1.X;
                    }
                    if (point1.Y < yMin)
                    {
                        yMin = point1.Y;
                    }
                    if (point1.Z < zMin)
                    {
                        zMin = point1.Z;
                    }
                    if (point2.X > xMax)
                    {
                        xMax = point2.X;
                    }
                    if (point2.Y > yMax)
                    {
                        yMax = point2.Y;
                    }
                    if (point2.Z > zMax)
                    {
                        zMax = point2.Z;
                    }

                    BoundingBoxXYZ totalBoxXYZ = new BoundingBoxXYZ();
                    totalBoxXYZ.Min = new XYZ(xMin, yMin, zMin);
                    totalBoxXYZ.Max = new XYZ(xMax, yMax, zMax);
                    return totalBoxXYZ;
                }
            }
        }
        /// <summary>
        /// 根据区域类别列表创建净空检查的构件过滤器
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="regionCateList"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.ElementFilter CreateClearanceElementsFilter(Autodesk.Revit.DB.Document doc, List<Autodesk.Revit.DB.BuiltInCategory> regionCateList)
        {
            // Builds an OR of the requested region types: the room category, the MEP space
            // category, and, when detail components are requested, filled regions other than the
            // color-region types. Null arguments, or a list naming none of the three, return null,
            // which callers must treat as no filter.
            if (doc != null && regionCateList != null)
            {
                int currDocHashCode = doc.GetHashCode();
                List<Autodesk.Revit.DB.ElementFilter> elementFilters = new List<ElementFilter>();
                if (regionCateList.Contains(Autodesk.Revit.DB.BuiltInCategory.OST_Rooms))
                {
                    elementFilters.Add(new ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_Rooms));
                }
                if (regionCateList.Contains(Autodesk.Revit.DB.BuiltInCategory.OST_MEPSpaces))
                {
                    elementFilters.Add(new ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_MEPSpaces));
                }
                if (regionCateList.Contains(Autodesk.Revit.DB.BuiltInCategory.OST_DetailComponents))
                {
                    // GetColorRegionTypeIds supplies the filled-region type ids to exclude, and
                    // CreateNonColorRegionFilter turns each of them into a not-equals rule.
                    ElementFilter filterFabService = RevitCommon.CreateNonColorRegionFilter(ZenvaTo.ClearanceDrawInterface.GetColorRegionTypeIds(doc));
                    elementFilters.Add(filterFabService);
                }
                Autodesk.Revit.DB.ElementFilter elementFilterTemp = null;
                if (elementFilters.Count > 0)
                {
                    elementFilterTemp = new LogicalOrFilter(elementFilters);
                }

                return elementFilterTemp;
            }
            return null;
        }
        public static Autodesk.Revit.DB.ElementFilter CreateClearanceElementsFilter(Autodesk.Revit.DB.Document doc, ClearanceSettingData clearanceSettingData)
        {
            // Same filter as the list overload, but the three choices come from
            // clearanceSettingData, looked up by doc.GetHashCode(). The settings must therefore
            // have been stored under the same document object's hash code.
            if (doc != null && clearanceSettingData != null)
            {
                int currDocHashCode = doc.GetHashCode();
                List<Autodesk.Revit.DB.ElementFilter> elementFilters = new List<ElementFilter>();
                if (clearanceSettingData.GetRoomChecked(currDocHashCode))
                {    
                    elementFilters.Add(new ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_Rooms));
                }
                if (clearanceSettingData.GetSpaceChecked(currDocHashCode))
                {
                    elementFilters.Add(new ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_MEPSpaces));
                }
                if (clearanceSettingData.GetRegionChecked(currDocHashCode))
                {
                    ElementFilter filterFabService = RevitCommon.CreateNonColorRegionFilter(ZenvaTo.ClearanceDrawInterface.GetColorRegionTypeIds(doc));
                    elementFilters.Add(filterFabService);
                }
                Autodesk.Revit.DB.ElementFilter elementFilterTemp = null;
                if (elementFilters.Count > 0)
                {
                    elementFilterTemp = new LogicalOrFilter(elementFilters);
                }

                return elementFilterTemp;
            }
            return null;
        }
        /// <summary>
        /// 得到按高度排序的标高列表
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="clearanceSettingData"></param>
        /// <returns></returns>
        public static List<Level> GetLevelListSortedByHeight(Autodesk.Revit.DB.Document doc, ClearanceSettingData clearanceSettingData)
        {
            List<Autodesk.Revit.DB.Level> retVal = new List<Level>();

            // Collects every Level in doc. clearanceSettingData is dereferenced without a check,
            // so it must not be null.
            Autodesk.Revit.DB.FilteredElementCollector levelCollector = new Autodesk.Revit.DB.FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.Level));
            IList<Autodesk.Revit.DB.Element> elementSets = levelCollector.ToElements();
            HashSet<double> validHeights = new HashSet<double>();
            retVal = new List<Level>();
            // Per-document level choices keyed by Level.UniqueId, looked up by the document's hash
            // code.
            Dictionary<string, bool> floorDict = clearanceSettingData.GetFloorSettingData(doc.GetHashCode());
            // With no stored choices, levels sharing an exact ProjectElevation are reduced to the
            // first one collected, so each height appears once. Example: levels at 0, 3.5, 3.5 and
            // 7 give three entries.
            if (floorDict.Count == 0)
            {
                foreach (Autodesk.Revit.DB.Level level in levelCollector)
                {
                    double height = level.ProjectElevation;
                    if (false == validHeights.Contains(height))
                    {
                        validHeights.Add(height);
                        retVal.Add(level);
                    }
                }
            }
            else
            {
                // With stored choices, a level is kept when its UniqueId is missing from the
                // dictionary or maps to true; only an explicit false drops it. Duplicate heights
                // are not removed on this path.
                foreach (Autodesk.Revit.DB.Element element in elementSets)
                {
                    string tempStr = element.UniqueId;
                    if (floorDict.ContainsKey(tempStr))
                    {
                        if (floorDict[tempStr] == true)
                        {
                            retVal.Add(element as Autodesk.Revit.DB.Level);
                        }
                    }
                    else
                    {
                        retVal.Add(element as Autodesk.Revit.DB.Level);
                    }
                }
            }
            // Sorted ascending by ProjectElevation, with ElementId as tie-breaker (see
            // CompareLevelByHeight). The level-range lookups rely on this order when they take
            // index + 1 as the next level up.
            retVal.Sort(CompareLevelByHeight);
            return retVal;
        }
        /// <summary>
        /// 此判断为轻量级判断, 不能过滤掉层中不是有效对象
        /// </summary>
        /// <param name="revitElement"></param>
        /// <returns></returns>
        public static bool IsRegionObjectForClearanceCheck(Autodesk.Revit.DB.Element revitElement)
        {
            if (revitElement == null)
            {
                return false;
            }
            // Exact type comparison: subclasses of Room, Space or FilledRegion are rejected, and
            // placement and validity are not checked.
            if (revitElement.GetType() != typeof(Autodesk.Revit.DB.Architecture.Room) && revitElement.GetType() != typeof(Autodesk.Revit.DB.Mechanical.Space) && revitElement.GetType() != typeof(Autodesk.Revit.DB.FilledRegion))
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// 计算着色区域的boudingBox信息, 需要根据填充区域的标高设置边界
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.BoundingBoxXYZ CalculateBoundingBoxForFilledRegion(Autodesk.Revit.DB.FilledRegion region, List<Level> allSortedLevels)
        {
            // Keeps the plan extents from the region's model bounding box and replaces both Z
            // values with the owner view's level range. A 2D filled region thus becomes a volume
            // from its view's level up to the next level. Returns null for null input, a missing
            // box, or a failed range lookup.
            if (region != null && allSortedLevels != null)
            {
                BoundingBoxXYZ retVal = region.get_BoundingBox(null);
                if (retVal == null)
                {
                    return null;
                }
                double bottomOffset = 0.0;
                double topOffset = 0;
                if (false == RevitCommon.GetBottomAndTopOffsetForFilledRegion(region, allSortedLevels, ref bottomOffset, ref topOffset))
                {
                    return null;
                }
                // Example: a region box spanning X 0 to 10 and Y 0 to 5, with the view's level at
                // 3.0 and the next level at 6.5, gives a box from (0,0,3.0) to (10,5,6.5).
                retVal.Min = new XYZ(retVal.Min.X, retVal.Min.Y, bottomOffset);
                retVal.Max = new XYZ(retVal.Max.X, retVal.Max.Y, topOffset);
                return retVal;

            }
            return null;
        }
        /// <summary>
        /// 计算降板清除保护的boudingBox信息, 需要根据填充区域的标高设置边界
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.BoundingBoxXYZ CalculateBoundingBoxForClearanceFloorWithLink(Autodesk.Revit.DB.Floor region, Transform linkTrans, List<Level> allSortedLevels, double lowestFallFloor)
        {
            // Plan extents come from the floor's own bounding box. Bottom and top come from
            // GetBottomAndTopOffsetForClearanceFloorWithLink: the bottom at the floor's top face,
            // the top at the next qualifying level above it. Returns null for null input, a
            // missing box or a failed range.
            if (region != null && allSortedLevels != null)
            {
                BoundingBoxXYZ retVal = region.get_BoundingBox(null);
                if (retVal == null)
                {
                    return null;
                }

                double bottomOffset = 0.0;
                double topOffset = 0;

                if (false == RevitCommon.GetBottomAndTopOffsetForClearanceFloorWithLink(region, linkTrans, allSortedLevels, lowestFallFloor, ref bottomOffset, ref topOffset))
                {
                    return null;
                }
                retVal.Min = new XYZ(retVal.Min.X, retVal.Min.Y, bottomOffset);
                retVal.Max = new XYZ(retVal.Max.X, retVal.Max.Y, topOffset);
                return retVal;
            }
            return null;
        }
        /// <summary>
        /// 根据标高表计算其顶面和底面标高, 标高需要坐标转化
        /// </summary>
        /// <param name="allSortedLevels"></param>
        /// <param name="bottomOffset"></param>
        /// <param name="topOffset"></param>
        /// <returns></returns>
        public static bool GetBottomAndTopOffsetForTargetRegionObject(Autodesk.Revit.DB.Document document, List<Autodesk.Revit.DB.BoundingBoxXYZ> roofBoundingBoxList, Autodesk.Revit.DB.Element targetRegionObject, Transform regionlinkTrans, List<Level> allSortedLevels, double lowestFallFloor, ref double bottomOffset, ref double topOffset)
        {
            // Dispatches on exact type to the room, space, filled-region or floor helper, each of
            // which computes bottomOffset and topOffset in host coordinates. Any other type, or a
            // failed helper, returns false.
            if (targetRegionObject == null)
            {
                return false;
            }
            bool bRet = false;
            if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Architecture.Room))
            {
                bRet = RevitCommon.GetBottomAndTopOffsetForRoomWithLink(regionlinkTrans, targetRegionObject as Autodesk.Revit.DB.Architecture.Room, ref bottomOffset, ref topOffset);
            }
            else if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Space))
            {
                bRet = RevitCommon.GetBottomAndTopOffsetForSpaceWithLink(regionlinkTrans, targetRegionObject as Autodesk.Revit.DB.Mechanical.Space, ref bottomOffset, ref topOffset);
            }
            else if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.FilledRegion))
            {
                bRet = RevitCommon.GetBottomAndTopOffsetForFilledRegion(targetRegionObject as Autodesk.Revit.DB.FilledRegion, allSortedLevels, ref bottomOffset, ref topOffset);
            }
            else if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Floor))
            {
                bRet = RevitCommon.GetBottomAndTopOffsetForClearanceFloorWithLink(targetRegionObject as Autodesk.Revit.DB.Floor, regionlinkTrans, allSortedLevels, lowestFallFloor, ref bottomOffset, ref topOffset);
            }
            if (bRet == false)
            {
                return false;
            }
            // For rooms and spaces the top can only be raised, never lowered, by the active plan
            // view's level range: when the next level above the view's level is higher than the
            // element's own top, that level is used. A failed view lookup leaves topOffsetTemp at
            // 0, which raises nothing unless topOffset is negative.
            if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Architecture.Room) || targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Space))
            {
                double bottomOffsetTemp = 0;
                double topOffsetTemp = 0;
                // The document's active view is used, so the result depends on which view is open
                // when this runs.
                RevitCommon.GetBottomAndTopOffsetForViewFromLevelList(document.ActiveView, allSortedLevels, ref bottomOffsetTemp, ref topOffsetTemp);

                if (topOffsetTemp > topOffset)
                {
                    topOffset = topOffsetTemp;
                }
            }
            // The element's box is read again and moved into host coordinates. Its plan extents
            // are then compared with the roof boxes, and the lowest overlapping roof top at or
            // above the current top replaces topOffset.
            BoundingBoxXYZ boundingBox = targetRegionObject.get_BoundingBox(null);
            if (boundingBox != null)
            {
                XYZ minXYZ = null;
                XYZ maxXYZ = null;
                if (regionlinkTrans != null && false == regionlinkTrans.IsIdentity)
                {
                    //需要将本身转换成原来本色
                    minXYZ = boundingBox.Min;
                    maxXYZ = boundingBox.Max;
                    GetBoundingBoxCoor(boundingBox, regionlinkTrans, ref minXYZ, ref maxXYZ);
                    boundingBox.Min = minXYZ;
                    boundingBox.Max = maxXYZ;
                }
                //根据屋顶修改其顶面
                RevitCommon.UpdateTopOffsetForRegion(roofBoundingBoxList, boundingBox, ref topOffset);
            }
            // Success is reported whether or not a roof changed topOffset.
            return true;
        }
        public static bool GetBottomForTargetRegionObject(Autodesk.Revit.DB.Document document, Autodesk.Revit.DB.Element targetRegionObject, Transform regionlinkTrans, List<Level> allSortedLevels, double lowestFallFloor, ref double bottomOffset)
        {
            // Same per-type dispatch as GetBottomAndTopOffsetForTargetRegionObject, but only
            // bottomOffset is returned. The top is computed into a local and discarded, and no
            // view-level raise or roof clipping is applied.
            if (targetRegionObject == null)
            {
                return false;
            }
            bool bRet = false;
            double topOffset = 0;
            if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Architecture.Room))
            {
                bRet = RevitCommon.GetBottomAndTopOffsetForRoomWithLink(regionlinkTrans, targetRegionObject as Autodesk.Revit.DB.Architecture.Room, ref bottomOffset, ref topOffset);
            }
            else if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Space))
            {
                bRet = RevitCommon.GetBottomAndTopOffsetForSpaceWithLink(regionlinkTrans, targetRegionObject as Autodesk.Revit.DB.Mechanical.Space, ref bottomOffset, ref topOffset);
            }
            else if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.FilledRegion))
            {
                bRet = RevitCommon.GetBottomAndTopOffsetForFilledRegion(targetRegionObject as Autodesk.Revit.DB.FilledRegion, allSortedLevels, ref bottomOffset, ref topOffset);
            }
            else if (targetRegionObject.GetType() == typeof(Autodesk.Revit.DB.Floor))
            {
                bRet = RevitCommon.GetBottomAndTopOffsetForClearanceFloorWithLink(targetRegionObject as Autodesk.Revit.DB.Floor, regionlinkTrans, allSortedLevels, lowestFallFloor, ref bottomOffset, ref topOffset);
            }
            if (bRet == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 由视图判断所在的标高, 然后根据标高表得到顶面和底面的标高
        /// 标高始终需要转换到当前坐标中
        /// </summary>
        /// <param name="view"></param>
        /// <param name="allSortedLevels"></param>
        /// <param name="bottomOffset"></param>
        /// <param name="topOffset"></param>
        /// <returns></returns>
        public static bool GetBottomAndTopOffsetForViewFromLevelList(Autodesk.Revit.DB.View view, List<Level> allSortedLevels, ref double bottomOffset, ref double topOffset)
        {
            // A null view, or any view type other than the four plan kinds, returns false without
            // writing the outputs.
            if (view == null)
            {
                return false;
            }
            int index;
            switch (view.ViewType)
            {
                case ViewType.FloorPlan:
                case ViewType.CeilingPlan:
                case ViewType.EngineeringPlan:
                case ViewType.AreaPlan:
                    {
                        // GenLevel is the level the plan view belongs to. bottomOffset is always
                        // this level's own elevation, even when the list index found below belongs
                        // to another level.
                        Level planLevelOfView = view.GenLevel;
                        if (planLevelOfView == null)
                        {
                            return false;
                        }
                        int levelIndex = -1;
                        for (index = 0; index < allSortedLevels.Count; index++)
                        {
                            if (allSortedLevels[index].Id == planLevelOfView.Id)
                            {
                                levelIndex = index;
                                break;
                            }
                        }
                        // When the view's level is not in the list, for example because the
                        // settings filtered it out, the nearest listed level below it is used.
                        // Example: listed levels at 0, 10 and 20 with a view level at 15: the
                        // first level above 15 is at index 2, so levelIndex becomes 1 and the top
                        // is taken from index 2, giving the range 15 to 20.
                        if (levelIndex == -1)
                        {
                            //标高不在列表中, 取其下方最近的标高
                            levelIndex = allSortedLevels.Count - 1;
                            for (index = 0; index < allSortedLevels.Count; index++)
                            {
                                // If the view level lies below every listed level, index 0 matches
                                // at once and levelIndex becomes −1, so index 0 becomes the top.
                                // If it lies above them all, levelIndex stays at Count − 1. An
                                // empty list also gives −1, which equals Count − 1 and takes the
                                // topmost branch.
                                if (planLevelOfView.ProjectElevation < allSortedLevels[index].ProjectElevation)
                                {
                                    levelIndex = index - 1;
                                    break;
                                }
                            }
                        }
                        // At the topmost listed level there is no level above, so the top is
                        // placed 50000.0 / 304.8 feet above the view's level: 50000 millimetres,
                        // about 164.04 feet.
                        if (levelIndex == allSortedLevels.Count - 1)
                        {
                            bottomOffset = planLevelOfView.ProjectElevation;
                            topOffset = bottomOffset + 50000.0 / 304.8;
                            return true;
                        }
                        else
                        {
                            // The next entry in the sorted list supplies the top; it is the
                            // nearest level above only because the list is sorted ascending.
                            Level levelTop = allSortedLevels[levelIndex + 1];
                            if (null != levelTop)
                            {
                                bottomOffset = planLevelOfView.ProjectElevation;
                                topOffset = levelTop.ProjectElevation;
                                return true;
                            }
                        }
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        /// <summary>
        /// 获得要从链接文件转化来的boundingbox
        /// </summary>
        /// <param name="box"></param>
        /// <param name="linkTransform"></param>
        /// <param name="minXYZ"></param>
        /// <param name="maxXYZ"></param>
        public static void GetBoundingBoxCoor(BoundingBoxXYZ box, Transform linkTransform, ref XYZ minXYZ, ref XYZ maxXYZ)
        {
            // Only the box's Min and Max corners are mapped, and each axis is then reordered so
            // that Min ≤ Max. Example: a 180° rotation about Z maps Min (0,0,0) to (0,0,0) and Max
            // (2,1,3) to (−2,−1,3); reordering gives Min (−2,−1,0) and Max (0,0,3). The box's own
            // Transform is not applied, and linkTransform must not be null.
            minXYZ = linkTransform.OfPoint(box.Min);
            maxXYZ = linkTransform.OfPoint(box.Max);
            double xMin, yMin, zMin, xMax, yMax, zMax;
            xMin = minXYZ.X; yMin = minXYZ.Y; zMin = minXYZ.Z;
            xMax = maxXYZ.X; yMax = maxXYZ.Y; zMax = maxXYZ.Z;
            if (xMin > xMax)
            {
                xMin = maxXYZ.X;
                xMax = minXYZ.X;
            }
            if (yMin > yMax)
            {
                yMin = maxXYZ.Y;
                yMax = minXYZ.Y;
            }
            if (zMin > zMax)
            {
                zMin = maxXYZ.Z;
                zMax = minXYZ.Z;
            }
            minXYZ = new XYZ(xMin, yMin, zMin);
            maxXYZ = new XYZ(xMax, yMax, zMax);
        }
        /// <summary>
        /// 得到沿着轴向的方向
        /// </summary>
        /// <param name="mepIn"></param>
        /// <param name="linkTransform"></param>
        /// <returns></returns>
        public static XYZ GetAlongDir(Element mepIn, Transform linkTransform)
        {
            //需要将本身转换成原来本色, 因为在外部单独调用此函数时.
            Transform linkTrans = Autodesk.Revit.DB.Transform.Identity;
            // A null transform stands for host coordinates and is replaced by the identity, so the
            // method can be called for host elements without one.
            if (linkTransform != null)
            {
                linkTrans = linkTransform;
            }

            Element testThisMep = mepIn;
            //需要通过特殊处理的类型
            Autodesk.Revit.DB.Mechanical.Duct mep1 = null;
            Autodesk.Revit.DB.Plumbing.Pipe mep2 = null;
            Autodesk.Revit.DB.Electrical.CableTrayConduitBase mep3 = null;
            Autodesk.Revit.DB.Electrical.Conduit mep4 = null;

            XYZ p1 = null;
            XYZ p2 = null;
            // Only exact Duct, Pipe, CableTray, Conduit and straight FabricationPart elements
            // continue; every other element returns null.
            if (mepIn.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct))
            {
                mep1 = mepIn as Autodesk.Revit.DB.Mechanical.Duct;
            }
            else if (mepIn.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe))
            {
                mep2 = mepIn as Autodesk.Revit.DB.Plumbing.Pipe;
            }
            else if (mepIn.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray))
            {
                mep3 = mepIn as Autodesk.Revit.DB.Electrical.CableTray;
            }
            else if (mepIn.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit))
            {
                mep4 = mepIn as Autodesk.Revit.DB.Electrical.Conduit;
            }
            else if (mepIn.GetType() == typeof(Autodesk.Revit.DB.FabricationPart))
            {
                Autodesk.Revit.DB.FabricationPart fabricationPart = mepIn as Autodesk.Revit.DB.FabricationPart;
                // A fabrication part must be straight and in the HVAC, piping or cable
                // tray/conduit domain. With exactly two connectors, their origins become p1 and p2
                // in the order the connector set yields them, and that order sets the sign of the
                // direction.
                if (fabricationPart != null && fabricationPart.IsAStraight() == true)
                {
                    if (fabricationPart.DomainType != ConnectorDomainType.Hvac && fabricationPart.DomainType != ConnectorDomainType.Piping && fabricationPart.DomainType != ConnectorDomainType.CableTrayConduit)
                    {
                        return null;
                    }
                    //非直线段跳出
                    if (fabricationPart.ConnectorManager != null)
                    {
                        ConnectorSet connectors = fabricationPart.ConnectorManager.Connectors;
                        if (connectors != null && connectors.Size == 2)
                        {
                            int index = 0;
                            foreach (Connector conn in connectors)
                            {
                                XYZ xyz = linkTrans.OfPoint(conn.Origin);
                                if (index == 0)
                                {
                                    p1 = xyz;
                                }
                                else
                                {
                                    p2 = xyz;
                                }
                                index++;
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }


            // When the element has a LocationCurve, its line endpoints replace any connector
            // points, so the direction runs from end 0 to end 1 of the location line. A curved
            // location returns null.
            if (mepIn.Location is LocationCurve)
            {
                Autodesk.Revit.DB.LocationCurve lcTemp = mepIn.Location as LocationCurve;
                Autodesk.Revit.DB.Line lineTemp = lcTemp.Curve as Autodesk.Revit.DB.Line;
                if (lineTemp != null)
                {
                     p1 = linkTrans.OfPoint(lineTemp.GetEndPoint(0));
                     p2 = linkTrans.OfPoint(lineTemp.GetEndPoint(1));
                }
                else
                {
                    return null;
                }

            }

            // Returns the unit vector from p1 to p2 in host coordinates. Example: p1 (0,0,0) and
            // p2 (0,3,4) give (0, 0.6, 0.8).
            XYZ tempDir = p2.Subtract(p1);
            double tempLength = tempDir.GetLength();
            tempDir = tempDir.Normalize();

            return tempDir;
        }
        /// <summary>
        /// 得到构件的计算时的针对较准基准的几何构成要素
        /// </summary>
        /// <param name="mepIn"></param>
        /// <param name="linkTransform"></param>
        /// <returns></returns>
        public unsafe static ZenvaTo.ClashPrimitives* CalculateClashPrimitives(Autodesk.Revit.DB.Element mepIn, Transform linkTransform)
        {
            // Returns a native pointer built by the type-specific helpers; elements without a
            // category return null. Walls are matched by exact type before any category test, so a
            // wall never reaches the category branches.
            if (mepIn.Category != null)
            {
                Autodesk.Revit.DB.BuiltInCategory catId = mepIn.Category.Id.GetCategoryValue();
                if (mepIn.GetType() == typeof(Autodesk.Revit.DB.Wall))
                {
                    return CalculateWallClashPrimitives(mepIn as Autodesk.Revit.DB.Wall, linkTransform);
                }
                else if (catId == Autodesk.Revit.DB.BuiltInCategory.OST_Doors || catId == Autodesk.Revit.DB.BuiltInCategory.OST_Windows)
                {
                    return CalculateDoorWindowClashPrimitives(mepIn as Autodesk.Revit.DB.FamilyInstance, linkTransform);
                }
                else if (catId == Autodesk.Revit.DB.BuiltInCategory.OST_Columns || catId == Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming || catId == Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns)
                {
                    return CalculateNotPreciseBeamColumnClashPrimitives(mepIn as Autodesk.Revit.DB.FamilyInstance, linkTransform);
                }
                else if (catId == Autodesk.Revit.DB.BuiltInCategory.OST_GenericModel || catId == Autodesk.Revit.DB.BuiltInCategory.OST_MechanicalEquipment)
                {
                    // Generic models and mechanical equipment go to the openings helper only when
                    // IsMagiBuildersworkOpenings accepts them. Otherwise they take the same MEP
                    // curve path as every remaining category.
                    if (IsMagiBuildersworkOpenings(mepIn))
                    {
                        return CalculateBuildersworkOpeningsClashPrimitives(mepIn as Autodesk.Revit.DB.FamilyInstance, linkTransform);
                    }
                    else
                    {
                        return CalculateMEPCurveClashPrimitives(mepIn, linkTransform);
                    }
                }
                else
                {
                    return CalculateMEPCurveClashPrimitives(mepIn, linkTransform);
                }
            }
            return null;
        }
        /// <summary>
        /// 判断是否为MEP构件
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        public static bool IsMEPElement(Autodesk.Revit.DB.Element ele)
        {
            // An element with no category is never treated as MEP.
            if (ele.Category == null)
            {
                return false;
            }
            BuiltInCategory category = ele.Category.Id.GetCategoryValue();
            if (category == BuiltInCategory.OST_PipeCurves || category == BuiltInCategory.OST_PipeAccessory || category == BuiltInCategory.OST_PipeFitting
               || category == BuiltInCategory.OST_PipeInsulations || category == BuiltInCategory.OST_FlexPipeCurves || category == BuiltInCategory.OST_Sprinklers
               || category == BuiltInCategory.OST_PlumbingFixtures || category == BuiltInCategory.OST_FabricationPipework
               || category == BuiltInCategory.OST_DuctCurves || category == BuiltInCategory.OST_DuctAccessory || category == BuiltInCategory.OST_DuctFitting
               || category == BuiltInCategory.OST_DuctInsulations || category == BuiltInCategory.OST_FlexDuctCurves || category == BuiltInCategory.OST_DuctTerminal
               || category == BuiltInCategory.OST_FabricationDuctwork || category == BuiltInCategory.OST_CableTray || category == BuiltInCategory.OST_CableTrayFitting
               || category == BuiltInCategory.OST_Conduit || category == BuiltInCategory.OST_ConduitFitting || category == BuiltInCategory.OST_ElectricalEquipment
               || category == BuiltInCategory.OST_ElectricalFixtures || category == BuiltInCategory.OST_LightingDevices || category == BuiltInCategory.OST_LightingFixtures
               || category == BuiltInCategory.OST_SecurityDevices || category == BuiltInCategory.OST_FireAlarmDevices || category == BuiltInCategory.OST_FabricationContainment)
            {
                return true;
            }
            // Outside the listed categories, an exact FamilyInstance still counts as MEP when its
            // MEPModel has a connector manager, so any family with MEP connectors qualifies
            // whatever its category.
            if (ele.GetType() == typeof(FamilyInstance))
            {
                FamilyInstance instance = ele as FamilyInstance;
                if (instance != null && instance.MEPModel != null && instance.MEPModel.ConnectorManager != null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 得到底限高度被忽略
        /// </summary>
        /// <param name="bottomHeight"></param>
        /// <param name="levelHeight"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public static bool IsIgnoredByLowerHeight(Autodesk.Revit.DB.Category category, double bottomHeight, double levelHeight, double ignoreHeight)
        {
            bool bRet = false;
            // An element whose bottom is no more than ignoreHeight above the level, with a 1e-6
            // margin, is ignored. Roofs, floors, ceilings, structural framing and slab edges are
            // exempt and always kept, and a null category counts as ignorable. Example: level 0,
            // bottom 0.4, ignoreHeight 0.5: 0.4 ≤ 0.499999, so a duct there is ignored and a beam
            // is not.
            if (bottomHeight - levelHeight <= ignoreHeight - 1e-6)//小于清除高度则不显示
            {
                if (category != null)
                {
                    BuiltInCategory categoryId = category.Id.GetCategoryValue();
                    if (categoryId == BuiltInCategory.OST_Roofs || categoryId == BuiltInCategory.OST_Floors || categoryId == BuiltInCategory.OST_Ceilings
                        || categoryId == BuiltInCategory.OST_StructuralFraming || categoryId == BuiltInCategory.OST_EdgeSlab)
                    {
                        return false;
                    }
                }
                return true;
            }
            return bRet;
        }
        /// <summary>
        /// 是否忽略
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <returns></returns>
        public static bool IsIgnoredByVerticalMEPCurves(Autodesk.Revit.DB.Element mepCurve, Transform linkTransform, double levelHeight, double ignoreHeight, ref Dictionary<int, HashSet<string>> docAndIgnoredElementsMap)
        {
            // docAndIgnoredElementsMap caches, per document hash code, the UniqueIds found by
            // earlier calls. A hit returns true at once without repeating the connector walk.
            int docHashCode = mepCurve.Document.GetHashCode();
            if (docAndIgnoredElementsMap.ContainsKey(docHashCode))
            {
                //针对忽略件的处理，视为垂直件进行处理
	            if (docAndIgnoredElementsMap[docHashCode].Contains(mepCurve.UniqueId))
	            {
	                return true;
	            }
            }
            Autodesk.Revit.DB.Category category = mepCurve.Category;
            // Collects every element visited by the walk below. It is merged into the cache only
            // when the walk succeeds, so a failed walk leaves the cache unchanged.
            HashSet<string> hashSetTemp = new HashSet<string>();
            XYZ dirXYZ = RevitCommon.GetDirectionOfMEPCurve(mepCurve, linkTransform);
            // Vertical means the direction matches +Z or −Z within the tolerance Math.PI / 360
            // passed to IsAlmostEqualTo. A vertical segment is decided by the segment walk alone
            // and never reaches the fitting test below.
            if (dirXYZ != null)
            {
                //判断垂直方向上的风管或者管道
                if (dirXYZ.IsAlmostEqualTo(XYZ.BasisZ, Math.PI / 360.0) || dirXYZ.IsAlmostEqualTo(-XYZ.BasisZ, Math.PI / 360.0))
                {
                    // Succeeds when the chain this segment belongs to, through fittings and
                    // further vertical segments, reaches an end lying less than ignoreHeight above
                    // levelHeight.
                    if (true == TestVerticalMEPCurves_Clearance(mepCurve, linkTransform, Autodesk.Revit.DB.ElementId.InvalidElementId, levelHeight, ignoreHeight, ref hashSetTemp))
                    {
                        if (docAndIgnoredElementsMap.ContainsKey(docHashCode))
                        {
                            docAndIgnoredElementsMap[docHashCode].UnionWith(hashSetTemp);
                        }
                        else
                        {
                            docAndIgnoredElementsMap.Add(docHashCode, hashSetTemp);
                        }
                        return true;
                    }
                    return false;
                }
            }
            if (category != null)
            {
                //如果连接件吊着对应的垂直管道, 那么此连接件相当于也是不应该被检测的试图分离了边界点, 故也要被忽略, 但是当连接件连着斜着的或者水平的管道, 就不应该被忽略
                BuiltInCategory categoryId = category.Id.GetCategoryValue();
                // A fitting or accessory is ignored when the walk starting from it reaches such a
                // low vertical end, so fittings on a vertical drop are ignored together with the
                // drop.
                if (categoryId == BuiltInCategory.OST_PipeFitting || categoryId == BuiltInCategory.OST_PipeAccessory || categoryId == BuiltInCategory.OST_DuctFitting
                    || categoryId == BuiltInCategory.OST_DuctAccessory || categoryId == BuiltInCategory.OST_CableTrayFitting || categoryId == BuiltInCategory.OST_ConduitFitting)
                {
                    if (TestFittingsInVerticalMEPCurves_Clearance(mepCurve, linkTransform, Autodesk.Revit.DB.ElementId.InvalidElementId, levelHeight, ignoreHeight, ref hashSetTemp))
                    {
                        if (docAndIgnoredElementsMap.ContainsKey(docHashCode))
                        {
                            docAndIgnoredElementsMap[docHashCode].UnionWith(hashSetTemp);
                        }
                        else
                        {
                            docAndIgnoredElementsMap.Add(docHashCode, hashSetTemp);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 计算直线或者弯管的直线段的方向
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <returns></returns>
        public static XYZ GetDirectionOfMEPCurve(Autodesk.Revit.DB.Element mepCurve, Transform linkTransform)
        {
            // Exact-type check. Other types return null, and so does any element whose location is
            // not a straight line.
            if (mepCurve.GetType() == typeof(Duct) || mepCurve.GetType() == typeof(Pipe) || mepCurve.GetType() == typeof(DuctInsulation) || mepCurve.GetType() == typeof(PipeInsulation) || mepCurve.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray) || mepCurve.GetType() == typeof(Conduit) || mepCurve.GetType() == typeof(Autodesk.Revit.DB.FabricationPart))
            {
                LocationCurve locTemp = mepCurve.Location as LocationCurve;
                if(mepCurve.GetType() == typeof(DuctInsulation) || mepCurve.GetType() == typeof(PipeInsulation))
                {
                    InsulationLiningBase insulation = mepCurve as InsulationLiningBase;
                    // For insulation, the location curve of the host element named by
                    // HostElementId is used instead of the insulation's own Location.
                    locTemp = mepCurve.Document.GetElement(insulation.HostElementId).Location as LocationCurve;
                }
                if (locTemp != null)
                {
                    Line line = locTemp.Curve as Line;
                    if (line != null)
                    {
                        XYZ pt1 = line.GetEndPoint(0);
                        XYZ pt2 = line.GetEndPoint(1);
                        if(linkTransform != null && linkTransform.IsIdentity == false)
                        {
                            pt1 = linkTransform.OfPoint(pt1);
                            pt2 = linkTransform.OfPoint(pt2);
                        }
                        // Unit vector from end 0 to end 1 of the location line, in host
                        // coordinates. A line drawn the other way gives the opposite sign, so
                        // callers test against both +Z and −Z.
                        return (pt2 - pt1).Normalize();
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 检测垂直管道或者风管
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <returns></returns>
        public static bool TestVerticalMEPCurves_Clearance(Autodesk.Revit.DB.Element mepCurve, Transform linkTransform, Autodesk.Revit.DB.ElementId nextIgnoredId, double levelBottomOffset, double ignoreHeightForClearance, ref HashSet<string> ignoredElementIds)
        {
            // The element is recorded in ignoredElementIds before any test, so the set also holds
            // elements whose test later fails.
            if (ignoredElementIds == null)
            {
                ignoredElementIds = new HashSet<string>();
            }
            ignoredElementIds.Add(mepCurve.UniqueId);
            ConnectorSet connectors = RevitCommon.GetConnectors(mepCurve);
            // Only segments with exactly two connectors are followed; anything else returns false.
            if (connectors != null && connectors.Size == 2)
            {
                XYZ dirTemp = RevitCommon.GetDirectionOfMEPCurve(mepCurve, linkTransform);
                if(dirTemp == null)
                {
                    return false;
                }
                // Needed because the fitting walk can enter here with a neighbouring segment that
                // is sloped or horizontal; such a segment ends the walk with false.
                if (false == dirTemp.IsAlmostEqualTo(XYZ.BasisZ, Math.PI / 360.0) && false == dirTemp.IsAlmostEqualTo(-XYZ.BasisZ, Math.PI / 360.0))
                {
                    return false;
                }
                Connector connectorDown = null, connectorUp = null;
                foreach (Connector conn in connectors)
                {
                    if (connectorDown == null)
                    {
                        connectorDown = conn;
                    }
                    else if (connectorUp == null)
                    {
                        connectorUp = conn;
                        break;
                    }
                }
                // Connector positions, moved into host coordinates so that they can be compared
                // with levelBottomOffset.
                XYZ pt1 = connectorDown.Origin, pt2 = connectorUp.Origin;
                if (linkTransform != null && false == linkTransform.IsIdentity)
                {
                    pt1 = linkTransform.OfPoint(pt1);
                    pt2 = linkTransform.OfPoint(pt2);
                }
                // This is where the whole walk can succeed: either end of this segment lies less
                // than ignoreHeightForClearance above the level. Example: level 0, ignore height
                // 1.0, ends at Z 0.5 and 6.0: 0.5 < 1.0, so this segment and everything visited on
                // the way to it are ignored.
                if ((pt1.Z - levelBottomOffset) < ignoreHeightForClearance || (pt2.Z - levelBottomOffset) < ignoreHeightForClearance)
                {
                    return true;
                }
                Connector bottomConn = connectorDown, topConn = connectorUp;
                // Connectors arrive in set order, so they are swapped by height to make the lower
                // end the one searched first.
                if (pt2.Z < pt1.Z)
                {
                    bottomConn = connectorUp;
                    topConn = connectorDown;
                }
                Connector connectorTest = null;
                // An unconnected lower end returns false at once, without trying the upper end.
                if (false == bottomConn.IsConnected)
                {
                    return false;
                }
                if (bottomConn.Owner == null)
                {
                    return false;
                }
                try
                {
                    // A usable neighbour is an End connector owned by another element that is not
                    // the element the walk just came from (nextIgnoredId), which stops the walk
                    // from stepping straight back. The first match ends the search.
                    foreach (Connector connectorTemp in bottomConn.AllRefs)
                    {
                        //Id不相同, 即非自身, 可能是邻居也可能是自己之前已经过滤过的, 如果是已经过滤过的看顶底连接, 如果是邻居则看是否是风管或者管道
                        if (connectorTemp.Owner.Id != bottomConn.Owner.Id && connectorTemp.Owner.Id != nextIgnoredId && connectorTemp.ConnectorType == ConnectorType.End)
                        {
                            connectorTest = connectorTemp;
                            break;
                        }
                    }
                }
                catch (Autodesk.Revit.Exceptions.ArgumentNullException e)
                {

                }

                // When no neighbour is found below, including after an ArgumentNullException
                // caught while reading AllRefs, the upper end is tried under the same rules.
                if (connectorTest == null)
                {
                    if (false == topConn.IsConnected)
                    {
                        return false;
                    }
                    if (topConn.Owner == null)
                    {
                        return false;
                    }
                    try
                    {
                        foreach (Connector connectorTemp in topConn.AllRefs)
                        {
                            //Id不相同, 即非自身, 可能是邻居也可能是自己之前已经过滤过的, 如果是已经过滤过的看顶底连接, 如果是邻居则看是否是风管或者管道
                            if (connectorTemp.Owner.Id != topConn.Owner.Id && connectorTemp.Owner.Id != nextIgnoredId && connectorTemp.ConnectorType == ConnectorType.End)
                            {
                                connectorTest = connectorTemp;
                                break;
                            }
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentNullException e)
                    {

                    }

                    if (connectorTest == null)
                    {
                        return false;
                    }
                }
                //注意这里不能继续死循环的调用, 而因该延续上面的概念去逐级遍历向下递归调用
                Autodesk.Revit.DB.Element cTestOwner = connectorTest.Owner;
                if (cTestOwner == null)
                {
                    return false;
                }
                Autodesk.Revit.DB.Category categoryTemp = cTestOwner.Category;
                if (categoryTemp == null)
                {
                    return false;
                }
                // From a segment, only fittings and accessories continue the walk; a directly
                // joined segment or equipment ends it with false. The recursion passes this
                // segment's Id so that the fitting does not step back to it.
                BuiltInCategory categoryId = categoryTemp.Id.GetCategoryValue();
                if (categoryId == BuiltInCategory.OST_PipeFitting || categoryId == BuiltInCategory.OST_PipeAccessory || categoryId == BuiltInCategory.OST_DuctFitting
                    || categoryId == BuiltInCategory.OST_DuctAccessory || categoryId == BuiltInCategory.OST_CableTrayFitting || categoryId == BuiltInCategory.OST_ConduitFitting)
                {
                    return TestFittingsInVerticalMEPCurves_Clearance(cTestOwner, linkTransform, mepCurve.Id, levelBottomOffset, ignoreHeightForClearance, ref ignoredElementIds);
                }
                return false;
            }
            return false;

        }

        /// <summary>
        /// Fitting counterpart of TestVerticalMEPCurves_Clearance. It records the fitting, finds a
        /// neighbour through the lower and then the upper connector under the same rules, and hands
        /// exact curve types back to the segment test or further fittings to itself. A fitting's
        /// own height is never tested; only a segment can end the walk with true.
        /// </summary>
        public static bool TestFittingsInVerticalMEPCurves_Clearance(Autodesk.Revit.DB.Element fittings, Transform linkTransform, Autodesk.Revit.DB.ElementId nextIgnoredId, double levelBottomOffset, double ignoreHeightForClearance, ref HashSet<string> ignoredElementIds)
        {
            if (ignoredElementIds == null)
            {
                ignoredElementIds = new HashSet<string>();
            }
            ignoredElementIds.Add(fittings.UniqueId);
            ConnectorSet connectors = RevitCommon.GetConnectors(fittings);
            // Exactly two connectors are required, so tees, crosses and other multi-way fittings
            // stop the walk with false.
            if (connectors != null && connectors.Size == 2)
            {
                Connector connectorDown = null, connectorUp = null;
                foreach (Connector conn in connectors)
                {
                    if (connectorDown == null)
                    {
                        connectorDown = conn;
                    }
                    else if (connectorUp == null)
                    {
                        connectorUp = conn;
                        break;
                    }
                }
                XYZ pt1 = connectorDown.Origin, pt2 = connectorUp.Origin;
                if (linkTransform != null && false == linkTransform.IsIdentity)
                {
                    pt1 = linkTransform.OfPoint(pt1);
                    pt2 = linkTransform.OfPoint(pt2);
                }
                Connector bottomConn = connectorDown, topConn = connectorUp;
                // Lower and upper are decided by connector height in host coordinates, so the end
                // nearer the level is searched first.
                if (pt2.Z < pt1.Z)
                {
                    bottomConn = connectorUp;
                    topConn = connectorDown;
                }
                Connector connectorTest = null;
                if (false == bottomConn.IsConnected)
                {
                    return false;
                }
                if (bottomConn.Owner == null)
                {
                    return false;
                }
                try
                {
                    foreach (Connector connectorTemp in bottomConn.AllRefs)
                    {
                        //Id不相同, 即非自身, 可能是邻居也可能是自己之前已经过滤过的, 如果是已经过滤过的看顶底连接, 如果是邻居则看是否是风管或者管道
                        if (connectorTemp.Owner.Id != bottomConn.Owner.Id && connectorTemp.Owner.Id != nextIgnoredId && connectorTemp.ConnectorType == ConnectorType.End)
                        {
                            connectorTest = connectorTemp;
                            break;
                        }
                    }
                }
                catch (Autodesk.Revit.Exceptions.ArgumentNullException e)
                {

                }

                if (connectorTest == null)
                {
                    if (false == topConn.IsConnected)
                    {
                        return false;
                    }
                    if (topConn.Owner == null)
                    {
                        return false;
                    }
                    try
                    {
                        foreach (Connector connectorTemp in topConn.AllRefs)
                        {
                            //Id不相同, 即非自身, 可能是邻居也可能是自己之前已经过滤过的, 如果是已经过滤过的看顶底连接, 如果是邻居则看是否是风管或者管道
                            if (connectorTemp.Owner.Id != topConn.Owner.Id && connectorTemp.Owner.Id != nextIgnoredId && connectorTemp.ConnectorType == ConnectorType.End)
                            {
                                connectorTest = connectorTemp;
                                break;
                            }
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentNullException e)
                    {

                    }

                    if (connectorTest == null)
                    {
                        return false;
                    }
                }
                Autodesk.Revit.DB.Element cTestOwner = connectorTest.Owner;
                if (cTestOwner == null)
                {
                    return false;
                }
                // Exact types only: Duct, Pipe, CableTray, Conduit and FabricationPart go back to
                // the segment test with this fitting's Id as the one to skip. Other types,
                // flexible segments among them, fall to the category test.
                if (cTestOwner.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct) || cTestOwner.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe) || cTestOwner.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray) || cTestOwner.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit) || cTestOwner.GetType() == typeof(Autodesk.Revit.DB.FabricationPart))
                {
                    return TestVerticalMEPCurves_Clearance(cTestOwner, linkTransform, fittings.Id, levelBottomOffset, ignoreHeightForClearance, ref ignoredElementIds);
                }
                else
                {
                    Autodesk.Revit.DB.Category categoryTemp = cTestOwner.Category;
                    if (categoryTemp == null)
                    {
                        return false;
                    }
                    BuiltInCategory categoryId = categoryTemp.Id.GetCategoryValue();
                    // Two fittings joined directly, such as an elbow followed by a valve, are
                    // walked one after the other.
                    if (categoryId == BuiltInCategory.OST_PipeFitting || categoryId == BuiltInCategory.OST_PipeAccessory || categoryId == BuiltInCategory.OST_DuctFitting
                    || categoryId == BuiltInCategory.OST_DuctAccessory || categoryId == BuiltInCategory.OST_CableTrayFitting || categoryId == BuiltInCategory.OST_ConduitFitting)
                    {
                        return TestFittingsInVerticalMEPCurves_Clearance(cTestOwner, linkTransform, fittings.Id, levelBottomOffset, ignoreHeightForClearance, ref ignoredElementIds);
                    }
                    return false;
                }

            }
            return false;

        }
        /// <summary>
        /// 判断是否为允许放样洞口的类别
        /// </summary>
        /// <param name="catId"></param>
        /// <returns></returns>
        public static bool IsEnableBuildersworkOpenings(int catId)
        {
            // Compares the integer value of a category id with the listed built-in categories.
            // These are pipe, duct, cable tray, conduit, flexible and fabrication runs with their
            // fittings and accessories, plus walls, ceilings, floors, roofs, columns and
            // structural framing. Insulation categories are not listed here, unlike in the MEP
            // list below.
            if (catId == (int)BuiltInCategory.OST_PipeCurves || catId == (int)BuiltInCategory.OST_PipeFitting
                || catId == (int)BuiltInCategory.OST_PipeAccessory || catId == (int)BuiltInCategory.OST_DuctCurves
                || catId == (int)BuiltInCategory.OST_DuctFitting || catId == (int)BuiltInCategory.OST_DuctAccessory
                || catId == (int)BuiltInCategory.OST_CableTray || catId == (int)BuiltInCategory.OST_CableTrayFitting
                || catId == (int)BuiltInCategory.OST_Conduit || catId == (int)BuiltInCategory.OST_FlexPipeCurves
                || catId == (int)BuiltInCategory.OST_FlexDuctCurves || catId == (int)BuiltInCategory.OST_FabricationPipework
                || catId == (int)BuiltInCategory.OST_FabricationDuctwork || catId == (int)BuiltInCategory.OST_FabricationContainment
                || catId == (int)BuiltInCategory.OST_Walls || catId == (int)BuiltInCategory.OST_Ceilings
                || catId == (int)BuiltInCategory.OST_Floors || catId == (int)BuiltInCategory.OST_Roofs || catId == (int)BuiltInCategory.OST_Columns
                || catId == (int)BuiltInCategory.OST_StructuralFraming || catId == (int)BuiltInCategory.OST_StructuralColumns)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否为可放样的MEP族
        /// </summary>
        /// <param name="catId"></param>
        /// <returns></returns>
        public static bool IsMEPCategoryOfEnableBuildersworkOpenings(int catId)
        {
            // MEP-only subset; unlike IsEnableBuildersworkOpenings it also accepts pipe and duct
            // insulation.
            if (catId == (int)BuiltInCategory.OST_PipeCurves || catId == (int)BuiltInCategory.OST_PipeInsulations || catId == (int)BuiltInCategory.OST_PipeFitting
                || catId == (int)BuiltInCategory.OST_PipeAccessory || catId == (int)BuiltInCategory.OST_DuctCurves
                || catId == (int)BuiltInCategory.OST_DuctInsulations || catId == (int)BuiltInCategory.OST_DuctFitting || catId == (int)BuiltInCategory.OST_DuctAccessory
                || catId == (int)BuiltInCategory.OST_CableTray
                || catId == (int)BuiltInCategory.OST_CableTrayFitting || catId == (int)BuiltInCategory.OST_Conduit
                || catId == (int)BuiltInCategory.OST_FlexPipeCurves
                || catId == (int)BuiltInCategory.OST_FlexDuctCurves || catId == (int)BuiltInCategory.OST_FabricationPipework
                || catId == (int)BuiltInCategory.OST_FabricationDuctwork || catId == (int)BuiltInCategory.OST_FabricationContainment)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否为可放样的建筑构件族
        /// </summary>
        /// <param name="catId"></param>
        /// <returns></returns>
        public static bool IsArchCategoryOfEnableBuildersworkOpenings(int catId)
        {
            // Architectural and structural subset of IsEnableBuildersworkOpenings: walls,
            // ceilings, floors, roofs, columns, structural framing and structural columns.
            if (catId == (int)BuiltInCategory.OST_Walls || catId == (int)BuiltInCategory.OST_Ceilings || catId == (int)BuiltInCategory.OST_Floors
                || catId == (int)BuiltInCategory.OST_Roofs || catId == (int)BuiltInCategory.OST_Columns || catId == (int)BuiltInCategory.OST_StructuralFraming
                || catId == (int)BuiltInCategory.OST_StructuralColumns)
            {
                return true;
            }
            return false;
        }

        public static bool IsMagiBuildersworkOpeningsCategroy(Autodesk.Revit.DB.BuiltInCategory catId)
        {
            // Category-level prefilter only; IsMagiBuildersworkOpeningsType makes the final
            // decision.
            if(catId == Autodesk.Revit.DB.BuiltInCategory.OST_GenericModel || catId == Autodesk.Revit.DB.BuiltInCategory.OST_MechanicalEquipment)
            {
                return true;
            }
            return false;
        }

        public static bool IsMagiBuildersworkOpeningsType(Autodesk.Revit.DB.FamilySymbol symbol)
        {
            if (symbol == null)
            {
                return false;
            }
            // Parameters are looked up by the name magiPartTypeId, and only the first one returned
            // is examined. The loop returns on its first pass: true when the integer value is 852
            // and false otherwise. A second parameter of that name is never read.
            IList<Autodesk.Revit.DB.Parameter> parameterList = symbol.GetParameters("magiPartTypeId");
            if (parameterList != null && parameterList.Count > 0)
            {
                foreach (Autodesk.Revit.DB.Parameter parameter in parameterList)
                {
                    if (parameter.AsInteger() == 852)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 判断是否为BelviLix开洞构件
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        public static bool IsMagiBuildersworkOpenings(Autodesk.Revit.DB.Element ele)
        {
            if (ele == null)
            {
                return false;
            }
            // Requires an exact FamilyInstance in the generic model or mechanical equipment
            // category, then applies the family type parameter test.
            if (ele.GetType() != typeof(Autodesk.Revit.DB.FamilyInstance))
            {
                return false;
            }
            Autodesk.Revit.DB.FamilyInstance instance = ele as Autodesk.Revit.DB.FamilyInstance;
            if (instance == null)
            {
                return false;
            }
            Autodesk.Revit.DB.BuiltInCategory catId;
            Autodesk.Revit.DB.Category category = instance.Category;
            if (category == null)
            {
                return false;
            }
            catId = category.Id.GetCategoryValue();
            if (catId == Autodesk.Revit.DB.BuiltInCategory.OST_GenericModel || catId == Autodesk.Revit.DB.BuiltInCategory.OST_MechanicalEquipment)
            {
                return IsMagiBuildersworkOpeningsType(instance.Symbol);
            }
            
            return false;
        }
        /// <summary>
        /// 判断是否将构件作为忽略的构件
        /// </summary>
        /// <param name="ele"></param>
        /// <param name="Clearance"></param>
        /// <returns></returns>
        public static bool IsMcObjcetUseIn(Document currDoc, Autodesk.Revit.DB.Element ele, bool Clearance)
        {
            if (ele == null)
            {
                return false;
            }
            //得到的构件状态, 仍然需要再进行一次过滤判断
            IList<Autodesk.Revit.DB.Parameter> parameterList = ele.GetParameters("MC Object Status");
            // Only the first parameter named MC Object Status is read, as a string status name.
            if (parameterList != null && parameterList.Count > 0)
            {
                string strStatus = parameterList[0].AsString();
                // Every uncertain case includes the element: no parameter, an empty status, a
                // status the lookup does not know, and a status marked invalid all return true.
                // Only a valid status can exclude it, through useInClearanceAnalysis when
                // Clearance is true and useInClashChecking otherwise.
                if (string.IsNullOrEmpty(strStatus))
                {
                    return true;
                }
                // The status is resolved per document through StaticDatas.m_itfGetObjStatus, which
                // must be set before this is called.
                ObjectStatus objectStatus = StaticDatas.m_itfGetObjStatus.GetObjectStatus(currDoc, strStatus);
                if (objectStatus == null)
                {
                    return true;
                }
                if (objectStatus.isValid)
                {
                    if (Clearance)
                    {
                        return objectStatus.useInClearanceAnalysis;
                    }
                    return objectStatus.useInClashChecking;
                }
            }
            return true;
        }

        public static Autodesk.Revit.DB.ElementLogicalFilter GetMagiBuildersworkOpeningsFilter()
        {
            // Quick filter only: (generic model OR mechanical equipment) AND the FamilyInstance
            // class. It does not read the type parameter, so collected elements still need
            // IsMagiBuildersworkOpeningsType or IsMagiBuildersworkOpenings.
            Autodesk.Revit.DB.ElementCategoryFilter categoryFilter1 = new Autodesk.Revit.DB.ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_GenericModel);
            Autodesk.Revit.DB.ElementCategoryFilter categoryFilter3 = new Autodesk.Revit.DB.ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_MechanicalEquipment);
            Autodesk.Revit.DB.LogicalOrFilter logicalOr = new Autodesk.Revit.DB.LogicalOrFilter(categoryFilter1, categoryFilter3);
            Autodesk.Revit.DB.ElementClassFilter classFilter = new Autodesk.Revit.DB.ElementClassFilter(typeof(FamilyInstance));
            Autodesk.Revit.DB.LogicalAndFilter logicFilter = new Autodesk.Revit.DB.LogicalAndFilter(logicalOr, classFilter);
            return logicFilter;
        }

        #region 结构管线检测相关代码
        /// <summary>
        /// 是否为MEP管段或者加工件管段
        /// </summary>
        /// <param name="revitElement"></param>
        /// <returns></returns>
        public static bool IsMEPSegmentOrFabricationPartSegment(Autodesk.Revit.DB.Element revitElement)
        {
            if (revitElement == null)
            {
                return false;
            }
            Autodesk.Revit.DB.BuiltInCategory catId;
            Autodesk.Revit.DB.Category category = revitElement.Category;
            if (category == null)
            {
                return false;
            }
            catId = category.Id.GetCategoryValue();
            // Straight MEP categories, including pipe and duct insulation, qualify by category
            // alone. Anything else qualifies only as a straight, two-ended fabrication part in one
            // of the three domains, per IsMEPFabricationPart.
            if (catId == BuiltInCategory.OST_PipeCurves || catId == BuiltInCategory.OST_DuctCurves
                || catId == BuiltInCategory.OST_DuctInsulations || catId == BuiltInCategory.OST_PipeInsulations
                || catId == BuiltInCategory.OST_CableTray || catId == BuiltInCategory.OST_Conduit)
            {
                return true;
            }
            return RevitCommon.IsMEPFabricationPart(revitElement);
        }
        #endregion

        /// <summary>
        /// 获取平面视图的视图范围顶底
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view"></param>
        /// <param name="zTop"></param>
        /// <param name="zBottom"></param>
        /// <returns>返回值代表视图成功获得区间</returns>
        public static bool GetViewPlanRange(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.ViewPlan view, ref double zTop, ref double zBottom)
        {
            if (doc != null && view != null)
            {
                // Defaults of ±1000000 feet stand for an unbounded side. They are written before
                // any level is read, so a view with neither plane tied to a level returns true
                // with this full range.
                zTop = 1000000.0;
                zBottom = -1000000.0;

                Autodesk.Revit.DB.ElementId levelIdLT = null;
                Autodesk.Revit.DB.ElementId levelIdTT = null;
                Autodesk.Revit.DB.PlanViewRange range = view.GetViewRange();
                
                // The top comes from the cut plane, not the top clip plane, so the range runs from
                // the bottom clip plane up to the cut height. Only an id value above 0 is looked
                // up as a level; other values leave the default.
                levelIdTT = range.GetLevelId(Autodesk.Revit.DB.PlanViewPlane.CutPlane);
                if (levelIdTT.GetValue() > 0)
                {
                    Autodesk.Revit.DB.Element elementTemp = doc.GetElement(levelIdTT);
                    double offsetTT = range.GetOffset(Autodesk.Revit.DB.PlanViewPlane.CutPlane);

                    if (elementTemp is Autodesk.Revit.DB.Level)
                    {
                        Autodesk.Revit.DB.Level levelTT = elementTemp as Autodesk.Revit.DB.Level;
                        // Example: a cut plane tied to a level at 10.0 with offset 4.0 gives zTop
                        // 14.0.
                        zTop = levelTT.ProjectElevation + offsetTT;
                    }
                }

                levelIdLT = range.GetLevelId(Autodesk.Revit.DB.PlanViewPlane.BottomClipPlane);
                if (levelIdLT.GetValue() > 0)
                {
                    Autodesk.Revit.DB.Element elementTemp = doc.GetElement(levelIdLT);
                    double offsetLT = range.GetOffset(Autodesk.Revit.DB.PlanViewPlane.BottomClipPlane);

                    if (elementTemp is Autodesk.Revit.DB.Level)
                    {
                        Autodesk.Revit.DB.Level levelLT = elementTemp as Autodesk.Revit.DB.Level;

                        zBottom = levelLT.ProjectElevation + offsetLT;
                    }
                }

                // When only one side is tied to a level, the other side is placed 100 feet from it
                // instead of at the large default. Example: zTop 14.0 with an unbound bottom gives
                // zBottom −86.0.
                if ((levelIdTT.GetValue() > 0) && (levelIdLT.GetValue() < 0))
                {
                    zBottom = zTop - 100;
                }
                if ((levelIdTT.GetValue() < 0) && (levelIdLT.GetValue() > 0))
                {
                    zTop = zBottom + 100;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断族类型是否为BelviLix智能辅助件
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <returns></returns>
        public static bool IsBelviLixSH(Autodesk.Revit.DB.FamilySymbol familySymbol)
        {
            if (familySymbol == null)
            {
                return false;
            }
            Autodesk.Revit.DB.Category category = familySymbol.Category;
            if(category == null)
            {
                return false;
            }
            // Only mechanical equipment family types qualify. The first parameter named
            // magiPartTypeId must then have integer value 751; as in the openings test, a second
            // parameter of that name is never read.
            if (category.Id.GetCategoryValue() != Autodesk.Revit.DB.BuiltInCategory.OST_MechanicalEquipment)
            {
                return false;
            }
            IList<Parameter> paramaterIdsList = familySymbol.GetParameters("magiPartTypeId");
            if (paramaterIdsList != null && paramaterIdsList.Count > 0)
            {
                foreach (Autodesk.Revit.DB.Parameter parameter in paramaterIdsList)
                {
                    if (parameter.AsInteger() == 751)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }


            return false;
        }


        /// <summary>
        /// 判断族实例是否为BelviLix智能辅助件
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static bool IsBelviLixSH(Autodesk.Revit.DB.FamilyInstance instance)
        {
            if (instance == null)
            {
                return false;
            }
            Autodesk.Revit.DB.Category category = instance.Category;
            if (category == null)
            {
                return false;
            }
            if (category.Id.GetCategoryValue() != Autodesk.Revit.DB.BuiltInCategory.OST_MechanicalEquipment)
            {
                return false;
            }
            // The parameter is read from the instance's family type, so a type-level value decides
            // the result; instance.Symbol is dereferenced directly.
            IList<Parameter> paramaterIdsList = instance.Symbol.GetParameters("magiPartTypeId");
            if (paramaterIdsList != null && paramaterIdsList.Count > 0)
            {
                foreach (Autodesk.Revit.DB.Parameter parameter in paramaterIdsList)
                {
                    if(parameter.AsInteger() == 751)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }


            return false;
        }




        /// <summary>
        /// 得到BelviLix智能辅助件相关的构件Id
        /// </summary>
        /// <param name="shId"></param>
        /// <returns></returns>
        public static bool GetBelviLixSHRelatedIds(Autodesk.Revit.DB.Document doc, string shId, Dictionary<string, HashSet<string>> retSHToIds)
        {
            // Once HasLoadSHModule has been cleared by an earlier FileNotFoundException, the
            // method returns false at once.
            if (HasLoadSHModule)
            {
                try
                {
                    // Breadth-first walk over UniqueIds. idLeft is the queue, and idAlready holds
                    // ids already expanded or reported as tree nodes.
                    List<string> idLeft = new List<string>();
                    idLeft.Add(shId);
                    HashSet<string> idAlready = new HashSet<string>();
                    string tempId = null;
                    Autodesk.Revit.DB.Element ele = null;
                    Autodesk.Revit.DB.FamilyInstance fi = null;
                    List<string> tempIds = null;
                    List<KeyValuePair<string, string>> treeNodePosition = null;
                    while (idLeft.Count > 0)
                    {
                        tempId = idLeft[0];
                        idLeft.RemoveAt(0);
                        
                        if (idAlready.Contains(tempId))
                        {
                            continue;
                        }
                        // Document.GetElement with a string resolves a UniqueId. Ids that do not
                        // resolve to a FamilyInstance are skipped without being marked.
                        ele = doc.GetElement(tempId);
                        fi = ele as FamilyInstance;
                        if (fi == null)
                        {
                            continue;
                        }
                        tempIds = new List<string>();
                        treeNodePosition = new List<KeyValuePair<string, string>>();
                        // The external call fills tempIds with related UniqueIds to visit next,
                        // and treeNodePosition with pairs whose keys are marked as done. Those
                        // keys are never expanded themselves.
                        BelviLixPluginsClashSHCommonData.BelviLixSHOp.GetRelatedIds(fi, tempIds, treeNodePosition);
                        idLeft.AddRange(tempIds);
                        idAlready.Add(tempId);
                        for (int index = 0; index < treeNodePosition.Count; index++)
                        {
                            KeyValuePair<string, string> keyValue = treeNodePosition[index];
                            idAlready.Add(keyValue.Key);
                        }
                        // Every processed id maps to the same idAlready instance, so after the
                        // walk each entry sees the full visited set, not a snapshot from when it
                        // was added. Entries already in retSHToIds are kept as they were.
                        if (retSHToIds.ContainsKey(tempId) == false)
                        {
                            //这类需要判断是否已经有了, 不要在每次处理完之后再往里面添加
                            retSHToIds.Add(tempId, idAlready);
                        }
                    }

                    // True whenever the dictionary is non-empty, entries passed in by the caller
                    // included, so a call that found nothing new can still return true.
                    return retSHToIds.Count > 0;
                }
                catch (FileNotFoundException ex)
                {
                    // FileNotFoundException from the external call turns the module off for the
                    // rest of the process; any other exception propagates to the caller.
                    HasLoadSHModule = false;
                }
            }
            return false;
        }

        #region 得到宽高方向
        /// <summary>
        /// 得到风管和管道的宽度方向和高度方向信息
        /// </summary>
        /// <param name="mepEle"></param>
        /// <param name="WidthDir"></param>
        /// <param name="HeightDir"></param>
        public static void GetMEPCurveWHDir(Autodesk.Revit.DB.MEPCurve mepEle, ref XYZ WidthDir, ref XYZ HeightDir)
        {
            //尴尬的判断, 水平垂直方向上的弯头如果判断为其空间位置方向的话会导致出错, 加入两种新的判断
            ConnectorSetIterator iter = mepEle.ConnectorManager.Connectors.ForwardIterator();
            // Both outputs are written only when the element has at least one connector, and the
            // first connector in iteration order supplies the frame.
            if (iter.MoveNext())
            {
                //第一个方案水平垂直方向上的弯头
                bool bVerticalAligned = false;
                LocationCurve locCurve = mepEle.Location as LocationCurve;
                if (locCurve != null)
                {
                    Line line = locCurve.Curve as Line;
                    if (line != null)
                    {
                        // A location line parallel to Z within 0.000001, in either direction,
                        // marks a vertical run.
                        if (line.Direction.IsAlmostEqualTo(XYZ.BasisZ, 0.000001) || line.Direction.IsAlmostEqualTo(-XYZ.BasisZ, 0.000001))
                        {
                            bVerticalAligned = true;
                        }
                    }
                }
                //第二个方案FlipedRectElbow需要用两个参数来拼成
                bool flipedRectElbow = false;
                if (mepEle.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct))
                {
                    Autodesk.Revit.DB.Parameter para = mepEle.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_DUCT_ELBOW_SHAPE);
                    if (para != null && para.HasValue == true)
                    {
                        // An elbow shape parameter above 0.0001 in magnitude, on a duct or pipe,
                        // sets the flag; other element types never set it.
                        if (Math.Abs(para.AsDouble()) > 0.0001)
                        {
                            flipedRectElbow = true;
                        }
                        else
                        {
                            flipedRectElbow = false;
                        }
                    }
                }
                else if (mepEle.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe))
                {
                    Autodesk.Revit.DB.Parameter para = mepEle.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_PIPE_ELBOW_SHAPE);
                    if (para != null && para.HasValue == true)
                    {
                        if (Math.Abs(para.AsDouble()) > 0.0001)
                        {
                            flipedRectElbow = true;
                        }
                        else
                        {
                            flipedRectElbow = false;
                        }
                    }
                }
                Autodesk.Revit.DB.Connector conn = iter.Current as Autodesk.Revit.DB.Connector;
                // Only round, non-vertical runs with no elbow flag get a world-based frame: height
                // is +Z, and width is +Z crossed with the reversed connector axis. Example:
                // connector BasisZ (1,0,0) gives width (0,0,1) × (−1,0,0) = (0,−1,0).
                if (conn.Shape == Autodesk.Revit.DB.ConnectorProfileType.Round && bVerticalAligned == false && flipedRectElbow == false)
                {
                    HeightDir = new XYZ(0, 0, 1);
                    WidthDir = HeightDir.CrossProduct(conn.CoordinateSystem.BasisZ.Negate());      //风管不可以为斜的
                }
                else
                {
                    // All other cases use the connector's own frame: width along BasisX and height
                    // along the reversed BasisY.
                    WidthDir = conn.CoordinateSystem.BasisX;
                    HeightDir = conn.CoordinateSystem.BasisY.Negate();
                }
            }
        }
        /// <summary>
        /// 得到加工件的宽高方向信息
        /// </summary>
        /// <param name="fpart"></param>
        /// <param name="WidthDir"></param>
        /// <param name="HeightDir"></param>
        public static void GetFabricationWHDir(Autodesk.Revit.DB.FabricationPart fpart, ref XYZ WidthDir, ref XYZ HeightDir)
        {
            // Uses the first connector's frame with BasisY as height, not reversed as in
            // GetMEPCurveWHDir. The outputs stay unchanged when the part has no connectors.
            ConnectorSetIterator iter = fpart.ConnectorManager.Connectors.ForwardIterator();
            if (iter.MoveNext())
            {
                Connector conn = iter.Current as Connector;
                WidthDir = conn.CoordinateSystem.BasisX;
                HeightDir = conn.CoordinateSystem.BasisY;
            }
        }
        #endregion
        /// <summary>
        /// 判断某构件是否是IFC类型
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        public static bool IsIFCModel(Autodesk.Revit.DB.Element ele)
        {
            // Exact FamilyInstance or DirectShape only. It then counts as an IFC model when its
            // MASS_CATEGORY parameter holds a non-blank string.
            if (ele.GetType() != typeof(Autodesk.Revit.DB.FamilyInstance) && ele.GetType() != typeof(Autodesk.Revit.DB.DirectShape))
            {
                return false;
            }
            Parameter para = ele.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.MASS_CATEGORY);
            if (para != null && para.HasValue != false && string.IsNullOrWhiteSpace(para.AsString()) == false)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断某构件是否是IFC的端口类型
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        public static bool IsIFCPort(Autodesk.Revit.DB.Element ele)
        {
            // Only the first parameter named IfcExportAs is read, because the loop breaks after
            // one pass whatever its value. The test is a substring match, so any value containing
            // IfcDistributionPort passes.
            IList<Parameter> parameterList = ele.GetParameters("IfcExportAs");
            if (parameterList != null && parameterList.Count > 0)
            {
                foreach (Parameter parameter in parameterList)
                {
                    string strValue = parameter.AsString();
                    if(string.IsNullOrWhiteSpace(strValue) == false)
                    {
                        if (strValue.Contains("IfcDistributionPort"))
                        {
                            return true;
                        }
                    }
                    break;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断某构件是否是IFC的开孔类型
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        public static bool IsIFCOpening(Autodesk.Revit.DB.Element ele)
        {
            // Same single-parameter substring test as IsIFCPort, matching IfcOpeningElement
            // instead.
            IList<Parameter> parameterList = ele.GetParameters("IfcExportAs");
            if (parameterList != null && parameterList.Count > 0)
            {
                foreach (Parameter parameter in parameterList)
                {
                    string strValue = parameter.AsString();
                    if (string.IsNullOrWhiteSpace(strValue) == false)
                    {
                        if (strValue.Contains("IfcOpeningElement"))
                        {
                            return true;
                        }
                    }
                    break;
                }
            }
            return false;
        }
        /// <summary>
        /// 得到连接件平面
        /// </summary>
        /// <param name="pFittingInstance"></param>
        /// <returns></returns>
        public static List<Autodesk.Revit.DB.PlanarFace> GetPlanarFacesOfFittingSolid(Autodesk.Revit.DB.FamilyInstance pFittingInstance)
        {
            if (pFittingInstance == null)
            {
                return null;
            }
            // IncludeNonVisibleObjects also returns geometry hidden in normal display, so faces of
            // invisible solids in the family are included.
            Autodesk.Revit.DB.Options options = new Options();
            options.ComputeReferences = true;
            options.DetailLevel = ViewDetailLevel.Fine;
            options.IncludeNonVisibleObjects = true;
            List<Autodesk.Revit.DB.PlanarFace> retVal = new List<PlanarFace>();
            //提取几何信息
            GeometryElement geometryElement = pFittingInstance.get_Geometry(options);
            // Only solids inside GeometryInstance objects are searched, one level deep; solids at
            // the top level of the element's geometry are not read. Non-planar faces, such as the
            // curved wall of a round fitting, are skipped.
            foreach (GeometryObject geometryObject in geometryElement)
            {
                GeometryInstance geoInstance = geometryObject as GeometryInstance;
                if (geoInstance != null)
                {
                    foreach (GeometryObject instGeometryObject in geoInstance.GetInstanceGeometry())
                    {
                        Autodesk.Revit.DB.Solid solid = instGeometryObject as Autodesk.Revit.DB.Solid;
                        if (solid != null && solid.Faces.Size > 0)
                        {
                            foreach(Autodesk.Revit.DB.Face face in solid.Faces)
                            {
                                Autodesk.Revit.DB.PlanarFace planarFace = face as PlanarFace;
                                if(planarFace != null)
                                {
                                    retVal.Add(planarFace);
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// 根据曲线集合计算包围盒
        /// </summary>
        /// <param name="curves"></param>
        /// <returns></returns>
        public static BoundingBoxXYZ CalculateBoundingBoxForCurves(IList<Curve> curves)
        {
            // Points come from Tessellate, so curved segments contribute their sampled points, not
            // only their ends, and an arc's bulge is included to the accuracy of the tessellation.
            // Null or empty input returns null.
            if (curves != null && curves.Count > 0)
            {
                BoundingBoxXYZ boxXYZ = new BoundingBoxXYZ();
                bool bHasValue = false;
                double xMax = 0, xMin = 0, yMax = 0, yMin = 0, zMax = 0, zMin = 0;
                foreach (Curve curve in curves)
                {
                    IList<XYZ> tempXYZList = curve.Tessellate();
                    for(int index = 0; index < tempXYZList.Count; index++)
                    {
                        XYZ tempXYZ = tempXYZList[index];
                        // The first point seeds all six bounds; each later point can only widen
                        // them.
                        if (false == bHasValue)
                        {
                            xMax = tempXYZ.X;
                            xMin = tempXYZ.X;
                            yMax = tempXYZ.Y;
                            yMin = tempXYZ.Y;
                            zMax = tempXYZ.Z;
                            zMin = tempXYZ.Z;
                            bHasValue = true;
                        }
                        if (tempXYZ.X >= xMax)
                        {
                            xMax = tempXYZ.X;
                        }
                        if (tempXYZ.X < xMin)
                        {
                            xMin = tempXYZ.X;
                        }
                        if (tempXYZ.Y >= yMax)
                        {
                            yMax = tempXYZ.Y;
                        }
                        if (tempXYZ.Y < yMin)
                        {
                            yMin = tempXYZ.Y;
                        }
                        if (tempXYZ.Z >= zMax)
                        {
                            zMax = tempXYZ.Z;
                        }
                        if (tempXYZ.Z < zMin)
                        {
                            zMin = tempXYZ.Z;
                        }
                    }
                }
                boxXYZ.Min = new XYZ(xMin, yMin, zMin);
                boxXYZ.Max = new XYZ(xMax, yMax, zMax);

                return boxXYZ;
            }
            return null;
        }
        /// <summary>
        /// 通过界面确定的信息输入得到边缘墙的曲线
        /// </summary>
        /// <param name="filterProjectUniqueIds"></param>
        /// <param name="view"></param>
        /// <param name="wallBoundingBox"></param>
        /// <param name="totalBoundingBox"></param>
        /// <returns></returns>
        public static List<Autodesk.Revit.DB.Curve> GetExteriorWallCurves(Autodesk.Revit.DB.Document doc, List<string> filterProjectUniqueIds, Autodesk.Revit.DB.View view, BoundingBoxXYZ wallBoundingBox, BoundingBoxXYZ totalBoundingBox, ref List<GridClearHeightAnalysisContainer> gridsContainerList)
        {
            // Finds the walls facing outward by placing a temporary room between a large rectangle
            // and the building. The rectangle is drawn as room-bounding lines around
            // totalBoundingBox, a room is placed near its corner, and the walls on that room's
            // boundary are returned as location curves in host coordinates. Every model change
            // sits inside a transaction group that is always rolled back. gridsContainerList is
            // updated from the room as a side effect.
            if (doc != null && view != null)
            {
                if (wallBoundingBox != null && totalBoundingBox != null)
                {
                    // Only plan views qualify, because the boundary lines and the room are placed
                    // on the view's GenLevel.
                    if (view.GetType() != typeof(Autodesk.Revit.DB.ViewPlan))
                    {
                        return null;
                    }
                    ProgressManager.GetInstance().ProgressAddNewRange(4, 0.16);//第5阶段
                    //计算多大的房间
                    XYZ tempOffsetXYZ = 100.0 * (XYZ.BasisX + XYZ.BasisY);
                    // The rectangle is totalBoundingBox grown by 100 feet in X and Y, at its
                    // minimum Z. Example: a building box from (0,0) to (50,30) gives a rectangle
                    // from (−100,−100) to (150,130).
                    XYZ minXYZ = totalBoundingBox.Min - tempOffsetXYZ;
                    XYZ maxXYZ = totalBoundingBox.Max + tempOffsetXYZ;
                    List<XYZ> boundPointList = new List<XYZ>();
                    boundPointList.Add(minXYZ);
                    boundPointList.Add(new XYZ(maxXYZ.X, minXYZ.Y, minXYZ.Z));
                    boundPointList.Add(new XYZ(maxXYZ.X, maxXYZ.Y, minXYZ.Z));
                    boundPointList.Add(new XYZ(minXYZ.X, maxXYZ.Y, minXYZ.Z));
                    int index;
                    Autodesk.Revit.DB.CurveArray array = new Autodesk.Revit.DB.CurveArray();
                    // The four corners are joined in the order 0→1→2→3→0, with the index wrapping
                    // to 0 for the last side, giving a closed rectangle.
                    for (int i = 0; i < 4; ++i)
                    {
                        if (i < 3)
                        {
                            index = i + 1;
                        }
                        else
                        {
                            index = 0;
                        }
                        Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(boundPointList[i], boundPointList[index]);
                        array.Append(line);
                    }
                    ProgressManager.GetInstance().ProgressIncrementStable();
                    TransactionGroup emTran = new TransactionGroup(doc);
                    try
                    {
                        emTran.Start("Find exterior Walls");

                        Autodesk.Revit.DB.Architecture.Room room = null; ;
                        Transaction trans = null;
                        try
                        {
                            // The failure handler is attached only while this transaction runs and
                            // is detached in the finally block, so warnings and resolvable errors
                            // raised while creating the room go through HandleRoomFailures.
                            doc.Application.FailuresProcessing += new EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs>(HandleRoomFailures);

                            trans = new Autodesk.Revit.DB.Transaction(doc);
                            trans.Start("Create New Room Boundary Lines");

                            #region 首先删除当前文档中无效的空间
                            Autodesk.Revit.DB.ElementCategoryFilter categoryFilter = new Autodesk.Revit.DB.ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_MEPSpaces);
                            Autodesk.Revit.DB.FilteredElementCollector collectors = new Autodesk.Revit.DB.FilteredElementCollector(doc);
                            collectors.WhereElementIsNotElementType().WherePasses(categoryFilter);//不再从link里面
                            List<ElementId> needDelIds = new List<ElementId>();
                            double areaCheck = 0.000001;
                            // Spaces with area or volume below 1e-6 are deleted first. Like
                            // everything else here, this deletion is undone when the group is
                            // rolled back.
                            foreach (Autodesk.Revit.DB.Mechanical.Space space in collectors)
                            {
                                if (space.Area < areaCheck || space.Volume < areaCheck)
                                {
                                    needDelIds.Add(space.Id);
                                }
                            }
                            doc.Delete(needDelIds);
                            #endregion

                            // Regenerates so that the deletions take effect before the boundary
                            // lines are created.
                            doc.Regenerate();
                            // Boundary lines are sketched on the view's level and bound to this
                            // view.
                            SketchPlane sketch = SketchPlane.Create(doc, view.GenLevel.Id);
                            Autodesk.Revit.DB.ModelCurveArray modelCurveArray = doc.Create.NewRoomBoundaryLines(sketch, array, view);

                            ProgressManager.GetInstance().ProgressIncrementStable();

                            // 600.0 / 304.8 converts 600 millimetres to feet, about 1.97. The room
                            // point sits that far inside the rectangle's corner, at least 100 feet
                            // outside totalBoundingBox, so the room forms in the band between the
                            // rectangle and the model's outer walls.
                            double height = 600.0 / 304.8;
                            UV spaceCenUXYZ = new UV(minXYZ.X + height, minXYZ.Y + height);
                            // If no room can be placed, null is returned here. Both finally blocks
                            // still run, rolling back the transaction and the group, and the grids
                            // are not updated on this path.
                            room = doc.Create.NewRoom(view.GenLevel, spaceCenUXYZ);
                            if (room == null)
                            {
                                return null;
                            }
                            ProgressManager.GetInstance().ProgressIncrementStable();
                            // A tag is placed at the same point; like the room, it lasts only
                            // until the group is rolled back.
                            Autodesk.Revit.DB.Architecture.RoomTag resultTemp = doc.Create.NewRoomTag(new LinkElementId(room.Id), spaceCenUXYZ, view.Id);

                            trans.Commit();

                            ProgressManager.GetInstance().ProgressIncrementStable();

                        }
                        finally
                        {
                            // Rolls back when the transaction started but did not commit, for
                            // example after an exception or the early return above.
                            if (trans != null && trans.HasStarted() == true && trans.HasEnded() == false)
                            {
                                trans.RollBack();
                            }
                            // A new delegate for the same static method compares equal to the one
                            // added, so this removes the earlier subscription.
                            doc.Application.FailuresProcessing -= new EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs>(HandleRoomFailures);
                        }


                        // Everything below reads the room between the commit and the final group
                        // rollback, which is why all results are gathered before the try block is
                        // left.
                        if (room != null && room.IsValidObject == true)
                        {
                            // 0.0032808398950131233 is one millimetre in feet, so grid positions
                            // are tested one millimetre above the level.
                            double totalHeight = view.GenLevel.ProjectElevation + 0.0032808398950131233 * 1;
                            foreach (GridClearHeightAnalysisContainer container in gridsContainerList)
                            {
                                container.UpdateGridPosition(room, totalHeight);
                            }
                            ProgressManager.GetInstance().ProgressAddNewRange(1, 0.02);//第6阶段
                            // Duplicate walls are tracked per source: host walls under
                            // CurrentProjectId, and linked walls under their link instance's
                            // UniqueId. Each set uses WallComparer, so a wall met on several
                            // boundary segments contributes one curve.
                            System.Collections.Generic.Dictionary<string, HashSet<Autodesk.Revit.DB.Wall>> wallManager = new Dictionary<string, HashSet<Autodesk.Revit.DB.Wall>>();

                            List<Autodesk.Revit.DB.Curve> resultRealCurves = new List<Autodesk.Revit.DB.Curve>();
                            // With the default boundary options, each segment names either a host
                            // element or a link instance plus, through LinkElementId, an element
                            // inside that link.
                            IList<IList<BoundarySegment>> boundarySegList = room.GetBoundarySegments(new SpatialElementBoundaryOptions());
                            foreach (IList<BoundarySegment> boundarySegs in boundarySegList)
                            {
                                foreach (BoundarySegment boundarySet in boundarySegs)
                                {
                                    Autodesk.Revit.DB.Element elementTemp = doc.GetElement(boundarySet.ElementId);
                                    if (elementTemp == null)
                                    {
                                        continue;
                                    }
                                    if (elementTemp.GetType() == typeof(Autodesk.Revit.DB.Wall))
                                    {
                                        Autodesk.Revit.DB.Wall wallTemp = (elementTemp as Autodesk.Revit.DB.Wall);

                                        //添加进入哈希表
                                        if (false == wallManager.ContainsKey(RevitCommon.CurrentProjectId))
                                        {
                                            HashSet<Autodesk.Revit.DB.Wall> set1 = new HashSet<Wall>(new WallComparer());
                                            wallManager.Add(RevitCommon.CurrentProjectId, set1);
                                        }
                                        //重复判断
                                        if (wallManager[RevitCommon.CurrentProjectId].Contains(wallTemp))
                                        {
                                            continue;
                                        }
                                        wallManager[RevitCommon.CurrentProjectId].Add(wallTemp);

                                        Autodesk.Revit.DB.LocationCurve locCurve = wallTemp.Location as Autodesk.Revit.DB.LocationCurve;
                                        if (locCurve != null)
                                        {
                                            resultRealCurves.Add(locCurve.Curve);
                                        }
                                    }
                                    else if (elementTemp.GetType() == typeof(Autodesk.Revit.DB.RevitLinkInstance))
                                    {
                                        Autodesk.Revit.DB.RevitLinkInstance revitLinkInstance = (elementTemp as Autodesk.Revit.DB.RevitLinkInstance);

                                        // A non-null filterProjectUniqueIds limits linked walls to
                                        // the listed link instances; null accepts every link.
                                        string projectUniqueId = revitLinkInstance.UniqueId;
                                        if (filterProjectUniqueIds != null)
                                        {
                                            if (false == filterProjectUniqueIds.Contains(projectUniqueId))
                                            {
                                                continue;
                                            }
                                        }

                                        // The link's total transform maps the linked wall's
                                        // location curve into host coordinates. An identity
                                        // transform keeps the curve as it is.
                                        Autodesk.Revit.DB.Transform linkTransform = revitLinkInstance.GetTotalTransform();
                                        Autodesk.Revit.DB.Element ele = revitLinkInstance.GetLinkDocument().GetElement(boundarySet.LinkElementId);
                                        if (ele.GetType() == typeof(Autodesk.Revit.DB.Wall))
                                        {
                                            Autodesk.Revit.DB.Wall wallTemp = (ele as Autodesk.Revit.DB.Wall);
                                            //添加进入哈希表
                                            if (false == wallManager.ContainsKey(projectUniqueId))
                                            {
                                                HashSet<Autodesk.Revit.DB.Wall> set1 = new HashSet<Wall>(new WallComparer());
                                                wallManager.Add(projectUniqueId, set1);
                                            }
                                            //重复判断
                                            if (wallManager[projectUniqueId].Contains(wallTemp))
                                            {
                                                continue;
                                            }
                                            wallManager[projectUniqueId].Add(wallTemp);

                                            Autodesk.Revit.DB.LocationCurve locCurve = wallTemp.Location as Autodesk.Revit.DB.LocationCurve;
                                            if (locCurve != null)
                                            {

                                                Autodesk.Revit.DB.Curve resultTemp = locCurve.Curve;
                                                if (null != linkTransform && false == linkTransform.IsIdentity)
                                                {
                                                    resultTemp = locCurve.Curve.CreateTransformed(linkTransform);
                                                }
                                                resultRealCurves.Add(resultTemp);
                                            }
                                        }
                                    }
                                }
                            }
                            ProgressManager.GetInstance().ProgressIncrementStable();
                            return resultRealCurves;

                        }
                        else
                        {
                            // When the room is missing or no longer valid after the commit, every
                            // grid is marked as inner and null is returned.
                            foreach (GridClearHeightAnalysisContainer container in gridsContainerList)
                            {
                                container.SetAllGridsInnerPosition();
                            }
                            return null;
                        }
                    }
                    finally
                    {
                        // Always rolled back, so the room, tag, boundary lines and space deletions
                        // never persist. The returned curves were read before this point.
                        emTran.RollBack();
                    }
                }
                // Reached when either bounding box is null: all grids are marked as inner and null
                // is returned.
                foreach (GridClearHeightAnalysisContainer container in gridsContainerList)
                {
                    container.SetAllGridsInnerPosition();
                }
            }
            return null;
        }
        #region 内部函数
        /// <summary>
        /// 处理创建房间过程中的失败信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void HandleRoomFailures(object sender, Autodesk.Revit.DB.Events.FailuresProcessingEventArgs e)
        {
            // Fires for every transaction processed while subscribed; GetExteriorWallCurves
            // subscribes it only around its own room transaction.
            FailuresAccessor failAccessTemp = e.GetFailuresAccessor();
            foreach (FailureMessageAccessor failureMessageAccessor in failAccessTemp.GetFailureMessages())
            {
                //获取失败Id
                FailureDefinitionId failureId = failureMessageAccessor.GetFailureDefinitionId();
                //通过错误的等级进行判定, 只有通过错误才可以修改(其实不一定只有warning可以处理掉,只是为了想着省事儿,忽略了其他可解决的错误,留待后面继续处理.我们为了处理掉通过线处理不了的, 有用的经验是可以逐级递减其错误等级即从Warning依次推进, )
                FailureSeverity failureSeverity = failureMessageAccessor.GetSeverity();
                // An error is resolved only when it has resolutions, resolution is permitted, and
                // fewer than 3 resolution types have been tried for it. The 3-attempt limit bounds
                // how often one failure is retried; other errors are left alone.
                if (failureSeverity == FailureSeverity.Error)
                {
                    if (failureMessageAccessor.HasResolutions() == true && failAccessTemp.IsFailureResolutionPermitted(failureMessageAccessor) == true && failAccessTemp.GetAttemptedResolutionTypes(failureMessageAccessor).Count < 3)
                    {
                        failAccessTemp.ResolveFailure(failureMessageAccessor);
                    }
                }
                else if (failureSeverity == FailureSeverity.Warning)
                {
                    // Warnings are deleted outright; messages of other severities are not touched.
                    failAccessTemp.DeleteWarning(failureMessageAccessor);
                }
            }
        }
        /// <summary>
        /// 根据屋顶修改顶部的范围
        /// </summary>
        /// <param name="roofBoundingBoxList"></param>
        /// <param name="regionBoundingBox"></param>
        /// <param name="topOffset"></param>
        /// <returns></returns>
        public static bool UpdateTopOffsetForRegion(List<BoundingBoxXYZ> roofBoundingBoxList, BoundingBoxXYZ regionBoundingBox, ref double topOffset)
        {
            // Null inputs or an empty roof list leave topOffset unchanged and return false.
            if (roofBoundingBoxList != null && regionBoundingBox != null)
            {
                if (roofBoundingBoxList.Count <= 0)
                {
                    return false;
                }
                double topOffsetTemp = topOffset;
                //验证水平区域
                double xMin = regionBoundingBox.Min.X;
                double xMax = regionBoundingBox.Max.X;
                double yMin = regionBoundingBox.Min.Y;
                double yMax = regionBoundingBox.Max.Y;
                bool bfirstHasValue = false;
                double resultTopOffset = 0;
                foreach (BoundingBoxXYZ roofBox in roofBoundingBoxList)
                {
                    double tempZmax = roofBox.Max.Z;
                    // A roof is skipped when its box top is more than 1e-6 below the current top,
                    // or when its box misses the region's plan rectangle; boxes that only touch
                    // still count as overlapping.
                    if (tempZmax + 1e-6 < topOffsetTemp)
                    {
                        continue;
                    }
                    if (roofBox.Max.X < xMin)
                    {
                        continue;
                    }
                    if (roofBox.Min.X > xMax)
                    {
                        continue;
                    }
                    if (roofBox.Max.Y < yMin)
                    {
                        continue;
                    }
                    if (roofBox.Min.Y > yMax)
                    {
                        continue;
                    }
                    // Among the remaining roofs the lowest top replaces topOffset, so the top can
                    // move up to a roof above it but never down to one below it. Example:
                    // topOffset 30 with overlapping roof tops 28, 35 and 32: 28 is skipped and
                    // topOffset becomes 32.
                    if (bfirstHasValue == false)
                    {
                        resultTopOffset = tempZmax;
                        bfirstHasValue = true;
                        continue;
                    }
                    if (tempZmax < resultTopOffset)
                    {
                        resultTopOffset = tempZmax;
                        continue;
                    }
                }
                if (bfirstHasValue == true)
                {
                    topOffset = resultTopOffset;
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// 是否已被删除
        /// </summary>
        /// <param name="spatialElement"></param>
        /// <returns></returns>
        public static bool IsRoomSpaceDeleted(Autodesk.Revit.DB.SpatialElement spatialElement)
        {
            if (spatialElement != null)
            {
                // A room or space with no boundary segments is reported as deleted; a null
                // argument returns false.
                IList<IList<BoundarySegment>> boundarySegList = spatialElement.GetBoundarySegments(new SpatialElementBoundaryOptions());
                if (boundarySegList == null || boundarySegList.Count == 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 首先得到boundingBox再根据转换矩阵转化其boundingbox
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <param name="linkTransform"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.BoundingBoxXYZ ElementBoundingBox(Autodesk.Revit.DB.Element mepCurve, Transform linkTransform)
        {
            XYZ maxtemp = null;
            XYZ mintemp = null;
            BoundingBoxXYZ boundingBox;
            if (mepCurve == null)
            {
                return null;
            }
            // Model bounding box from get_BoundingBox(null); elements without one give null.
            boundingBox = mepCurve.get_BoundingBox(null);
            if (boundingBox == null)
            {
                return null;
            }
            // linkTransform is dereferenced directly, so callers must pass Transform.Identity
            // rather than null for host elements. A non-identity transform moves the box's two
            // corners into host coordinates and reorders them.
            if (false == linkTransform.IsIdentity)
            {
                mintemp = boundingBox.Min;
                maxtemp = boundingBox.Max;
                RevitCommon.GetBoundingBoxCoor(boundingBox, linkTransform, ref mintemp, ref maxtemp);
                boundingBox.Min = mintemp;
                boundingBox.Max = maxtemp;
            }
            return boundingBox;
        }
        /// <summary>
        /// 创建非着色区域的过滤器
        /// </summary>
        /// <param name="filledRegionTypeIdsForColorRegion"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.ElementFilter CreateNonColorRegionFilter(List<Autodesk.Revit.DB.ElementId> filledRegionTypeIdsForColorRegion)
        {
            // The result is the FilledRegion class AND, for each given type id, NOT (type
            // parameter equals that id), so filled regions of any listed color-region type are
            // excluded. An empty list leaves only the class filter; the list must not be null.
            List<Autodesk.Revit.DB.ElementFilter> filterList = new List<ElementFilter>();
            Autodesk.Revit.DB.ElementClassFilter classFilter = new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.FilledRegion));
            filterList.Add(classFilter);
            Autodesk.Revit.DB.ParameterValueProvider pvp = new Autodesk.Revit.DB.ParameterValueProvider(new Autodesk.Revit.DB.ElementId(Autodesk.Revit.DB.BuiltInParameter.ELEM_TYPE_PARAM));
            Autodesk.Revit.DB.FilterNumericEquals rule = new Autodesk.Revit.DB.FilterNumericEquals();
            Autodesk.Revit.DB.ElementParameterFilter elementParamenterfilter = null;
            foreach (Autodesk.Revit.DB.ElementId idTemp in filledRegionTypeIdsForColorRegion)
            {
                // The second argument, true, inverts the rule, turning "type equals id" into "type
                // differs from id".
                elementParamenterfilter = new Autodesk.Revit.DB.ElementParameterFilter(new FilterElementIdRule(pvp, rule, idTemp), true);
                filterList.Add(elementParamenterfilter);
            }
            return new Autodesk.Revit.DB.LogicalAndFilter(filterList);
        }
        /// <summary>
        /// Level的大小比较函数
        /// </summary>
        /// <param name="level1"></param>
        /// <param name="level2"></param>
        /// <returns></returns>
        public static int CompareLevelByHeight(Autodesk.Revit.DB.Level level1, Autodesk.Revit.DB.Level level2)
        {
            // Nulls sort first: both null give 0, only level1 null gives ~0 = −1, and only level2
            // null gives 1.
            if (level1 == null)
            {
                int compareRes = 0;
                if (level2 != null)
                {
                    compareRes = ~compareRes;
                }
                return compareRes;
            }
            else
            {
                if (level2 == null)
                {
                    return 1;
                }
                int compareRes;
                double tempHeight = level1.ProjectElevation;
                // Ascending by ProjectElevation, with equal elevations ordered by ElementId, so
                // the order is the same on every run. Example: two levels at 3.0 with ids 10 and
                // 12 sort as id 10, then id 12.
                compareRes = tempHeight.CompareTo(level2.ProjectElevation);
                if (compareRes != 0)
                {
                    return compareRes;
                }
                return level1.Id.Compare(level2.Id);
            }
        }
        /// <summary>
        /// 特别用于重新生成降板轮廓线的CurveLoop, 因为此轮廓仅仅用于降板, 故只能是矩形
        /// </summary>
        /// <param name="floorProfiles"></param>
        /// <param name="ZRegion"></param>
        /// <returns></returns>
        public static CurveLoop CreateCurveLoopByBoundingboxOfLoop(List<CurveLoop> floorProfiles, double ZRegion)
        {
            CurveLoop curveLoop = new CurveLoop();
            // The bounds start at MaxValue and MinValue so that the first endpoint sets them. Only
            // curve endpoints are read, so an arc bulging past its ends does not widen the
            // rectangle.
            double xMin = Double.MaxValue;
            double xMax = Double.MinValue;
            double yMin = Double.MaxValue;
            double yMax = Double.MinValue;
            foreach (CurveLoop curveLoopTemp in floorProfiles)
            {
                foreach (Curve curveTemp in curveLoopTemp)
                {
                    XYZ ptLeft = curveTemp.GetEndPoint(0);
                    XYZ ptRight = curveTemp.GetEndPoint(1);

                    xMin = Math.Min(xMin, Math.Min(ptLeft.X, ptRight.X));
                    xMax = Math.Max(xMax, Math.Max(ptLeft.X, ptRight.X));
                    yMin = Math.Min(yMin, Math.Min(ptLeft.Y, ptRight.Y));
                    yMax = Math.Max(yMax, Math.Max(ptLeft.Y, ptRight.Y));
                }
            }

            // Example: endpoints spanning X 1 to 4 and Y 2 to 6 with ZRegion 0.5 give the loop
            // (1,2)→(1,6)→(4,6)→(4,2)→(1,2) at Z 0.5, a closed rectangle whatever the input shape.
            XYZ start = new XYZ(xMin, yMin, ZRegion);
            XYZ end = new XYZ(xMin, yMax, ZRegion);
            XYZ start1 = new XYZ(xMax, yMin, ZRegion);
            XYZ end1 = new XYZ(xMax, yMax, ZRegion);

            Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(start, end);
            Autodesk.Revit.DB.Line line1 = Autodesk.Revit.DB.Line.CreateBound(end, end1);
            Autodesk.Revit.DB.Line line2 = Autodesk.Revit.DB.Line.CreateBound(end1, start1);
            Autodesk.Revit.DB.Line line3 = Autodesk.Revit.DB.Line.CreateBound(start1, start);

            curveLoop.Append(line);
            curveLoop.Append(line1);
            curveLoop.Append(line2);
            curveLoop.Append(line3);
            return curveLoop;
        }
        /// <summary>
        /// 转化EdgeArray成为CurloLoop
        /// </summary>
        /// <param name="ea"></param>
        /// <returns></returns>
        public static CurveLoop ConvertEdgeArrayToCurveloop(EdgeArray ea)
        {
            int i;
            List<Autodesk.Revit.DB.Curve> curveList = new List<Autodesk.Revit.DB.Curve>();
            // Each edge's curve is taken in array order and handed to ConvertCurveListToCurveloop.
            for (i = 0; i < ea.Size; i++)
            {
                curveList.Add(ea[i].AsCurve());
            }
            return ConvertCurveListToCurveloop(curveList);
        }
        /// <summary>
        /// 转换面的Edge为点集合, 需要保证先后顺序, 必须要为闭合轮廓
        /// </summary>
        /// <param name="ea"></param>
        /// <returns></returns>
        public static List<Autodesk.Revit.DB.XYZ> ConvertEdgeArrayToPointArray(EdgeArray ea)
        {
            Autodesk.Revit.DB.XYZ ptFirst;
            Autodesk.Revit.DB.XYZ ptEnd;
            Autodesk.Revit.DB.XYZ ptLeftEnd;
            Autodesk.Revit.DB.XYZ ptRightEnd;
            IList<Autodesk.Revit.DB.XYZ> curPointArray;
            IList<Autodesk.Revit.DB.XYZ> nextList;

            // Null or empty arrays return null; a single edge returns all of its tessellated
            // points as they are.
            if (ea == null || ea.Size == 0)
            {
                return null;
            }
            List<Autodesk.Revit.DB.XYZ> retVal = new List<Autodesk.Revit.DB.XYZ>();
            //直线需要特殊处理
            if (ea.Size == 1)
            {
                IList<Autodesk.Revit.DB.XYZ> tempXYZArray = ea[0].Tessellate();
                retVal.AddRange(tempXYZArray);
                return retVal;
            }
            double tempDis;
            double tempDisMin, tempDisMax;
            for (int i = 0; i < ea.Size; i++)
            {
                curPointArray = ea[i].Tessellate();
                ptFirst = curPointArray[0];
                ptEnd = curPointArray[curPointArray.Count - 1];
                // The first edge is oriented by the second one: if its start point lies nearer to
                // either end of the second edge than its end point does, it is walked backwards.
                if (i == 0)//第一段曲线的处理
                {
                    nextList = ea[1].Tessellate();
                    ptLeftEnd = nextList[0];
                    ptRightEnd = nextList[nextList.Count - 1];

                    tempDisMax = ptFirst.DistanceTo(ptLeftEnd);
                    tempDisMin = ptFirst.DistanceTo(ptRightEnd);
                    tempDis = Math.Min(tempDisMax, tempDisMin);

                    tempDisMax = ptEnd.DistanceTo(ptLeftEnd);
                    tempDisMin = ptEnd.DistanceTo(ptRightEnd);

                    if (tempDis < Math.Min(tempDisMax, tempDisMin))//第一段线段的起点距离第二段线段的两个端点最近则此线段初始点和第二段线段的一端接近
                    {
                        // Each edge adds its points without its first point in walking order,
                        // since that point is shared with the previous edge. For the first edge,
                        // the last edge supplies it and closes the loop. Example: square edges
                        // A→B, B→C, C→D, D→A give B, C, D, A, each corner once.
                        for (int j = curPointArray.Count - 2; j >= 0; --j)
                        {
                            retVal.Add(curPointArray[j]);
                        }
                    }
                    else
                    {
                        for (int j = 1; j < curPointArray.Count; j++)
                        {
                            retVal.Add(curPointArray[j]);
                        }
                    }
                }
                else//后来的边线需要判断后续线段的端点和最后一个端点的距离
                {
                    // Later edges are oriented by the last point added: an edge is reversed when
                    // its end point is nearer to that point than its start point is.
                    Autodesk.Revit.DB.XYZ pLastPt = retVal[retVal.Count - 1];
                    tempDisMin = ptEnd.DistanceTo(pLastPt);
                    tempDisMax = ptFirst.DistanceTo(pLastPt);
                    if (tempDisMin < tempDisMax)//结尾离当前最后一个点结尾的点占优则容错
                    {
                        for (int j = curPointArray.Count - 2; j >= 0; --j)
                        {
                            retVal.Add(curPointArray[j]);
                        }
                    }
                    else
                    {
                        for (int j = 1; j < curPointArray.Count; j++)
                        {
                            retVal.Add(curPointArray[j]);
                        }
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// 根据三角形生成CurveLoop
        /// </summary>
        /// <param name="triangle"></param>
        /// <returns></returns>
        public static CurveLoop CreateCurveLoopByMeshTriangle(MeshTriangle triangle)
        {
            CurveLoop profile = new CurveLoop();
            Autodesk.Revit.DB.XYZ ptOne, ptTwo, ptThr;
            // The loop follows vertex order 0→1→2→0, so its orientation matches the triangle's
            // winding. Vertices closer together than Revit's short-curve tolerance make
            // Line.CreateBound throw.
            ptOne = triangle.get_Vertex(0);
            ptTwo = triangle.get_Vertex(1);
            ptThr = triangle.get_Vertex(2);
            profile.Append(Autodesk.Revit.DB.Line.CreateBound(ptOne, ptTwo));
            profile.Append(Autodesk.Revit.DB.Line.CreateBound(ptTwo, ptThr));
            profile.Append(Autodesk.Revit.DB.Line.CreateBound(ptThr, ptOne));
            return profile;
        }
        /// <summary>
        /// 此函数判定构件在指定的具体视图当中可见，底层貌似是依赖于静态属性的，故亦不能并行用
        /// </summary>
        /// <param name="view"></param>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static bool GetVisibleInView(Autodesk.Revit.DB.View view, Autodesk.Revit.DB.Element elem)
        {
            if (elem != null && view != null)
            {
                Autodesk.Revit.DB.Document docCurr = view.Document;
                Autodesk.Revit.DB.Document docElem = elem.Document;
                // Elements from linked documents are always reported as visible. Only host
                // elements go through a VisibleInViewFilter built on the element's own document
                // and the view's id.
                if (!docElem.IsLinked)
                {
                    //注意构件可见性的判断是不適用拆分模型的
                    Autodesk.Revit.DB.VisibleInViewFilter filterTemp = new Autodesk.Revit.DB.VisibleInViewFilter(docElem, view.Id);
                    if (filterTemp.PassesFilter(elem) == true)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 根据房间得到其Boundingbox的信息, 注意在过程中需要将其转移坐标
        /// </summary>
        /// <param name="linkTrans"></param>
        /// <param name="room"></param>
        /// <param name="bottomOffset"></param>
        /// <param name="topOffset"></param>
        /// <returns></returns>
        private static bool GetBottomAndTopOffsetForRoomWithLink(Transform linkTrans, Autodesk.Revit.DB.Architecture.Room room, ref double bottomOffset, ref double topOffset)
        {
            XYZ maxtemp = null;
            XYZ mintemp = null;

            if (room == null)
            {
                return false;
            }
            // The room's bounding box, moved into host coordinates when a non-identity link
            // transform is given; bottom and top are its lowest and highest Z. Both outputs are
            // written only when the box exists.
            BoundingBoxXYZ boundingBox = room.get_BoundingBox(null);
            if (boundingBox != null)
            {
                if (linkTrans != null && false == linkTrans.IsIdentity)
                {
                    //需要将本身转换成原来本色
                    mintemp = boundingBox.Min;
                    maxtemp = boundingBox.Max;
                    RevitCommon.GetBoundingBoxCoor(boundingBox, linkTrans, ref mintemp, ref maxtemp);
                    boundingBox.Min = mintemp;
                    boundingBox.Max = maxtemp;
                }
                bottomOffset = boundingBox.Min.Z;
                topOffset = boundingBox.Max.Z;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 根据空间得到其Boundingbox的信息, 注意在过程中需要将其转移坐标
        /// </summary>
        /// <param name="linkTrans"></param>
        /// <param name="space"></param>
        /// <param name="bottomOffset"></param>
        /// <param name="topOffset"></param>
        /// <returns></returns>
        private static bool GetBottomAndTopOffsetForSpaceWithLink(Transform linkTrans, Autodesk.Revit.DB.Mechanical.Space space, ref double bottomOffset, ref double topOffset)
        {
            XYZ maxtemp = null;
            XYZ mintemp = null;
            if (space == null)
            {
                return false;
            }
            // Same as the room variant, applied to an MEP space's bounding box.
            BoundingBoxXYZ boundingBox = space.get_BoundingBox(null);
            if (boundingBox != null)
            {
                if (linkTrans != null && false == linkTrans.IsIdentity)
                {
                    //需要将本身转换成原来本色
                    mintemp = boundingBox.Min;
                    maxtemp = boundingBox.Max;
                    RevitCommon.GetBoundingBoxCoor(boundingBox, linkTrans, ref mintemp, ref maxtemp);
                    boundingBox.Min = mintemp;
                    boundingBox.Max = maxtemp;
                }
                bottomOffset = boundingBox.Min.Z;
                topOffset = boundingBox.Max.Z;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 填充布局区
        /// </summary>
        /// <param name="region"></param>
        /// <param name="allSortedLevels"></param>
        /// <param name="bottomOffset"></param>
        /// <param name="topOffset"></param>
        /// <returns></returns>
        private static bool GetBottomAndTopOffsetForFilledRegion(Autodesk.Revit.DB.FilledRegion region, List<Level> allSortedLevels, ref double bottomOffset, ref double topOffset)
        {
            if (region != null && allSortedLevels != null)
            {
                //首先布局区应该不存在识图属性
                Autodesk.Revit.DB.ElementId viewId = region.OwnerViewId;
                // Filled regions are view-specific, so one without an owner view has no level to
                // measure from and fails.
                if (viewId.IsNullOrInvalid())
                {
                    return false;
                }
                Autodesk.Revit.DB.Document document = region.Document;
                Autodesk.Revit.DB.Element elementTemp = document.GetElement(viewId);
                // The owner view's plan level gives the range: bottom at that level, top at the
                // next listed level, or 50000 millimetres above it when it is the highest level.
                return RevitCommon.GetBottomAndTopOffsetForViewFromLevelList(elementTemp as Autodesk.Revit.DB.View, allSortedLevels, ref bottomOffset, ref topOffset);

            }
            return false;
        }

        /// <summary>
        /// 判断清除保护, 环境又转换成需要的环境值
        /// </summary>
        /// <param name="floor"></param>
        /// <param name="allSortedLevels"></param>
        /// <param name="bottomOffset"></param>
        /// <param name="topOffset"></param>
        /// <returns></returns>
        private static bool GetBottomAndTopOffsetForClearanceFloorWithLink(Autodesk.Revit.DB.Floor floor, Transform linkTrans, List<Level> allSortedLevels, double lowestFallFloor, ref double bottomOffset, ref double topOffset)
        {
            BoundingBoxXYZ boundingBoxOfRegion = ElementBoundingBox(floor, linkTrans);
            if (boundingBoxOfRegion == null)
            {
                return false;
            }
            if (allSortedLevels == null)
            {
                return false;
            }
            double sortResult = 0;
            // The range starts at the floor's top face. The default top, 164.04199475 feet above
            // it, equals 50000.0 / 304.8, the same cap used for the highest level in
            // GetBottomAndTopOffsetForViewFromLevelList.
            bottomOffset = boundingBoxOfRegion.Max.Z;
            topOffset = boundingBoxOfRegion.Max.Z + 164.04199475;
            bool bFirstHasValue = false;
            foreach (Level levelTemp in allSortedLevels)
            {
                double tempValue = levelTemp.ProjectElevation;
                // Levels below the floor top are skipped, and so are levels no more than
                // lowestFallFloor + 0.001 above it, so a level within the allowed drop above the
                // slab is not used as its top. The lowest remaining level becomes the top.
                // Example: floor top 9.5, lowestFallFloor 0.5, levels 0, 10 and 20: 0 is below, 10
                // ≤ 10.001 is skipped, and the top is 20.
                if (tempValue < boundingBoxOfRegion.Max.Z)
                {
                    continue;
                }
                if (boundingBoxOfRegion.Max.Z + lowestFallFloor + 1e-3 >= tempValue)
                {
                    continue;
                }
                if (false == bFirstHasValue)
                {
                    sortResult = tempValue;
                    bFirstHasValue = true;
                    continue;
                }
                if (tempValue < sortResult)
                {
                    sortResult = tempValue;
                }
            }
            if (bFirstHasValue)
            {
                topOffset = sortResult;
            }
            // Returns true even when no level qualified, in which case topOffset keeps the default
            // cap.
            return true;
        }
        #endregion




    }
}
