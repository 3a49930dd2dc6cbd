// BelviLix element and calculation layer (Welvidor.BelviLix): the Revit categories of the add-in's disciplines and of the
// product data's part classes. A part class number tells its discipline by its hundreds: 2xx air (ducts), 3xx piping,
// 4xx electrical. Pipe series (333, 371) are pipe types, not families.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevCategory
    {
        private readonly BuiltInCategory m_category;

        private readonly Document m_document;

        public CRevCategory(BuiltInCategory category, Document document)
        {
            m_category = category;
            m_document = document;
        }

        /// <summary>The category's name in the document; null when the document has no such category.</summary>
        public string name() => m_document == null ? null : Category.GetCategory(m_document, m_category)?.Name;

        /// <summary>The part classes of the pipe series (pipe types), which are no families.</summary>
        private static readonly int[] sm_pipeSeriesPartClasses = { 333, 371 };

        private static IEnumerable<int> partClassRange(int discipline) => Enumerable.Range(discipline * 100 + 1, 99);

        /// <summary>The part classes the product data may give, for the use asked for; a new list on each call.</summary>
        public static List<int> allowedQpdPartClasses(qpdPartClassCheckCall call)
        {
            var partClasses = partClassRange(2).Concat(partClassRange(3)).Concat(partClassRange(4));
            if (call == qpdPartClassCheckCall.fabProNaming)
                partClasses = partClasses.Where(p => !sm_pipeSeriesPartClasses.Contains(p));
            return partClasses.ToList();
        }

        /// <summary>The view discipline of a part class; coordination for one of no discipline.</summary>
        public static ViewDiscipline viewDisciplineByPartClass(int partClass)
        {
            switch (partClass / 100)
            {
                case 2: return ViewDiscipline.Mechanical;
                case 3: return ViewDiscipline.Plumbing;
                case 4: return ViewDiscipline.Electrical;
                default: return ViewDiscipline.Coordination;
            }
        }

        /// <summary>
        /// The categories a product of the part class may be of: the pipe types for a pipe series,
        /// else the family categories of its discipline, terminals and devices first. Empty for a
        /// part class of no discipline.
        /// </summary>
        public static List<BuiltInCategory> allowedCategoriesByPartClass(MagiQpdSrv.partClassId partClass)
        {
            int pc = (int)partClass;
            if (sm_pipeSeriesPartClasses.Contains(pc))
                return new List<BuiltInCategory> { BuiltInCategory.OST_PipeCurves };
            var discipline = viewDisciplineByPartClass(pc);
            return discipline == ViewDiscipline.Coordination ? new List<BuiltInCategory>() : familyCategories(discipline);
        }

        private static List<BuiltInCategory> familyCategories(ViewDiscipline discipline)
        {
            switch (discipline)
            {
                case ViewDiscipline.Mechanical:
                    return new List<BuiltInCategory> { BuiltInCategory.OST_DuctTerminal, BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_MechanicalEquipment, BuiltInCategory.OST_DuctFitting };
                case ViewDiscipline.Plumbing:
                    return new List<BuiltInCategory> { BuiltInCategory.OST_PlumbingFixtures, BuiltInCategory.OST_PipeAccessory, BuiltInCategory.OST_MechanicalEquipment, BuiltInCategory.OST_Sprinklers, BuiltInCategory.OST_PipeFitting };
                case ViewDiscipline.Electrical:
                    return CRevCategoryGroupUtils.electricalCategories(true);
                default:
                    return new List<BuiltInCategory>();
            }
        }

        /// <summary>The categories of a discipline's model elements: runs, parts, terminals, devices and equipment; a new list on each call.</summary>
        public static List<BuiltInCategory> supportedCategories(ViewDiscipline discipline)
        {
            var categories = familyCategories(discipline);
            switch (discipline)
            {
                case ViewDiscipline.Mechanical:
                    categories.AddRange(new[] { BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves, BuiltInCategory.OST_DuctInsulations });
                    break;
                case ViewDiscipline.Plumbing:
                    categories.AddRange(new[] { BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_PipeInsulations });
                    break;
                case ViewDiscipline.Electrical:
                    categories.AddRange(new[] { BuiltInCategory.OST_CableTray, BuiltInCategory.OST_CableTrayFitting, BuiltInCategory.OST_Conduit, BuiltInCategory.OST_ConduitFitting });
                    break;
            }
            return categories;
        }

        /// <summary>The model categories of all three MEP disciplines, each once; a new list on each call.</summary>
        public static List<BuiltInCategory> modelCategories()
        {
            return supportedCategories(ViewDiscipline.Mechanical)
                .Concat(supportedCategories(ViewDiscipline.Plumbing))
                .Concat(supportedCategories(ViewDiscipline.Electrical))
                .Distinct().ToList();
        }
    }
}
