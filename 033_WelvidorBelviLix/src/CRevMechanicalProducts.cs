using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix {
  //  Class object for mechanical categories; mechanical equipment
  class CRevMechanicalProducts : CRevFamilyProducts
  {
    /// <summary>
    /// Uses the loadable-family handling unchanged; it has its own class only so the factory can
    /// route this category separately.
    /// </summary>
    public CRevMechanicalProducts(Document doc, BuiltInCategory cat) : base(doc, cat) { }
  }
}
