/*
 * Factory that prepares the shared IFC type value provider for its document and builds IFC type
 * category items.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.DB;

    internal class CRevIfcTypeProjectProductItemFactory : CRevProjectProductItemFactory
    {
        public CRevIfcTypeProjectProductItemFactory(Document doc) : base(doc)
        {
            // Reset runs before init, so each new factory starts the shared provider over for this
            // document.
            CRevIfcTypeValueProvider.instance.reset();
            CRevIfcTypeValueProvider.instance.init(doc);
        }

        protected override CRevProjectCategoryItem createCategoryItem(long id, string name)
        {
            // Null or empty names use the constructor that takes only the id.
            if (string.IsNullOrEmpty(name))
            {
                return new CRevIfcTypeProjectCategoryItem(id);
            }
            return new CRevIfcTypeProjectCategoryItem(id, name);
        }
    }
}
