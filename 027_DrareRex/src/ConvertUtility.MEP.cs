/*
 * Turns a picked service element, from the host model or a link, into the support data's
 * MEPModelData in millimetres. UpdateMEPModelData chooses a reader by element kind. The curve and
 * fitting readers here build the data from parameters and connectors after applying the link
 * transform. The public method then fills the shared fields and projects the pick point onto the
 * service line.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using BrabeRex;
using Welvidor.RevitAPI.Element;

namespace DrareRex
{
    public partial class ConvertUtility
    {
        /// <summary>
        /// A service element of the model or a link as the support data sees it (mm): a pipe, duct,
        /// cable tray or conduit by its line and size, a fitting by its connectors; IFC segments,
        /// fabrication parts and mullions go to their own readers. ptPick receives the pick point
        /// dropped onto the service's line, vec the line's direction. Null for anything else.
        /// </summary>
        public static MEPModelData UpdateMEPModelData(Document ownDoc, Transform linkTransform, Element mep, string linkId, XYZ pickPt, ref Point3D ptPick, ref Vector3D vec)
        {
            if (mep == null)
                return null;
            if (linkTransform == null)
                linkTransform = Transform.Identity;
            MEPModelData data;
            // The first matching kind wins, so the special readers are tried before the general
            // MEPCurve and fitting cases; an element of no listed kind yields null and leaves
            // ptPick and vec untouched.
            if (SHRevitCommon.IsIFCMEPSegment(mep))
                data = UpdateIFCMEPSegmentModelData(ownDoc, linkTransform, mep, linkId);
            else if (mep is FabricationPart)
                data = UpdateFabricationPartModelData(ownDoc, linkTransform, mep, linkId);
            else if (mep is Mullion)
                data = UpdateMullionModelData(ownDoc, linkTransform, mep, linkId);
            else if (mep is MEPCurve curve)
                data = CurveModelData(curve, linkTransform);
            else if (mep is FamilyInstance fitting && SHRevitCommon.IsFitting(fitting))
                data = FittingModelData(fitting, linkTransform);
            else
                return null;
            if (data == null)
                return null;
            data.Id = mep.UniqueId;
            data.LinkInstanceID = linkId ?? "";
            // Vertical is judged from the millimetre end points after the link transform, so it
            // reflects the element as placed in the host model.
            data.bVertical = SHRevitCommon.GetDirectionTypeS(data.StartPoint, data.EndPoint) == MEPSystemDirection.VERTICAL;

            // The end points go back to model units so they can be combined with pickPt, an XYZ in
            // those units.
            XYZ start = ConvertInchValue(new Vector3D(data.StartPoint.X, data.StartPoint.Y, data.StartPoint.Z));
            XYZ end = ConvertInchValue(new Vector3D(data.EndPoint.X, data.EndPoint.Y, data.EndPoint.Z));
            // A zero-length line has no direction; vec and ptPick then keep the values the caller
            // passed in.
            if (start.DistanceTo(end) > 1e-9)
            {
                XYZ dir = (end - start).Normalize();
                vec = new Vector3D(dir.X, dir.Y, dir.Z);
                if (pickPt != null)
                    ptPick = ConvertMetricValue(start + dir * (pickPt - start).DotProduct(dir));
            }
            return data;
        }

        /// <summary>
        /// Reads a length parameter in Revit's internal feet; a missing or non-numeric parameter
        /// counts as 0, and callers multiply by 304.8 mm per foot.
        /// </summary>
        private static double Feet(Element e, BuiltInParameter p)
        {
            Parameter parameter = e.get_Parameter(p);
            return parameter == null || parameter.StorageType != StorageType.Double ? 0 : parameter.AsDouble();
        }

        private static MEPModelData CurveModelData(MEPCurve curve, Transform linkTransform)
        {
            if (!(curve.Location is LocationCurve location))
                return null;
            MEPModelData data;
            if (curve is Pipe)
            {
                PipeData pipe = new PipeData();
                pipe.OutDiameter = Feet(curve, BuiltInParameter.RBS_PIPE_OUTER_DIAMETER) * 304.8;
                pipe.Dn = Feet(curve, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM) * 304.8;
                // Wall thickness is half the difference of the two diameters: 60.3 mm outside and
                // 54.5 mm inside give 2.9 mm.
                pipe.Thickness = (pipe.OutDiameter - Feet(curve, BuiltInParameter.RBS_PIPE_INNER_DIAM_PARAM) * 304.8) * 0.5;
                pipe.Shape = MEPSystemShape.ROUND;
                pipe.SystemType = BrabeRex.MEPSystem.Piping;
                data = pipe;
            }
            else if (curve is Duct)
            {
                DuctData duct = new DuctData();
                double diameter = Feet(curve, BuiltInParameter.RBS_CURVE_DIAMETER_PARAM);
                // A positive diameter marks a round duct and is used for both width and height;
                // otherwise the width and height parameters give a rectangle.
                duct.Shape = diameter > 0 ? MEPSystemShape.ROUND : MEPSystemShape.RECTANGULAR;
                duct.Width = (diameter > 0 ? diameter : Feet(curve, BuiltInParameter.RBS_CURVE_WIDTH_PARAM)) * 304.8;
                duct.Height = (diameter > 0 ? diameter : Feet(curve, BuiltInParameter.RBS_CURVE_HEIGHT_PARAM)) * 304.8;
                duct.SystemType = BrabeRex.MEPSystem.Ventilation;
                data = duct;
            }
            else
            {
                CableTrayConduitBaseData tray = new CableTrayConduitBaseData();
                // Any other MEPCurve is treated as electrical: a conduit is round with its
                // diameter as width, and a cable tray is rectangular with only its width read.
                tray.Shape = curve is Conduit ? MEPSystemShape.ROUND : MEPSystemShape.RECTANGULAR;
                tray.Width = (curve is Conduit ? Feet(curve, BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM) : Feet(curve, BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM)) * 304.8;
                tray.SystemType = BrabeRex.MEPSystem.Electrical;
                data = tray;
            }
            data.Insualthickness = Feet(curve, BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS) * 304.8;
            data.StartPoint = ConvertMetricValue(linkTransform.OfPoint(location.Curve.GetEndPoint(0)));
            data.EndPoint = ConvertMetricValue(linkTransform.OfPoint(location.Curve.GetEndPoint(1)));
            return data;
        }

        private static MEPModelData FittingModelData(FamilyInstance fitting, Transform linkTransform)
        {
            // Connector origins go through the link transform first. A fitting without an MEP
            // model or connector manager gives null, and so does one with fewer than two
            // connectors.
            List<XYZ> points = fitting.MEPModel?.ConnectorManager?.Connectors.Cast<Connector>().Select(c => linkTransform.OfPoint(c.Origin)).ToList();
            if (points == null || points.Count < 2)
                return null;
            List<Point3D> connectors = points.Select(p => ConvertMetricValue(p)).ToList();
            MEPModelData data;
            if (SHRevitCommon.IsPipeFitting(fitting))
                data = new PipeFittingData { connectorList = connectors, SystemType = BrabeRex.MEPSystem.Piping, Shape = MEPSystemShape.ROUND };
            else if (SHRevitCommon.IsDuctFitting(fitting))
                data = new DuctFittingData { connectorList = connectors, SystemType = BrabeRex.MEPSystem.Ventilation };
            else
                data = new CableTrayConduitFittingData { connectorList = connectors, SystemType = BrabeRex.MEPSystem.Electrical };
            // The first two connectors in enumeration order become start and end; any further
            // branch appears only in connectorList.
            data.StartPoint = connectors[0];
            data.EndPoint = connectors[1];
            return data;
        }
    }
}
