/*
 * Creates Revit MEP curve elements (pipes, flex pipes, ducts, flex ducts, cable trays and
 * conduits) from a RevitMEPSegment description. CreateMEPCurve maps the segment's category group
 * to a built-in category, then hands the endpoints to CreateTempMEPCurve, which fills in a missing
 * level or system type and calls the matching Revit Create method. CreateMEPCurve then sets the
 * size parameters on the new element and, for pipes and ducts, attaches insulation whose type
 * comes from GetOrCreatePipeInsulation or GetOrCreateDuctInsulation. Every path adds or changes
 * elements, so callers must run it inside an open transaction on the document, as Revit requires
 * for any model change.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using System;
using System.Collections.Generic;

using ObriLia;

namespace FenroRia
{
    /// <summary>
    /// Stateless holder of static helpers; nothing is cached between calls, so each call queries
    /// the document again.
    /// </summary>
    public class RevitMEPCurve
    {
        /// <summary>
        /// Returns null, with nothing created, when any required argument is null, an id is
        /// negative, or the category group is unsupported; sysId may be null because
        /// CreateTempMEPCurve picks a default system type.
        /// </summary>
        public static MEPCurve CreateMEPCurve(Document doc, RevitMEPSegment MEPSegment, ElementId sysId, ElementId typeId, ElementId levelId)
        {
            if (doc == null || MEPSegment == null || typeId == null || levelId == null)
                return null;

            // InvalidElementId has the value -1, so an invalid level is rejected here, and the
            // level fallback in CreateTempMEPCurve is never reached from this method.
            if (typeId.IntegerValue < 0 || levelId.IntegerValue < 0 )
                return null;

            BuiltInCategory typeBuiltInCategory;
            // Only these six groups are supported; any other group returns null before the model
            // is touched.
            switch (MEPSegment.RevitCateGroup)
            {
                case EnumRevitCategory.PipeCurveType:
                    typeBuiltInCategory = BuiltInCategory.OST_PipeCurves;
                    break;
                case EnumRevitCategory.FlexPipeType:
                    typeBuiltInCategory = BuiltInCategory.OST_FlexPipeCurves;
                    break;
                case EnumRevitCategory.DuctCurveType:
                    typeBuiltInCategory = BuiltInCategory.OST_DuctCurves;
                    break;
                case EnumRevitCategory.FlexDuctType:
                    typeBuiltInCategory = BuiltInCategory.OST_FlexDuctCurves;
                    break;
                case EnumRevitCategory.CableTrayType:
                    typeBuiltInCategory = BuiltInCategory.OST_CableTray;
                    break;
                case EnumRevitCategory.ConduitType:
                    typeBuiltInCategory = BuiltInCategory.OST_Conduit;
                    break;
                default:
                    return null;
            }

            // Coordinates are copied as they are, so the segment must already hold Revit internal
            // units.
            var ptStart = new XYZ(MEPSegment.StartPoint.X, MEPSegment.StartPoint.Y, MEPSegment.StartPoint.Z);
            var ptEnd = new XYZ(MEPSegment.EndPoint.X, MEPSegment.EndPoint.Y, MEPSegment.EndPoint.Z);

            MEPCurve newMEP = null;
            try
            {
                newMEP = CreateTempMEPCurve(doc, typeBuiltInCategory, typeId, levelId, sysId, ptStart, ptEnd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Null here means CreateTempMEPCurve rejected its inputs or had no branch for the
            // category.
            if (newMEP == null)
                return null;

            // Pipes take Width as their diameter and ignore Height; for example, Width 0.25 sets a
            // diameter of 0.25.
            if (typeBuiltInCategory == BuiltInCategory.OST_PipeCurves || typeBuiltInCategory == BuiltInCategory.OST_FlexPipeCurves)
            {
                Parameter p;

                p = newMEP.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                if (p != null)
                    p.Set(MEPSegment.Width);
            }
            else if (typeBuiltInCategory == BuiltInCategory.OST_DuctCurves || typeBuiltInCategory == BuiltInCategory.OST_FlexDuctCurves)
            {
                // Only circular ducts use a diameter; any other shape value takes the rectangular
                // path and sets both width and height.
                if (MEPSegment.DuctShape == RevitMEPShape.Shape_Circular)
                {
                    Parameter p = newMEP.get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM);
                    if (p != null)
                        p.Set(MEPSegment.Width);
                }
                else
                {
                    Parameter p = newMEP.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
                    if (p != null)
                        p.Set(MEPSegment.Width);

                    p = newMEP.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM);
                    if (p != null)
                        p.Set(MEPSegment.Height);
                }
            }
            else if (typeBuiltInCategory == BuiltInCategory.OST_CableTray)
            {
                // A parameter that the element lacks is skipped without error, as in every branch
                // here.
                Parameter p = newMEP.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM);
                if (p != null)
                    p.Set(MEPSegment.Width);

                p = newMEP.get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM);
                if (p != null)
                    p.Set(MEPSegment.Height);
            }
            else if (typeBuiltInCategory == BuiltInCategory.OST_Conduit)
            {
                // Conduits, like pipes, read their diameter from Width.
                Parameter p = newMEP.get_Parameter(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM);
                if (p != null)
                    p.Set(MEPSegment.Width);
            }

            //ADD Insulation if possible
            if (String.IsNullOrWhiteSpace(MEPSegment.InsulationMaterial) == false && MEPSegment.InsulationThickness > 0.0001)
            {
                // The insulation condition needs a non-blank material name and a thickness above
                // 0.0001, so 0 or 0.00005 adds nothing; cable trays and conduits are never
                // insulated, even when a material is given.
                if (typeBuiltInCategory == BuiltInCategory.OST_PipeCurves || typeBuiltInCategory == BuiltInCategory.OST_FlexPipeCurves)
                {
                    // Reuses an insulation type whose name matches, or else duplicates one under
                    // that name; a document with no pipe insulation types yields null, and no
                    // insulation is added.
                    var pipeInsulation = GetOrCreatePipeInsulation(doc, MEPSegment.InsulationMaterial);
                    if (pipeInsulation != null)
                    {
                        // The thickness is passed unchanged, in the same units as the segment's
                        // other sizes.
                        PipeInsulation insulation = PipeInsulation.Create(doc, newMEP.Id, pipeInsulation.Id, MEPSegment.InsulationThickness);
                    }
                }
                else if (typeBuiltInCategory == BuiltInCategory.OST_DuctCurves || typeBuiltInCategory == BuiltInCategory.OST_FlexDuctCurves)
                {
                    var ductInsulation = GetOrCreateDuctInsulation(doc, MEPSegment.InsulationMaterial);
                    if (ductInsulation != null)
                    {
                        DuctInsulation insulation = DuctInsulation.Create(doc, newMEP.Id, ductInsulation.Id, MEPSegment.InsulationThickness);
                    }
                }
            }
            return newMEP;
        }

        /// <summary>
        /// Creates the bare element only; it sets no size parameters and adds no insulation.
        /// </summary>
        public static MEPCurve CreateTempMEPCurve(Document doc, BuiltInCategory typeCat, ElementId typeId, ElementId levelId, ElementId sysId, XYZ point1, XYZ point2)
        {
            if (doc == null)
                return null;

            if (typeId == null || typeId.IntegerValue < 0)
                return null;

            // Level fallback: the active view's level first, then the first Level the collector
            // returns; this gives InvalidElementId when the document has no levels.
            if (levelId == null || levelId.IntegerValue == ElementId.InvalidElementId.IntegerValue)
            {
                if (doc.ActiveView != null && doc.ActiveView.GenLevel != null)
                    levelId = doc.ActiveView.GenLevel.Id;
                else
                {
                    using (FilteredElementCollector levelOptions = new FilteredElementCollector(doc))
                    {
                        levelOptions.OfClass(typeof(Level));
                        levelId = levelOptions.FirstElementId();
                    }
                }
            }

            // A system type is chosen only for pipe and duct categories; cable trays and conduits
            // take no system in their Create calls.
            if (sysId == null || sysId.IntegerValue == ElementId.InvalidElementId.IntegerValue)
            {
                // FirstElementId takes whichever type the collector yields first, not a named or
                // preferred one.
                using (FilteredElementCollector sysTypeCol = new FilteredElementCollector(doc))
                {
                    switch (typeCat)
                    {
                        case BuiltInCategory.OST_PipeCurves:
                            sysTypeCol.OfClass(typeof(PipingSystemType));
                            sysId = sysTypeCol.FirstElementId();
                            break;
                        case BuiltInCategory.OST_DuctCurves:
                            sysTypeCol.OfClass(typeof(MechanicalSystemType));
                            sysId = sysTypeCol.FirstElementId();
                            break;
                        case BuiltInCategory.OST_FlexDuctCurves:
                            sysTypeCol.OfClass(typeof(MechanicalSystemType));
                            sysId = sysTypeCol.FirstElementId();
                            break;
                        case BuiltInCategory.OST_FlexPipeCurves:
                            sysTypeCol.OfClass(typeof(PipingSystemType));
                            sysId = sysTypeCol.FirstElementId();
                            break;
                        default:
                            break;
                    }
                }
            }

            switch (typeCat)
            {
                case BuiltInCategory.OST_CableTray:
                    return CableTray.Create(doc, typeId, point1, point2, levelId != null ? levelId : ElementId.InvalidElementId);
                case BuiltInCategory.OST_Conduit:
                    return Conduit.Create(doc, typeId, point1, point2, levelId != null ? levelId : ElementId.InvalidElementId);
                case BuiltInCategory.OST_DuctCurves:
                    return Duct.Create(doc, sysId, typeId, levelId, point1, point2);
                case BuiltInCategory.OST_PipeCurves:
                    return Pipe.Create(doc, sysId, typeId, levelId, point1, point2);
                case BuiltInCategory.OST_FlexDuctCurves:
                    // The flex Create methods take a point list, and these two points give a
                    // single run from point1 to point2.
                    var ductpointsList = new List<XYZ>();
                    ductpointsList.Add(point1);
                    ductpointsList.Add(point2);
                    return Autodesk.Revit.DB.Mechanical.FlexDuct.Create(doc, sysId, typeId, levelId, ductpointsList);
                case BuiltInCategory.OST_FlexPipeCurves:
                    var pipepointsList = new List<XYZ>();
                    pipepointsList.Add(point1);
                    pipepointsList.Add(point2);
                    return FlexPipe.Create(doc, sysId, typeId, levelId, pipepointsList);
            }

            // Reached for any category without a matching case.
            return null;

        }


        /// <summary>
        /// Looks up a pipe insulation type by name and, if none matches, makes a new one by
        /// duplicating an existing type, so the new type starts with that type's settings.
        /// </summary>
        public static PipeInsulationType GetOrCreatePipeInsulation(Document doc, string insulationName)
        {
            FilteredElementCollector collcetor = new FilteredElementCollector(doc);
            collcetor.OfClass(typeof(PipeInsulationType));
            var list = collcetor.ToElements();
            PipeInsulationType newElement = null;
            foreach (var item in list)
            {
                // The comparison ignores case, so "Fiberglass" matches an existing "fiberglass"
                // and no duplicate is made.
                if (String.Compare(item.Name, insulationName, true) == 0)
                {
                    newElement = item as PipeInsulationType;
                    break;
                }
            }

            if (newElement == null)
            {
                // This loop runs at most once; it only takes the first element of the list as the
                // template for Duplicate.
                foreach (var item in list)
                {
                    newElement = (item as ElementType).Duplicate(insulationName) as PipeInsulationType;
                    break;
                }
            }

            return newElement;
        }
        
        /// <summary>
        /// Works like GetOrCreatePipeInsulation, but for duct insulation types; it returns null
        /// when the document has no duct insulation type to copy.
        /// </summary>
        public static DuctInsulationType GetOrCreateDuctInsulation(Document doc, string insulationName)
        {
            FilteredElementCollector collcetor = new FilteredElementCollector(doc);
            collcetor.OfClass(typeof(DuctInsulationType));
            var list = collcetor.ToElements();
            DuctInsulationType newElement = null;
            foreach (var item in list)
            {
                // Matching ignores case, as in the pipe version.
                if (String.Compare(item.Name, insulationName, true) == 0)
                {
                    newElement = item as DuctInsulationType;
                    break;
                }
            }

            if (newElement == null)
            {
                // Duplicates only the first duct insulation type in the list and stops.
                foreach (var item in list)
                {
                    newElement = (item as ElementType).Duplicate(insulationName) as DuctInsulationType;
                    break;
                }
            }

            return newElement;
        }

    }
}
