/*
 * Builds and styles a dedicated isometric 3D view for showing clashes, and paints solids into a
 * view through analysis display styles. GetClashTempView looks up the view by its fixed name.
 * CreateClashTempView makes a new one: fine detail, a display model set to 75 transparency, a
 * white background and an active section box. It then attaches two parameter filters built from
 * fixed category lists and makes sure a red and a green display style exist. DrawElementSolid
 * relies on both styles already being in the document, so it does nothing until
 * CreateClashTempView (or an earlier run) has created them. Every method that changes the document
 * needs an open Revit transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.ClashDetection
{
    public class ClashLocation
    {
        /// <summary>
        /// Views are matched against this name by exact, case-sensitive string comparison, so
        /// changing it stops existing clash views from being found.
        /// </summary>
        static string ClashTempViewName = "BelviLix Clash View";
        /// <summary>
        /// The two style names act as keys both when the styles are created and when
        /// DrawElementSolid looks them up; the styleName passed for painting must be one of them.
        /// </summary>
        static string ClashElementAVFStyleName1 = "BelviLix Element1";
        static string ClashElementAVFStyleName2 = "BelviLix Element2";
        /// <summary>
        /// Scans every View3D in the document and returns the first whose name equals
        /// ClashTempViewName, or null when none matches; the cast cannot yield null because the
        /// collector is restricted to View3D.
        /// </summary>
        private static View3D GetClashTempView(Document _doc)
        {
            foreach (Element ele in new FilteredElementCollector(_doc).OfClass(typeof(View3D)).ToElements())
            {
                View3D view = ele as View3D;
                if (view.Name == ClashTempViewName)
                {
                    return view;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when no isometric view could be made; otherwise returns the named, styled
        /// view with both clash filters attached. Each styling step sits in its own try with an
        /// empty catch, so a failure in one step leaves the later steps and the returned view
        /// unaffected.
        /// </summary>
        private static View3D CreateClashTempView(Document _doc)
        {
            View3D view = null;
            ViewFamilyType viewType = null;
            // The loop stops at the first ViewFamilyType whose family is ThreeDimensional, leaving
            // viewType on it; with an empty collection viewType stays null and no view is created.
            IList<Element> viewTypes = new FilteredElementCollector(_doc).OfClass(typeof(ViewFamilyType)).ToElements();
            foreach (Element eleViewType in viewTypes)
            {
                viewType = eleViewType as ViewFamilyType;
                if (viewType.ViewFamily == ViewFamily.ThreeDimensional)
                {
                    break;
                }
            }

            if (viewType != null)
            {
                view = View3D.CreateIsometric(_doc, viewType.Id);
            }

            if (view == null)
            {
                return view;
            }

            // Giving the view the fixed name is what lets GetClashTempView find it on later calls.
            view.Name = ClashTempViewName;

            try
            {
                view.DetailLevel = ViewDetailLevel.Fine;
                // Model graphics style is set to 3 here and again in the next block, so it is
                // still applied if the detail-level assignment above throws first.
                Parameter para = view.get_Parameter(BuiltInParameter.MODEL_GRAPHICS_STYLE);
                para.Set(3);
            }
            catch (Exception ex)
            {
            }

            try
            {                
                Parameter para = view.get_Parameter(BuiltInParameter.MODEL_GRAPHICS_STYLE);
                para.Set(3);
                // All display changes are collected on dm and only reach the view through the
                // SetViewDisplayModel call after the category loop.
                ViewDisplayModel dm = view.GetViewDisplayModel();
                // Transparency is on a 0 to 100 scale, so 75 leaves surfaces three-quarters
                // transparent.
                dm.Transparency = 75;
                dm.EnableSilhouettes = false;
                dm.ShowHiddenLines = ShowHiddenLinesValues.None;
                Settings set = _doc.Settings;
                Categories bicCategories = set.Categories;
                Category ctg = bicCategories.get_Item(BuiltInCategory.OST_Lines);
                // Takes the first subcategory of Lines whose category value equals the constant
                // and uses its projection graphics style for silhouette edges; if nothing matches,
                // the silhouette style is left as it was.
                foreach (Category subCategory in ctg.SubCategories)
                {
                    if ((long)ElemId.GetCategoryValue(subCategory.Id) == -2000286L)
                    {
                        dm.SilhouetteEdgesGStyleId = subCategory.GetGraphicsStyle(GraphicsStyleType.Projection).Id;
                        break;
                    }                    
                }
                
                view.SetViewDisplayModel(dm);
            }
            catch (Exception ex)
            {
            }

            try
            {                
                // This runs before the two clash filters are added below, so it visits only the
                // filters the new view already has.
                foreach (ElementId filterid in view.GetFilters())
                {
                    OverrideGraphicSettings ogSetting = view.GetFilterOverrides(filterid);
                    ogSetting.SetDetailLevel(ViewDetailLevel.Fine);
                }                
            }
            catch (Exception ex)
            {
            }
            // Using white for all three gradient colors gives a plain white background.
            Color wColor = new Color(255, 255, 255);
            view.SetBackground(ViewDisplayBackground.CreateGradient(wColor,wColor,wColor));
            // The section box is switched on here, but its extent is not set by this method.
            view.IsSectionBoxActive = true;

            // Filter names are fixed and must be unique, so an existing filter with the same name
            // is reused rather than created again.
            AddTransparentFilterToView(_doc, view);
            // Most of the hide filter's categories also appear in the transparent filter's list,
            // and both filters carry the same line color; the hide filter also switches its
            // categories off.
            AddHideFilterToView(_doc,view);
            // An existing style with the same name is reused, so repeated view creation does not
            // duplicate the styles; red marks the first element and green the second.
            CreateClashElementAVFDisplayStyle(_doc, ClashElementAVFStyleName1, new Color(255, 0, 0));
            CreateClashElementAVFDisplayStyle(_doc, ClashElementAVFStyleName2, new Color(0, 255, 0));
            return view;
        }

        /// <summary>
        /// Returns 53 category ids, most resolved from BuiltInCategory names by case-insensitive
        /// Enum.Parse, which throws if a name is missing from the loaded API's enum; a few are cast
        /// straight from integer values.
        /// </summary>
        private static IList<ElementId> GetAllCategories()
        {
            IList<ElementId> idList = new List<ElementId>();
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_FabricationHangers", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_MechanicalEquipment", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_GenericModel", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_PipeCurves", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_PipeAccessory", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_PipeFitting", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_PipeInsulations", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_FlexPipeCurves", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Sprinklers", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_PlumbingFixtures", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_FabricationPipework", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_DuctCurves", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_DuctAccessory", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_DuctFitting", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_DuctInsulations", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_FlexDuctCurves", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_DuctTerminal", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_FabricationDuctwork", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_CableTray", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_CableTrayFitting", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Conduit", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_ConduitFitting", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_ElectricalEquipment", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_ElectricalFixtures", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_LightingDevices", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_LightingFixtures", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_SecurityDevices", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_FireAlarmDevices", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_DataDevices", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_CommunicationDevices", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Ceilings", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Columns", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Floors", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Roofs", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Stairs", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_StairsRailing", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Walls", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Windows", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Doors", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Furniture", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Ramps", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Parking", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_StructuralColumns", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_StructuralFraming", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_StructuralFoundation", true)));
            idList.Add(new ElementId((BuiltInCategory)(-2001392)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_SpecialityEquipment", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Site", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Mass", true)));
            idList.Add(new ElementId((BuiltInCategory)(-2000611)));
            idList.Add(new ElementId((BuiltInCategory)(-2000601)));
            idList.Add(new ElementId((BuiltInCategory)(-2000591)));
            idList.Add(new ElementId((BuiltInCategory)(-2000581)));
            return idList;
        }

        /// <summary>
        /// Gets or creates the "Clash View Filter", attaches it to the view and overrides only its
        /// projection line color, a light grey (216, 216, 216).
        /// </summary>
        private static void AddTransparentFilterToView(Document _doc,View view)
        {
            IList<ElementId> idList = GetAllCategories();
            ParameterFilterElement pFilter =
            GetOrCreateFilter(_doc, "Clash View Filter", idList);
            view.AddFilter(pFilter.Id);
            OverrideGraphicSettings wSetting = new OverrideGraphicSettings();            
            wSetting.SetProjectionLineColor(new Color(216,216,216));
            view.SetFilterOverrides(pFilter.Id, wSetting);
        }

        /// <summary>
        /// Returns the first filter whose name matches, whatever categories it holds, so idList
        /// takes effect only when the filter is created; editing the category lists does not change
        /// filters that already exist in a document.
        /// </summary>
        private static ParameterFilterElement GetOrCreateFilter(Document _doc, string name, IList<ElementId> idList)
        {
            foreach (ParameterFilterElement f in new FilteredElementCollector(_doc).OfClass(typeof(ParameterFilterElement)).Cast<ParameterFilterElement>())
            {
                if (f.Name == name)
                {
                    return f;
                }
            }
            return ParameterFilterElement.Create(_doc, name, idList);
        }

        /// <summary>
        /// Returns 19 category ids; all but OST_Planting also appear in GetAllCategories.
        /// </summary>
        private static IList<ElementId> GetHideCategories()
        {
            IList<ElementId> idList = new List<ElementId>();

            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_GenericModel", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Sprinklers", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_PlumbingFixtures", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_LightingFixtures", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_SecurityDevices", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_FireAlarmDevices", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_DataDevices", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_CommunicationDevices", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_StairsRailing", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Windows", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Doors", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Furniture", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Ramps", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Parking", true)));
            idList.Add(new ElementId((BuiltInCategory)(-2001392)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_SpecialityEquipment", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Site", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Mass", true)));
            idList.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_Planting", true)));

            return idList;
        }

        /// <summary>
        /// Same steps as the transparent filter, then SetFilterVisibility false hides every element
        /// in these categories in the view. The grey line override shows only if the filter's
        /// visibility is turned back on.
        /// </summary>
        private static void AddHideFilterToView(Document _doc, View view)
        {
            IList<ElementId> idList = GetHideCategories();
            ParameterFilterElement pFilter =
            GetOrCreateFilter(_doc, "Clash View Hide Filter", idList);
            view.AddFilter(pFilter.Id);

            OverrideGraphicSettings wSetting = new OverrideGraphicSettings();                        
            wSetting.SetProjectionLineColor(new Color(216, 216, 216));
            view.SetFilterOverrides(pFilter.Id, wSetting);
            view.SetFilterVisibility(pFilter.Id, false);            
        }

        /// <summary>
        /// Returns silently when doc, view or solid is null, or when either clash display style is
        /// missing. Otherwise it paints every face of the solid in the view with the style named by
        /// styleName, using AnsysisResultDraw.
        /// </summary>
        private static void DrawElementSolid(Document doc, View view, Solid solid, string styleName)
        {
            if (doc == null ||
                solid == null ||
                view == null)
            {
                return;
            }

            ElementId id1 = Autodesk.Revit.DB.Analysis.AnalysisDisplayStyle.FindByName(doc, ClashElementAVFStyleName1);
            ElementId id2 = Autodesk.Revit.DB.Analysis.AnalysisDisplayStyle.FindByName(doc, ClashElementAVFStyleName2);

           
            // Both styles must exist, since both go into the dictionary handed to
            // AnsysisResultDraw even when styleName names only one of them.
            if (id1 == null || id2 == null)
            {
                return;
            }

            Dictionary<string, ElementId> displayStyleDic = new Dictionary<string, ElementId>();
            displayStyleDic.Add(ClashElementAVFStyleName1, id1);
            displayStyleDic.Add(ClashElementAVFStyleName2, id2);

            AnsysisResultDraw analysisDraw = new AnsysisResultDraw(view, displayStyleDic);
            IList<int> resultList = analysisDraw.PaintSolidInView(solid.Faces, styleName,0);
        }

        /// <summary>
        /// Returns the id of an existing style with this name when ElemId.IsNullOrInvalid rejects
        /// nothing about it. Otherwise it creates a colored-surface style with no grid lines,
        /// contour lines shown and no legend. It returns null when styleName or color is null or
        /// when creation throws.
        /// </summary>
        private static ElementId CreateClashElementAVFDisplayStyle(Document doc, string styleName, Color color)
        {
            // Look for an existing display style with the specified name
            Autodesk.Revit.DB.ElementId eleid = Autodesk.Revit.DB.Analysis.AnalysisDisplayStyle.FindByName(doc, styleName);
            if (ElemId.IsNullOrInvalid(eleid) == false)
            {
                return eleid;
            }

            // create the parameters of the surface display
            if (styleName != null && color != null)
            {
                // The display method specified by 'AnalysisDisplayStyleSurfaceSettings'
                Autodesk.Revit.DB.Analysis.AnalysisDisplayColoredSurfaceSettings surfaceSettings = new Autodesk.Revit.DB.Analysis.AnalysisDisplayColoredSurfaceSettings();
                surfaceSettings.ShowGridLines = false;
                surfaceSettings.ShowContourLines = true;
                surfaceSettings.GridColor = color;

                // Color settings from 'AnalysisDisplayStyleColorSettings'
                Autodesk.Revit.DB.Analysis.AnalysisDisplayColorSettings colorSettings = new Autodesk.Revit.DB.Analysis.AnalysisDisplayColorSettings();
                // Setting min and max to the same color, in solid color ranges, paints every
                // analysis value in that one color.
                colorSettings.ColorSettingsType = Autodesk.Revit.DB.Analysis.AnalysisDisplayStyleColorSettingsType.SolidColorRanges;
                colorSettings.MinColor = color;
                colorSettings.MaxColor = color;

                // The parameters of 'AnalysisDisplayLegendSettings'
                Autodesk.Revit.DB.Analysis.AnalysisDisplayLegendSettings legendSettings = new Autodesk.Revit.DB.Analysis.AnalysisDisplayLegendSettings();
                legendSettings.ShowLegend = false;

                // Create AnalysisDisplayStyle
                try
                {
                    Autodesk.Revit.DB.Analysis.AnalysisDisplayStyle displaystyle = null;
                    displaystyle = Autodesk.Revit.DB.Analysis.AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, styleName, surfaceSettings, colorSettings, legendSettings);
                    return displaystyle.Id;
                }
                catch (Exception ex)
                {
                }
            }
            // Reached when styleName or color is null, or when CreateAnalysisDisplayStyle threw.
            return null;
        }
    }
}
