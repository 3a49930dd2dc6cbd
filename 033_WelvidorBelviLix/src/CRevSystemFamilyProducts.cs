using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PmResources;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Linq;

namespace Welvidor.BelviLix {
  //  Class object for system families: ducts, pipes, cable trays, conduits, flex ducts and flex pipes
  internal class CRevSystemFamilyProducts: CRevBaseProductCategory
  {
    public CRevSystemFamilyProducts(Document doc, BuiltInCategory cat): base(doc, cat) { }


    //  Generalize the family documents of the category
    // * returns false in case of an error or cancel else true
    public override bool generalizeFamilyDocuments() {

      // System families have no editable family documents; nothing to do.
      return true;
    }


    //  Generalize families of the category
    // * returns false in case of an error or cancel else true
    public override bool generalizeFamilies() {


      // System families cannot be renamed as loadable families; reported as success.
      return true;
    }


    //  Generalize instances of the category
    // * returns false in case of an error or cancel else true
    public override bool generalizeInstances()
    {
      foreach (Element elem in m_instances)
      {
        if (checkEditable(elem))
        {
          // The result is ignored, so instance failures never make this method return false.
          clearInstanceParameters(elem);
        }
        raiseItemGeneralized(this, m_dmyArgs);
      }
      return true;
    }


    //  Clear BelviLix specific instance parameters
    // - instance: element instance
    // * return false in case of error else true
    protected override bool clearInstanceParameters(Element instance) {
      if (isRemoveManufacturerData) {
        // A separate parser per parameter, each disposed before the next one is opened.
        using (CElementParameters parserEl = new CElementParameters(instance)) {
          ////remove All BelviLix manufacturer data
          // Searching based on the parameter guid (the parameter name could have possibly been changed) 
          parserEl.resetValue((CSharedParamId)CProductItemGeneralizer.CParamGUID.MANUFACTURER_URL);
        }

        using (CElementParameters parserEl = new CElementParameters(instance)) {
          ////remove All BelviLix manufacturer data
          // Searching based on the parameter guid (the parameter name could have possibly been changed) 
          parserEl.resetValue((CSharedParamId)CProductItemGeneralizer.CParamGUID.DUCT_LINING_ARTICLE_NUMBER);
        }
      }
      GC.KeepAlive(this);
      return true;
    }


    //  make the product type name from a generalized type
    // - type
    // - count: the counter of the type
    // * returns the type name  
    protected override string typeName(ElementType type, int count) {
      CRevProductIdentifier retVal = null;
      // default value
      retVal = new CRevProductIdentifier("Type");
      // D3 pads the counter to three digits, e.g. 7 -> "007", and 1234 stays "1234".
      retVal.addSegment(count.ToString("D3"));

      string result = retVal.ToString();
      GC.KeepAlive(this);
      return result;
    }


  }
}
