/*
 * Lets the user pick plumbing fixtures as fire hydrants and choose which sprinkler design areas
 * they serve. Do loops over three steps. SelectElements gets the hydrants. GetAvailableDesignAreas
 * checks that all of them share one system name and builds the list of design areas carrying that
 * system name, pre-ticked from the first hydrant's stored settings. SelectDesignAreas shows the
 * window and writes a 0/1 flag per design area into every picked hydrant. The loop repeats until a
 * selection comes back empty.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using System.Collections.Generic;
using System.Linq;

using WPF = Welvidor.WPFAPI;

namespace Welvidor.BelviLix.Features.Piping
{
  public class FireHydrantToDesignAreas : GuiFeatureImplementationBase
  {
    /// <summary>
    /// Static, so every instance shares it, and each constructor call replaces it with a new GUID.
    /// </summary>
    static string vmId;

    public FireHydrantToDesignAreas(UIApplication uiApp) : base(uiApp)
    {
      vmId = System.Guid.NewGuid().ToString();
      HydrantVM = new FireHydrantToDesignAreasVM();
    }

    public override string MainVMIdentifier
    {
        get => vmId;
    }
 
    List<Element> FireHydrantElements { get; set; }
    FireHydrantToDesignAreasVM HydrantVM { get; set; }
    CRevElementSettings ElementSettings { get; set; }

    /// <summary>
    /// Only an empty selection ends the loop. A failed system or design-area check just starts the
    /// next round, so the user can pick again.
    /// </summary>
    public override bool Do()
    {
      bool ret = true;

      while (ret)
      {
        // Cleared on every round because FillDesignAreaItems only appends items.
        HydrantVM.ItemList.Clear();

        if (SelectElements())
        {
          if (GetAvailableDesignAreas())
          {
            SelectDesignAreas();
          }
        }
        else
        {
          ret = false;
        }
      }

      // Returns true however the loop ended.
      return true;
    }

    private bool SelectElements()
    {
      var catList = new List<BuiltInCategory>();

      catList.Add(BuiltInCategory.OST_PlumbingFixtures);
      var selection = new CRevSelection(UiDocument);
      // Only plumbing fixtures can be picked.
      selection.filter.addRule(new CRevCategoryFilterRule(catList));

      FireHydrantElements = selection.selectElements(
        true, CRevString.localStr(CommonTxtId.FireHydrantToDesignAreasSelectFireHydrants, "Select fire hydrants"));

      Welvidor.RevitAPI.Common.SelectionExtension.ClearSelection(UiDocument.Selection);

      // A null or empty result returns false, which ends the loop in Do.
      if (FireHydrantElements == null || FireHydrantElements.Count < 1)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Needs ElementSettings set first, which GetAvailableDesignAreas does before calling this.
    /// </summary>
    private bool FillVMItemList(string systemName)
    {
      if (!FillDesignAreaItems(systemName))
      {
        return false;
      }

      foreach (var item in HydrantVM.ItemList)
      {
        // The key is the design area name with a prefix. For example, area "Zone 1" reads
        // "DesignArea_Zone 1". A stored "1" ticks the item; "0", a missing value or non-numeric
        // text leaves it unticked, because a failed TryParse leaves flag at 0.
        string param = ElementSettings.value("DesignArea_" + item.Text1);
        int flag = 0;
        bool result = int.TryParse(param, out flag);

        if (flag == 1)
        {
          item.IsSelected = true;
        }
        else
        {
          item.IsSelected = false;
        }
      }

      return true;
    }

    private bool FillDesignAreaItems(string systemName)
    {
      var tempList = new List<string>();
      // Design areas are generic model family instances of the family named here.
      var design_areas = ElementIter.FamilyInstances(UiDocument.Document, BuiltInCategory.OST_GenericModel, "BelviLix_Sprinkler_Design_Area");

      foreach (var design_area in design_areas)
      {
        var revitdb_element = new CRevElement(design_area);

        string sytemNameParam = string.Empty;
        if (CElementParameters.tryGetValue(design_area, CSharedParamId.DesignAreaSystemName, ref sytemNameParam))
        {
          // Exact, case-sensitive match against the hydrants' system name.
          if (sytemNameParam.Equals(systemName))
          {
            string name = string.Empty;
            CElementParameters.tryGetValue(design_area, CSharedParamId.DesignAreaName, ref name);
            // Keeps one item per design area name. If several instances share a name, Text2 shows
            // the level of the first one found.
            if (!tempList.Contains(name))
            {
              tempList.Add(name);

              var newItem = new WPF.ViewModels.SimpleItemVM();
              newItem.Text1 = name;
              newItem.Text2 = revitdb_element.level.Name;
              HydrantVM.ItemList.Add(newItem);
            }
          }
        }
      }

      // Returning false here makes GetAvailableDesignAreas report that no design areas were found.
      if (HydrantVM.ItemList.Count == 0)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Fails and shows a message if any hydrant has no system name, or if two hydrants differ. For
    /// example, hydrants in "DOM 1" and "DOM 2" stop at the second one.
    /// </summary>
    private bool GetAvailableDesignAreas()
    {
      string firstSystemName = string.Empty;
      bool first = true;
      bool notFound = false;

      foreach (Element element in FireHydrantElements)
      {      
        string systemName = string.Empty;

        if (CElementParameters.tryGetValue(element, BuiltInParameter.RBS_SYSTEM_NAME_PARAM, ref systemName))
        {
          if (first)
          {
            // The first hydrant's settings are the only source used to pre-tick the list.
            ElementSettings = new CRevElementSettings(element);

            firstSystemName = systemName;

            if (!FillVMItemList(firstSystemName))
            {
              notFound = true;
            }

            first = false;
          }
          else if(!firstSystemName.Equals(systemName))
          {
            CRevUIUtils.errMsg(
            CommonTxtId.FireHydrantToDesignAreasMultipleSystems,
            "The selected fire hydrants belong to multiple systems. Please select fire hydrants only from one system.");

            return false;
          }     
        }
        else
        {
          CRevUIUtils.errMsg(
            CommonTxtId.FireHydrantToDesignAreasSystemInfoNotValid,
            "System information is not valid. Please select fire hydrants from a system.");

          return false;
        }
      }

      // Checked only after the loop, so a later system mismatch or missing system name is reported
      // first.
      if (notFound)
      {
        CRevUIUtils.errMsg(
          CommonTxtId.FireHydrantToDesignAreasNoDesignAreasFound,
          "Can't find any sprinkler design areas for the given system. Please add at least one.");

        return false;
      }

      return true;
    }

    private void SelectDesignAreas()
    {
      var window = new Welvidor.BelviLix.GUI.Views.FireHydrantToDesignAreas();

      // Writes only when the window is confirmed. Every hydrant gets the same flag for every
      // listed area.
      if (WindowManager.Instance.ShowWindow(window, CreateDefaultWindowConfiguration(HydrantVM)))
      {       
        foreach (Element element in FireHydrantElements)
        {
          var elementSettings = new CRevElementSettings(element);
          // Loads the hydrant's current stored values before the design-area keys are set and
          // saved.
          elementSettings.load();
          foreach (var item in HydrantVM.ItemList)
          {
            if (item.IsSelected)
            {
              elementSettings.setValue("DesignArea_" + item.Text1, "1");
            }
            else
            {
              elementSettings.setValue("DesignArea_" + item.Text1, "0");
            }
          }
          elementSettings.save("Fire Hydrant Design Areas ");
        }
      }
    }
  }
}
