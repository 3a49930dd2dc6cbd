// BelviLix element and calculation layer (Welvidor.BelviLix): the model data the add-in holds of a document: the families
// and the categories (all families of them) it has taken in.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevVirtualData
    {
        private readonly HashSet<long> m_families = new HashSet<long>();

        private readonly HashSet<long> m_categories = new HashSet<long>();

        public void addFamily(Family family)
        {
            if (family != null)
                m_families.Add(family.Id.Value);
        }

        public void addCategory(long category) => m_categories.Add(category);

        /// <summary>Whether the data holds the family, by itself or by its category.</summary>
        public bool containsFamily(Family family)
        {
            if (family == null)
                return false;
            var category = family.FamilyCategory;
            return m_families.Contains(family.Id.Value) || (category != null && m_categories.Contains(category.Id.Value));
        }
    }
}
