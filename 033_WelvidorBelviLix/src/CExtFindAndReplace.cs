/*
 * Runs the find-and-replace command. It builds the part-type list and category filters that decide
 * which product types are offered. It fills the dialog view model with the current selection, the
 * project family tree built by CRevFRProjectProductItemFactory, and the dataset tree. Once a
 * target and a source are chosen, fetchElements collects the target's instances from the whole
 * file or from the selection. replaceElements then resolves or loads the replacement type and runs
 * one CRevProductInstaller per element. refreshProductItem and updateDialogTree patch the dialog
 * tree when a family or type is added by the replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Attributes;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
  ///<summary>
  ///CExtFindAndReplace is the main class to run Find and replace command.
  /// </summary>
  [ARevVirtualDbCategories(28)]
  [CommandId(CommandId.FindAndReplace)]
  [Journaling(JournalingMode.NoCommandData)]
  [Transaction(TransactionMode.Manual)]
  [ARevDatasetDemand(true)]
  [ARevIgnoreViewChecking(false)]
  public partial class CExtFindAndReplace : CExtProjectProductBase
  {
    /// <summary>
    /// Assigned once by the static constructor, so every run of this command gives the window
    /// manager the same id.
    /// </summary>
    static private string m_VmId;
    private CRevFindAndReplaceVM m_dlgVM;
    private CRevFRProjectProductItemFactory m_factory;
    private Autodesk.Revit.UI.UIView m_previewView;
    private ElementId m_zoomedElemen;
    private List<BuiltInCategory> m_supportedCats;

    static CExtFindAndReplace()
    {
      Guid guid = Guid.NewGuid();
      m_VmId = guid.ToString();
    }

    private protected override List<int> partTypes
    {
      get
      {
        // A new list is built on every read, so a caller that changes it does not affect later
        // reads; selectElements and the factory both receive this list.
        var types = new List<int>(60)
        {
               201, 202, 203, 204, 205, 206, 207, 208, 209, 211,

               301, 302, 303, 304, 305, 306, 320, 1303, 1300,
               307, 308, 309, 310, 311, 312, 313, 314, 315, 316, 317,
               351, 353,

               401, 402,

               501, 502, 503, 504, 505, 506, 507, 508, 509,

               601, 602, 603, 604, 605, 606, 607, 608, 609,

               650, 651, 652, 653, 654,
        };
        GC.KeepAlive(this);
        return types;
      }
    }

    private protected override void applyDatasetProducts(List<CRevProjectItem> products)
    {
      base.applyDatasetProducts(products);
      // Stays null when the base call has no dataset products to store, and then the dialog's
      // dataset tree is left as it was.
      if (null != m_datasetProducts)
        m_dlgVM.createDatasetTree(m_datasetProducts);
      GC.KeepAlive(this);
    }

    private PreviewControl createPreviewControl()
    {
      var ctrl = (PreviewControl)null;
      // Previews the document's active view, so it fails if the document has no active view.
      ctrl = new PreviewControl(m_document, m_document.ActiveView.Id);
      ctrl.Loaded += new System.Windows.RoutedEventHandler(onPreviewCtrlLoaded);

      GC.KeepAlive(this);
      return ctrl;
    }

    /// <summary>
    /// Returns one CRevProductElement per matched element, with project data filled in only for
    /// family-symbol types; an empty list results when nothing matches.
    /// </summary>
    private List<CRevProductElement> fetchElements(ElementType target, int range)
    {
      var products = (List<CRevProductElement>)null;
      var elements = new List<Element>();

      if (range == 2)
      {//File
        // Ordinary types take every instance in the document, but skip instances that belong to an
        // assembly, so elements nested in assemblies are not replaced individually.
        if (!(target is AssemblyType))
        {
          var found = ElementIter.ElementInstances(m_document, target);
          if (null != found)
          {
            foreach (var e in found)
            {
              if (null == e) continue;
              if (!CRevAssemblyInstance.isPartOfAssembly(e))
                elements.Add(e);
            }
          }
        }
        else
        {
          // For an assembly type, its instance elements are taken as they are, without the
          // assembly-membership check.
          var at = CRevAssemblyType.get((AssemblyType)target);
          elements.AddRange(at.instanceElements);
        }
      }
      else
      {//Selection
        // Matches by type id, so only selected elements whose type is exactly the target are kept;
        // selected elements of other types are ignored.
        foreach (var id in m_uiDocument.Selection.SelectionElements(m_document))
        {
          if (id.GetTypeId() == target.Id)
          {
            elements.Add(id);
          }
        }
      }

      products = new List<CRevProductElement>();
      foreach (var e in elements)
      {
        var item = new CRevProductElement(e);
        var fs = item.TypeElement as FamilySymbol;
        if (fs != null)
        {
          // Elements whose type is not a family symbol, such as assembly instances, are still
          // added, but without project data.
          item.product.fetchProjectData(fs);
        }

        products.Add(item);
      }

      GC.KeepAlive(this);
      return products;
    }

    /// <summary>
    /// Resolves the replacement type once, then applies it to each selected element and merges
    /// every per-element result into r. totalOperationCount grows by one per element whether that
    /// element's replacement succeeded or not.
    /// </summary>
    private unsafe CRevOperationResult replaceElements(CRevProjectItem target, CRevProjectItem source,
                                                       List<CRevProductElement> selectedElems)
    {
      var product = (CRevProduct)null;
      var r = new CRevOperationResult();
      var ds = (CRevDatasetProductItem)null;

      ds = source as CRevDatasetProductItem;
      product = null;
      var repType = (ElementType)null;
      if (null != ds)
      {
        product = CRevProduct.create(m_document, ds);
        // With a dataset source, the first selected element supplies the replacement type data, so
        // this path needs at least one selected element.
        var er = selectedElems[0];

        //Replace usage
        product.fetchReplacementTypeData(er);
        var isTargetExist = product.isInProject(m_document);
        // Loading happens before the null check, and a null return means loading failed; the error
        // names the family of the first element and no element is changed.
        repType = product.loadToProjectAndSetParams(m_document, m_rdocument.datasetProject());

        if (null == repType)
        {
          r.addResultMessage(CRevString.localStr(57042, "Family loading to project not succeed"), 57042, CRevResultMessage.ResultType.Error).reference = er.famInstance.Symbol.Family;
          GC.KeepAlive(this);
          return r;
        }

        //Check if family was not loaded, but new type was created
        if (isTargetExist.Item1 && !isTargetExist.Item2)
        {
          refreshProductItem(target, (FamilySymbol)repType);
        }
      }
      else
      {
        // A project source already holds its type; only family symbols and assembly types get a
        // product wrapper here.
        var pp = (CRevProjectProductItem)source;
        repType = pp.type;
        if (pp.type is FamilySymbol)
        {
          product = CRevProduct.create((FamilySymbol)pp.type);
        }
        else if (pp.type is AssemblyType)
        {
          product = CRevProduct.create(new CRevAssemblyType((AssemblyType)pp.type));
        }
      }

      foreach (var er in selectedElems)
      {
        // A new installer is created for each element, all sharing the same product.
        var p = new CRevProductInstaller(m_uiDocument, product);
        r.append(p.replaceProduct(er, repType));

        int operationCount = r.totalOperationCount;
        operationCount = operationCount + 1;
        r.totalOperationCount = operationCount;
      }

      // Cleared after all replacements so later reads of assembly types are not served from data
      // cached before the change.
      CRevAssemblyType.clearCache();
      GC.KeepAlive(this);
      return r;
    }

    /// <summary>
    /// Starts from the tree root, so every item carrying the new symbol's family name, not just
    /// those near the target, is refreshed to the new family id; items that are not
    /// CRevFRProjectProductItem are skipped.
    /// </summary>
    private void refreshProductItem(CRevProjectItem target, FamilySymbol newSymbol)
    {
      var root = (CRevProjectItem)null;
      root = target.root;

      var list = new List<CRevProjectItem>();
      root.getProductsByname(list, newSymbol.Family.Name);

      var pp = (CRevFRProjectProductItem)null;
      foreach (var item in list)
      {
        pp = item as CRevFRProjectProductItem;
        if (null != pp)
          pp.refreshFamily(m_document, newSymbol.Family.Id);
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Sets the dialog's target list from the current selection, prompting for a selection first
    /// when askUser is true. If nothing is selected afterwards, the list is null rather than empty.
    /// </summary>
    private void selectElements(bool askUser)
    {
      var list = (List<CRevProjectProductItem>)null;

      var cats = new CRevCategoryFilterRule();
      cats.addConditions(prductCategories);

      // The part-class rule takes the command's part types plus condition 0.
      var partRule = new CRevPartClassFilterRule(partTypes);
      partRule.addCondition(0);

      var filter = new CRevElementFilter();
      filter.addRule(cats);
      filter.addRule(partRule);

      if (askUser)
      {
        using (var selection = new CRevSelection(m_uiDocument))
        {
          selection.selectElements(PreSelectionMode.AllowFilter);
        }
      }

      list = null;
      if (null != m_uiDocument.Selection.GetElementIds() &&
          m_uiDocument.Selection.GetElementIds().Count != 0)
      {
        list = new List<CRevProjectProductItem>();
        foreach (var elem in m_uiDocument.Selection.SelectionElements(m_document))
        {
          if (null == elem) continue;
          // Assembly instances are checked against the category rule only, not the part-class
          // rule, and contribute their assembly type.
          if (elem is AssemblyInstance)
          {
            var asmInst = new CRevAssemblyInstance((AssemblyInstance)elem);
            if (!cats.hasCondition((long)(int)asmInst.category)) continue;
            list.Add(new CRevFRProjectProductItem(asmInst.assemblyType.assemblyType, true));
          }
          else
          {
            var e = CRevElementFactory.instance.createDetailedElement(elem);
            // Other elements must pass both the category rule and the part-class rule; a type is
            // added once per selected instance, so the list can hold duplicates.
            if (!filter.allowElement(e)) continue;
            var type = e.TypeElement as ElementType;
            if (null != type)
              list.Add(new CRevProjectProductItem(type));
          }
        }
      }

      m_dlgVM.targetProductSelection = list;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// familyIsNew takes precedence: a whole new family item is added two levels above the target,
    /// and symbolIsNew is then ignored. If neither flag is set, the tree is left as it is.
    /// </summary>
    private void updateDialogTree(CRevProjectItem replaceTarget, FamilySymbol newSymbol, bool familyIsNew, bool symbolIsNew)
    {
      var item = (CRevProjectItem)null;

      if (familyIsNew)
      {
        var newItem = m_factory.createProductItem(newSymbol.Family);
        replaceTarget.parent.parent.addChild(newItem);
        m_dlgVM.updateProjectTreeItem(replaceTarget.parent.parent);
      }
      else if (symbolIsNew)
      {
        // A new symbol is added beside the target, under the target's parent, as an item that
        // reports an instance.
        item = new CRevFRProjectProductItem(newSymbol, true);
        replaceTarget.parent.addChild(item);
        m_dlgVM.updateProjectTreeItem(replaceTarget.parent);
      }
      GC.KeepAlive(this);
    }
  }

  /// <summary>
  /// CRevFRProjectProductItemFactory factory class to create GUI item of project products for Find and replace dialog.
  /// </summary>
  partial class CRevFRProjectProductItemFactory : CRevProjectProductItemFactory
  {
    /// <summary>
    /// Part types allowed in the tree; a family whose part type is nonzero and not in this list is
    /// left out.
    /// </summary>
    private List<int> m_partTypes;
    private List<AssemblyType> m_asmTypes;

    public CRevFRProjectProductItemFactory(Document doc, List<int> partTypes) : base(doc)
    {
      m_partTypes = partTypes;
      // Read once at construction, so assembly types created after that are not offered by this
      // factory.
      m_asmTypes = ElementIterGeneric.ElementTypes<AssemblyType>(m_document);

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Builds a family node with one child per symbol, or an assembly-type node with one child. It
    /// returns null for families without symbols, for excluded part types, and for any other kind
    /// of element.
    /// </summary>
    protected override CRevProjectItem createProductItem(Element elem)
    {
      if (null == elem)
      {
        throw new System.ArgumentNullException("elem");
      }

      var fam = elem as Family;
      if (null != fam)
      {
        if (!fam.HasSymbols())
        {
          GC.KeepAlive(this);
          return null;
        }

        var type = fam.LookupSymbol();
        var vt = 0;
        // vt stays 0 when the part-type value is missing or zero, and 0 is accepted, so only a
        // nonzero part type is checked against the list.
        type.tryGetValue(CParamId.PartType, ref vt);
        if (0 != vt && !m_partTypes.Contains(vt))
        {
          GC.KeepAlive(this);
          return null;
        }

        var familyItem = (CRevProjectItem)null;
        var familyCode = string.Empty;
        // Only component types get a product item for the family itself, marked as having
        // instances when at least one of its symbols is placed; other families become plain
        // category nodes keyed by their id value.
        if (CRevFRProjectProductItem.isComponentType(type))
        {//Only components like that.

          var hasInstance = false;
          foreach (var symbol in fam.Symbols())
          {
            if (familyTreeManager.HasInstance(symbol))
            {
              hasInstance = true;
              break;
            }
          }

          var famItem = new CRevFRProjectProductItem(fam, hasInstance);
          // familyCode is reused for the user code and the manufacturer at both the family and the
          // symbol level.
          if (type.tryGetValue(CSharedParamId.UserCode, ref familyCode))
          {
            famItem.userCode = familyCode;
          }
          if (type.tryGetValue(BuiltInParameter.ALL_MODEL_MANUFACTURER, ref familyCode))
          {
            famItem.manufacturer = familyCode;
          }

          familyItem = famItem;
        }
        else
        {
          familyItem = new CRevProjectCategoryItem(ElemId.GetValue(fam.Id), fam.Name);
        }

        foreach (FamilySymbol type2 in fam.Symbols())
        {
          // Each symbol reports its own instance state, independent of the family-level flag.
          var newProductItem = new CRevFRProjectProductItem(type2, familyTreeManager.HasInstance(type2));
          if (type2.tryGetValue(CSharedParamId.UserCode, ref familyCode))
          {
            newProductItem.userCode = familyCode;
          }
          if (type2.tryGetValue(BuiltInParameter.ALL_MODEL_MANUFACTURER, ref familyCode))
          {
            newProductItem.manufacturer = familyCode;
          }

          familyItem.addChild(newProductItem);
        }

        GC.KeepAlive(this);
        return familyItem;
      }
      var at = elem as AssemblyType;
      if (null != at)
      {
        var asmCat = new CRevProjectCategoryItem(ElemId.GetValue(at.Id), at.Name);
        // Assembly types are always marked as having an instance.
        asmCat.addChild(new CRevFRProjectProductItem(at, true));
        GC.KeepAlive(this);
        return asmCat;
      }
      return null;
    }

    public CRevProjectItem createProductItem(Family fam)
    {
      return createProductItem((Element)fam);
    }

    protected override List<CRevProjectProductItem> createGroupedProducts(Element elem)
    {
      throw new System.InvalidOperationException("Not implemented");
    }

    /// <summary>
    /// Gathers the category's families and then the cached assembly types of the same category that
    /// pass isAssemblyTypeSupported; null entries are skipped in both lists.
    /// </summary>
    protected override List<Element> fetchElementsOfCategory(BuiltInCategory cat)
    {
      var elems = new List<Element>();

      var fams = familyTreeManager.Families(m_document, cat);
      if (null != fams)
      {
        foreach (var fam in fams)
        {
          if (null == fam) continue;
          elems.Add(fam);
        }
      }

      if (null != m_asmTypes)
      {
        foreach (var at in m_asmTypes)
        {
          if (null == at) { continue; }
          if (CRevAssemblyType.categoryOf(at) != cat) { continue; }
          if (!isAssemblyTypeSupported(at)) { continue; }

          elems.Add(at);
        }
      }

      GC.KeepAlive(this);
      return elems;
    }
  }
}
