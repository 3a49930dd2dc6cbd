// BelviLix element and calculation layer (Welvidor.BelviLix): a node of the IFC type tool's product tree, showing its types' shared IFC type.
namespace Welvidor.BelviLix
{
    public class CRevIfcTypeProjectCategoryItem : CRevProjectCategoryItem
    {
        public CRevIfcTypeProjectCategoryItem(long id) : base(id)
        {
        }

        public CRevIfcTypeProjectCategoryItem(long id, string name) : base(id, name)
        {
        }

        public string ifcType => CRevIfcTypeValueProvider.instance.value(this);
    }
}
