// BelviLix element and calculation layer (Welvidor.BelviLix): the product data asked for in a document: the categories
// (all families of them) and the single families it has taken in.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevVirtualData
    {
        private readonly HashSet<long> m_families = new HashSet<long>();

        /// <summary>The categories asked for so far.</summary>
        public HashSet<BuiltInCategory> categories { get; } = new HashSet<BuiltInCategory>();

        public void addCategory(BuiltInCategory category) => categories.Add(category);

        public void addFamily(Family family)
        {
            if (family != null)
                m_families.Add(family.Id.Value);
        }

        /// <summary>Whether the data holds the family, by itself or by its category.</summary>
        public bool containsFamily(Family family)
        {
            if (family == null)
                return false;
            var category = family.FamilyCategory;
            return m_families.Contains(family.Id.Value) || (category != null && categories.Contains((BuiltInCategory)category.Id.Value));
        }
    }
}
