using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Places instances of a family type where the user clicks, and turns or moves placed instances.
    /// </summary>
    public class CInstanceCreator
    {
        private readonly Application application;
        private readonly UIDocument uiDocument;
        private readonly FamilySymbol symbol;

        public CInstanceCreator(Application application, UIDocument uiDocument, FamilySymbol symbol)
        {
            this.application = application;
            this.uiDocument = uiDocument;
            this.symbol = symbol;
        }

        /// <summary>
        /// Lets the user place instances of the type (one only when asked); the instances placed, or
        /// null when none was.
        /// </summary>
        public List<Element> placeInstances(bool oneInstanceOnly = false)
        {
            var document = uiDocument.Document;
            var before = new HashSet<ElementId>(new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).ToElementIds());
            var options = new PromptForFamilyInstancePlacementOptions();
            try
            {
                uiDocument.PromptForFamilyInstancePlacement(symbol, options);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }

            var placed = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(instance => !before.Contains(instance.Id) && instance.Symbol?.Id == symbol.Id)
                .Cast<Element>().ToList();
            if (oneInstanceOnly && placed.Count > 1)
                placed = placed.Take(1).ToList();
            return placed.Count > 0 ? placed : null;
        }

        /// <summary>Turns the instance so that its hand points along hand and its face along normal (about the vertical).</summary>
        public static bool rotateInstance(FamilyInstance instance, XYZ hand, XYZ normal)
        {
            if (instance == null || hand == null || hand.IsZeroLength())
                return false;
            var current = instance.HandOrientation;
            var angle = current.AngleOnPlaneTo(hand, XYZ.BasisZ);
            return Rotate(instance, XYZ.BasisZ, angle);
        }

        /// <summary>Turns the instance by the angle (radians) about the axis through its location.</summary>
        public static bool rotateInstance(FamilyInstance instance, XYZ axis, double angle)
        {
            return instance != null && axis != null && !axis.IsZeroLength() && Rotate(instance, axis, angle);
        }

        /// <summary>
        /// Turns the instance so that its end connectors lie along the given connectors (its first end
        /// connector faces the first of them).
        /// </summary>
        public static bool rotateInstance(FamilyInstance instance, List<Connector> connectors)
        {
            var own = instance?.MEPModel?.ConnectorManager?.Connectors.Cast<Connector>().FirstOrDefault();
            if (own == null || connectors == null || connectors.Count == 0)
                return false;
            var from = own.CoordinateSystem.BasisZ;
            var to = connectors[0].CoordinateSystem.BasisZ.Negate();
            if (from.IsAlmostEqualTo(to))
                return true;
            var axis = from.CrossProduct(to);
            if (axis.IsZeroLength())
                axis = XYZ.BasisZ;
            return Rotate(instance, axis.Normalize(), from.AngleTo(to));
        }

        /// <summary>Moves the instance so that its location is the point.</summary>
        public static bool moveTo(FamilyInstance instance, XYZ point)
        {
            if (!(instance?.Location is LocationPoint location) || point == null)
                return false;
            ElementTransformUtils.MoveElement(instance.Document, instance.Id, point - location.Point);
            return true;
        }

        private static bool Rotate(FamilyInstance instance, XYZ axis, double angle)
        {
            if (!(instance.Location is LocationPoint location))
                return false;
            if (angle == 0)
                return true;
            ElementTransformUtils.RotateElement(instance.Document, instance.Id, Line.CreateUnbound(location.Point, axis), angle);
            return true;
        }
    }
}
