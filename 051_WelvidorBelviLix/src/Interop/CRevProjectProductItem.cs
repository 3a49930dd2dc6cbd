// BelviLix element and calculation layer (Welvidor.BelviLix): a product node of the product tree: an element type of the project.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevProjectProductItem : CRevProjectItem
    {
        public CRevProjectProductItem(ElementType type) : base(type.Id.Value, type.Name)
        {
            this.type = type;
        }

        /// <summary>A product node that stands for a family rather than one of its types.</summary>
        protected CRevProjectProductItem(long id, string name) : base(id, name)
        {
        }

        public ElementType type { get; private set; }

        public string familyName => type?.FamilyName;

        /// <summary>Takes the type again from the family (after the family was reloaded), by the type's name.</summary>
        public void refreshFamily(Document document, ElementId familyId)
        {
            if (!(document.GetElement(familyId) is Family family)) return;
            foreach (var id in family.GetFamilySymbolIds())
            {
                if (document.GetElement(id) is FamilySymbol symbol && symbol.Name == type.Name)
                {
                    type = symbol;
                    return;
                }
            }
        }
    }
}
