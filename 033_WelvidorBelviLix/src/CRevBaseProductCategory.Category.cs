using Autodesk.Revit.DB;

namespace Welvidor.BelviLix {
  internal abstract partial class CRevBaseProductCategory
  {
    //  the category whose products are generalized
    protected BuiltInCategory category;
  }
}
