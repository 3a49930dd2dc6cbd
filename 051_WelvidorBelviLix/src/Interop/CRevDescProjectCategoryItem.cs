// BelviLix element and calculation layer (Welvidor.BelviLix): a node of the description tool's product tree, showing its types' shared description.
namespace Welvidor.BelviLix
{
    public class CRevDescProjectCategoryItem : CRevProjectCategoryItem
    {
        public CRevDescProjectCategoryItem(long id) : base(id)
        {
        }

        public CRevDescProjectCategoryItem(long id, string name) : base(id, name)
        {
        }

        public string description => CRevDescriptionValueProvider.instance.value(this);
    }
}
