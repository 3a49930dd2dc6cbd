// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.AssemblyInstance, its naming category.
namespace Autodesk.Revit.DB
{
    public partial class AssemblyInstance
    {
        /// <summary>The category the assembly is named by (the stand-in keeps it as the assembly's category).</summary>
        public ElementId NamingCategoryId => category?.Id ?? ElementId.InvalidElementId;
    }
}
