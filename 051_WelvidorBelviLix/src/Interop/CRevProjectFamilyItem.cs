// BelviLix element and calculation layer (Welvidor.BelviLix): a family node of the product tree.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevProjectFamilyItem : CRevProjectItem
    {
        public CRevProjectFamilyItem(string name, Family family) : base(family.Id.Value, name)
        {
            this.family = family;
        }

        public Family family { get; }
    }
}
