/*
 * Builds a static table from Revit built-in categories to clash disciplines and answers lookups on
 * it in both directions. The static constructor fills the table once, before any member is used,
 * through AddDiscipline, which lets one category collect several disciplines.
 * GetCategorysSetByDiscipline scans the table for the categories carrying a discipline,
 * GetDisciplineListByCategory reads one category's list, and ConvertIntToDisciplines unpacks a
 * flag integer into disciplines. CategoryManager exposes the table's keys as the full set of
 * mapped categories.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace RalreRen
{
    public class RevitCategory
    {
        // Provide mapping table, revit BuiltInCategory can relate to more than one discipline
        // Note that not all categories are mapped here!
        public static Dictionary<BuiltInCategory, List<ClashDiscipline>> RevitCateToDisciplines;

        public static Dictionary<BuiltInCategory, List<System.Type>> RevitCateToClassTypes;

        /// <summary>
        /// Runs once before the first use of RevitCategory. Call order matters only within a
        /// category: its list keeps disciplines in the order they were added, so
        /// OST_MechanicalEquipment ends up as Piping, Ventilation, Architectural and
        /// OST_FabricationHangers as Piping, Ventilation, Electrical.
        /// </summary>
        static RevitCategory()
        {
            // Must exist before the first AddDiscipline call, which writes into it without a null
            // check.
            RevitCateToDisciplines = new Dictionary<BuiltInCategory, List<ClashDiscipline>>();

            // Pipe categories
            AddDiscipline(BuiltInCategory.OST_PipeCurves, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_PipeAccessory, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_PipeFitting, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_PipeInsulations, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_FlexPipeCurves, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_Sprinklers, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_PlumbingFixtures, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_FabricationPipework, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_FabricationHangers, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_MechanicalEquipment, ClashDiscipline.Piping);

            // HVAC categories
            AddDiscipline(BuiltInCategory.OST_DuctCurves, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_DuctAccessory, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_DuctFitting, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_DuctInsulations, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_FlexDuctCurves, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_DuctTerminal, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_MechanicalEquipment, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_FabricationDuctwork, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_FabricationHangers, ClashDiscipline.Ventilation);

            // Electric categories
            AddDiscipline(BuiltInCategory.OST_CableTray, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_CableTrayFitting, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_Conduit, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_ConduitFitting, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_ElectricalEquipment, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_ElectricalFixtures, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_LightingDevices, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_LightingFixtures, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_SecurityDevices, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_FireAlarmDevices, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_DataDevices, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_CommunicationDevices, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_FabricationContainment, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_FabricationHangers, ClashDiscipline.Electrical);

            // Architectural categories
            AddDiscipline(BuiltInCategory.OST_Ceilings, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Columns, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Floors, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Roofs, ClashDiscipline.Architectural);
            // Categories given as raw negative integers are cast straight to BuiltInCategory and
            // keyed by that value as it stands.
            AddDiscipline((BuiltInCategory)(-2001393), ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Stairs, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_StairsRailing, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Walls, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Windows, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Doors, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Furniture, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Ramps, ClashDiscipline.Architectural);
            AddDiscipline((BuiltInCategory)(-2000127), ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_MechanicalEquipment, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_SpecialityEquipment, ClashDiscipline.Architectural);

            // Structural categories
            AddDiscipline(BuiltInCategory.OST_StructuralColumns, ClashDiscipline.Structural);
            AddDiscipline(BuiltInCategory.OST_StructuralFraming, ClashDiscipline.Structural);
            AddDiscipline(BuiltInCategory.OST_StructuralFoundation, ClashDiscipline.Structural);
            AddDiscipline((BuiltInCategory)(-2001392), ClashDiscipline.Structural);

            // GenericModel is its own discipline here, with OST_GenericModel as its only category.
            AddDiscipline(BuiltInCategory.OST_GenericModel, ClashDiscipline.GenericModel);
        }

        /// <summary>
        /// Convert int to list of ClashDisciplines
        /// </summary>
        public static List<ClashDiscipline> ConvertIntToDisciplines(int value)
        {
            // Each discipline's flag is tested with a bitwise AND, so one value can yield several
            // disciplines; output order is fixed by the order of the tests, not by bit position.
            // For example value = (int)Piping | (int)Structural gives [Piping, Structural], while
            // 0, or bits matching none of the six flags, gives an empty list.
            List<ClashDiscipline> ret = new List<ClashDiscipline>();
            if ((value & (int) ClashDiscipline.Ventilation) != 0)
            {
                ret.Add(ClashDiscipline.Ventilation);
            }
            if ((value & (int) ClashDiscipline.Piping) != 0)
            {
                ret.Add(ClashDiscipline.Piping);
            }
            if ((value & (int) ClashDiscipline.Electrical) != 0)
            {
                ret.Add(ClashDiscipline.Electrical);
            }
            if ((value & (int) ClashDiscipline.Architectural) != 0)
            {
                ret.Add(ClashDiscipline.Architectural);
            }
            if ((value & (int)ClashDiscipline.Structural) != 0)
            {
                ret.Add(ClashDiscipline.Structural);
            }
            if ((value & (int)ClashDiscipline.GenericModel) != 0)
            {
                ret.Add(ClashDiscipline.GenericModel);
            }
            return ret;
        }

        /// <summary>
        /// The U1 marshalling makes the bool a single byte for unmanaged callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GetCategorysSetByDiscipline(ClashDiscipline discipline, ref HashSet<BuiltInCategory> CategoryList)
        {
            // A false return here leaves the caller's CategoryList as it was passed.
            if (RevitCateToDisciplines == null)
            {
                return false;
            }
            // Replaces whatever set the caller passed in; that old set is not modified.
            CategoryList = new HashSet<BuiltInCategory>();
            foreach (KeyValuePair<BuiltInCategory, List<ClashDiscipline>> pair in RevitCateToDisciplines)
            {
                foreach (ClashDiscipline disci in pair.Value)
                {
                    // if match found, add it to category list
                    if (discipline == disci)
                    {
                        CategoryList.Add(pair.Key);
                        // One match is enough for this category, so the inner scan stops; a
                        // category mapped to several disciplines, such as OST_MechanicalEquipment,
                        // is still found under each of them.
                        break;
                    }
                }
            }
            // True only when at least one category carries the discipline; for a discipline absent
            // from the table the caller gets an empty set and false.
            return (CategoryList.Count > 0);
        }

        public static List<ClashDiscipline> GetDisciplineListByCategory(BuiltInCategory RevitCate)
        {
            // Returns the table's own list rather than a copy, so changes made by the caller alter
            // the mapping; a category not in the table gives null, not an empty list.
            if (RevitCateToDisciplines.ContainsKey(RevitCate))
            {
                return RevitCateToDisciplines[RevitCate];
            }
            return null;
        }

        private static void AddDiscipline(BuiltInCategory RevitCate, ClashDiscipline Discipline)
        {
            // The first sighting of a category creates its list; later calls append, and a
            // repeated pair would be stored twice.
            if (!RevitCateToDisciplines.ContainsKey(RevitCate))
            {
                RevitCateToDisciplines.Add(RevitCate, new List<ClashDiscipline>());
            }
            RevitCateToDisciplines[RevitCate].Add(Discipline);
        }
        private static void AddClassType(BuiltInCategory RevitCate, System.Type type)
        {
            if( !RevitCateToClassTypes.ContainsKey(RevitCate))
            {
                RevitCateToClassTypes.Add(RevitCate, new List<System.Type>());
            }
            RevitCateToClassTypes[RevitCate].Add(type);
        }
    }


    public class CategoryManager
    {
        static CategoryManager()
        { }

        public static IList<BuiltInCategory> GetAllAvailableCategorys()
        {
            // Copies the keys into a new list, so callers can change it without touching the
            // table; reading RevitCateToDisciplines first runs RevitCategory's static constructor,
            // so the list is already filled.
            return new List<BuiltInCategory>(RevitCategory.RevitCateToDisciplines.Keys);
        }
    }
}
