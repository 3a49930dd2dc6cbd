// BelviLix element and calculation layer (Welvidor.BelviLix): a grouping node of the product tree (a category, a family, an assembly type).
namespace Welvidor.BelviLix
{
    public class CRevProjectCategoryItem : CRevProjectItem
    {
        public CRevProjectCategoryItem(long id) : base(id, id.ToString())
        {
        }

        public CRevProjectCategoryItem(long id, string name) : base(id, name)
        {
        }
    }
}
