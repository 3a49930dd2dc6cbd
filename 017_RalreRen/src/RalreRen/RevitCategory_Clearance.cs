/*
 * Keeps a second, smaller category-to-discipline table, separate from RevitCategory's, with the
 * same lookup methods but its own static state. The static constructor fills it through
 * AddDiscipline; each category is added once, so every list holds a single discipline. Generic
 * models and mechanical equipment fall under Other rather than a discipline of their own, and
 * CategoryManager_Clearance returns this table's keys.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace RalreRen
{
    public class RevitCategory_Clearance
    {
        // Provide mapping table, revit BuiltInCategory can relate to more than one discipline
        // Note that not all categories are mapped here!
        public static Dictionary<BuiltInCategory, List<ClashDiscipline>> RevitCateToDisciplines;

        public static Dictionary<BuiltInCategory, List<System.Type>> RevitCateToClassTypes;

        /// <summary>
        /// Runs once before the first use of this class and fills only this class's
        /// RevitCateToDisciplines, so a category can map differently in the two tables:
        /// OST_MechanicalEquipment is Other here but Piping, Ventilation and Architectural in
        /// RevitCategory.
        /// </summary>
        static RevitCategory_Clearance()
        {
            RevitCateToDisciplines = new Dictionary<BuiltInCategory, List<ClashDiscipline>>();

            // Pipe categories
            AddDiscipline(BuiltInCategory.OST_PipeCurves, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_PipeAccessory, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_PipeFitting, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_FlexPipeCurves, ClashDiscipline.Piping);
            AddDiscipline(BuiltInCategory.OST_Sprinklers, ClashDiscipline.Piping);

            // HVAC categories
            AddDiscipline(BuiltInCategory.OST_DuctCurves, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_DuctAccessory, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_DuctFitting, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_FlexDuctCurves, ClashDiscipline.Ventilation);
            AddDiscipline(BuiltInCategory.OST_DuctTerminal, ClashDiscipline.Ventilation);

            // Electric categories
            AddDiscipline(BuiltInCategory.OST_CableTray, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_CableTrayFitting, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_Conduit, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_ConduitFitting, ClashDiscipline.Electrical);
            AddDiscipline(BuiltInCategory.OST_LightingFixtures, ClashDiscipline.Electrical);

            // Other collects categories kept out of the MEP, architectural and structural groups;
            // ConvertIntToDisciplines below tests its flag.
            AddDiscipline(BuiltInCategory.OST_GenericModel, ClashDiscipline.Other);
            AddDiscipline(BuiltInCategory.OST_MechanicalEquipment, ClashDiscipline.Other);

            // Architectural categories
            AddDiscipline(BuiltInCategory.OST_Ceilings, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Floors, ClashDiscipline.Architectural);
            AddDiscipline(BuiltInCategory.OST_Roofs, ClashDiscipline.Architectural);

            // Structural categories
            AddDiscipline(BuiltInCategory.OST_StructuralFraming, ClashDiscipline.Structural);
            // Raw negative integer cast to BuiltInCategory; it is stored under that value as it
            // stands.
            AddDiscipline((BuiltInCategory)(-2000611), ClashDiscipline.Structural);
        }

        /// <summary>
        /// Convert int to list of ClashDisciplines
        /// </summary>
        public static List<ClashDiscipline> ConvertIntToDisciplines(int value)
        {
            // Same flag unpacking as RevitCategory.ConvertIntToDisciplines, but Other takes the
            // place of GenericModel, so a GenericModel bit is ignored here; output order is
            // Ventilation, Piping, Electrical, Other, Architectural, Structural.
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
            if ((value & (int) ClashDiscipline.Other) != 0)
            {
                ret.Add(ClashDiscipline.Other);
            }
            if ((value & (int) ClashDiscipline.Architectural) != 0)
            {
                ret.Add(ClashDiscipline.Architectural);
            }
            if ((value & (int)ClashDiscipline.Structural) != 0)
            {
                ret.Add(ClashDiscipline.Structural);
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GetCategorysSetByDiscipline(ClashDiscipline discipline, ref HashSet<BuiltInCategory> CategoryList)
        {
            if (RevitCateToDisciplines == null)
            {
                return false;
            }
            // The caller's set is replaced with a fresh one; on the null path above it is left as
            // passed.
            CategoryList = new HashSet<BuiltInCategory>();
            foreach (KeyValuePair<BuiltInCategory, List<ClashDiscipline>> pair in RevitCateToDisciplines)
            {
                foreach (ClashDiscipline disci in pair.Value)
                {
                    // if match found, add it to category list
                    if (discipline == disci)
                    {
                        CategoryList.Add(pair.Key);
                        break;
                    }
                }
            }
            // With one discipline per category, the result for Architectural is exactly
            // OST_Ceilings, OST_Floors and OST_Roofs.
            return (CategoryList.Count > 0);
        }

        public static List<ClashDiscipline> GetDisciplineListByCategory(BuiltInCategory RevitCate)
        {
            if (RevitCateToDisciplines.ContainsKey(RevitCate))
            {
                // Returns the stored single-entry list itself, or null for any category not listed
                // above, such as OST_Walls.
                return RevitCateToDisciplines[RevitCate];
            }
            return null;
        }

        private static void AddDiscipline(BuiltInCategory RevitCate, ClashDiscipline Discipline)
        {
            // Creates the list on first use of a category; in this table no category is added
            // twice.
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


    public class CategoryManager_Clearance
    {
        static CategoryManager_Clearance()
        { }

        public static IList<BuiltInCategory> GetAllAvailableCategorys()
        {
            // A new list of this table's keys; the read runs RevitCategory_Clearance's static
            // constructor first.
            return new List<BuiltInCategory>(RevitCategory_Clearance.RevitCateToDisciplines.Keys);
        }
    }
}
