/*
 * Converts between Revit geometry and element types and the plugin's own models and WPF 3D types,
 * and answers small queries about elements. The first ToPluginSpace reads a Revit mechanical space
 * into a plugin Space, passing each boundary endpoint through ConvertFeetToMillimeters and then
 * ToPoint3D. The second ToPluginSpace finds the Revit space again by the stored UniqueId. The
 * insulation category checks read the category through CategoryIdValue, and GetInsulation compares
 * host ids through ElementIdValue. Most converters catch exceptions and return a default, null or
 * empty value instead of throwing, so callers must check what they get back.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Models.Spaces;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Plumbing;



namespace BelviLix.Plugins.Revit
{
    public static class Extensions
    {
        /// <summary>
        /// Copies the three coordinates unchanged, with no unit conversion; any exception, such as
        /// from a null point, yields a Point3D at the origin.
        /// </summary>
        public static Point3D ToPoint3D(this XYZ point)
        {
            try
            {
                return new Point3D
                {
                    X = point.X,
                    Y = point.Y,
                    Z = point.Z
                };
            }
            catch
            {
                return new Point3D();
            }
        }
        /// <summary>
        /// Coordinates pass straight through, so the result keeps whatever units the Point3D held;
        /// a failure yields a zero XYZ.
        /// </summary>
        public static XYZ ToXYZ(this Point3D point)
        {
            try
            {
                return new XYZ(point.X, point.Y, point.Z);
            }
            catch
            {

                return new Autodesk.Revit.DB.XYZ();
            }

        }

        /// <summary>
        /// Same pass-through as the Point3D overload, with the vector components used as
        /// coordinates.
        /// </summary>
        public static XYZ ToXYZ(this Vector3D vector)
        {
            try
            {
                return new XYZ(vector.X, vector.Y, vector.Z);
            }
            catch
            {

                return new Autodesk.Revit.DB.XYZ();
            }

        }

        /// <summary>
        /// Airflows are converted from Revit internal units to litres per second and heights to
        /// millimetres, while cooling and heating loads are copied in internal units. Only the
        /// first boundary loop is read, and each segment is stored as a curve of type "Line" built
        /// from its two endpoints, whatever the Revit curve type. Returns null when the space has
        /// no boundary loops, and an empty Space when anything throws.
        /// </summary>
        public static Space ToPluginSpace(this Autodesk.Revit.DB.Mechanical.Space mechanicalSpace)
        {
            try
            {
                Space pluginSpace = new Space
                {
                    Id = mechanicalSpace.UniqueId,
                    Name = mechanicalSpace.Name,
                    SupplyAirFlow = UnitUtils.ConvertFromInternalUnits(mechanicalSpace.DesignSupplyAirflow, UnitTypeId.LitersPerSecond),
                    ExtractAirflow = UnitUtils.ConvertFromInternalUnits(mechanicalSpace.DesignReturnAirflow, UnitTypeId.LitersPerSecond),
                    CoolingDemand = mechanicalSpace.DesignCoolingLoad,
                    HeatingDemand = mechanicalSpace.DesignHeatingLoad,
                    Height = UnitUtils.ConvertFromInternalUnits(mechanicalSpace.UnboundedHeight, UnitTypeId.Millimeters),
                    Curves = new List<SpaceCurve>(),
                    Level = mechanicalSpace.Level
                };

                var geometry = mechanicalSpace.GetGeometry();
                // CeilingHeight is the bounding box's full vertical extent, e.g. Min.Z 0 ft and
                // Max.Z 9 ft give 2743.2 mm; it stays unset when no box is returned.
                BoundingBoxXYZ boundingBox = geometry.GetBoundingBox();

                if (boundingBox != null)
                {
                    pluginSpace.CeilingHeight = UnitUtils.ConvertFromInternalUnits(boundingBox.Max.Z - boundingBox.Min.Z, UnitTypeId.Millimeters);
                }

                // Default boundary options are used, so the boundary location follows Revit's
                // default setting.
                SpatialElementBoundaryOptions bOpt = new SpatialElementBoundaryOptions();
                IList<IList<BoundarySegment>> list = mechanicalSpace.GetBoundarySegments(bOpt);

                if (list != null && list.Count > 0)
                {
                    var loopList = list[0];

                    foreach (var bSegment in loopList)
                    {
                        Curve boundaryCurve = bSegment.GetCurve();
                        XYZ start = boundaryCurve.GetEndPoint(0);

                        // Endpoints are converted from internal feet to millimetres before
                        // becoming Point3D values, so plugin curves are in millimetres.
                        XYZ startPoint = ConvertFeetToMillimeters(start);

                        XYZ end = boundaryCurve.GetEndPoint(1);

                        XYZ endPoint = ConvertFeetToMillimeters(end);


                        var pluginSpaceCurve = new SpaceCurve
                        {
                            StartPoint = startPoint.ToPoint3D(),
                            EndPoint = endPoint.ToPoint3D(),
                            Type = "Line"
                        };
                        pluginSpace.Curves.Add(pluginSpaceCurve);
                    }

                    return pluginSpace;

                }
                else
                {
                    // A space with no boundary (for example, one not enclosed) gives null here,
                    // unlike the empty Space returned on an exception.
                    return null;
                }


            }
            catch
            {
                return new Space();
            }
        }
        /// <summary>
        /// Searches every spatial element for one whose UniqueId equals the plugin Space's Id.
        /// Single throws on zero or several matches, and the catch turns that into null; a matching
        /// element that is not a mechanical space, such as a room, also gives null.
        /// </summary>
        public static Autodesk.Revit.DB.Mechanical.Space ToPluginSpace(this BelviLix.Plugins.Models.Spaces.Space pluginSpace, UIDocument uiDocument)
        {
            try
            {
                var collector = new FilteredElementCollector(uiDocument.Document).OfClass(typeof(SpatialElement));
                var space = collector.Single(s => s.UniqueId == pluginSpace.Id);
                if (space is Autodesk.Revit.DB.Mechanical.Space mechanicalSpace)
                {
                    return mechanicalSpace;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Not an extension method, unlike its inverse below; each coordinate goes from internal
        /// feet to millimetres, so (1, 2, 0) becomes (304.8, 609.6, 0).
        /// </summary>
        public static XYZ ConvertFeetToMillimeters(XYZ point)
        {
            double x = UnitUtils.ConvertFromInternalUnits(point.X, UnitTypeId.Millimeters);
            double y = UnitUtils.ConvertFromInternalUnits(point.Y, UnitTypeId.Millimeters);
            double z = UnitUtils.ConvertFromInternalUnits(point.Z, UnitTypeId.Millimeters);


            XYZ pointMillimeters = new XYZ(x, y, z);
            return pointMillimeters;
        }

        /// <summary>
        /// Inverse of ConvertFeetToMillimeters: reads each coordinate as millimetres and returns
        /// internal feet, so 304.8 becomes 1.
        /// </summary>
        public static XYZ ConvertMillimetersToFeet(this XYZ point)
        {
            double x = UnitUtils.ConvertToInternalUnits(point.X, UnitTypeId.Millimeters);
            double y = UnitUtils.ConvertToInternalUnits(point.Y, UnitTypeId.Millimeters);
            double z = UnitUtils.ConvertToInternalUnits(point.Z, UnitTypeId.Millimeters);


            XYZ pointMillimeters = new XYZ(x, y, z);
            return pointMillimeters;
        }

        /// <summary>
        /// Asks Revit for every insulation id attached to the element and returns the first whose
        /// host id has the same numeric value as the element's own id. Ids that do not resolve to
        /// an insulation element are skipped. No match, or any exception, gives null.
        /// </summary>
        public static InsulationLiningBase GetInsulation(this Element element, Document doc)
        {
            try
            {
                var insulationIds = InsulationLiningBase.GetInsulationIds(doc, element.Id).ToList();
                foreach (var insulationId in insulationIds)
                {
                    if (!(doc.GetElement(insulationId) is InsulationLiningBase insulation)) continue;
                    if (insulation.HostElementId.ElementIdValue().Equals(element.Id.ElementIdValue())) return insulation;
                }

                return null;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// True when the element falls in either the duct or the pipe insulation category set
        /// below.
        /// </summary>
        public static bool IsInsulationCategory(this Element element)
        {
            return element.IsDuctInsulationCategory() || element.IsPipeInsulationCategory();
        }

        public static bool IsDuctInsulationCategory(this Element element)
        {
            // Casting the numeric category id to BuiltInCategory works because built-in categories
            // have negative ids equal to their enum values. An element with no category throws
            // here, since CategoryIdValue reads Category.Id directly.
            BuiltInCategory category = (BuiltInCategory)element.CategoryIdValue();
            switch (category)
            {
                case BuiltInCategory.OST_DuctInsulations:
                case BuiltInCategory.OST_FabricationDuctworkInsulation:
                // Three further raw category values are matched by number alongside the two named
                // duct insulation categories.
                case (BuiltInCategory)(-2008067):
                case (BuiltInCategory)(-2008065):
                case (BuiltInCategory)(-2008063):
                    return true;
                default: return false;
            }
        }

        public static bool IsPipeInsulationCategory(this Element element)
        {
            BuiltInCategory category = (BuiltInCategory)element.CategoryIdValue();
            switch (category)
            {
                case BuiltInCategory.OST_PipeInsulations:
                case BuiltInCategory.OST_FabricationPipeworkInsulation:
                // Three further raw category values are matched by number alongside the two named
                // pipe insulation categories.
                case (BuiltInCategory)(-2008073):
                case (BuiltInCategory)(-2008071):
                case (BuiltInCategory)(-2008070):
                    return true;
                default: return false;
            }
        }

        /// <summary>
        /// Gives the owning system's UniqueId only for a Pipe whose MEP system is a PipingSystem;
        /// any other element, or a pipe with no such system, yields an empty string.
        /// </summary>
        public static string PipeSystemUniqueId(this Element element)
        {
            if (element is Pipe pipe)
            {
                if (pipe.MEPSystem is PipingSystem pipingSystem)
                {
                    return pipingSystem.UniqueId;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the 64-bit ElementId.Value and throws when the element has no category.
        /// </summary>
        public static long CategoryIdValue(this Element element)
        {
            return element.Category.Id.Value;
        }

        public static long ElementIdValue(this ElementId elementId)
        {
            return elementId.Value;
        }

        /// <summary>
        /// Takes the category only from a Family or from a FamilySymbol's family; every other
        /// element kind, family instances included, returns INVALID.
        /// </summary>
        public static BuiltInCategory BuiltInCategoryValue(this Element element)
        {
            switch (element)
            {
                case Family family:
                    return family.FamilyCategory.BuiltInCategory;
                case FamilySymbol familySymbol:
                    return familySymbol.Family.FamilyCategory.BuiltInCategory;
                default:
                    return BuiltInCategory.INVALID;
            }
        }

        /// <summary>
        /// Substitutes an empty ForgeTypeId when the definition reports no group, so callers never
        /// receive null.
        /// </summary>
        public static ForgeTypeId GroupTypeId(this ExternalDefinition extDefinition)
        {
            ForgeTypeId forgeTypeId = extDefinition.GetGroupTypeId();
            if (forgeTypeId == null)
            {
                forgeTypeId = new ForgeTypeId();
            }
            return forgeTypeId;
        }
    }
}
