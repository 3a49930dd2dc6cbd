/*
 * Adapts the shared diversity-factor workflow to gas pipes. It supplies the pipe and flex-pipe
 * categories, localized texts, a selection limited to gas supply systems, and a write of the
 * factor to a shared parameter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Ventilation
{
  public class GasDiversityFactor : DiversityFactor
  {    
    public GasDiversityFactor(UIApplication uiApp) : base(uiApp)
    {   
    }

    /// <summary>
    /// Set once per process and shared by all instances.
    /// </summary>
    static string vmId = System.Guid.NewGuid().ToString();

    public override string MainVMIdentifier
    {
        get => vmId;
    }

    protected override List<BuiltInCategory> Categories
    {
      get
      {
        // Builds a new list on every access.
        var result = new List<BuiltInCategory>();
        result.Add(BuiltInCategory.OST_PipeCurves);
        result.Add(BuiltInCategory.OST_FlexPipeCurves);
        return result;
      }
    }

    protected override string SelectionText
    {
      get
      {
        string ret = CRevString.localStr(CommonTxtId.GasDiversityTxt, "Select a gas pipe/pipes");
        return ret;
      }
    }

    protected override string TransactionText
    {
      get
      {
        string ret = CRevString.localStr(CommonTxtId.GasDiversityTransaction, "Gas diversity");
        return ret;
      }
    }

    protected override List<Element> SelectElements()
    {
      CRevSelection selection = new CRevSelection(UiDocument);

      var catList = Categories;
      selection.filter.addRule(new CRevCategoryFilterRule(catList));

      CRevSystemClassificationFilterRule sysClassfilter = new CRevSystemClassificationFilterRule();
      // Only elements classified as gas supply pass, on top of the category rule.
      sysClassfilter.addCondition(MEPSystemClassification.GasSupply);

      selection.filter.addRule(sysClassfilter);

      // Pre-selection is ignored; the user always picks.
      var ret = selection.selectElements(PreSelectionMode.NoPreSel, SelectionText);
      return ret;
    }

    protected override bool SaveValue(CRevDetailedElement elem, double val)
    {      
      // Returns whatever setValue reports for the gas diversity shared parameter.
      return elem.Parameters.setValue(CSharedParamId.GasDiversityFactor, val);
    }
  }
}
