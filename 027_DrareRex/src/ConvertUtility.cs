/*
 * Converts coordinates and sizes between Revit's internal feet and the millimetres used by the
 * BrabeRex geometry types, and builds MEPModelData records for pipe, duct and cable tray segments,
 * fabrication parts and mullions. Each builder reads sizes from the element and maps its center,
 * direction and cross-section axes through the given link transform while still in feet. Only then
 * does it scale by 304.8, so all stored points and most stored sizes are in millimetres. Each
 * builder ends by filling the vertical flag, element id and link instance id. Other helpers copy
 * points and vectors into native CGm structs through caller-supplied pointers and wrap SH family
 * instances and families with their schema data. All members are static and keep no state between
 * calls.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System;
using Autodesk.Revit.DB.Structure;
using IFCExchangerData;
using BrabeRex;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB;
using Point3D = BrabeRex.Point3D;
using Vector3D = BrabeRex.Vector3D;
using MEPSystem = BrabeRex.MEPSystem;

namespace DrareRex
{
    public partial class ConvertUtility
    {
        /// <summary>
        /// Converts a Revit XYZ in internal feet to a BrabeRex Point3D in millimetres. It copies
        /// the components into a Point3D first and then reuses the Point3D overload for the
        /// scaling.
        /// </summary>
        public static Point3D ConvertMetricValue(XYZ val)
        {
            return ConvertMetricValue(ConvertPoint3D(val));
        }

        /// <summary>
        /// Scales each coordinate by 304.8, the number of millimetres in one foot; for example (1,
        /// 2, 0.5) ft becomes (304.8, 609.6, 152.4) mm. A new point is returned.
        /// </summary>
        public static Point3D ConvertMetricValue(Point3D val)
        {
            Point3D pt = new Point3D(val.X * 304.8, val.Y * 304.8, val.Z * 304.8);
            return pt;
        }

        /// <summary>
        /// Scalar form of the feet-to-millimetre scale; for example 2.5 becomes 762.
        /// </summary>
        public static double ConvertMetricValue(double val)
        {
            return val * 304.8;
        }

        /// <summary>
        /// Multiplies by the fixed factor 35.314667293567, so an input of 1.0 returns about 35.31.
        /// It is kept apart from the 304.8 length scale used everywhere else here.
        /// </summary>
        public static double ConvertDensityMetricValue(double val)
        {
            return val * 35.314667293567;
        }

        /// <summary>
        /// Inverse of the metric scale: divides each millimetre component by 304.8 and returns a
        /// Revit XYZ, so (304.8, 0, 0) becomes (1, 0, 0).
        /// </summary>
        public static XYZ ConvertInchValue(Vector3D val)
        {
            return new XYZ(val.X / 304.8, val.Y / 304.8, val.Z / 304.8);
        }

        /// <summary>
        /// Copies the XYZ into a Point3D and then divides by 304.8. The result stays a Point3D, not
        /// an XYZ.
        /// </summary>
        public static Point3D ConvertInchValue(XYZ val)
        {
            return ConvertInchValue(ConvertPoint3D(val));
        }

        /// <summary>
        /// Divides each coordinate by 304.8; for example (609.6, 0, 3048) becomes (2, 0, 10). A
        /// round trip through ConvertMetricValue gives back the input, up to floating-point
        /// rounding.
        /// </summary>
        public static Point3D ConvertInchValue(Point3D val)
        {
            Point3D pt = new Point3D(val.X / 304.8, val.Y / 304.8, val.Z / 304.8);
            return pt;
        }

        /// <summary>
        /// Scalar division by 304.8; for example 1524 becomes 5.
        /// </summary>
        public static double ConvertInchValue(double val)
        {
            return val / 304.8;
        }

        /// <summary>
        /// Same division as the Vector3D overload but for a point, giving an XYZ that can go
        /// straight back into Revit API calls.
        /// </summary>
        public static XYZ ConvertToInchXYZ(Point3D val)
        {
            return new XYZ(val.X / 304.8, val.Y / 304.8, val.Z / 304.8);
        }

        /// <summary>
        /// Copies the components one to one with no change of units; the argument is only read.
        /// </summary>
        public static XYZ ConvertXYZ(ref Vector3D vec)
        {
            return new XYZ(vec.X, vec.Y, vec.Z);
        }

        public static XYZ ConvertXYZ(ref Point3D pt)
        {
            return new XYZ(pt.X, pt.Y, pt.Z);
        }

        /// <summary>
        /// Plain component copy with no scaling. Every XYZ-to-millimetre conversion in this class
        /// passes through it first.
        /// </summary>
        public static Point3D ConvertPoint3D(XYZ pt)
        {
            Point3D pt3 = new Point3D(pt.X, pt.Y, pt.Z);
            return pt3;
        }

        /// <summary>
        /// The pick point and vector start at zero and are passed by ref. Anything
        /// UpdateMEPModelData writes back into them is dropped with these locals, so only the
        /// returned record reaches the caller.
        /// </summary>
        public static MEPModelData ConvertMEPModelData(Document curDoc, Autodesk.Revit.DB.Transform linkTransform, Element mep, string linkId, Autodesk.Revit.DB.XYZ pickPt)
        {
            Point3D ptPick = new Point3D(0, 0, 0);
            Vector3D vec = new Vector3D(0, 0, 0);
            return UpdateMEPModelData(curDoc, linkTransform, mep, linkId, pickPt, ref ptPick, ref vec);
        }

        /// <summary>
        /// Builds a pipe, duct or cable tray record, choosing the branch by the element's built-in
        /// category. Each branch parses the element into a segment with sizes, center, direction
        /// and length in Revit units, scales the sizes to millimetres and derives the endpoints. It
        /// returns null when the category is none of the three or parsing fails.
        /// </summary>
        public static MEPModelData UpdateIFCMEPSegmentModelData(Document ownDoc, Autodesk.Revit.DB.Transform linkTransform, Element mep, string linkId)
        {
            MEPModelData mepModelDt = null;
            IFCExchangerData.DuctSegment ductSeg = null;
            IFCExchangerData.CabletraySegment trayBase = null;
            IFCExchangerData.PipeSegment pipeBase = null;
            ductSeg = null;
            trayBase = null;
            BuiltInCategory Cat = ElemId.GetCategoryValue(mep.Category.Id);
            if (Cat == BuiltInCategory.OST_PipeCurves)
            {
                pipeBase = null;
                if (RevitMEPCreate.ParsePipeElement(mep, ref pipeBase))
                {
                    mepModelDt = new PipeData();
                    var pddt = mepModelDt as PipeData;
                    // dn starts negative. If no parameter gives a value, the clamp further down
                    // raises it to 1.
                    double dn = -1f;
                    string dnParamName = "ConnectionSize_mm";
                    string revitOutDiameterName = "WaterPipeDiameter";
                    List<Autodesk.Revit.DB.Parameter> nomParms = new List<Autodesk.Revit.DB.Parameter>();
                    List<Autodesk.Revit.DB.Parameter> revitParms = new List<Autodesk.Revit.DB.Parameter>();
                    // This is an exact type comparison, so subclasses of FamilyInstance or
                    // DirectShape match neither branch and leave both lists empty.
                    if (mep.GetType() == typeof(FamilyInstance))
                    {
                        FamilyInstance pipeFamilyIsnt = mep as FamilyInstance;
                        FamilySymbol pifSym = pipeFamilyIsnt.Symbol;
                        // For a family instance, both size parameters are looked up by exact name
                        // on the type (symbol), not on the instance.
                        Parameter tempDnPar = pifSym.LookupParameter(dnParamName);
                        Parameter tempRevitOutPar = pifSym.LookupParameter(revitOutDiameterName);
                        if (tempDnPar != null)
                            nomParms.Add(tempDnPar);
                        if (tempRevitOutPar != null)
                            revitParms.Add(tempRevitOutPar);
                    }
                    else if (mep.GetType() == typeof(DirectShape))
                    {
                        // For a DirectShape, parameters are scanned only when linkId is non-empty.
                        // Every parameter whose name contains the search text is kept, so several
                        // can match.
                        if (!string.IsNullOrEmpty(linkId))
                        {
                            foreach (Parameter p in mep.Parameters)
                            {
                                if (p.Definition.Name.Contains(dnParamName))
                                    nomParms.Add(p);
                                if (p.Definition.Name.Contains(revitOutDiameterName))
                                    revitParms.Add(p);
                            }
                        }
                    }

                    // The size list takes priority. The text diameter list is read only when no
                    // size parameter was found at all, even if none of the size parameters found
                    // stores a double.
                    if (nomParms.Count > 0)
                    {
                        foreach (Parameter p in nomParms)
                        {
                            if (p.StorageType == StorageType.Double)
                            {
                                // Converts from feet and stops at the first value above 1 mm;
                                // smaller values are overwritten by later parameters. For example,
                                // values 0 and then 0.5 ft give 0 and then 152.4, and the loop
                                // stops at 152.4.
                                dn = p.AsDouble() * 304.8;
                                if (dn > 1)
                                    break;
                            }
                        }
                    }
                    else if (revitParms.Count > 0)
                    {
                        // "DN" is stripped from the text, and the first value that parses as a
                        // number wins. Values that fail to parse are skipped, and so are
                        // parameters with no text value.
                        foreach (Parameter p in revitParms)
                        {
                            string txt = p.AsString();
                            if (txt == null)
                                continue;
                            txt = txt.Replace("DN", "");
                            try
                            {
                                dn = Convert.ToDouble(txt);
                                break;
                            }
                            catch (Exception)
                            {
                                ;
                            }
                        }
                    }
                    // Any dn below 1 is stored as 1. This covers the -1 start value and parsed
                    // zeros or negatives.
                    if (dn < 1) dn = 1;
                    pddt.Dn = dn;

                    // Insulation thickness and diameter come from the parsed segment in feet and
                    // are stored in millimetres.
                    double instOffset = pipeBase.InsulationThickness * 304.8;
                    mepModelDt.Insualthickness = instOffset;
                    double outdia = (double)pipeBase.Diameter * 304.8;
                    double revitOutDiameter = (double)pipeBase.Diameter;
                    pddt.OutDiameter = outdia;
                    pddt.Thickness = ((outdia - revitOutDiameter * 304.8) * 0.5);

                    Autodesk.Revit.DB.XYZ ctrPnt = new Autodesk.Revit.DB.XYZ(pipeBase.CenterPoint.X, pipeBase.CenterPoint.Y, pipeBase.CenterPoint.Z);
                    Autodesk.Revit.DB.XYZ ctrDir = new Autodesk.Revit.DB.XYZ(pipeBase.Direction.X, pipeBase.Direction.Y, pipeBase.Direction.Z);
                    // The center and direction move into host coordinates while still in feet;
                    // only the final endpoints are scaled. Points use OfPoint, which adds the
                    // translation, and directions use OfVector, which does not.
                    ctrPnt = linkTransform.OfPoint(ctrPnt);
                    ctrDir = linkTransform.OfVector(ctrDir);
                    // The start lies half a length along the direction from the center, and the
                    // end lies half a length against it. For example, center (10, 0, 0) ft,
                    // direction (1, 0, 0) and length 4 ft give a start of (3657.6, 0, 0) mm and an
                    // end of (2438.4, 0, 0) mm. A direction that is not of unit length stretches
                    // the segment by the same factor.
                    var stPnt = ConvertMetricValue(ConvertPoint3D(ctrPnt + ctrDir * pipeBase.Length / 2));
                    ((PipeData)mepModelDt).StartPoint = stPnt;
                    var endPnt = ConvertMetricValue(ConvertPoint3D(ctrPnt - ctrDir * pipeBase.Length / 2));
                    ((PipeData)mepModelDt).EndPoint = endPnt;
                }
            }
            else if (Cat == BuiltInCategory.OST_DuctCurves)
            {
                ductSeg = null;
                if (RevitMEPCreate.ParseDuctElement(mep, ref ductSeg))
                {
                    // A segment whose IsCircle flag is false can still be treated as round when
                    // its Description or IfcDescription text says so.
                    bool bRound = ductSeg.IsCircle;
                    if (!ductSeg.IsCircle)
                    {
                        // The link flag is true exactly when linkId is non-empty, the same rule
                        // the pipe branch uses for DirectShapes.
                        List<Autodesk.Revit.DB.Parameter> tempdescParms = GetIFCElementParameters("Description", mep, (string.IsNullOrEmpty(linkId) ? false : true));
                        List<Autodesk.Revit.DB.Parameter> tempIfcdescParms = GetIFCElementParameters("IfcDescription", mep, (string.IsNullOrEmpty(linkId) ? false : true));
                        List<Autodesk.Revit.DB.Parameter> combineParms = new List<Autodesk.Revit.DB.Parameter>();
                        if (tempdescParms != null && tempdescParms.Count > 0)
                            combineParms.AddRange(tempdescParms);
                        if (tempIfcdescParms != null && tempIfcdescParms.Count > 0)
                            combineParms.AddRange(tempIfcdescParms);

                        foreach (Parameter p in combineParms)
                        {
                            string txt = p.AsString();
                            if (txt == null)
                                continue;
                            // Matching is a case-sensitive substring search. The English keywords
                            // are tried first, then the localized round-shape word from the
                            // resource manager. The first parameter that matches sets round and
                            // ends the search.
                            if (txt.Contains("Circular") || txt.Contains("Round"))
                            {
                                bRound = true;
                                break;
                            }
                            else if (txt.Contains(BrabeRex.SHCommonSettings.SHResourceManager.GetString("Shape_Round")))
                            {
                                bRound = true;
                                break;
                            }
                        }
                    }
                    mepModelDt = new DuctData();
                    var mddt = mepModelDt as DuctData;
                    double insWidth = ductSeg.InsulationThickness * 304.8;
                    mepModelDt.Insualthickness = insWidth;
                    if (bRound)
                    {
                        mepModelDt.Shape = MEPSystemShape.ROUND;
                        // A round duct uses the larger of width and height as its diameter for
                        // both sizes; for example, 0.98 by 1.0 ft gives 304.8 mm for each.
                        double dn = System.Math.Max(ductSeg.Width, ductSeg.Height) * 304.8;
                        mddt.Width = dn;
                        mddt.Height = dn;
                    }
                    else
                    {
                        mepModelDt.Shape = MEPSystemShape.RECTANGULAR;
                        mddt.Width = ductSeg.Width * 304.8;
                        mddt.Height = ductSeg.Height * 304.8;

                        // Only rectangular ducts get cross-section axes, transformed as vectors.
                        // Round ducts leave WidthVec and HeightVec unassigned.
                        Autodesk.Revit.DB.XYZ widthVec = linkTransform.OfVector(new Autodesk.Revit.DB.XYZ(ductSeg.WidthDir.X, ductSeg.WidthDir.Y, ductSeg.WidthDir.Z));
                        Autodesk.Revit.DB.XYZ heightVec = linkTransform.OfVector(new Autodesk.Revit.DB.XYZ(ductSeg.HeightDir.X, ductSeg.HeightDir.Y, ductSeg.HeightDir.Z));
                        mddt.WidthVec = new Vector3D(widthVec.X, widthVec.Y, widthVec.Z);
                        mddt.HeightVec = new Vector3D(heightVec.X, heightVec.Y, heightVec.Z);
                    }
                    // Thickness is always zero for segment ducts.
                    mddt.Thickness = 0;
                    Autodesk.Revit.DB.XYZ ctrPnt = new Autodesk.Revit.DB.XYZ(ductSeg.CenterPoint.X, ductSeg.CenterPoint.Y, ductSeg.CenterPoint.Z);
                    Autodesk.Revit.DB.XYZ ctrDir = new Autodesk.Revit.DB.XYZ(ductSeg.Direction.X, ductSeg.Direction.Y, ductSeg.Direction.Z);
                    ctrPnt = linkTransform.OfPoint(ctrPnt);
                    ctrDir = linkTransform.OfVector(ctrDir);
                    var stPnt = ConvertMetricValue(ConvertPoint3D(ctrPnt + ctrDir * ductSeg.Length / 2));
                    ((DuctData)mepModelDt).StartPoint = stPnt;
                    var endPnt = ConvertMetricValue(ConvertPoint3D(ctrPnt - ctrDir * ductSeg.Length / 2));
                    ((DuctData)mepModelDt).EndPoint = endPnt;
                }
            }
            else if (Cat == BuiltInCategory.OST_CableTray)
            {
                trayBase = null;
                if (RevitMEPCreate.ParseCableTrayElement(mep, ref trayBase))
                {
                    // Width and height are stored for every tray, round or not. A round tray also
                    // gets Dn, taken from its width.
                    mepModelDt = new CableTrayConduitBaseData();
                    var mddt = mepModelDt as CableTrayConduitBaseData;
                    mddt.Width = trayBase.Width * 304.8;
                    mddt.Height = trayBase.Height * 304.8;

                    if (trayBase.IsCircle)
                    {
                        mepModelDt.Shape = MEPSystemShape.ROUND;
                        double dn = trayBase.Width * 304.8;
                        mddt.Dn = dn;
                    }
                    else
                    {
                        mepModelDt.Shape = MEPSystemShape.RECTANGULAR;
                        mddt.Width = trayBase.Width * 304.8;
                        mddt.Height = trayBase.Height * 304.8;
                        Autodesk.Revit.DB.XYZ widthVec = linkTransform.OfVector(new Autodesk.Revit.DB.XYZ(trayBase.WidthDir.X, trayBase.WidthDir.Y, trayBase.WidthDir.Z));
                        Autodesk.Revit.DB.XYZ heightVec = linkTransform.OfVector(new Autodesk.Revit.DB.XYZ(trayBase.HeightDir.X, trayBase.HeightDir.Y, trayBase.HeightDir.Z));
                        // A height axis that points straight up after the transform is replaced by
                        // one pointing straight down; any other height axis is kept as computed.
                        // IsAlmostEqualTo compares within Revit's default tolerance.
                        if (heightVec.IsAlmostEqualTo(Autodesk.Revit.DB.XYZ.BasisZ))
                        {
                            heightVec = new Autodesk.Revit.DB.XYZ(0, 0, -1);
                        }
                        mddt.WidthVec = new Vector3D(widthVec.X, widthVec.Y, widthVec.Z);
                        mddt.HeightVec = new Vector3D(heightVec.X, heightVec.Y, heightVec.Z);
                    }

                    Autodesk.Revit.DB.XYZ ctrPnt = new Autodesk.Revit.DB.XYZ(trayBase.CenterPoint.X, trayBase.CenterPoint.Y, trayBase.CenterPoint.Z);
                    Autodesk.Revit.DB.XYZ ctrDir = new Autodesk.Revit.DB.XYZ(trayBase.Direction.X, trayBase.Direction.Y, trayBase.Direction.Z);
                    ctrPnt = linkTransform.OfPoint(ctrPnt);
                    ctrDir = linkTransform.OfVector(ctrDir);
                    var stPnt = ConvertMetricValue(ConvertPoint3D(ctrPnt + ctrDir * trayBase.Length / 2));
                    ((CableTrayConduitBaseData)mepModelDt).StartPoint = stPnt;
                    var endPnt = ConvertMetricValue(ConvertPoint3D(ctrPnt - ctrDir * trayBase.Length / 2));
                    ((CableTrayConduitBaseData)mepModelDt).EndPoint = endPnt;
                }
            }

            // Null here means the category was none of pipe, duct or cable tray, or the matching
            // parse call returned false.
            if (mepModelDt == null)
                return null;
            // Records built here are flagged as IFC objects; the mullion builder flags its records
            // false.
            mepModelDt.bIFCObject = true;
            mepModelDt.bVertical = false;
            var eptne = mepModelDt.EndPoint;
            // The vertical flag is decided from the millimetre endpoints by the shared direction
            // classifier.
            if (SHRevitCommon.GetDirectionTypeS(mepModelDt.StartPoint, eptne) == MEPSystemDirection.VERTICAL)
                mepModelDt.bVertical = true;
            // Id is the element's UniqueId. A null linkId leaves LinkInstanceID as an empty
            // string, and an empty linkId gives the same result.
            mepModelDt.Id = mep.UniqueId;
            mepModelDt.LinkInstanceID = "";
            if (linkId != null)
                mepModelDt.LinkInstanceID = linkId;
            return mepModelDt;
        }

        /// <summary>
        /// Builds the record for a fabrication part and returns null for anything that is not a
        /// straight fabrication part. The part's system type picks a duct, pipe or cable tray
        /// record. Endpoints come from the part's connectors rather than from a center and a
        /// length.
        /// </summary>
        public static MEPModelData UpdateFabricationPartModelData(Document ownDoc, Autodesk.Revit.DB.Transform linkTransform, Element mep, string linkId)
        {
            MEPModelData mepModelDt = null;
            Autodesk.Revit.DB.XYZ widthdir = null;
            Autodesk.Revit.DB.XYZ heightdir = null;
            var fabPart = mep as FabricationPart;
            if (fabPart != null && fabPart.IsAStraight())
            {
                double width = 0, height = 0, diameter = 0;

                var fabPartDims = fabPart.GetDimensions();
                // Each dimension is sorted by its type. If a part has several dimensions of one
                // type, the last one read wins; dimensions of other types are ignored.
                foreach (FabricationDimensionDefinition fabDim in fabPartDims)
                {
                    var k = fabPart.GetDimensionValue(fabDim);
                    var type = fabDim.Type;
                    if (type == FabricationDimensionType.Diameter)
                        diameter = k;
                    else if (type == FabricationDimensionType.Width)
                        width = k;
                    else if (type == FabricationDimensionType.Depth)
                        height = k;
                }

                // A diameter under 0.01 in Revit units marks the section as rectangular, and
                // anything larger makes it round. The same flag decides the shape of cable trays.
                bool bIsDuctShape = Math.Abs(diameter) < 0.01 ? true : false;

                // Any system type other than duct, pipe or cable tray makes this method throw
                // rather than return null, so callers see both outcomes.
                var mepSystemType = SHRevitCommon.GetFabricationMEPSystemType(fabPart);
                if (mepSystemType == MEPSystem.DUCT)
                {
                    mepModelDt = new DuctData();
                    var mddt = mepModelDt as DuctData;
                    mddt.Insualthickness = 0;
                    double insWidth = 0;
                    // Insulation starts at zero and is replaced only when the helper reports
                    // success. The helper's value is stored without the 304.8 scale.
                    if (SHRevitCommon.GetFabricationInsulation(fabPart, ref insWidth))
                    {
                        mepModelDt.Insualthickness = insWidth;
                    }
                    if (bIsDuctShape)
                    {
                        mepModelDt.Shape = MEPSystemShape.RECTANGULAR;
                        mddt.Width = width * 304.8;
                        mddt.Height = (height) * 304.8;
                        widthdir = null;
                        heightdir = null;
                        // The directions start null, are filled by the helper, and are then mapped
                        // through the link transform as vectors.
                        SHRevitCommon.GetFabricationDirections(fabPart, ref widthdir, ref heightdir);
                        widthdir = linkTransform.OfVector(widthdir);
                        heightdir = linkTransform.OfVector(heightdir);
                        mddt.WidthVec = new Vector3D(widthdir.X, widthdir.Y, widthdir.Z);
                        mddt.HeightVec = new Vector3D(heightdir.X, heightdir.Y, heightdir.Z);
                    }
                    else
                    {
                        mepModelDt.Shape = MEPSystemShape.ROUND;
                        // A round section stores its millimetre diameter as both width and height.
                        double dia = diameter * 304.8;
                        var dw = dia;
                        mddt.Width = dw;
                        var dh = dia;
                        mddt.Height = dh;
                    }
                    mddt.Thickness = 0;
                }
                else if (mepSystemType == MEPSystem.PIPE)
                {
                    mepModelDt = new PipeData();
                    var mddt = mepModelDt as PipeData;
                    // For pipes, Dn and OutDiameter both equal the fabrication diameter in
                    // millimetres, and Thickness is zero.
                    double dn = diameter * 304.8;
                    mddt.Dn = dn;
                    mddt.Insualthickness = 0;
                    double insWidth = 0;
                    if (SHRevitCommon.GetFabricationInsulation(fabPart, ref insWidth))
                    {
                        mepModelDt.Insualthickness = insWidth;
                    }
                    mddt.OutDiameter = dn;
                    mddt.Thickness = 0;
                }
                else if (mepSystemType == MEPSystem.CABLETRAY)
                {
                    mepModelDt = new CableTrayConduitBaseData();
                    var mddt = mepModelDt as CableTrayConduitBaseData;
                    if (bIsDuctShape)
                    {
                        mepModelDt.Shape = MEPSystemShape.RECTANGULAR;
                        mddt.Width = width * 304.8;
                        mddt.Height = height * 304.8;
                        Autodesk.Revit.DB.XYZ dircWidth = null;
                        Autodesk.Revit.DB.XYZ dircHeight = null;
                        SHRevitCommon.GetFabricationDirections(fabPart, ref dircWidth, ref dircHeight);
                        dircWidth = linkTransform.OfVector(dircWidth);
                        dircHeight = linkTransform.OfVector(dircHeight);
                        mddt.WidthVec = new Vector3D(dircWidth.X, dircWidth.Y, dircWidth.Z);
                        mddt.HeightVec = new Vector3D(dircHeight.X, dircHeight.Y, dircHeight.Z);
                    }
                    else
                    {
                        mepModelDt.Shape = MEPSystemShape.ROUND;
                        double dia = diameter * 304.8;
                        var dw = dia;
                        mddt.Width = dw;
                        var dh = dia;
                        mddt.Height = dh;
                    }
                }
                else
                    throw new Exception("Unknown Fabrication type!");

                // Endpoints are read only when the part has exactly two connectors: the first one
                // enumerated becomes the start and the second the end. With any other count, this
                // method never sets StartPoint and EndPoint before the vertical test reads them.
                if (fabPart.ConnectorManager != null)
                {
                    var connMgr = fabPart.ConnectorManager;
                    var conns = connMgr.Connectors;
                    if (conns != null && conns.Size == 2)
                    {
                        int count = 0;
                        foreach (Autodesk.Revit.DB.Connector con in conns)
                        {
                            // Connector origins are transformed while still in feet and then
                            // scaled to millimetres, in the same order as the segment builder.
                            var pos = linkTransform.OfPoint(con.Origin);
                            if (count == 0)
                            {
                                Point3D temp = ConvertPoint3D(pos);
                                Point3D temp2 = ConvertMetricValue(temp);
                                mepModelDt.StartPoint = temp2;
                            }
                            else
                            {
                                Point3D temp = ConvertPoint3D(pos);
                                Point3D temp2 = ConvertMetricValue(temp);
                                mepModelDt.EndPoint = temp2;
                            }
                            count++;
                        }
                    }
                }
                // Unlike the segment builder, this path never assigns bIFCObject, so the record
                // keeps the value it was created with.
                mepModelDt.bVertical = false;
                var eptne = mepModelDt.EndPoint;
                if (SHRevitCommon.GetDirectionTypeS(mepModelDt.StartPoint, eptne) == MEPSystemDirection.VERTICAL)
                    mepModelDt.bVertical = true;
                mepModelDt.Id = mep.UniqueId;
                mepModelDt.LinkInstanceID = "";
                if (linkId != null)
                    mepModelDt.LinkInstanceID = linkId;
                return mepModelDt;
            }
            return null;
        }

        /// <summary>
        /// Builds a rectangular general record for an element whose runtime type is exactly
        /// Mullion, and returns null for anything else. The geometry is parsed with the duct
        /// parser, and a failed parse also returns null. Sizes, axes and endpoints follow the
        /// rectangular duct rules above.
        /// </summary>
        public static MEPModelData UpdateMullionModelData(Document ownDoc, Autodesk.Revit.DB.Transform linkTransform, Element mep, string linkId)
        {
            if (mep.GetType() != typeof(Autodesk.Revit.DB.Mullion))
                return null;

            IFCExchangerData.DuctSegment ductSeg = null;
            ductSeg = null;
            if (!RevitMEPCreate.ParseDuctElement(mep, ref ductSeg))
            {
                return null;
            }
            // Every mullion record is rectangular, with zero thickness and zero insulation.
            MEPModelData mepModelDt = new GeneralRectData();
            mepModelDt.Insualthickness = 0;
            mepModelDt.Shape = MEPSystemShape.RECTANGULAR;
            mepModelDt.Insualthickness = 0;
            (mepModelDt as GeneralRectData).Thickness = 0;
            double ctrWidth = ductSeg.Width * 304.8;
            (mepModelDt as GeneralRectData).Width = ctrWidth;
            double ctrHeight = ductSeg.Height * 304.8;
            (mepModelDt as GeneralRectData).Height = ctrHeight;
            Autodesk.Revit.DB.XYZ widthVec = linkTransform.OfVector(new Autodesk.Revit.DB.XYZ(ductSeg.WidthDir.X, ductSeg.WidthDir.Y, ductSeg.WidthDir.Z));
            Autodesk.Revit.DB.XYZ heightVec = linkTransform.OfVector(new Autodesk.Revit.DB.XYZ(ductSeg.HeightDir.X, ductSeg.HeightDir.Y, ductSeg.HeightDir.Z));
            Vector3D Width_Vec = new Vector3D(widthVec.X, widthVec.Y, widthVec.Z);
            (mepModelDt as GeneralRectData).WidthVec = Width_Vec;
            Vector3D Height_Vec = new Vector3D(heightVec.X, heightVec.Y, heightVec.Z);
            (mepModelDt as GeneralRectData).HeightVec = Height_Vec;
            Autodesk.Revit.DB.XYZ ctrPnt = new Autodesk.Revit.DB.XYZ(ductSeg.CenterPoint.X, ductSeg.CenterPoint.Y, ductSeg.CenterPoint.Z);
            Autodesk.Revit.DB.XYZ ctrDir = new Autodesk.Revit.DB.XYZ(ductSeg.Direction.X, ductSeg.Direction.Y, ductSeg.Direction.Z);
            ctrPnt = linkTransform.OfPoint(ctrPnt);
            ctrDir = linkTransform.OfVector(ctrDir);
            // Uses the same center-plus-half-length rule as the segment builder, with the
            // transform applied before scaling.
            Point3D stPnt = ConvertMetricValue(ConvertPoint3D(ctrPnt + ctrDir * ductSeg.Length / 2));
            mepModelDt.StartPoint = stPnt;
            Point3D endPnt = ConvertMetricValue(ConvertPoint3D(ctrPnt - ctrDir * ductSeg.Length / 2));
            mepModelDt.EndPoint = endPnt;
            // Mullion records are flagged as non-IFC objects.
            mepModelDt.bIFCObject = false;
            mepModelDt.bVertical = false;
            var eptne = mepModelDt.EndPoint;
            if (SHRevitCommon.GetDirectionTypeS(mepModelDt.StartPoint, eptne) == MEPSystemDirection.VERTICAL)
                mepModelDt.bVertical = true;
            mepModelDt.Id = mep.UniqueId;
            mepModelDt.LinkInstanceID = "";
            if (linkId != null)
                mepModelDt.LinkInstanceID = linkId;
            return mepModelDt;
        }

        /// <summary>
        /// The bool is marshaled as a single byte for native callers. The result is true only
        /// strictly inside the open range from -1e-4 to 1e-4: 0.00005 counts as zero and 0.0001
        /// does not.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsZero(double value)
        {

            return value < 1.0E-4 && value > -1.0E-4;
        }

        /// <summary>
        /// Writes a millimetre point into caller-owned storage at a and returns the same pointer,
        /// so the call can be nested in an expression. a must point to a writable CGmPoint. For
        /// example, XYZ (1, 0, 0) ft stores (304.8, 0, 0).
        /// </summary>
        public static unsafe CGmPoint* ConvertToMetricGmPoint(
            CGmPoint* a,
            XYZ pt)
        {
            double x = pt.X * 304.8;
            double y = pt.Y * 304.8;
            double z = pt.Z * 304.8;
            *a = new CGmPoint(x, y, z);
            return a;
        }

        /// <summary>
        /// Copies the components into *a with no scaling and returns a; the caller owns the
        /// storage.
        /// </summary>
        public static unsafe CGmVector* ConvertToGmVector(
          CGmVector* a,
          ref Vector3D pt)
        {
            double x = pt.X;
            double y = pt.Y;
            double z = pt.Z;
            *a = new CGmVector(x, y, z);
            return a;
        }

        /// <summary>
        /// XYZ overload of the same unscaled copy into caller-owned storage.
        /// </summary>
        public static unsafe CGmVector* ConvertToGmVector(
          CGmVector* a,
          XYZ vec)
        {
            double x = vec.X;
            double y = vec.Y;
            double z = vec.Z;
            *a = new CGmVector(x, y, z);
            return a;
        }

        /// <summary>
        /// Copies the point into *a with no scaling, unlike ConvertToMetricGmPoint, so the input
        /// must already be in the units the native side expects.
        /// </summary>
        public static unsafe CGmPoint* ConvertToGmPoint(CGmPoint* a, ref Point3D pt)
        {
            double x = pt.X;
            double y = pt.Y;
            double z = pt.Z;
            *a = new CGmPoint(x, y, z);
            return a;
        }

        /// <summary>
        /// Applies the transform by hand: origin plus x times BasisX, plus y times BasisY, plus z
        /// times BasisZ. The local named basisZ holds BasisX and the one named basisX holds BasisZ,
        /// and the sums use them accordingly. For example, identity bases with origin (5, 0, 0) map
        /// (1, 2, 3) to (6, 2, 3).
        /// </summary>
        public static XYZ TransformPoint(XYZ point, Autodesk.Revit.DB.Transform transform)
        {
            XYZ basisZ = transform.BasisX;
            XYZ basisY = transform.BasisY;
            XYZ basisX = transform.BasisZ;
            XYZ origin = transform.Origin;
            double x = (double)point.X;
            double y = (double)point.Y;
            double z = (double)point.Z;
            return new XYZ((double)origin.X + (double)basisZ.X * x + (double)basisY.X * y + (double)basisX.X * z, (double)origin.Y + (double)basisZ.Y * x + (double)basisY.Y * y + (double)basisX.Y * z, (double)origin.Z + (double)basisZ.Z * x + (double)basisY.Z * y + (double)basisX.Z * z);
        }
        /// <summary>
        /// Returns null unless the element is a FamilyInstance that passes the SH instance check.
        /// Otherwise it gathers schema data for the instance, its symbol and its family, plus a
        /// placement in millimetres.
        /// </summary>
        public static BrabeRex.SHInstance convertElementToSHInstance(Element ele)
        {
            BrabeRex.SHInstance instance = null;
            FamilyInstance fIns = ele as FamilyInstance;
            if (fIns != null && SHSearchUtil.IsSHInstance(ele))
            {
                instance = new SHInstance();
                instance.InstanceData = RevitSchemaUtility.getDataInSHInstance(fIns);
                instance.SymbolData = RevitSchemaUtility.getDataInSHFamilySymbol(fIns.Symbol);
                instance.FamilyData = RevitSchemaUtility.getDataInSHFamily(fIns.Symbol.Family);
                // Each sub-part's manufacturer text is compared with the dictionary's values and
                // replaced by the key of the first exact match. Text with no match is left
                // unchanged.
                foreach (var subP in instance.FamilyData.SubPartList)
                {
                    string s = subP.Value.PartManufacturerCode;
                    foreach (var manuCode in BrabeRex.SHCommonSettings.SteelManuCodeToName)
                    {
                        if (manuCode.Value == s)
                        {
                            subP.Value.PartManufacturerCode = manuCode.Key;
                            break;
                        }
                    }
                }
                instance.InstanceID = ele.UniqueId;
                var insT = fIns.GetTransform();
                // The direct cast throws when Location is not a LocationPoint, so the instance
                // must have a point location. The X and Y axes come unscaled from the instance
                // transform.
                Point3D location = ConvertMetricValue(ConvertPoint3D(((Autodesk.Revit.DB.LocationPoint)fIns.Location).Point));
                Vector3D dirX = new Vector3D(insT.BasisX.X, insT.BasisX.Y, insT.BasisX.Z);
                Vector3D dirY = new Vector3D(insT.BasisY.X, insT.BasisY.Y, insT.BasisY.Z);
                Placement plmt = new Placement(ref location, ref dirX, ref dirY);
                instance.InstancePlacement = plmt;
            }
            return instance;
        }
        /// <summary>
        /// Returns null unless the element is a Family that passes the SH family check. Otherwise
        /// it applies the same reverse manufacturer-code lookup to the family's sub-parts.
        /// </summary>
        public static BrabeRex.SHFamily convertElementToSHFamily(Element ele)
        {
            var family = ele as Autodesk.Revit.DB.Family;
            BrabeRex.SHFamily shfamily = null;
            if (family != null && SHSearchUtil.IsSHFamily(ele))
            {
                shfamily = new SHFamily();
                shfamily.FamilyData = RevitSchemaUtility.getDataInSHFamily(family);
                foreach (var subP in shfamily.FamilyData.SubPartList)
                {
                    string s = subP.Value.PartManufacturerCode;
                    foreach (var manuCode in BrabeRex.SHCommonSettings.SteelManuCodeToName)
                    {
                        if (manuCode.Value == s)
                        {
                            subP.Value.PartManufacturerCode = manuCode.Key;
                            break;
                        }
                    }
                }
            }
            return shfamily;
        }

        //Get IFCElement Parameter Desctiption or Ifc Desctiption
        public static List<Parameter> GetIFCElementParameters(string paraName, Element ele, bool bLink)
        {
            // Always returns a list, possibly empty, never null. A family instance gives at most
            // one parameter, found by exact name on its type. A DirectShape is scanned only when
            // bLink is true, and any name containing paraName matches, so searching for
            // Description also finds a parameter named IfcDescription. Any other element type
            // gives an empty list.
            List<Parameter> retParas = new List<Parameter>();
            if (ele.GetType() == typeof(FamilyInstance))
            {
                FamilyInstance familyIsnt = ele as FamilyInstance;
                Parameter tempPar = familyIsnt.Symbol.LookupParameter(paraName);
                if (tempPar != null)
                    retParas.Add(tempPar);
            }
            else if (ele.GetType() == typeof(DirectShape))
            {
                if (bLink)
                {

                    //we need to loop the parameter for safety
                    foreach (Parameter p in ele.Parameters)
                    {
                        if (p.Definition.Name.Contains(paraName))
                            retParas.Add(p);
                    }
                }
            }
            return retParas;
        }

    }
}
