/*
 * Static helpers that the Revit plug-ins call around their commands. Elements are found through
 * FilteredElementCollector or by unique id. Deletions need an open transaction from the caller,
 * except DeleteInstanceAndFittings, which opens its own. Per-element text metadata lives in
 * Extensible Storage with one schema per key, and because the schema GUID is derived from the key,
 * reads and writes of the same key always meet on the same schema. The outline helpers work as a
 * chain: edge endpoints are ordered head to tail, then corners are counted to decide whether the
 * outline is a rectangle, and SpaceFilter reaches this test through IsRectangular.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Common;

namespace BelviLix.Plugins.Revit
{
    /// <summary>
    /// Revit helpers of the plug-ins: the running application and document, the views the commands
    /// accept, families and symbols by name, element metadata, and the room outline geometry.
    /// </summary>
    public static class RevitUtils
    {
        /// <summary>
        /// Serves both as a length in internal units, for endpoint matching and the box test, and
        /// as a bound on cross and dot products of unit vectors when testing direction.
        /// </summary>
        private const double Tolerance = 0.0001;
        /// <summary>
        /// Name of the single string field that every metadata schema holds.
        /// </summary>
        private const string MetaDataField = "Data";

        /// <summary>The platform settings of the Revit session; without a document it is Revit without MagiCAD.</summary>
        public static PlatformSettings ReadRevitPlatformSettings(Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitUiDoc)
        {
            // Always returns a new settings object with IsRevitWithoutMc set, whatever the
            // arguments are.
            return new PlatformSettings { IsRevitWithoutMc = true };
        }

        /// <summary>The UI application behind the controlled application (Revit keeps it in a private field), its application and active document.</summary>
        public static void GetRevitAppsAndDoc(UIControlledApplication application, out UIApplication uiApp,
            out Autodesk.Revit.ApplicationServices.Application app, out UIDocument uiDoc)
        {
            // Reflection scans the instance fields of the runtime type, public and non-public, for
            // a UIApplication-typed field and takes the first non-null value. Private fields
            // declared in base classes are not searched. If nothing is found, uiApp, app and uiDoc
            // all come back null.
            uiApp = application.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(field => field.FieldType == typeof(UIApplication))
                .Select(field => field.GetValue(application) as UIApplication)
                .FirstOrDefault(value => value != null);
            app = uiApp?.Application;
            // ActiveUIDocument is null when no document is open.
            uiDoc = uiApp?.ActiveUIDocument;
        }

        /// <summary>Products are placed in plan and 3D views only; any other view is refused with a message.</summary>
        public static bool CheckValidRevitView(string applicationName, UIDocument uiDoc)
        {
            var view = uiDoc?.ActiveView;
            // A null uiDoc or a null view fails both type tests, so it also gets the warning and
            // false.
            if (view is ViewPlan || view is View3D)
                return true;
            MessageBox.Show("Change the active view to a plan or 3D view.", applicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }

        /// <summary>
        /// Views with no associated level, such as 3D views, give InvalidElementId instead of null;
        /// uiDoc must not be null.
        /// </summary>
        public static ElementId ActiveViewLevel(UIDocument uiDoc) => uiDoc.ActiveView.GenLevel?.Id ?? ElementId.InvalidElementId;

        public static ElementId NewElementId(long id) => new ElementId(id);

        public static void DeleteFamilyInstances(UIDocument uiDoc, List<string> uniqueIds)
        {
            // Unique ids that no longer resolve are skipped, and an empty result skips the Delete
            // call altogether.
            var ids = uniqueIds.Select(id => uiDoc.Document.GetElement(id)).Where(element => element != null).Select(element => element.Id).ToList();
            if (ids.Any())
                uiDoc.Document.Delete(ids);
        }

        public static void DeleteFamilyInstances(UIDocument uiDoc, List<Element> elements)
        {
            // Null entries are dropped before their ids are taken.
            var ids = elements.Where(element => element != null).Select(element => element.Id).ToList();
            if (ids.Any())
                uiDoc.Document.Delete(ids);
        }

        /// <summary>Deletes the instance and the fittings joined to its connectors, in a transaction of its own.</summary>
        public static bool DeleteInstanceAndFittings(UIDocument uiDoc, string uniqueId)
        {
            // A null or empty id, or an element that is not a family instance, returns false
            // without touching the document.
            var instance = string.IsNullOrEmpty(uniqueId) ? null : uiDoc.Document.GetElement(uniqueId) as FamilyInstance;
            if (instance == null)
                return false;
            var ids = new List<ElementId> { instance.Id };
            // An instance without an MEP model or connector manager deletes only itself.
            var connectors = instance.MEPModel?.ConnectorManager?.Connectors;
            // Every connector joined to each of the instance's connectors is examined, and owners
            // that are duct or pipe fittings are added once each; only directly joined fittings
            // are deleted, not the elements beyond them.
            if (connectors != null)
                foreach (Connector connector in connectors)
                    foreach (Connector joined in connector.AllRefs)
                        if (joined.Owner is FamilyInstance fitting && IsFitting(fitting) && !ids.Contains(fitting.Id))
                            ids.Add(fitting.Id);
            // Opens its own transaction, so it must be called while no other transaction is open
            // on the document; if Delete throws, disposing the uncommitted transaction rolls it
            // back.
            using (var transaction = new Transaction(uiDoc.Document, "Delete instance"))
            {
                transaction.Start();
                uiDoc.Document.Delete(ids);
                transaction.Commit();
            }
            return true;
        }

        private static bool IsFitting(Element element)
        {
            // An element with no category maps to 0, which matches neither fitting category, so it
            // returns false.
            var category = (BuiltInCategory)(element.Category?.Id.Value ?? 0);
            return category == BuiltInCategory.OST_DuctFitting || category == BuiltInCategory.OST_PipeFitting;
        }

        public static IEnumerable<Family> GetFamiliesWithName(Document doc, string familyName)
        {
            // A lazy query that runs again each time the result is enumerated; names must match
            // exactly, including case.
            return new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().Where(family => family.Name == familyName);
        }

        /// <summary>
        /// Returns the first family with the name, or null.
        /// </summary>
        public static Family GetFamilyWithName(Document doc, string familyName) => GetFamiliesWithName(doc, familyName).FirstOrDefault();

        public static void DeleteFamilyWithName(UIDocument uiDoc, string familyName)
        {
            var ids = GetFamiliesWithName(uiDoc.Document, familyName).Select(family => family.Id).ToList();
            if (ids.Any())
                uiDoc.Document.Delete(ids);
        }

        public static FamilySymbol FindFamilySymbol(Family family, string symbolName)
        {
            // A null family gives null; otherwise the first symbol of that family with the exact
            // name is returned, or null.
            return family?.GetFamilySymbolIds().Select(id => family.Document.GetElement(id) as FamilySymbol)
                .FirstOrDefault(symbol => symbol != null && symbol.Name == symbolName);
        }

        public static FamilySymbol GetFamilySymbolWithFamilyAndVariantName(Document doc, string familyName, string variantName)
        {
            // Searches every family symbol in the document and returns the first whose family name
            // and type name both match, or null.
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(symbol => symbol.FamilyName == familyName && symbol.Name == variantName);
        }

        public static List<Element> SelectSingleOrMultiple(UIDocument uiDoc, Autodesk.Revit.UI.Selection.ISelectionFilter filter, string caption, string prompt,
            out bool cancelOperation, Autodesk.Revit.UI.Selection.ObjectType objectType) =>
            uiDoc.SelectSingleOrMultiple(filter, caption, prompt, out cancelOperation, objectType);

        /// <summary>The family instances of the category whose type names the manufacturer.</summary>
        public static List<Element> GetFamilyInstancesByCategoryAndManufacturer(UIDocument uiDoc, BuiltInCategory category, string manufacturer) =>
            new FilteredElementCollector(uiDoc.Document).OfCategory(category).OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>().Where(i => i.Symbol?.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER)?.AsString() == manufacturer)
                .Cast<Element>().ToList();

        /// <summary>Two points given in millimetres stand in the same place when less than a millimetre apart.</summary>
        public static bool PointsInSamePositionMillimeters(XYZ first, XYZ second) => first.DistanceTo(second) < 1.0;

        /// <summary>
        /// Scans the whole document, not just the active view, and keeps only instances whose
        /// category is in the list; instances without a category are skipped.
        /// </summary>
        public static List<Element> GetFamilyInstancesFromRevit(UIDocument uiDoc, List<BuiltInCategory> categories)
        {
            return new FilteredElementCollector(uiDoc.Document).OfClass(typeof(FamilyInstance))
                .Where(element => element.Category != null && categories.Contains((BuiltInCategory)element.Category.Id.Value)).ToList();
        }

        /// <summary>The family instances of the categories whose location point lies inside the solid.</summary>
        public static List<Element> GetElementsInsideSolid(UIDocument uiDoc, Solid solid, List<BuiltInCategory> categories)
        {
            // Only instances with a point location are tested, so instances placed along a curve
            // are never returned.
            return GetFamilyInstancesFromRevit(uiDoc, categories)
                .Where(element => element.Location is LocationPoint point && IsPointInside(solid, point.Point)).ToList();
        }

        private static bool IsPointInside(Solid solid, XYZ point)
        {
            // Tests the solid's bounding box widened by Tolerance, not the solid's true shape: a
            // point inside the box but outside an L-shaped solid still counts; e.g. a box from X 0
            // to 10 accepts X 10.00005.
            var box = solid.GetBoundingBox();
            var min = box.Transform.OfPoint(box.Min);
            var max = box.Transform.OfPoint(box.Max);
            return point.X >= min.X - Tolerance && point.X <= max.X + Tolerance && point.Y >= min.Y - Tolerance && point.Y <= max.Y + Tolerance
                && point.Z >= min.Z - Tolerance && point.Z <= max.Z + Tolerance;
        }

        public static ForgeTypeId GetFamilyParameterUnitType(FamilyParameter parameter) => parameter.GetUnitTypeId();

        public static List<LossMethod> GetLossMethods(ExternalServiceId serviceId)
        {
            var service = ExternalServiceRegistry.GetService(serviceId);
            // Produces one LossMethod per server registered for the service, holding the server's
            // id and its name.
            return service.GetRegisteredServerIds().Select(id => new LossMethod { id = id, name = service.GetServer(id).GetName() }).ToList();
        }

        /// <summary>
        /// These keys feed GetElementMetaData and SetElementMetaData; the product code is appended
        /// unchanged, and each distinct key gets its own storage schema.
        /// </summary>
        public static string GetElementDataKeyForAdditionalParams(string productCode) => "AdditionalParams_" + productCode;

        public static string GetElementDataKeyForAdditionalInstanceParams(string productCode) => "AdditionalInstanceParams_" + productCode;

        public static string GetElementDataKeyForRoomSettings() => "RoomSettings";

        /// <summary>The text stored on the element under the key, or an empty string.</summary>
        public static string GetElementMetaData(Element element, string key)
        {
            // A null element, or a key whose schema has never been created in the session, gives
            // an empty string.
            var schema = element == null ? null : Schema.Lookup(MetaDataSchemaGuid(key));
            if (schema == null)
                return string.Empty;
            var entity = element.GetEntity(schema);
            // An element that holds no entity of this schema yields an invalid entity, which is
            // read as an empty string.
            return entity.IsValid() ? entity.Get<string>(MetaDataField) ?? string.Empty : string.Empty;
        }

        /// <summary>Stores the text on the element under the key (one storage schema per key); needs an open transaction.</summary>
        public static void SetElementMetaData(Element element, string key, string value)
        {
            // The GUID depends only on the key, so the same key maps to the same schema in every
            // session and document.
            var guid = MetaDataSchemaGuid(key);
            var schema = Schema.Lookup(guid);
            if (schema == null)
            {
                var builder = new SchemaBuilder(guid);
                // Only the key's letters and digits are kept in the schema name; e.g. the key
                // "AdditionalParams_AB" gives "BelviLixAdditionalParamsAB".
                builder.SetSchemaName("BelviLix" + new string(key.Where(char.IsLetterOrDigit).ToArray()));
                builder.AddSimpleField(MetaDataField, typeof(string));
                // Finish registers the schema, so later Lookup calls with this GUID find it
                // instead of building it again.
                schema = builder.Finish();
            }
            var entity = new Entity(schema);
            entity.Set(MetaDataField, value ?? string.Empty);
            // Replaces any earlier entity of this schema on the element, so the last value written
            // wins.
            element.SetEntity(entity);
        }

        private static Guid MetaDataSchemaGuid(string key)
        {
            // MD5 gives exactly the 16 bytes a Guid needs, and the same key always hashes to the
            // same GUID.
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes("BelviLix.Plugins.MetaData." + key)));
        }

        public static bool IsElementsTypeof<T>(List<Element> elements) where T : Element
        {
            // Null or empty lists return false, where All by itself would return true for an empty
            // list.
            return elements != null && elements.Count > 0 && elements.All(element => element is T);
        }

        public static List<Curve> GetLinesFromElements(List<Element> elements)
        {
            // Elements that are not curve elements are dropped, so the curve list can be shorter
            // than the element list.
            return elements.OfType<CurveElement>().Select(element => element.GeometryCurve).ToList();
        }

        public static List<Curve> GetStartAndEndPointsFromLineElements(List<Element> elements, out List<XYZ> startPoints, out List<XYZ> endPoints)
        {
            var curves = GetLinesFromElements(elements);
            // startPoints[i] and endPoints[i] belong to curves[i].
            startPoints = curves.Select(curve => curve.GetEndPoint(0)).ToList();
            endPoints = curves.Select(curve => curve.GetEndPoint(1)).ToList();
            return curves;
        }

        /// <summary>Orders the curves so that each starts where the one before ends, reversing curves where needed.</summary>
        public static List<Curve> SortCurves(List<Curve> curves)
        {
            // Works on a copy, so the caller's list keeps its order. Chaining is greedy from the
            // first curve: each step takes the first curve that starts at the current end, or else
            // one that ends there, reversed. When nothing connects, chaining stops and the
            // leftover curves are appended unsorted in input order.
            var rest = curves.ToList();
            var sorted = new List<Curve>();
            if (!rest.Any())
                return sorted;
            sorted.Add(rest[0]);
            rest.RemoveAt(0);
            while (rest.Any())
            {
                var end = sorted.Last().GetEndPoint(1);
                var next = rest.FirstOrDefault(curve => curve.GetEndPoint(0).DistanceTo(end) < Tolerance);
                if (next == null)
                {
                    next = rest.FirstOrDefault(curve => curve.GetEndPoint(1).DistanceTo(end) < Tolerance);
                    if (next == null)
                        break;
                    rest.Remove(next);
                    // CreateReversed returns a new curve, so the caller's curve is left unchanged;
                    // e.g. with A (0,0)→(1,0) and B (1,1)→(1,0), B is added as (1,0)→(1,1).
                    next = next.CreateReversed();
                }
                else
                    rest.Remove(next);
                sorted.Add(next);
            }
            sorted.AddRange(rest);
            return sorted;
        }

        /// <summary>True when two of the lines are collinear and share more than a point.</summary>
        public static bool LinesOverlapping(List<Curve> curves)
        {
            for (int i = 0; i < curves.Count; i++)
                for (int j = i + 1; j < curves.Count; j++)
                {
                    // For each pair, B must be parallel to A and must start on A's line. B's ends
                    // are then projected onto A as distances s0 and s1, and the overlap of [min,
                    // max] with [0, length] must exceed Tolerance; e.g. A 0..10 and B 8..15
                    // overlap by min(15,10) − max(8,0) = 2, so true, while lines meeting at a
                    // single point overlap by 0.
                    XYZ a0 = curves[i].GetEndPoint(0), a1 = curves[i].GetEndPoint(1), b0 = curves[j].GetEndPoint(0), b1 = curves[j].GetEndPoint(1);
                    var direction = (a1 - a0).Normalize();
                    if ((b1 - b0).Normalize().CrossProduct(direction).GetLength() > Tolerance || (b0 - a0).CrossProduct(direction).GetLength() > Tolerance)
                        continue;
                    double length = (a1 - a0).GetLength(), s0 = (b0 - a0).DotProduct(direction), s1 = (b1 - a0).DotProduct(direction);
                    if (Math.Min(Math.Max(s0, s1), length) - Math.Max(Math.Min(s0, s1), 0) > Tolerance)
                        return true;
                }
            return false;
        }

        public static bool IsShapeRectangular(List<XYZ> startPoints, List<XYZ> endPoints)
        {
            // The reordered corners are discarded, and only the yes-or-no answer is returned.
            List<XYZ> newStartPoints = null, newEndPoints = null;
            return IsShapeRectangular(startPoints, endPoints, ref newStartPoints, ref newEndPoints);
        }

        /// <summary>
        /// True when the outline has four corners at right angles (collinear edges are merged);
        /// the four edges are given back in outline order.
        /// </summary>
        public static bool IsShapeRectangular(List<XYZ> startPoints, List<XYZ> endPoints, ref List<XYZ> newStartPoints, ref List<XYZ> newEndPoints)
        {
            var corners = new List<XYZ>();
            var count = startPoints.Count;
            // Fewer than four edges, or lists of different lengths, fail at once.
            if (count < 4 || endPoints.Count != count)
                return false;
            // Edges that cannot be chained end to end, because of a gap or a branch, make
            // OrderEdges return null, so the shape fails.
            var ordered = OrderEdges(startPoints, endPoints);
            if (ordered == null)
                return false;
            for (int i = 0; i < ordered.Count; i++)
            {
                // The index wraps around, so the first edge is compared with the last one.
                var previous = ordered[(i + ordered.Count - 1) % ordered.Count];
                var current = ordered[i];
                var before = (previous.Item2 - previous.Item1).Normalize();
                var after = (current.Item2 - current.Item1).Normalize();
                // A cross product above Tolerance means the direction changes, which marks a
                // corner; collinear edges, such as a wall split in two, are passed over, which
                // merges them into one side.
                if (before.CrossProduct(after).GetLength() > Tolerance)
                {
                    // A corner whose dot product is not near zero is not a right angle, so the
                    // shape fails; e.g. a 45° turn gives a dot product of about 0.707.
                    if (Math.Abs(before.DotProduct(after)) > Tolerance)
                        return false;
                    // The corner point is the start of the edge after the turn.
                    corners.Add(current.Item1);
                }
            }
            // Exactly four right-angle corners are required; an L shape has six and fails.
            if (corners.Count != 4)
                return false;
            newStartPoints = corners.ToList();
            // Edge k runs from corner k to corner k+1, and the last edge wraps back to the first
            // corner: corners A, B, C, D give end points B, C, D, A.
            newEndPoints = corners.Skip(1).Concat(corners.Take(1)).ToList();
            return true;
        }

        private static List<Tuple<XYZ, XYZ>> OrderEdges(List<XYZ> startPoints, List<XYZ> endPoints)
        {
            // Start and end points are paired by index; the caller has already checked that both
            // lists have the same length.
            var rest = startPoints.Select((point, i) => Tuple.Create(point, endPoints[i])).ToList();
            // The first edge fixes the travel direction, and later edges are flipped to follow it.
            var ordered = new List<Tuple<XYZ, XYZ>> { rest[0] };
            rest.RemoveAt(0);
            while (rest.Any())
            {
                var end = ordered.Last().Item2;
                var next = rest.FirstOrDefault(edge => edge.Item1.DistanceTo(end) < Tolerance);
                if (next != null)
                    ordered.Add(next);
                else
                {
                    next = rest.FirstOrDefault(edge => edge.Item2.DistanceTo(end) < Tolerance);
                    if (next == null)
                        return null;
                    // next still refers to the original tuple, so the Remove below finds it even
                    // though a reversed copy was added to the ordered list.
                    ordered.Add(Tuple.Create(next.Item2, next.Item1));
                }
                rest.Remove(next);
            }
            return ordered;
        }

        public static XYZ PointToMillimeters(XYZ point)
        {
            // Converts each coordinate from internal units to millimetres, the form that
            // PointsInSamePositionMillimeters expects.
            return new XYZ(UnitUtils.ConvertFromInternalUnits(point.X, UnitTypeId.Millimeters),
                UnitUtils.ConvertFromInternalUnits(point.Y, UnitTypeId.Millimeters),
                UnitUtils.ConvertFromInternalUnits(point.Z, UnitTypeId.Millimeters));
        }
    }
}
