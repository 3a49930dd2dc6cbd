using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Resources;
using PmResources;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using System.Runtime.CompilerServices;
using System.Linq;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix {
    //  Base class for category types.
  internal abstract partial class CRevBaseProductCategory
  {
    /// <summary>
    /// Raised once per visited element, editable or not, so a listener can count progress against
    /// itemCount.
    /// </summary>
    public event EventHandler itemGeneralized;

    /// <summary>
    /// One shared EventArgs instance is reused for every progress notification; handlers get no
    /// per-item data.
    /// </summary>
    protected EventArgs m_dmyArgs;

    public bool isRemoveAllURLLinks { get; set; }
    public bool isRemoveAllJaldeMexData { get; set; }
    public bool isRemoveManufacturerData { get; set; }
    /// <summary>
    /// Keyed by element id, so a later failure on the same element overwrites the earlier reason.
    /// </summary>
    public Dictionary<long, string> failed { get { return m_failed; } }
    public virtual int itemCount { get { return m_types.Count + m_instances.Count;  } }

    protected List<ElementType> m_types;
    protected List<Element> m_instances;
    protected Dictionary<long, string> m_failed;     // ids of elements failed to generalize and the reason


    // Abstract functions
        //   Generalize the family documents of the category
    public abstract bool generalizeFamilyDocuments();

    //   Generalize families of the category
    public abstract bool generalizeFamilies();

    //   Generalize instances of the category
    public abstract bool generalizeInstances();

    //   make the product type name from a generalized type
    protected abstract string typeName(ElementType type, int count);

    //   Clear BelviLix specific instance parameters
    protected abstract bool clearInstanceParameters(Element instance);


    //  Constructor
    // - doc: the document
    // - cat: element category
    public CRevBaseProductCategory(Document doc, BuiltInCategory cat) {
      category = cat;
      // Types and instances are captured once here; elements added to the document afterwards are
      // not processed.
      m_types = ElementIter.ElementTypes(doc, cat);
      m_instances = ElementIter.ElementInstances(doc, cat);
      m_dmyArgs = new EventArgs();
      m_failed = new Dictionary<long, string>();
    }


    //  Raise the itemGeneralized event
    protected void raiseItemGeneralized(object sender, EventArgs args) {
      // Copies the delegate first so a handler unsubscribing between the null check and the call
      // cannot cause a null invocation.
      EventHandler handler = itemGeneralized;
      if (handler != null) { handler(sender, args); }
    }


    //  Generalize all types of the category
    // - isRenameType: rename/don't rename the type
    // * returns false in case of an error else true
    public virtual bool generalizeTypes(bool isRenameType) {
      bool result;
      bool isReady;
      string typeStr;
      string typeStrNew;
      int typeCount;

      // typeStr is never reset inside the loop; it only matters on the failure path, where the
      // catch has just set it.
      typeStr = null;
      typeStrNew = null;
      typeCount = 1;

			isReady = true;
			// Types without edit permission are skipped and do not advance typeCount, so names
			// stay consecutive, e.g. Type-001, Type-002.
			foreach (ElementType elementType in m_types) {
        if (checkEditable(elementType)) {
          if (isRenameType == true) {
            typeStrNew = null;
            result = false;
            try {
                // If typeName throws, typeStrNew stays null and the failure line shows an empty
                // new name.
                typeStrNew = typeName(elementType, typeCount);
                elementType.Name = typeStrNew;
                result = true;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException) { typeStr = CRevString.localStr(32512, "Renaming failed"); }
            if (result != true) {
              typeStr = elementType.Name + " -> " + typeStrNew + ": " + typeStr;
              // A failed rename still falls through to clearing the type parameters below.
              m_failed[elementType.Id.GetValue()] = typeStr;
              isReady = false;
            }
          }

          // Runs even when the rename failed, so parameter cleanup is attempted for every editable
          // type.
          if (clearTypeParameters(elementType) != true) { isReady = false; }
          typeCount++;
        }
				raiseItemGeneralized(this, m_dmyArgs);
			}
			
      return isReady;
		}


    //  Clear BelviLix specific type parameters
    // - type
    // * return false in case of error else true
    protected virtual bool clearTypeParameters(ElementType type) {
      CElementParameters parserEl;
      CMagiProductData magiData;
      bool result;
      CParameter param;
      FamilySymbol famSymbol;
      string errLine;

      param = null;
      result = true;

      if (type == null) { return false; }
      if (type.IsValidObject == false) { GC.KeepAlive(this); return false; }

      if (isRemoveManufacturerData) {
        using (parserEl = new CElementParameters(type)) {
          ////remove All BelviLix manufacturer data
          // BuiltInParameter.ALL_MODEL_MANUFACTURER
          if (parserEl.resetValue(BuiltInParameter.ALL_MODEL_MANUFACTURER) == false) {
            // The failure is only recorded when the type is a FamilySymbol and the parameter
            // exists; other failures leave result true.
            param = parserEl.parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
            //FamilySymbol
            famSymbol = type as FamilySymbol;
            if (famSymbol != null && param != null) {
              errLine = type.FamilyName + ": " + param.name + ": " + CRevString.localStr(33558, "Error: Setting the parameter failed");
              // Recorded under the family id, not the type id, so several types of one family
              // share a single entry.
              m_failed[famSymbol.Family.Id.GetValue()] = errLine;
              result = false;
            }
          }

          parserEl.resetValue((CSharedParamId)CProductItemGeneralizer.CParamGUID.MANUFACTURER_NAME);
          parserEl.resetValue((CParamId)CProductItemGeneralizer.CProductParam.PRODUCT_FAMILY_INDEX);
          // The change counter is set to -1 only when the element already has a readable integer
          // value for it.
          if (parserEl.tryGetValue((CParamId)CProductItemGeneralizer.CProductParam.PRODUCT_CHANGE_COUNTER, out int v) == true) { parserEl.setValue((CParamId)CProductItemGeneralizer.CProductParam.PRODUCT_CHANGE_COUNTER, -1); }
          parserEl.resetValue((CParamId)CProductItemGeneralizer.CProductParam.PRODUCT_PROJECT_DATA);

          magiData = null;
          //FamilySymbol
          famSymbol = type as FamilySymbol;
          // Product data is held on the family for loadable types and on the type itself
          // otherwise.
          if (famSymbol != null) {
            magiData = new CMagiProductData(famSymbol.Family);
          } else {
            magiData = new CMagiProductData(type);
          }
          magiData.productFamilyId = "";
          magiData.qpdHex = "";
        }
      }

      if (isRemoveAllURLLinks) {
        // &= keeps an earlier manufacturer-data failure from being cleared by a successful URL
        // reset.
        result &= clearURLTypeParameter(type);
      }
      return result;
    }


    //  Clear BelviLix specific type 'Product data link' URL
    // - type
    // * returns false in case of error else true
    protected virtual bool clearURLTypeParameter(ElementType type) {
      CElementParameters parserEl;
      FamilySymbol famSymbol;
      CParameter param;
      bool result = true;
      string errLine;

      param = null;
      famSymbol = null;

      if (type == null) { return false; }
      if (type.IsValidObject == false) { GC.KeepAlive(this); return false; }

      using (parserEl = new CElementParameters(type)) {
        ////remove All BelviLix manufacturer data
        // BuiltInParameter.ALL_MODEL_URL (Product data link)
        if (parserEl.resetValue(BuiltInParameter.ALL_MODEL_URL) == false) {
          param = parserEl.parameter(BuiltInParameter.ALL_MODEL_URL);
          //FamilySymbol
          famSymbol = type as FamilySymbol;
          if (famSymbol != null && param != null) {
            errLine = type.FamilyName + ": " + param.name + ": " + CRevString.localStr(33558, "Error: Setting the parameter failed");
            // Keyed by family id like the manufacturer failure, so a URL failure replaces a
            // manufacturer failure for the same family.
            m_failed[famSymbol.Family.Id.GetValue()] = errLine;
            result = false;
          }
        }
      }
      // Keeps this object reachable until the Revit calls above have finished.
      GC.KeepAlive(this);
      return result;
    }

    
    //  Check if the element is editable
    //  - elem
    // * returns true if no problem else false
    protected bool checkEditable(Element elem) {
      string errLine = null;

      if (elem == null) { return false; }
      if (elem.IsValidObject == false) { GC.KeepAlive(this); return false; }
        // Elements the user may not edit are reported under their own id and then skipped by
        // callers.
        if (ElementBase.PermissionToEditElement(elem.Document, elem.Id) == false) {
          errLine = elem.Name + ": " + CRevString.localStr(32516, "No permission to edit");
          m_failed[elem.Id.GetValue()] = errLine;
          GC.KeepAlive(this);
          return false;
        }

      return true;
    }


  }
}
