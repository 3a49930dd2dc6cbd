/*
 * A parameter update command for Revit elements that can also run as a batch job, with a dataset
 * demand and virtual insulation categories declared by its attributes. Its helpers read a
 * discipline bit mask in m_disciplineSelection and lists of selected parameter ids, turn the mask
 * into discipline filters, pick the duct and pipe parts that pass them and collect their
 * insulation elements, and look up circuits for devices and panels. The option tree helpers read
 * m_allUpdateOptions and m_disciplineList, which must be filled before they are called. The file
 * also declares two merge commands, one of which takes its environment demands from the
 * MergeParameters feature type.
 */
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Features.Common;
using Welvidor.RevitCommonUtils;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
  [Command.Batch.BatchableCommand("b37e13fe-dc96-468d-b31d-246bc2ef3212", CommandId._213_ELEMENTPARAMS, OptionsRequired = true, OptionsLngId = 62701)]
  [ARevDatasetDemand(true)]
  [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
  [ARevVirtualDbCategories(BuiltInCategory.OST_DuctInsulations, BuiltInCategory.OST_PipeInsulations)]
  [ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.CeilingPlan, ViewType.Elevation, ViewType.Section, ViewType.ThreeD, ViewType.DraftingView, ViewType.Detail, ViewType.Legend })]
  [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
  [ARevVirtualDbContentId(VirtualDataContentId.Instance)]
  [CommandIdAttribute(CommandId._213_ELEMENTPARAMS)]
  public partial class CExtUpdateParameters : CExtBaseCommand, IBatchFeature, IBatchCommand
  {
    // Set once when the type is initialised and shared by every instance.
    private static string m_VmId = Guid.NewGuid().ToString();

    CRevThreadedProgressBar m_progress = null;
    CRevOperationResult m_result;
    // Bit mask of discipline ids; the HVAC, PLUMBING and ELECTRICAL bits are tested one by one,
    // and a value of zero or below lets no element through allowElementByDiscipline.
    short m_disciplineSelection;
    // Selected parameter ids; by the checks further down, ids from 1 to 999 count as type
    // parameters and ids above 1000 as instance parameters.
    List<int> m_datasetTypeParamSelection;
    List<int> m_datasetInstParamSelection;
    List<CRevNeededFamilyParameter> m_neededFamilyParameters;
    // Pairs a view model discipline with the int discipline id that getMrvDiscipline returns for
    // it.
    List<Tuple<ViewModels.DisciplineEnum, int>> m_disciplineList;
    WPFAPI.ViewModels.TreeVM m_allUpdateOptions;

    // Marks as silent the first demand decorator whose decorable type is CRevDatasetDemand or one
    // of its base types or interfaces, then builds the batch context from this command, the
    // default log location for Update Parameters and that same provider, so the flag goes with the
    // context.
    public virtual BatchCommandContext GetBatchExecutionContext()
    {
      Interfaces.IRevEnvironmentDemandProvider demandProvider = environmentDemands;
      foreach (var demand in demandProvider.environmentDemands)
      {
        CRevDemandDecorator decorator = demand as CRevDemandDecorator;
        if (decorator != null && decorator.decorableType.IsAssignableFrom(typeof(CRevDatasetDemand)))
        {
          decorator.useSilentMode = true;
          // Only the first matching decorator is changed; any later ones keep their mode.
          break;
        }
      }

      BatchCommandContext context = new BatchCommandContext(this, BatchUtils.DefaultLogFileLocation("Update Parameters"), demandProvider);
      GC.KeepAlive(this);
      return context;
    }

    // Pairs each parameter found by shared parameter id or built-in parameter with one found by
    // name and hands both to updateSymbolAttributeParameter. Using |= rather than || means every
    // pair is processed even after one has reported a change; the result is true when at least one
    // call returned true.
    private bool updateSymbolAttributeParams(Autodesk.Revit.DB.Element elem)
    {
      CElementParameters elemParams = new CElementParameters(elem);
      bool changed = false;

      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_SC), elemParams.parameter("Symbol_SC"));
        
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_PC), elemParams.parameter("Symbol_PC"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_PP), elemParams.parameter("Symbol_PP"));
      // Here the name lookup is paired with the built-in model parameter rather than a shared id;
      // the last three pairs below do the same with lighting and circuit parameters.
      changed |= updateSymbolAttributeParameter(elemParams.parameter(BuiltInParameter.ALL_MODEL_MODEL), elemParams.parameter("PD"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_P1), elemParams.parameter("Symbol_P1"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_P2), elemParams.parameter("Symbol_P2"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_P3), elemParams.parameter("Symbol_P3"));



      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_P4), elemParams.parameter("Symbol_P4"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_P5), elemParams.parameter("Symbol_P5"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_IC), elemParams.parameter("Symbol_IC"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_IP), elemParams.parameter("Symbol_IP"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_EX), elemParams.parameter("Symbol_EX"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_R1), elemParams.parameter("Symbol_R1"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_X2), elemParams.parameter("Symbol_X2"));

      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_X3), elemParams.parameter("Symbol_X3"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_X4), elemParams.parameter("Symbol_X4"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_R2), elemParams.parameter("Symbol_R2"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_R3), elemParams.parameter("Symbol_R3"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_GN), elemParams.parameter("Symbol_GN"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_DI), elemParams.parameter("Symbol_DI"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_O1), elemParams.parameter("Symbol_O1"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_O2), elemParams.parameter("Symbol_O2"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_O3), elemParams.parameter("Symbol_O3"));



      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_O4), elemParams.parameter("Symbol_O4"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(CSharedParamId.Symbol_NC), elemParams.parameter("Symbol_NC"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(BuiltInParameter.LIGHTING_LAMP_LIGHT_PART_TYPE), elemParams.parameter("Symbol_LS"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(BuiltInParameter.LIGHTING_FIXTURE_LUMINOUSFLUX), elemParams.parameter("LUMINOUSFLUX"));
      changed |= updateSymbolAttributeParameter(elemParams.parameter(BuiltInParameter.ELECTRICAL_CIRCUIT_NAME), elemParams.parameter("Symbol_BC"));

      GC.KeepAlive(this);
      return changed;
    }

    // Returns the electrical systems of a family instance's MEP model; any other element, a
    // missing MEP model or a null result gives an empty list, so callers can enumerate without
    // null checks.
    private IEnumerable<Autodesk.Revit.DB.Electrical.ElectricalSystem> fetchCircuitsForDevice(Autodesk.Revit.DB.Element deviceElem)
    {
      Autodesk.Revit.DB.FamilyInstance fi = deviceElem as Autodesk.Revit.DB.FamilyInstance;
      if (fi != null && fi.MEPModel != null)
      {
        var deviceCircuits = RevitAPI.Electrical.ElectricalUtils.GetAllElectricalSystems(fi.MEPModel);
        if (deviceCircuits != null)
        {
          GC.KeepAlive(this);
          return deviceCircuits;
        }
      }

      return new List<Autodesk.Revit.DB.Electrical.ElectricalSystem>();
    }

    // Collects the panel's electrical systems from the current document through ElementIter.
    private List<Autodesk.Revit.DB.Electrical.ElectricalSystem> fetchCircuitsForPanel(Autodesk.Revit.DB.Element panelElem)
    {
      var currentDocCircuits = RevitAPI.Element.ElementIter.ElectricalSystems(m_document, panelElem, false);
      GC.KeepAlive(this);
      return currentDocCircuits;
    }

    // An element passes when a discipline is selected and its category passes the category filter.
    // Mechanical equipment needs more: the HVAC or PLUMBING bit must be set and the part type
    // filter must accept it, otherwise it is rejected even though its category matched.
    private bool allowElementByDiscipline(CRevElement revElem, CRevElementFilter discipByCategoryFilter, CRevElementFilter discipByPartTypeFilter)
    {
      if (m_disciplineSelection <= 0 || !discipByCategoryFilter.AllowElement(revElem.element)) { GC.KeepAlive(this); return false; }

      if (revElem.category64 == (long)Autodesk.Revit.DB.BuiltInCategory.OST_MechanicalEquipment)
      {
        if ((m_disciplineSelection & (short)mrvDiscipline.disciplineId.HVAC) > 0 || (m_disciplineSelection & (short)mrvDiscipline.disciplineId.PLUMBING) > 0)
        {
        bool isAllowed = discipByPartTypeFilter.AllowElement(revElem.element);
        GC.KeepAlive(this);
          return isAllowed;
        }
        GC.KeepAlive(this);
        return false;
      }

      // Every other category that reaches here is accepted on the category check alone.
      return true;
    }

    // Expands the selection bits into discipline ids for the part type filter. For example, a
    // selection with only PLUMBING set gives PLUMBING, DOMESTIC_WATER and NODISCIP; with no bits
    // set the list holds NODISCIP alone.
    private List<int> getDisciplineList()
    {
      CRevElementFilter discipByCategoryFilter = new CRevElementFilter();
      List<int> discList = new List<int>();
      
      if ((m_disciplineSelection & (short)mrvDiscipline.disciplineId.HVAC) > 0)
      {
        discList.Add((int)mrvDiscipline.disciplineId.HVAC);
      }
      if ((m_disciplineSelection & (short)mrvDiscipline.disciplineId.PLUMBING) > 0)
      {
        discList.Add((int)mrvDiscipline.disciplineId.PLUMBING);
        discList.Add((int)mrvDiscipline.disciplineId.DOMESTIC_WATER);
      }
      // Electrical also brings in the information, security, process and fire alarm disciplines.
      if ((m_disciplineSelection & (short)mrvDiscipline.disciplineId.ELECTRICAL) > 0)
      {
        discList.Add((int)mrvDiscipline.disciplineId.ELECTRICAL);
        discList.Add((int)mrvDiscipline.disciplineId.INFORMATION);
        discList.Add((int)mrvDiscipline.disciplineId.SECURITY);
        discList.Add((int)mrvDiscipline.disciplineId.PROCESS);
        discList.Add((int)mrvDiscipline.disciplineId.FIRE_ALARM);
      }

      //Some family hangers do not have a discipline associated with them (e.g. the default family hangers)
      discList.Add((int)mrvDiscipline.disciplineId.NODISCIP);

      GC.KeepAlive(this);
      return discList;
    }

    // Returns an empty list for a null or empty input. Otherwise each element is wrapped as a
    // detailed element and checked against a category filter for the given discipline and a part
    // type filter from getDisciplineList; for duct or pipe parts that carry an insulation
    // instance, that instance is collected.
    private List<Autodesk.Revit.DB.Element> getInsulationElements(List<Autodesk.Revit.DB.Element> elementList, mrvDiscipline.disciplineId discipline)
    {
      List<Autodesk.Revit.DB.Element> insulationElems = new List<Autodesk.Revit.DB.Element>();

      if (elementList != null && elementList.Count > 0) {

        //Fetch only Families with categories equivalent to hvacpart and mechpart and an instance of the curve group categories
        List<Autodesk.Revit.DB.BuiltInCategory> categories = CRevCategoryGroupUtils.disciplineCategories(discipline, false, false, true);

        CRevElementFilter discipByCategoryFilter = new CRevElementFilter();
        discipByCategoryFilter.addRule(new CRevCategoryFilterRule(categories));

        CRevElementFilter discipByPartTypeFilter = new CRevElementFilter();
        // This filter follows m_disciplineSelection, so that must be set before the call, while
        // the category filter follows the discipline argument.
        discipByPartTypeFilter.addRule(new CRevDisciplineFilterRule(getDisciplineList()));

        Autodesk.Revit.DB.Element elem = null;
        foreach (var iElem in elementList)
        {
          elem = iElem as Autodesk.Revit.DB.Element;
          CRevElement revElem = CRevElementFactory.instance.createDetailedElement(elem);

          if (allowElementByDiscipline(revElem, discipByCategoryFilter, discipByPartTypeFilter))
          {
            CRevDetailedElement detElem = revElem as CRevDetailedElement;
            if (detElem.isDuctPart() || detElem.isPipePart())
            {
              if (detElem.insulationInstance != null)
              {
                insulationElems.Add(detElem.insulationInstance);
              }
            }
          }
        }
      }

      GC.KeepAlive(this);
      return insulationElems;
    }



    // True as soon as one id is above 1000; for [5, 1002] this and containsTypeParameters both
    // return true, while [1000] or [0] satisfies neither.
    private bool containsInstanceParameters(List<int> parameterSelection)
    {
      foreach (var id in parameterSelection)
      {
        if (id > 1000) { GC.KeepAlive(this); return true; }
      }
      return false;
    }

    // True when any id lies strictly between 0 and 1000.
    private bool containsTypeParameters(List<int> parameterSelection)
    {
      foreach (var id in parameterSelection)
      {
        if (id > 0 && id < 1000) { GC.KeepAlive(this); return true; }
      }
      return false;
    }

    private List<Autodesk.Revit.DB.Element> m_pVoids;
    private List<Autodesk.Revit.DB.Element> m_insulationElems;
    private int m_range;

    // Comparison for sorting tree items by ascending id: ids 3 and 7 give -4, so item 3 sorts
    // first.
    private static int compareById(WPFAPI.ViewModels.TreeItemVM item1, WPFAPI.ViewModels.TreeItemVM item2)
    {
      return ((int)item1.Id - (int)item2.Id);
    }

    // Returns the first top-level option item whose id equals the discipline value, or null when
    // none does.
    private WPFAPI.ViewModels.TreeItemVM getOptionsForDiscipline(int discipEnum)
    {
      foreach (var item in m_allUpdateOptions.Items)
      {
        if (item.Id == discipEnum)
        {
          GC.KeepAlive(this);
          return item;
        }
      }

      return null;
    }

    // Maps a view model discipline value to its paired int id; the first matching pair wins and -1
    // means the value is not listed.
    private int getMrvDiscipline(int discipEnum)
    {
      foreach (var item in m_disciplineList)
      {
        if ((int)item.Item1 == discipEnum)
        {
          var resItem = item.Item2;
          GC.KeepAlive(this);
          return resItem;
        }
      }

      GC.KeepAlive(this);
      return -1;
    }

    // Clears only the HVAC_SCHEMATIC bits of the mask and keeps every other bit.
    static short disciplineSelectionNoSchematics(short disciplines)
    {
      short discSelSchematicRemoved = (short)(disciplines & (~((short)mrvDiscipline.disciplineId.HVAC_SCHEMATIC)));
      return discSelSchematicRemoved;
    }

    // Collects, in tree order, the ids of the checked direct children of the given item; a null
    // item gives an empty list and grandchildren are not visited.
    List<int> checkedNodesToList(WPFAPI.ViewModels.TreeItemVM parentItem)
    {
      WPFAPI.ViewModels.TreeItemVM node = null;
      List<int> resList = new List<int>(); 

      if (parentItem != null)
      {
        foreach (var iNode in parentItem.Nodes)
        {
          node = iNode as WPFAPI.ViewModels.TreeItemVM;
          if (node.IsChecked)
          {
            resList.Add((int)node.Id);
          }
        }
      }

      GC.KeepAlive(this);
      return resList;
    }
  }

  [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
  [ARevDatasetDemand(false)]
  [ARevIgnoreViewChecking(true)]
  [CommandIdAttribute(CommandId._215_MERGE_CONFIG)]
  [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
  public class CExtMergeParameterConfig : CExtBaseCommand
  {
    /// <summary>
    /// Set once when the type is initialised and shared by every instance.
    /// </summary>
    private static string m_VmId = Guid.NewGuid().ToString();
  }

  [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
  [CommandIdAttribute(CommandId._214_MERGE_PARAM)]
  [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
  public class CExtMergeParameters : CExtBaseCommand
  {
    /// <summary>
    /// Demands come from the MergeParameters feature type instead of this command; a new provider
    /// is built on every read, so nothing set on one is kept for the next.
    /// </summary>
    private protected override Interfaces.IRevEnvironmentDemandProvider environmentDemands
    {
      get
      {
        var adp = new CRevAttributeEnvDemandProvider(typeof(Features.Common.MergeParameters));
        GC.KeepAlive(this);
        return adp;
      }
    }
  }
}
