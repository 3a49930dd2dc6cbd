// BelviLix element and calculation layer (Welvidor.BelviLix): the families of a project by category, and which types are placed.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class FamilyTreeManager
    {
        public List<Family> Families(Document document, BuiltInCategory category)
            => new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>()
                .Where(f => f.FamilyCategory != null && f.FamilyCategory.Id.Value == (long)category).OrderBy(f => f.Name).ToList();

        /// <summary>Whether any element of the model is of the type.</summary>
        public bool HasInstance(FamilySymbol symbol)
            => new FilteredElementCollector(symbol.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Any(i => i.GetTypeId() == symbol.Id);
    }
}
