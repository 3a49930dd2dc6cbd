using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix {
  internal partial class CRevFamilyProducts
  {
    //  the loadable families of the category, and the names given while generalizing
    public CRevFamilyProducts(Document doc, BuiltInCategory cat) : base(doc, cat) {
      m_families = ElementIter.Families(doc, cat);
      m_typeNames = new Dictionary<string, int>();
      m_familyNames = new Dictionary<string, int>();
    }

    //  Generalize the family documents of the category
    // * the families are renamed and their types cleared in the project (generalizeFamilies,
    //   generalizeTypes); their family documents hold no product data of their own: true
    public override bool generalizeFamilyDocuments() {
      return true;
    }

    //  make the generalized name of a family: the category name and a running number of that
    //  name, e.g. "Mechanical Equipment_001"
    protected string familyName(Family family) {
      string prefix = family.FamilyCategory?.Name ?? "Family";
      m_familyNames.TryGetValue(prefix, out int count);
      m_familyNames[prefix] = ++count;
      CRevProductIdentifier retVal = new CRevProductIdentifier(prefix);
      retVal.addSegment(count.ToString("D3"));
      return retVal.ToString();
    }

    //  make the product type name from a generalized type: "Type" and the counter of the type
    //  within its family
    protected override string typeName(ElementType type, int count) {
      CRevProductIdentifier retVal = new CRevProductIdentifier("Type");
      retVal.addSegment(count.ToString("D3"));
      return retVal.ToString();
    }
  }
}
