using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;

namespace Welvidor.BelviLix.Features.Common
{
  /// <summary>
  /// Class used for implementing the ConnectionNodeLink feature.
  /// </summary>
  public class ConnectionNodeLink : GuiFeatureImplementationBase
  {
    /// <summary>
    /// Gets or sets the UIApplication.
    /// </summary>
    public UIApplication UIApp { get; set; }
    /// <summary>
    /// ConnectionNodeLink window.
    /// </summary>
    static ConnectionNodeLinkWindow staticLinkWnd = null;
    /// <summary>
    /// HashMap of old link ids
    /// </summary>
    ISet<int> oldNodeLinkIds;
    /// <summary>
    /// View model identifier
    /// </summary>
    static string vmId = Guid.NewGuid().ToString();
    /// <summary>
    /// Gets main view model identifier.
    /// </summary>
    public override string MainVMIdentifier
    {
      get
      {
        return vmId;
      }
    }
    /// <summary>
    /// Domain of connectors.
    /// </summary>
    Domain domain;

    public ConnectionNodeLink(UIApplication uiApp, Domain usedDomain) : base(uiApp)
    {
      UIApp = uiApp;
      oldNodeLinkIds = new HashSet<int>();
      domain = usedDomain;
    }
    /// <summary>
    /// Picks connection point to Revit.
    /// </summary>
    /// <param name="uiDoc">Ui document of active document.</param>
    /// <param name="pairItem">Pair available connections.</param>
    /// <param name="usedIds">Ids of node that already used.</param>
    /// <param name="domain">Domain of network.</param>
    /// <returns>Returns connector of picked element</returns>
    public static CRevConnector PickConnector(UIDocument uiDoc, LinkedElementPairItemVM pairItem, List<ObjectId> usedIds, Domain domain)
    {
      CRevElementFilter filter = new CRevElementFilter();
      CRevSelection sel = new CRevSelection(uiDoc);

      // When one side of the pair already has an element, the second pick is constrained by that
      // element's domain, system classification and shape. Otherwise only the domain category
      // applies.
      Element createdElement = null;
      if (pairItem.FirstLinkItem.Element != null)
      {
        createdElement = pairItem.FirstLinkItem.Element;
      }
      else if (pairItem.SecondLinkItem.Element != null)
      {
        createdElement = pairItem.SecondLinkItem.Element;
      }

      List<BuiltInCategory> builtInCategories = new List<BuiltInCategory>();
      // depending on domain set small statusbar message
      if (createdElement == null)
      {
        if (domain == Domain.DomainHvac)
        {
          builtInCategories.Add(BuiltInCategory.OST_DuctCurves);
        }
        else
        {
          builtInCategories.Add(BuiltInCategory.OST_PipeCurves);
        }
        if (domain == Domain.DomainHvac)
        {
          sel.statusBarTip = CRevString.localStr(LangItem.id_m_link_select_duct_open_end, "Select duct which contains at least one open end.");
        }
        else
        {
          sel.statusBarTip = CRevString.localStr(LangItem.id_m_link_select_pipe_open_end, "Select pipe which contains at least one open end.");
        }
      }
      else
      {
        CRevElement selectedElement = new CRevElement(createdElement);
        if (selectedElement.endConnectors.hasDomain(Domain.DomainHvac))
        {
          builtInCategories.Add(BuiltInCategory.OST_DuctCurves);
          sel.statusBarTip = CRevString.localStr(LangItem.id_m_link_select_duct_open_end, "Select duct which contains at least one open end.");
        }
        else
        {
          builtInCategories.Add(BuiltInCategory.OST_PipeCurves);
          sel.statusBarTip = CRevString.localStr(LangItem.id_m_link_select_pipe_open_end, "Select pipe which contains at least one open end.");
        }
        // Classification and shape are read from the first end connector only. This assumes both
        // ends of the already picked element share them.
        CRevConnector conn = selectedElement.endConnectors.connectorAt(0);
        CRevSystemClassificationFilterRule systemClassifRule = new CRevSystemClassificationFilterRule();
        MEPSystemClassification classification = (MEPSystemClassification)conn.systemClassification();
        systemClassifRule.addCondition(classification);
        filter.addRule(systemClassifRule);

        // If the connector is a supply air one, we have to also know QPD value to find the correct
        // type of link node.
        if (classification == MEPSystemClassification.SupplyAir)
        {
          // For SupplyAir, the second pick is limited to elements whose QPD type equals the first
          // end's type or is OtherType. OtherType can still be resolved later in AskSystemTypeQpd.
          // If the first end is itself OtherType, no QPD rule is added and any SupplyAir element
          // is accepted.
          int systemTypeId = conn.systemTypeQpd(true/*findSystemClassificationFromSystem*/);
          List<int> filterIds = new List<int>();
          if (systemTypeId != (int)CElSystemType.OtherType)
          {
            filterIds.Add((int)CElSystemType.OtherType);
            filterIds.Add(systemTypeId);
            CRevSystemTypeQpdFilterRule rule = new CRevSystemTypeQpdFilterRule(filterIds);
            filter.addRule(rule);
          }
        }
        // The second end must have the same profile shape as the first end's connector. Oval is
        // not treated as rectangular here, so oval only matches oval.
        CRevElementShapeFilterRule oppositeShapeRule = new CRevElementShapeFilterRule(conn.shape);
        oppositeShapeRule.handleOvalAsRectangular = false;
        filter.addRule(oppositeShapeRule);

        // A link joins nodes in two different projects. The check runs after the filter is built,
        // so picking the second end from the same project as the first end stops here with an
        // error and returns null.
        if (selectedElement.element.Document.Equals(uiDoc.Document))
        {
          CRevUIUtils.errMsg(LangItem.id_m_link_only_between_project, "Link is allowed to create only between different projects. Change project before you click link creation button.");
          return null;
        }
      }
      // Requires at least one open connector (matchExactly is false), so that nearestOpenConnector
      // below has an open end to return.
      CRevConnectorCountFilterRule cnt = new CRevConnectorCountFilterRule(1, CRevConnectionState.OPEN);
      cnt.matchExactly = false;
      filter.addRule(cnt);

      CRevCategoryFilterRule catRule = new CRevCategoryFilterRule(builtInCategories);
      filter.addRule(catRule);
      // Elements already used in other pairs are excluded by an inverted id rule, so the same
      // element cannot be picked twice.
      if (usedIds != null && usedIds.Any())
      {
        CRevObjectIdFilterRule idRule = new CRevObjectIdFilterRule(usedIds);
        idRule.inversed = true;
        filter.addRule(idRule);
      }

      CRevUtil.setFocusToRevit();
      XYZ pt = null;
      Reference refOut = null;
      // HVAC or ELEC preselection does not work well with Rules filtrating. 
      // But here, we have to have requirements that selected object contains 
      // open node.
      sel.filter = filter;
      Element selelement = sel.selectElementSmart(ref pt, ref refOut);
      if (selelement == null)
      {
        return null;
      }

      CRevElement elem = new CRevElement(selelement);
      CRevConnector end = elem.endConnectors.nearestOpenConnector(pt);
      return end;
    }
    /// <summary>
    /// Ask system type qpd value from user if needed and returns result in reference parameters.
    /// </summary>
    /// <param name="conn">Connector 1.</param>
    /// <param name="conn2">Connector 2.</param>
    /// <param name="systemTypeId">Output system type id for conn 1.</param>
    /// <param name="systemTypeId2">Output system type id for conn 2.</param>
    /// <returns>True if success to define connector system type. 
    /// False if failure to define connector type and user what to cancel operation.</returns>
    public static bool AskSystemTypeQpd(CRevConnector conn, CRevConnector conn2, out int systemTypeId, out int systemTypeId2)
    {
      systemTypeId = conn.systemTypeQpd(true);
      systemTypeId2 = 0;
      bool userChoose = false;
      // With no second connector, a known type is simply copied to the second output, so the final
      // equality check passes. OtherType on the only connector means the user must choose.
      if (conn2 == null)
      {
        if (systemTypeId == (int)CElSystemType.OtherType)
        {
          userChoose = true;
        }
        else
        {
          systemTypeId2 = systemTypeId;
        }
      }
      if (conn != null && conn2 != null)
      {
        systemTypeId2 = conn2.systemTypeQpd(true);
        if (((MEPSystemClassification)conn.systemClassification() == MEPSystemClassification.SupplyAir || (MEPSystemClassification)conn2.systemClassification() == MEPSystemClassification.SupplyAir))
        {
          // When neither end reports a known system type, the network cannot decide the node type,
          // so the user is asked to choose one for both ends.
          if (systemTypeId == (int)CElSystemType.OtherType && systemTypeId2 == (int)CElSystemType.OtherType)
          {
            userChoose = true;
          }
          else if (systemTypeId != systemTypeId2)
          {
            // If exactly one end reports OtherType, it takes the known type of the other end, so
            // the pair ends up with matching types. If both ends are known but differ, they are
            // left unchanged and the final equality check fails.
            if (systemTypeId == (int)CElSystemType.OtherType || systemTypeId2 == (int)CElSystemType.OtherType)
            {
              if (systemTypeId == (int)CElSystemType.OtherType)
              {
                systemTypeId = systemTypeId2;
              }
              if (systemTypeId2 == (int)CElSystemType.OtherType)
              {
                systemTypeId2 = systemTypeId;
              }
            }
          }
        }
      }

      // if either connector is unknown, ask user what node type to create.
      if (userChoose)
      {
        bool userSelectedOutdoor = CRevUIUtils.yesNoMsg(
          LangItem.id_m_ask_link_type_from_unclear, 
          "Unable to determine right connection node link type from the network. Choose 'Yes' for Outdoor Supply Air Node or 'No' for Supply Air Node.");

        // outdoor node
        if (userSelectedOutdoor)
        {
          systemTypeId = (int)CElSystemType.OutdoorNode;
          systemTypeId2 = (int)CElSystemType.OutdoorNode;
        }
        // supply air node
        else
        {
          systemTypeId = (int)CElSystemType.IntakeNode;
          systemTypeId2 = (int)CElSystemType.IntakeNode;
        }
      }

      // check both systypeid have same value. If not, return false;
      if (systemTypeId != systemTypeId2)
      {
        MTrace.WriteLine(MTrace.Error, "System type qpd conflict.");
        return false;
      }
      return true;
    }
    /// <summary>
    /// Fetch new free id from old ids
    /// </summary>
    /// <param name="oldIds">Old ids of created connection nodes.</param>
    /// <returns></returns>
    public static int FetchNextFreeId(ISet<int> oldIds)
    {
      using MTraceFunc trace = new MTraceFunc(MethodBase.GetCurrentMethod());
      // Returns the smallest positive integer not in oldIds. For example, {1, 2, 4} gives 3, and
      // an empty set gives 1. Zero is returned only if every id up to int.MaxValue - 1 is taken,
      // so 0 means "no free id".
      for (int i = 1; i < int.MaxValue; i++)
      {
        if (!oldIds.Contains(i))
        {
          return i;
        }
      }
      return 0;
    }
    /// <summary>
    /// Sets connection node parameters to connection nodes.
    /// </summary>
    /// <param name="firstConnectionNode">First connection node.</param>
    /// <param name="secondConnectionNode">Second connection node.</param>
    /// <param name="pairItem">Linked element pairs.</param>
    /// <returns>Returns true if succesfully set parameter</returns>
    public static bool SetParameters(FamilyInstance firstConnectionNode, FamilyInstance secondConnectionNode, LinkedElementPairItemVM pairItem)
    {
      using MTraceFunc trace = new MTraceFunc(MethodBase.GetCurrentMethod());
      if(firstConnectionNode == null && secondConnectionNode == null)
      {
        throw new ArgumentNullException("first and second element is null");
      }
      if (pairItem == null)
      {
        throw new ArgumentNullException("pairItem is null");
      }

      // system parameter
      List<CSharedParamId> parameters = new List<CSharedParamId>();
      parameters.Add(CSharedParamId.LinkId);
      bool firstParamsUpdated = true;
      bool secondParamsUpdated = true;
      // first element parameter update
      if (firstConnectionNode != null)
      {
        // Adds the LinkId shared parameter to the node family type before any value is written. If
        // this fails, the link id is skipped but the comment is still written in the transaction
        // below.
        FamilySymbol firstSymbol = CRevFamilyDocument.addSharedParameters(firstConnectionNode.Symbol, BuiltInCategory.OST_MechanicalEquipment, 13, parameters);
        if (firstSymbol == null)
        {
          MTrace.WriteLine(MTrace.Warning, "Cannot update first node parameters");
          firstParamsUpdated = false;
        }
      }
      // second element parameter update
      if (secondConnectionNode != null)
      {
        FamilySymbol secondSymbol = CRevFamilyDocument.addSharedParameters(secondConnectionNode.Symbol, BuiltInCategory.OST_MechanicalEquipment, 13, parameters);
        if (secondSymbol == null)
        {
          MTrace.WriteLine(MTrace.Warning, "Cannot update second node parameters");
          secondParamsUpdated = false;
        }
      }

      // first element parameter update
      if (firstConnectionNode != null)
      {
        // Each node may belong to a different document, so each node needs its own transaction. If
        // the first commit fails, the method returns before the second node is touched.
        using (Transaction transaction = new Transaction(firstConnectionNode.Document))
        {
          transaction.Start("Set parameters");
          if (firstParamsUpdated)
          {
            CElementParametersExtensions.setValue(firstConnectionNode, CSharedParamId.LinkId, pairItem.FirstLinkItem.ParameterLinkId);
          }
          CElementParametersExtensions.setValue(firstConnectionNode, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, pairItem.FirstLinkItem.Comments);

          if (TransactionStatus.Committed != transaction.Commit())
          {
            MTrace.WriteLine(MTrace.Error, "Transaction commit failed. Parameter updating failed");
            return false;
          }
          else
          {
            MTrace.WriteLine(MTrace.Note, "First connection node parameter updating succeed");
          }
        }
      }

      // second element parameter update
      if (secondConnectionNode != null)
      {
        using (Transaction transaction = new Transaction(secondConnectionNode.Document))
        {
          transaction.Start("Set parameters");
          if (secondParamsUpdated)
          {
            CElementParametersExtensions.setValue(secondConnectionNode, CSharedParamId.LinkId, pairItem.SecondLinkItem.ParameterLinkId);
          }
          CElementParametersExtensions.setValue(secondConnectionNode, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, pairItem.SecondLinkItem.Comments);
          if (TransactionStatus.Committed != transaction.Commit())
          {
            MTrace.WriteLine(MTrace.Error, "Transaction commit failed. Parameter updating failed");
            return false;
          }
          else
          {
            MTrace.WriteLine(MTrace.Note, "First connection node parameter updating succeed");
          }
        }
      }
      MTrace.WriteLine(MTrace.Note, "Finish");
      return true;
    }
    /// <summary>
    /// Returns used connection node IDs among all opened projects.
    /// </summary>
    /// <param name="uiApp">Ui application of active document.</param>
    /// <returns>Hash set of ids.</returns>
    public ISet<int> GetUsedNodeIds(UIApplication uiApp)
    {
      using MTraceFunc trace = new MTraceFunc(MethodBase.GetCurrentMethod());
      // Get all used connection node ids.
      ISet<int> set = new HashSet<int>();
      foreach (Document doc in uiApp.Application.Documents)
      {
        // Linked copies and family documents are skipped, so only ids from open project documents
        // count as used.
        if (doc.IsLinked || doc.IsFamilyDocument)
        {
          continue;
        }

        List<FamilyInstance> conns = CRevElementIter.familyInstances(doc, BuiltInCategory.OST_MechanicalEquipment, 13);
        foreach (FamilyInstance fi in conns)
        {
          // check edge domain
          CRevElement rvtConn = new CRevElement(fi);
          // Only nodes in this feature's domain are counted, so HVAC and piping links keep
          // separate id ranges.
          if (rvtConn.endConnectors.hasDomain(domain))
          {
            if (CElementParameters.tryGetValue(fi, CSharedParamId.LinkId, out string paramVal) 
              && !string.IsNullOrEmpty(paramVal))
            {
              // Link ids are stored as strings. Values that are not numbers, or that are too
              // large, are logged and left out instead of stopping the scan.
              try
              {
                int id = Convert.ToInt32(paramVal);
                set.Add(id);
              }
              catch (System.OverflowException)
              {
                MTrace.WriteLine(MTrace.Error, "Integer conversion failes. Too big value");
              }
              catch (System.FormatException)
              {
                MTrace.WriteLine(MTrace.Error, "Integer conversion failes. Value is not number.");
              }
            }
          }
        }
      }
      return set;
    }
    public override bool Do()
    {
      // Only one link window may be open at a time. staticLinkWnd is static, so this check covers
      // all instances, and OnClosed clears it.
      if (staticLinkWnd != null)
      {
        return false;
      }
      // fetch used node ids
      oldNodeLinkIds = GetUsedNodeIds(UIApp);

      // select connectors
      List<CRevConnector> connectors = SelectConnectors();
      // check if selection is canceled
      if (connectors == null)
      {
        return false;
      }

      // get linked element list
      List<LinkedElementPairItemVM> linkedItemList = GetLinkedElementList(connectors);
      CreateConnectionNodeLinkVM vm = new CreateConnectionNodeLinkVM(UIApp, linkedItemList, oldNodeLinkIds, domain);
      
      ConnectionNodeLinkWindow wnd = new ConnectionNodeLinkWindow();
      wnd.EditCellAction = (int cellIndex, object obj) => {
        // if already in edit process, we quit
        if (vm.IsEdited)
        {
          return;
        }

        LinkedElementPairItemVM pair = (LinkedElementPairItemVM)obj;
        // Cell 0 edits the first end of the pair. Any other index edits the second end.
        if (cellIndex == 0)
        {
          vm.EditLink(pair.FirstLinkItem);
        }
        else
        {
          vm.EditLink(pair.SecondLinkItem);
        }
      };
      staticLinkWnd = wnd;
      wnd.Closed += OnClosed;
      Welvidor.WPFAPI.Views.Utils.WindowManager.Instance.ShowModelessWindow(wnd, CreateDefaultWindowConfiguration(vm));
      // Blocks until the modeless window closes, so ModelessDialogResult is read only after the
      // user has finished.
      CRevUtil.waitForWindow(wnd);
      bool userSelection = wnd.ModelessDialogResult;
      if (!userSelection)
      {
        return false;
      }
      return true;
    }
    private void OnClosed(object sender, EventArgs e)
    {
      staticLinkWnd = null;
    }
    /// <summary>
    /// Pairs connectors to connector pair list.
    /// </summary>
    /// <param name="connectors">List of connectors to be paired.</param>
    /// <returns>Returns list of paired connectors.</returns>
    List<LinkedElementPairItemVM> GetLinkedElementList(List<CRevConnector> connectors)
    {
      List<LinkedElementPairItemVM> pairedList = new List<LinkedElementPairItemVM>();
      ISet<int> proposedLinkIds = new HashSet<int>(oldNodeLinkIds);
      
      // make pair unknown element
      for (int i = 0; i < connectors.Count; i++)
      {
        LinkedElementPairItemVM item = new LinkedElementPairItemVM();
        item.FirstLinkItem = new LinkedElementItemVM(connectors[i]);
        // Each proposed id is recorded in a local copy of the used ids, so every connector picked
        // in one run gets a distinct proposed link id.
        int nextFreeLinkId = ConnectionNodeLink.FetchNextFreeId(proposedLinkIds);
        proposedLinkIds.Add(nextFreeLinkId);
        item.FirstLinkItem.ParameterLinkId = nextFreeLinkId.ToString();
        item.FirstLinkItem.Comments = string.Empty;
        item.SecondLinkItem = new LinkedElementItemVM();
        item.SecondLinkItem.Comments = string.Empty;
        item.SetCellStatus(LinkedCellStatus.linkElement);
        pairedList.Add(item);
      }

      return pairedList;
    }

    /// <summary>
    /// Selects connection nodes from active document.
    /// </summary>
    /// <returns>Returns selected connectors, or null if selection was canceled.</returns>
    List<CRevConnector> SelectConnectors()
    {
      using MTraceFunc trace = new MTraceFunc(MethodBase.GetCurrentMethod());

      CRevSelection sel = new CRevSelection(UIApp.ActiveUIDocument);
      // Symbols of connection node
      CRevCategoryFilterRule category = new CRevCategoryFilterRule();
      
      // The HVAC domain is handled with ducts here, and any other domain with pipes.
      if (domain != Domain.DomainHvac)
      {
        category.addCondition(BuiltInCategory.OST_PipeCurves);
      }
      else
      {
        category.addCondition(BuiltInCategory.OST_DuctCurves);
      }
      sel.filter.addRule(category);

      // Connector filter
      CRevConnectorCountFilterRule cnt = new CRevConnectorCountFilterRule(1, CRevConnectionState.OPEN);
      // Preselected elements must have exactly one open end, so firstOpenConnector always picks
      // the intended end. When picking interactively this is relaxed to "at least one", because
      // the click point chooses the nearest open end.
      cnt.matchExactly = true;
      sel.filter.addRule(cnt);

      // Filter that excludes elements with oval shape.
      CRevElementShapeFilterRule oppositeShapeRule = new CRevElementShapeFilterRule(ConnectorProfileType.Oval);
      oppositeShapeRule.inversed = true;
      oppositeShapeRule.handleOvalAsRectangular = false;
      sel.filter.addRule(oppositeShapeRule);

      List<CRevConnector> connectors = new List<CRevConnector>();

      List<Element> preselected = new List<Element>();
      sel.checkPreSelection(preselected);
      Element selelement = null;
      if (preselected.Count == 0)
      {
        cnt.matchExactly = false;
        XYZ pt = null;
        Reference refOut = null;
        if (domain != Domain.DomainHvac)
        {
          sel.statusBarTip = CRevString.localStr(LangItem.id_m_link_select_pipe_open_end, "Select pipe which contains at least one open end.");
        }
        else
        {
          sel.statusBarTip = CRevString.localStr(LangItem.id_m_link_select_duct_open_end, "Select duct which contains at least one open end");
        }
        selelement = sel.selectElementSmart(ref pt, ref refOut);
        if (selelement == null)
        {
          return null;
        }
        CRevElement elem = new CRevElement(selelement);
        CRevConnector end = elem.endConnectors.nearestOpenConnector(pt);
        connectors.Add(end);
      }
      else
      {
        foreach (Element selectedElement in preselected)
        {
          CRevElement elem = new CRevElement(selectedElement);
          CRevConnector end = elem.endConnectors.firstOpenConnector();
          connectors.Add(end);
        }
      }
      // return selected connectors
      return connectors;
    }
  }
}
