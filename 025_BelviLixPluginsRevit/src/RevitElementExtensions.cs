using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using BelviLix.Plugins.Revit.ProvisionForVoid;
using Welvidor.RevitCommonUtils;

namespace BelviLix.Plugins.Revit
{
    /// <summary>
    /// Revit element helpers of the plug-ins: picking elements, the provision settings kept on
    /// elements, family symbols, end connectors and point comparisons.
    /// </summary>
    public static class RevitElementExtensions
    {
        /// <summary>Picks one element that passes the filter; an Esc gives null and cancelOperation.</summary>
        public static Element SelectSingle(this UIDocument uiDoc, ISelectionFilter filter, string caption, string prompt,
            out bool cancelOperation, ObjectType objectType)
        {
            try
            {
                var reference = uiDoc.Selection.PickObject(objectType, filter, prompt);
                cancelOperation = reference == null;
                return reference == null ? null : uiDoc.Document.GetElement(reference);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                cancelOperation = true;
                return null;
            }
        }

        /// <summary>Picks one or more elements that pass the filter; an Esc gives an empty list and cancelOperation.</summary>
        public static List<Element> SelectSingleOrMultiple(this UIDocument uiDoc, ISelectionFilter filter, string caption, string prompt,
            out bool cancelOperation, ObjectType objectType)
        {
            try
            {
                var references = uiDoc.Selection.PickObjects(objectType, filter, prompt);
                cancelOperation = false;
                return references.Select(reference => uiDoc.Document.GetElement(reference)).Where(element => element != null).ToList();
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                cancelOperation = true;
                return new List<Element>();
            }
        }

        /// <summary>The selected family instances of the categories whose product class id is the given one.</summary>
        public static bool FamilyInstancesSelected(this UIDocument uiDoc, List<BuiltInCategory> categories, out List<Element> elements, long classId)
        {
            elements = uiDoc.Selection.GetElementIds().Select(id => uiDoc.Document.GetElement(id))
                .Where(element => element is FamilyInstance && IsOfCategories(element, categories) && ProductClassId(element) == classId).ToList();
            return elements.Any();
        }

        /// <summary>All provision-for-void instances of the document: those the provision pick filter lets through.</summary>
        public static IEnumerable<Element> GetProvisionForVoidFamilyInstances(this UIDocument uiDoc)
        {
            return new FilteredElementCollector(uiDoc.Document).OfClass(typeof(FamilyInstance)).Where(new Filters.ProvisionFilter().AllowElement);
        }

        private static bool IsOfCategories(Element element, List<BuiltInCategory> categories)
        {
            return element.Category != null && categories.Contains((BuiltInCategory)element.Category.Id.Value);
        }

        /// <summary>The product class id written on the instance's type (magiPartTypeId, as the filters read it); 0 when there is none.</summary>
        private static long ProductClassId(Element element)
        {
            return ((FamilyInstance)element).Symbol.GetNamedParameter(ParameterExtensions.ParamPartTypeId, out _);
        }

        public static PFVElementSourceSettings GetPfvSourceSettings(this FamilyInstance instance) => new PFVElementSourceSettings(instance);

        public static PFVFamilySettings GetPfvFamilySettings(this Family family) => new PFVFamilySettings(family);

        public static void SetElementMetaData(this Element element, string key, string value) => RevitUtils.SetElementMetaData(element, key, value);

        public static IEnumerable<FamilySymbol> Symbols(this Family family)
        {
            return family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id)).OfType<FamilySymbol>();
        }

        /// <summary>The family's first type, or null.</summary>
        public static FamilySymbol LookupSymbol(this Family family) => family.Symbols().FirstOrDefault();

        public static bool TryGetSpace(this FamilyInstance instance, out Space space)
        {
            space = instance.Space;
            return space != null;
        }

        /// <summary>The connectors at the ends of a duct fitting or accessory.</summary>
        public static List<Connector> GetEndConnectors(this FamilyInstance instance)
        {
            var connectors = instance.MEPModel?.ConnectorManager?.Connectors;
            return connectors == null ? new List<Connector>() : connectors.Cast<Connector>().Where(connector => connector.ConnectorType == ConnectorType.End).ToList();
        }

        /// <summary>The end connector farthest from the instance's insertion point: the end of its longer leg.</summary>
        public static Connector GetLongerEndConnector(this FamilyInstance instance)
        {
            if (!(instance.Location is LocationPoint location))
                return null;
            return instance.GetEndConnectors().OrderByDescending(connector => connector.Origin.DistanceTo(location.Point)).FirstOrDefault();
        }

        /// <summary>The documents of the links that hold the element with the unique id.</summary>
        public static List<Document> GetLinkedDocuments(this UIApplication uiApp, string uniqueId)
        {
            return new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>()
                .Select(link => link.GetLinkDocument()).Where(doc => doc?.GetElement(uniqueId) != null).ToList();
        }

        public static bool IsApproximatelyEqualPoints(this Point3D point, Point3D other, double tolerance)
        {
            return Math.Abs(point.X - other.X) <= tolerance && Math.Abs(point.Y - other.Y) <= tolerance && Math.Abs(point.Z - other.Z) <= tolerance;
        }
    }
}
