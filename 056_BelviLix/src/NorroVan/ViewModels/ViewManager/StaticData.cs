/*
 * Holds static state that is shared across the view manager code: document-derived lists (view
 * types, templates, scope boxes, phases, phase filters, levels), the culture, the main window and
 * the config path, plus fixed option lists for the dialogs. The auto-properties have no
 * initializer except AllColumnInfos, so the others stay null until something assigns them. The
 * static field lists are built once, on first use of the class, with captions taken from the
 * resource class.
 */
using Autodesk.Revit.DB;
using NorroVan.Models;
using NorroVan.Models.ViewManager;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace NorroVan.ViewModels.ViewManager
{
    public class StaticData
    {
        public static CultureInfo RevitCulture { get; set; }
        public static List<SimpleItemData<ViewFamilyType>> ViewTypes { get; set; }
        public static List<SimpleItemData<View>> ViewTemplates { get; set; }
        public static List<SimpleItemData<Element>> ScopeBoxs { get; set; }
        public static List<SimpleItemData<Phase>> Phases { get; set; }

        public static List<SimpleItemData<PhaseFilter>> PhaseFilters { get; set; }

        public static List<Level> Levels { get; set; }

        /// <summary>
        /// Maps fixed English keys to localized captions. Lookups must use these exact keys,
        /// because the indexer throws KeyNotFoundException for any other string.
        /// </summary>
        public static Dictionary<string, string> DictButtonContent = new Dictionary<string, string>
        {
            { "Create Floor Plans", NorroVanRes.UI_Title_FloorPlans_Create},
            { "Create Ceiling Plans", NorroVanRes.UI_Title_CeilingPlans_Create},
            { "Create 3D Views", NorroVanRes.UI_Title_3DViews_Create},
            { "Create Sections", NorroVanRes.UI_Title_Sections_Create},
            { "Create Drafting Views", NorroVanRes.UI_Title_DraftingViews_Create},
            { "Create Dependent Views", NorroVanRes.UI_ButtonContent_CreateDependentViews },
            { "Add Parameter", NorroVanRes.UI_ButtonContent_AddParameter },
            { "Find & Replace", NorroVanRes.UI_ButtonContent_FindAndReplace },
        };
        /// <summary>
        /// The integer passed to each item is the stored value and Text1 is the shown caption. This
        /// list numbers from 0, while DetailLevel and Discipline below start at 1.
        /// </summary>
        public static List<SimpleItemData<int>> PartVisibility = new List<SimpleItemData<int>> {
            new SimpleItemData<int>(0){ Text1 = NorroVanRes.UI_Revit_PartVisibility_ShowParts, },
            new SimpleItemData<int>(1){Text1 = NorroVanRes.UI_Revit_PartVisibility_ShowOriginal, },
            new SimpleItemData<int>(2){Text1 = NorroVanRes.UI_Revit_PartVisibility_ShowBoth, },
        };
        public static List<SimpleItemData<int>> DetailLevel = new List<SimpleItemData<int>> {
            new SimpleItemData<int>(1){ Text1 = NorroVanRes.UI_Revit_DetailLevel_Coarse, },
            new SimpleItemData<int>(2){ Text1 = NorroVanRes.UI_Revit_DetailLevel_Medium, },
            new SimpleItemData<int>(3){ Text1 = NorroVanRes.UI_Revit_DetailLevel_Fine, },
        };
        /// <summary>
        /// The first five values are distinct powers of two (1, 2, 4, 8, 16), so no two of them
        /// share a bit; the last entry stores 4095 as written.
        /// </summary>
        public static List<SimpleItemData<int>> Discipline = new List<SimpleItemData<int>>
        {
            new SimpleItemData<int>(1){ Text1 = NorroVanRes.UI_Revit_Discipline_Architectural, },
            new SimpleItemData<int>(2){ Text1 = NorroVanRes.UI_Revit_Discipline_Structural, },
            new SimpleItemData<int>(4){ Text1 = NorroVanRes.UI_Revit_Discipline_Mechanical, },
            new SimpleItemData<int>(8){ Text1 = NorroVanRes.UI_Revit_Discipline_Electrical, },
            new SimpleItemData<int>(16){Text1 = NorroVanRes.UI_Revit_Discipline_Plumbing, },
            new SimpleItemData<int>(4095){Text1 = NorroVanRes.UI_Revit_Discipline_Coordination, },
        };
        /// <summary>
        /// This is the only property here initialized to an empty list, so callers can add to it or
        /// enumerate it without a null check.
        /// </summary>
        public static List<ViewManagerConlumnInfo> AllColumnInfos { get; set; } = new List<ViewManagerConlumnInfo>();
        public static Window MainWindow { get; set; }
        public static string ConfigPath { get; set; }
    }
}
