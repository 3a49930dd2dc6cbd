using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The model categories that the command's virtual database must hold: Revit categories, or a
    /// set of virtual data categories (also given as their number).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class ARevVirtualDbCategoriesAttribute : Attribute
    {
        public ARevVirtualDbCategoriesAttribute(params BuiltInCategory[] categories)
        {
            this.categories = categories;
        }

        public ARevVirtualDbCategoriesAttribute(VirtualDataCategory dataCategories)
        {
            this.categories = new BuiltInCategory[0];
            this.dataCategories = dataCategories;
        }

        public ARevVirtualDbCategoriesAttribute(int dataCategories)
            : this((VirtualDataCategory)dataCategories)
        {
        }

        public BuiltInCategory[] categories { get; }

        public VirtualDataCategory dataCategories { get; }
    }
}
