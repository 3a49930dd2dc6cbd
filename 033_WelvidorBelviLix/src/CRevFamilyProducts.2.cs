using Autodesk.Revit.DB;

namespace Welvidor.BelviLix {
  internal partial class CRevFamilyProducts
  {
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
