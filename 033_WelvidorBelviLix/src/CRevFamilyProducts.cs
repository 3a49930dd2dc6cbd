/*
 * Renames families and their types and clears product data from types and instances for one
 * category of loadable families, building on the shared base category flow. generalizeFamilies,
 * generalizeTypes and generalizeInstances each walk their own list and raise itemGeneralized once
 * per visited item, editable or not, so a progress listener can count against itemCount. Problems
 * go into the shared m_failed map keyed by element id, and the boolean results only report whether
 * any entry was added.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using PmResources;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix {
  //  Class object for family documents/families/instances/types
  internal partial class CRevFamilyProducts : CRevBaseProductCategory
  {
    // lists
    protected List<Family> m_families;
    /// <summary>
    /// Cleared before each family's symbols are walked in generalizeTypes, so its contents never
    /// span two families.
    /// </summary>
    protected Dictionary<string, int> m_typeNames;
    protected Dictionary<string, int> m_familyNames;

    /// <summary>
    /// Adds two units per family to the base type and instance count; for example 3 families, 10
    /// types and 20 instances give 36.
    /// </summary>
    public override int itemCount {  get { return base.itemCount + (m_families.Count * 2); } }


    //  Generalize families of the category
    // * returns false in case of an error or cancel else true

    public override bool generalizeFamilies() {
      string name;
      string newName = null;

      name = null;

      // Emptied on every call, so repeated runs start from no recorded family names.
      m_familyNames.Clear();
      bool isReady = true;
			foreach (Family family in m_families) {
        if (checkEditable(family)) {
          newName = null;
          name = null;
          try {
            newName = familyName(family);
            family.Name = newName;
          }
          catch (Autodesk.Revit.Exceptions.ArgumentException) { name = CRevString.localStr(32512, "Renaming failed"); }
          // name is set only in the catch, so a null value here means the rename succeeded.
          if (name != null) {
            // If familyName itself threw, newName is still null and the message shows an empty
            // target.
            name = family.Name + " -> " + newName + ": " + name;
            m_failed[family.Id.GetValue()] = name;
            isReady = false;
          }
        }
				// Raised for every family, including ones skipped by checkEditable, so progress
				// stays in step with itemCount.
				raiseItemGeneralized(this, m_dmyArgs);
			}

      return isReady;
    }

    //  Generalize all types of the category including family type information
    // * returns false in case of an error or cancel else true
    public override bool generalizeTypes(bool isRenameType) {
      FamilySymbol type;
      string name, newTypeName;
      int cnt;
      bool result;
      bool isReady = true;

      type = null;
      newTypeName = null;
      name = null;

      foreach (Family family in m_families)
      {
        // The counter restarts per family and advances only for editable symbols, so the first
        // three editable types of each family get 1, 2, 3.
        cnt = 1;
        m_typeNames.Clear();
        // Walks each family's own symbols rather than m_types, so numbering comes from family
        // membership.
        foreach (FamilySymbol element in family.Symbols())
        {
          if (checkEditable(element))
          {
            if (isRenameType == true)
            {
              newTypeName = null;
              result = false;
              try
              {
                newTypeName = typeName(element, cnt);
                element.Name = newTypeName;
                result = true;
              }
              catch (Autodesk.Revit.Exceptions.ArgumentException) { name = CRevString.localStr(32512, "Renaming failed"); }
              if (result != true)
              {
                name = element.Name + " -> " + newTypeName + ": " + name;
                m_failed[element.Id.GetValue()] = name;
                isReady = false;
              }
            }

            if (clearTypeParameters(element) != true) { isReady = false; }
            cnt++;
          }
          raiseItemGeneralized(this, m_dmyArgs);
        }
      }

      return isReady;
    }

    //  Generalize instances of the category
    // * returns false in case of an error or cancel else true
    public override bool generalizeInstances()
    {
      foreach (Element element in m_instances)
      {
        if (checkEditable(element))
        {
          clearInstanceParameters(element);
        }
        raiseItemGeneralized(this, m_dmyArgs);
      }
      // Always true; failures reported by clearInstanceParameters are not reflected here.
      return true;
    }


    //  Clear BelviLix specific type parameters
    // - type
    // * return false in case of error else true
    protected override bool clearTypeParameters(ElementType type) {
      FamilySymbol fs;
      CMagiProductData mpdHandler;
      string errorLine;
      string before;
      string after;

      fs = null;
      before = null;
      after = null;

      if (type == null) { return false; }
      if (type.IsValidObject == false) { GC.KeepAlive(this); return false; }

      // Base clearing runs first and its result is kept, so a base failure still yields false even
      // if the lookup-table step succeeds.
      bool result= base.clearTypeParameters(type);

      // cannot set the id, type has to be selected on the set product
      if ((isRemoveManufacturerData == true) && (ElementBase.CategoryOf64(type) == (long)BuiltInCategory.OST_DuctFitting) && (type.LookupParameter("ProductDimensionTable") != null)) {
        fs = (FamilySymbol)type;
        using (CElementParameters eh = new CElementParameters(fs)) {
          before = "";
          // before keeps the empty string if the parameter has no readable value.
          eh.tryGetValue("ProductDimensionTable", out before);
          after = "SizeTbl";
          // The parameter is rewritten to "SizeTbl" only after the lookup table itself was
          // renamed, so the two stay consistent.
          if (CRevFitting.renameLookupTable(fs, before, after)) {
            eh.setValue("ProductDimensionTable", after);
          } else {
            errorLine = CRevString.localStr(32512, "Renaming failed");
            errorLine = fs.Family.Name + "/" + fs.Name + " ProductDimensionTable parameter:" + before + " -> " + after + ": " + errorLine;
            // Keyed by the symbol id, unlike the base class errors, which use the family id.
            m_failed[fs.Id.GetValue()] = errorLine;
            result = false;
          }
        }

      }
      GC.KeepAlive(this);
      return result;
    }


    //  Clear BelviLix specific instance parameters
    // - instances: element instance
    // * return false in case of error else true
    protected override bool clearInstanceParameters(Element instance) {
      if (instance == null) { return false; }
      if (instance.IsValidObject == false) { GC.KeepAlive(this); return false; }

      if (isRemoveManufacturerData == true) {
        // Only duct and pipe fittings have these two instance values cleared; other categories
        // return true untouched.
        if ((category == BuiltInCategory.OST_DuctFitting ) ||  (category == BuiltInCategory.OST_PipeFitting)) {
          using (CElementParameters ep = new CElementParameters(instance)) {
            ep.resetValue((CSharedParamId)CProductItemGeneralizer.CParamGUID.MANUFACTURER_URL);
          }
          using (CElementParameters ep = new CElementParameters(instance)) {
            ep.resetValue((CSharedParamId)CProductItemGeneralizer.CParamGUID.DUCT_LINING_ARTICLE_NUMBER);
          }
        }
      }
      GC.KeepAlive(this);
      return true;
    }

  }
}
