/*
 * Lets the user review and maintain electrical connection nodes: family instances that pair an
 * electrical connector on a mechanical element with a matching electrical fixture or device. Do
 * gathers node instances and end-type electrical connectors from the host project and every loaded
 * link, then builds one view model per stored dataset template and one per node or unmatched
 * connector. All of this happens inside a transaction group. A window takes callbacks for zooming,
 * applying, updating and showing a node. ApplyToProject then creates, replaces, deletes, moves or
 * refreshes nodes according to each node's status flags, creating node families from a template
 * file when needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Electrical;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitAPI.Parameter;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using Image = System.Drawing.Image;
using Transaction = Autodesk.Revit.DB.Transaction;
using Window = System.Windows.Window;


namespace Welvidor.BelviLix.Features.Electrical
{
  /// <summary>
  /// The lists and the linked-document dictionary are filled once by CollectElements and then read
  /// by the view-model builders, the zoom handler and the apply step, so every callback sees the
  /// same snapshot taken when the feature started.
  /// </summary>
  public class ManageElecConnNodes : GuiFeatureImplementationBase, IDisposable
  {
    /// <summary>
    /// Set by ShowMainDialog. ApplyToProject reads it to disable the window, so apply must not run
    /// before the dialog exists.
    /// </summary>
    private ManageElecConnNodesWindowVM mainVm;
    private ManageElecConnNodesWindow   mainWindow;

    /// <summary>
    /// Provides every dataset lookup (template names, matching, parameter values and symbol paths)
    /// for the host document passed in the constructor.
    /// </summary>
    private CRevElecConnNodeDataProvider        nodeDataProvider;
    /// <summary>
    /// Keyed by the UniqueId of each Revit link instance. The value is null when the link document
    /// is not loaded, and such entries are still kept.
    /// </summary>
    private Dictionary<string, Document>        linkedDocuments;
    /// <summary>
    /// Each tuple is (owner element UniqueId, connector Id, connector). The first two items are
    /// what a node's settings store to identify its linked connector.
    /// </summary>
    private List<Tuple<string, int, CRevConnector>>  connectors;
    private List<FamilyInstance>                nodeInstances;

    /// <summary>
    /// The timer and the two fields below carry a pending zoom request from ZoomToElement to
    /// ZoomToElementHandler. Both fields are non-null only while a request is waiting.
    /// </summary>
    private DispatcherTimer zoomTimer;
    private string          zoomElemUniqueId;
    private ElementId       zoomViewId;

    /// <summary>
    /// Both identifiers are random GUIDs created once per process. They are used as window
    /// configuration keys, not as persistent data.
    /// </summary>
    private static readonly string MainVmId = System.Guid.NewGuid().ToString();
    private static readonly string ShowNodeVmId = System.Guid.NewGuid().ToString();


    /// <summary>
    /// Builds empty containers only. Nothing is collected from the model until Do runs.
    /// </summary>
    public ManageElecConnNodes(UIApplication uiApp)
    : base(uiApp)
    {
      nodeDataProvider = new CRevElecConnNodeDataProvider(Document);
      linkedDocuments = new Dictionary<string, Document>();
      connectors = new List<Tuple<string, int, CRevConnector>>();
      nodeInstances = new List<FamilyInstance>();
      zoomTimer = new DispatcherTimer();
      // A 1 ms interval makes the handler fire on the first dispatcher pass after ZoomToElement
      // returns.
      zoomTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
      zoomTimer.Tick += ZoomToElementHandler;
      zoomElemUniqueId = null;
      zoomViewId = null;
    }


    /// <summary>
    /// Unhooks the timer handler and disposes the main view model if the dialog was ever shown. The
    /// timer itself is not stopped here.
    /// </summary>
    public virtual void Dispose()
    {
      if (zoomTimer != null)
        zoomTimer.Tick -= ZoomToElementHandler;
      if (mainVm != null)
        mainVm.Dispose();
    }


    public override string MainVMIdentifier
    {
      get { return MainVmId; }
    }


    /// <summary>
    /// Returns false, without assimilating, when collection or view-model creation fails. Disposing
    /// a started TransactionGroup rolls it back, so nothing from a failed run stays in the undo
    /// history.
    /// </summary>
    public override bool Do()
    {
      using (var trace = new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        using (var transGroup = new TransactionGroup(Document))
        {
          transGroup.Start(CRevString.localStr(69628, "Connections to Mechanical"));

          // Fails only when the host and its links together give neither a node instance nor an
          // electrical end connector.
          if (!CollectElements())
          {
            // No connection nodes or host objects found in the project
            CRevUIUtils.errMsg(69637, "Project does not contain any connection nodes or valid host objects for the connection nodes.");
            return false;
          }

          List<ElecConnNodeTemplateVM>  nodeTemplateVMs = new List<ElecConnNodeTemplateVM>();
          if (!CreateNodeTemplateVMs(ref nodeTemplateVMs))
          {
            // Initialization of connection node data failed
            CRevUIUtils.errMsg(69639, "Initialization of connection node data failed.");
            return false;
          }

          List<ElecConnNodeVM>  nodeVMs = new List<ElecConnNodeVM>();
          if (!CreateNodeVMs(ref nodeVMs))
          {
            // Initialization of connection node data failed
            CRevUIUtils.errMsg(69639, "Initialization of connection node data failed.");
            return false;
          }

          // ShowMainDialog returns true in every shown path, so the group is assimilated into one
          // undo entry once the window call returns.
          if (ShowMainDialog(nodeTemplateVMs, nodeVMs))
          {
            transGroup.Assimilate();
            return true;
          }
        }

        return false;
      }
    }


    /// <summary>
    /// The view model receives the zoom, apply and update methods as delegates, and the window
    /// receives the dataset dialog and ShowNode as callbacks. All user actions come back into this
    /// class through these delegates.
    /// </summary>
    private bool ShowMainDialog(List<ElecConnNodeTemplateVM> nodeTemplateVMs, List<ElecConnNodeVM> nodeVMs)
    {
      using (var trace = new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        var projectNameList = CreateProjectNameList();
        var viewList = CreateRevitViewList();
        mainVm = new ManageElecConnNodesWindowVM(
          projectNameList, viewList, nodeTemplateVMs, nodeVMs,
          ZoomToElement, ApplyToProject, UpdateNodeFromDataset);

        Func<IntPtr, object, int> showDatasetDialog = ShowDatasetDialog;
        mainWindow = new ManageElecConnNodesWindow(showDatasetDialog);

        mainWindow.ExternalUICallback = ShowNode;

        WindowManager.Instance.ShowWindow(mainWindow, CreateDefaultWindowConfiguration(mainVm));
        return true;
      }
    }


    /// <summary>
    /// Keeps only visible parameters whose type is not Image, then sorts them with the items' own
    /// ordering.
    /// </summary>
    private List<ParameterAndValueItemVM> CreateParamItems(ParameterSet paramSet)
    {
      List<ParameterAndValueItemVM> items = new List<ParameterAndValueItemVM>();
      foreach (object obj in paramSet)
      {
        Autodesk.Revit.DB.Parameter param = obj as Autodesk.Revit.DB.Parameter;
        if (param != null)
        {
          if (param.Definition.Definition_ParameterType() != FParameterType.GetId("Image") && param.IsVisible)
            items.Add(new ParameterAndValueItemVM(param));
        }
      }

      items.Sort();
      return items;
    }

    /// <summary>
    /// The elements list sets the preview's section box, so the preview frames the node, its host
    /// and the marker shape that ShowNode added.
    /// </summary>
    private void ShowNodeDialog(FamilyInstance hostElement, List<Element> elements)
    {
      using (var trace = new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        if (hostElement == null)
          throw new ArgumentNullException("hostElement");

        if (elements == null)
          throw new ArgumentNullException("elements");

        List<ParameterAndValueItemVM> instanceParams = CreateParamItems(hostElement.Parameters);
        List<ParameterAndValueItemVM> typeParams = CreateParamItems(hostElement.Symbol.Parameters);

        CRevDocument logic = CRevDocument.get(hostElement.Document);
        // Registers the host's category with the document's virtual data before the preview image
        // is loaded for that element.
        logic.virtualData.addCategory(hostElement.Category.Id.GetCategoryValue());

        CRevDetailedElement crevElement = new CRevDetailedElement(hostElement);
        Image img = logic.projectImageManager.loadPreviewImage(crevElement.PartTypeQpd, crevElement.productId,
                                                               "",
                                                               crevElement.isBelvilixProduct(), hostElement.Symbol);

        ShowElecConnNodeVM vm = new ShowElecConnNodeVM(instanceParams, typeParams, hostElement.Symbol.FamilyName,
                                                       hostElement.Symbol.Name, img);
        ShowElecConnNodeWindow showNodeWindow = new ShowElecConnNodeWindow();

        using (var previewControl = new CRevPreviewControl(UiDocument.Document, showNodeWindow, vm.PreviewVm))
        {
          previewControl.createTemporary3DView();

          using (var viewTransaction = new Transaction(Document, "Show node"))
          {
            viewTransaction.Start();

            // All projects contain a 3D View.
            previewControl.createViewList(UiDocument.Document.ViewInstances(BuiltInCategory.OST_Views, ViewType.ThreeD));
            previewControl.sectionBoxElements.Clear();
            // Widens the section box around the listed elements by this tolerance so they are not
            // clipped at its edges.
            previewControl.toleranceOffset = 3000.0;
            previewControl.sectionBoxElements.AddRange(elements);
            vm.PreviewVm.ViewChanged += previewControl.onViewChanged;
            previewControl.updateView();
            WindowManager.Instance.ShowWindow(showNodeWindow, WindowConfiguration.Create(vm, ShowNodeVmId));
          }
        }
      }
    }

    /// <summary>
    /// The host title is always first, followed by loaded link titles in dictionary order. Unloaded
    /// links, which have null documents, are left out.
    /// </summary>
    private List<string> CreateProjectNameList()
    {
      List<string> projectNameList = new List<string>();

      projectNameList.Add(Document.Title);
      foreach (KeyValuePair<string, Document> item in linkedDocuments)
      {
        if (item.Value != null)
        {
          projectNameList.Add(item.Value.Title);
        }
      }

      return projectNameList;
    }


    /// <summary>
    /// Offers floor plans, then ceiling plans, then 3D views as zoom targets. Other view types are
    /// not listed.
    /// </summary>
    private List<View> CreateRevitViewList()
    {
      List<View> viewList = Document.ViewInstances(BuiltInCategory.OST_Views, ViewType.FloorPlan);
      viewList.AddRange(Document.ViewInstances(BuiltInCategory.OST_Views, ViewType.CeilingPlan));
      viewList.AddRange(Document.ViewInstances(BuiltInCategory.OST_Views, ViewType.ThreeD));
      return viewList;
    }


    /// <summary>
    /// A failure to read the template names still returns true with an empty list, so a dataset
    /// without templates does not block the feature. A failure to initialise any single template
    /// returns false and aborts Do.
    /// </summary>
    private bool CreateNodeTemplateVMs(ref List<ElecConnNodeTemplateVM> nodeTemplateVMs)
    {
      nodeTemplateVMs.Clear();

      List<string> rfaNames = new List<string>();
      if (!nodeDataProvider.getNodeRfaNames(ref rfaNames))
        return true;

      foreach (string rfaName in rfaNames)
      {
        IElecConnNodeData nodeData = new ElecConnNodeTemplate();
        if (!nodeDataProvider.initNodeDataFromDataset(rfaName, ref nodeData))
          return false;

        nodeTemplateVMs.Add(new ElecConnNodeTemplateVM(
            nodeData.UserCode,
            nodeData.Description,
            nodeData.Name,
            nodeData.DefaultSystem,
            nodeData.SymbolImage,
            (int)nodeData.SystemClassification,
            nodeData.RfaName));
      }

      return true;
    }


    /// <summary>
    /// Builds view models in two passes. The first pass handles existing node instances. The second
    /// adds a candidate node for each collected connector that no existing node points at, so every
    /// connector appears exactly once. The method always returns true.
    /// </summary>
    private bool CreateNodeVMs(ref List<ElecConnNodeVM> nodeVMs)
    {
      nodeVMs.Clear();

      List<CRevConnector> connectorsWithNode = new List<CRevConnector>();

      foreach (FamilyInstance node in nodeInstances)
      {
        CRevConnector attachedConnector = null;
        // A node whose stored link no longer matches any collected connector is still listed,
        // built without a connector, so InitStatus can flag it.
        bool hasMatchingConnector = GetLinkedConnector(node, ref attachedConnector);

        ElecConnNode connNode = hasMatchingConnector ? new ElecConnNode(node, attachedConnector) : new ElecConnNode(node);
        IElecConnNodeData nodeData = connNode;
        CRevResultMessage resultMessage = CRevResultMessage.empty;

        // Parameter values are read from the placed instance. Any message from this step becomes
        // the row's initial result.
        nodeDataProvider.initNodeDataFromProject(node, ref nodeData, ref resultMessage);

        connNode.InitStatus(linkedDocuments);
        ElecConnNodeVM nodeVM = new ElecConnNodeVM(connNode);
        nodeVM.Result = resultMessage;
        nodeVMs.Add(nodeVM);

        if (hasMatchingConnector)
          connectorsWithNode.Add(attachedConnector);
      }

      // Add elements with mechanical connectors to the list
      foreach (var connectorSet in connectors)
      {
        CRevConnector connector = connectorSet.Item3;
        // The matched connectors are the same objects taken from the connectors list, so this
        // check finds them.
        if (!connectorsWithNode.Contains(connector))
        {
          ElecConnNode connNode = null;

          string rfaName = string.Empty;
          // When the dataset has a node matching this connector, its data fills the new node.
          // Otherwise the node keeps only what the connector constructor sets.
          bool hasMatchingNode = nodeDataProvider.findMatchingNode(connector, ref rfaName);
          if (hasMatchingNode)
          {
            connNode = new ElecConnNode(Document, connector);
            IElecConnNodeData nodeData = connNode;
            nodeDataProvider.initNodeDataFromDataset(rfaName, ref nodeData);
          }
          else
          {
            connNode = new ElecConnNode(Document, connector);
          }

          connNode.InitStatus(linkedDocuments);
          nodeVMs.Add(new ElecConnNodeVM(connNode));
        }
      }

      return true;
    }


    /// <summary>
    /// Runs every requested change inside one transaction, with a progress bar sized 0 to count+1.
    /// A node that fails gets an error result and the loop moves on to the next node. The
    /// transaction is committed after the loop, so successful nodes are kept even when others fail.
    /// </summary>
    private void ApplyToProject(List<ElecConnNodeVM> nodeVMs)
    {
      using (var trace = new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        if (nodeVMs == null)
        {
          MTrace.WriteLine(MTrace.Note, "nodes list is null");
          return;
        }

        try
        {
          // The finally block re-enables the window even if an exception escapes the loop.
          mainVm.IsEnabled = false;
          using (var progress = new CProgressBarWithDelay())
          {
            WindowInteropHelper helper = new WindowInteropHelper(mainWindow);
            progress.setOwner(new WindowWrapper(helper.Handle));
            progress.start(0, 1 + nodeVMs.Count,
                           CRevString.localStr(69628, "Connections to Mechanical"),
                           CRevString.localStr(69643, "Updating project..."),
                           false, 2, 60);

            DocumentTagContainer tagContainer = new DocumentTagContainer(Document);
            // Duplicate-instance warnings are suppressed while the transaction runs, so an
            // instance placed where another one of the same type already stands does not raise
            // that warning.
            using (new CRevDisableWarningHandler(Document.Application, BuiltInFailures.OverlapFailures.DuplicateInstances))
            {
              using (var trans = new CRevTransaction(Document, "Update project"))
              {
                trans.Start();
                foreach (var nodeVM in nodeVMs)
                {
                  progress.step();
                  ElecConnNode node      = nodeVM.Attachment;
                  bool         success   = true;
                  // The old instance id is captured before any creation, because a Replace needs
                  // it after the new instance exists. It is 0 when the node has no placed instance
                  // yet.
                  long         nodeId    = node.NodeInstance != null ? node.NodeInstance.Id.GetValue() : 0;
                  ElectricalSystem circuit = node.Circuit;

                  // Create new node instance
                  ElementId newNodeId = null;
                  // Example: flags Create only creates an instance and then skip to the success
                  // message. Flags Replace|HostMoved create a new instance and run the replace
                  // block, while the move block is skipped because Replace is set.
                  if (node.StatusFlags.HasFlag(ElecConnNodeStatus.Create) ||
                      node.StatusFlags.HasFlag(ElecConnNodeStatus.Replace))
                  {
                    CRevResultMessage resultMessage = CRevResultMessage.empty;
                    success = CreateNodeInstance(nodeVM.Attachment, out newNodeId, ref resultMessage);

                    if (!success)
                    {
                      nodeVM.Result = resultMessage;
                      continue;
                    }
                  }

                  // Replace node with a new one
                  if (node.StatusFlags.HasFlag(ElecConnNodeStatus.Replace))
                  {
                    // Regenerates so the new instance is usable before its parameters are copied,
                    // and again afterwards before it joins the circuit and takes over the wires.
                    Document.Regenerate();

                    CRevElement oldNode = new CRevElement(Document, nodeId.Create());
                    CRevElement newNode = new CRevElement(Document, newNodeId);

                    CopyParameterValues(oldNode, newNode);

                    Document.Regenerate();

                    // The circuit was read from the node before any change. node.NodeInstance is
                    // added to it.
                    if (circuit != null)
                    {
                      ElementSet nodeSet = new ElementSet();
                      nodeSet.Insert(node.NodeInstance);

                      circuit.AddToCircuit(nodeSet);
                    }

                    CRevElementWireUpdater updater = new CRevElementWireUpdater(oldNode);
                    success = updater.reconnectWiresToOtherElement(newNode);
                    if (!success)
                    {
                      nodeVM.Result = new CRevResultMessage("Could not connect wires to new node", 69667,
                                                            CRevResultMessage.ResultType.Error);
                      continue;
                    }

                    // Tags are collected from the old node id before that node is deleted. Each
                    // one is then recreated on the new instance, and the first failure stops the
                    // tag loop.
                    List<TagInfo> tagInfos = tagContainer.CollectTagInfos(new List<ElementId>{nodeId.Create()});
                    if (tagInfos.Count > 0)
                    {
                      foreach (TagInfo info in tagInfos)
                      {
                        success = tagContainer.RecreateElementTag(newNodeId, info);
                        if (!success)
                        {
                          nodeVM.Result = new CRevResultMessage("Could not restore tag", 69669,
                                                                CRevResultMessage.ResultType.Error);
                          break;
                        }
                      }

                      if (!success)
                        continue;
                    }

                    // The old node is removed last, only after circuit, wires and tags have been
                    // moved over. An empty delete result is treated as failure.
                    ICollection<ElementId> deletedElements = Document.Delete(nodeId.Create());
                    if (deletedElements == null || deletedElements.Count == 0)
                    {
                      nodeVM.Result = new CRevResultMessage("Could not delete node", 69642,
                                                            CRevResultMessage.ResultType.Error);
                      continue;
                    }
                  }

                  // Delete node instance
                  else if (node.StatusFlags.HasFlag(ElecConnNodeStatus.HostMissing) ||
                      node.StatusFlags.HasFlag(ElecConnNodeStatus.DocumentNotLoaded) ||
                      node.StatusFlags.HasFlag(ElecConnNodeStatus.InvalidData))
                  {
                    success = node.DeleteNode();
                    if (!success)
                    {
                      nodeVM.Result = new CRevResultMessage("Could not delete node", 69642,
                                                            CRevResultMessage.ResultType.Error);
                      continue;
                    }
                  }

                  // Move node
                  if (node.StatusFlags.HasFlag(ElecConnNodeStatus.HostMoved) &&
                      !node.StatusFlags.HasFlag(ElecConnNodeStatus.Replace))
                  {
                    success = node.MoveNode();
                    if (!success)
                    {
                      nodeVM.Result = new CRevResultMessage("Could not move node", 69640,
                                                            CRevResultMessage.ResultType.Error);
                      continue;
                    }
                  }

                  // Update node instance
                  if (node.StatusFlags.HasFlag(ElecConnNodeStatus.HostUpdated) &&
                      !node.StatusFlags.HasFlag(ElecConnNodeStatus.Replace))
                  {
                    // The return value is not checked, so this step cannot make the node fail.
                    node.CopyParametersFromLinkedElement();
                  }

                  // Operation success
                  if (success)
                  {
                    nodeVM.Result = new CRevResultMessage("Action completed successfully", 69636,
                                                          CRevResultMessage.ResultType.Done);
                  }
                }

                trans.Commit();
              }
            }

            progress.stop();
          }
        }
        finally
        {
          mainVm.IsEnabled = true;
        }
      }
    }


    // Copy parameter values from one node to another
    private void CopyParameterValues(CRevElement nodeFrom, CRevElement nodeTo)
    {
      // Copy parameter values
      nodeTo.Parameters.copyValueFrom(CParamId.DBRtypeQuotePrice, nodeFrom.element);
      // Copies a fixed set of pricing, catalog, description, symbol and comment values from the
      // old node to its replacement. Values of other parameters are not carried over.
      nodeTo.Parameters.copyValueFrom(CParamId.DBRtypeVolumePricing, nodeFrom.element);
      nodeTo.Parameters.copyValueFrom(CParamId.DBRtypeArticleNumber, nodeFrom.element);

      nodeTo.Parameters.copyValueFrom(CSharedParamId.RBPtypeCatalogDescrSE, nodeFrom.element);
      nodeTo.Parameters.copyValueFrom(CSharedParamId.RBPtypeDescrSE, nodeFrom.element);

      nodeTo.Parameters.copyValueFrom(CSharedParamId.RBPtypeManufacturerText, nodeFrom.element);
      nodeTo.Parameters.copyValueFrom(CSharedParamId.RBPtypeCatalogAbbreviation, nodeFrom.element);

      nodeTo.Parameters.copyValueFrom(CSharedParamId.RBPtypeModelYear, nodeFrom.element);
      nodeTo.Parameters.copyValueFrom(CSharedParamId.RBPtypeCatalogItemReference, nodeFrom.element);
      nodeTo.Parameters.copyValueFrom(CSharedParamId.RBPcnSymbol, nodeFrom.element);
      nodeTo.Parameters.copyValueFrom(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, nodeFrom.element);
    }


    /// <summary>
    /// Runs on the timer tick that ZoomToElement started. If the id belongs to a connector owner,
    /// including one in a linked document, it zooms using that owner's document. Otherwise it looks
    /// the id up in the host document. The timer is stopped and the request cleared afterwards, so
    /// each request zooms once.
    /// </summary>
    private void ZoomToElementHandler(object sender, EventArgs e)
    {
      using (var trace = new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        if (zoomElemUniqueId != null && zoomViewId != null)
        {
          UIDocument uiDoc = new UIDocument(Document);
          CRevView crevView = new CRevView(Document, zoomViewId);
          UIView view = crevView.uiView(uiDoc);

          var attachedConnectorTuple = connectors
            .Where(x => x.Item1.Equals(zoomElemUniqueId))
            .FirstOrDefault();

          // First check if the provided id is linked to an connector.
          if (attachedConnectorTuple != null)
          {
            // The zoom uses the connector owner's own document and element id, so elements inside
            // links can be targeted.
            CRevView.zoomToElement(attachedConnectorTuple.Item3.owner.Document, view, attachedConnectorTuple.Item3.owner.Id);
          }
          else
          {
            Element element = Document.GetElement(zoomElemUniqueId);
            if (element != null)
              CRevView.zoomToElement(Document, view, element.Id);
          }

          zoomTimer.Stop();
          zoomElemUniqueId = null;
          zoomViewId = null;
        }
      }
    }


    /// <summary>
    /// Activates the view now and stores the target, leaving the zoom to the timer handler. The
    /// zoom therefore runs on a later dispatcher pass, after activation. A view id of 0 or a null
    /// element id is ignored.
    /// </summary>
    private void ZoomToElement(long viewId, string elemUniqueId)
    {
      using (var trace = new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        if (viewId != 0 && elemUniqueId != null)
        {
          UIDocument uiDoc = new UIDocument(Document);
          CRevView crevView = new CRevView(Document, viewId.Create());
          crevView.activateView(uiDoc);
          zoomElemUniqueId = elemUniqueId;
          zoomViewId = viewId.Create();
          zoomTimer.Start();
        }
      }
    }


    /// <summary>
    /// Overwrites the node's data with the chosen dataset entry, clears its previous result and
    /// recomputes its status flags against the linked documents. The return value of the dataset
    /// init is ignored.
    /// </summary>
    private void UpdateNodeFromDataset(ElecConnNodeVM nodeVM, string symbolRfaName)
    {
      using (var trace = new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        if (nodeVM == null)
        {
          MTrace.WriteLine(MTrace.Note, "node is null");
          return;
        }

        IElecConnNodeData nodeData = nodeVM.Attachment;
        nodeDataProvider.initNodeDataFromDataset(symbolRfaName, ref nodeData);
        nodeVM.Result = CRevResultMessage.empty;
        nodeVM.Attachment.InitStatus(linkedDocuments);
      }
    }


    /// <summary>
    /// Returns 0 when the user picked a dataset entry and it loaded, writing a new template view
    /// model back into the action object. Returns -1 otherwise. An existing node's name is passed
    /// in as the starting selection.
    /// </summary>
    private int ShowDatasetDialog(IntPtr owner, object param)
    {
      ElecConnNodeSelectionAction action = param as ElecConnNodeSelectionAction;
      if (action != null)
      {
        string rfaName = string.Empty;
        if (action.NodeVM != null)
        {
          rfaName = action.NodeVM.RfaName ?? string.Empty;
        }

        if (nodeDataProvider.showDatasetProperties(owner, action.CreateNew, action.SystemClassification, ref rfaName))
        {
          // Rfa name found 
          IElecConnNodeData nodeData = new ElecConnNodeTemplate();
          if (!nodeDataProvider.initNodeDataFromDataset(rfaName, ref nodeData))
            return -1;

          action.NodeVM = new ElecConnNodeTemplateVM(
              nodeData.UserCode,
              nodeData.Description,
              nodeData.Name,
              nodeData.DefaultSystem,
              nodeData.SymbolImage,
              (int)nodeData.SystemClassification,
              nodeData.RfaName);
          return 0;
        }
      }

      return -1;
    }


    /// <summary>
    /// Builds a temporary green marker at the node location and opens the detail dialog with node,
    /// host and marker. The surrounding transaction group is never assimilated, so disposing it
    /// after ShowNodeDialog returns rolls back the material and the marker shape. Returns 0 in
    /// every path.
    /// </summary>
    private int ShowNode(IntPtr owner, object param)
    {
      ElecConnNodeVM nodeVM = param as ElecConnNodeVM;

      using (var trace = new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        if (nodeVM == null)
        {
          MTrace.WriteLine(MTrace.Note, "node is null");
          return 0;
        }

        List<Element> elements = new List<Element>();
        ElecConnNode node = nodeVM.Attachment;

        if (node.NodeInstance != null)
        {
          elements.Add(node.NodeInstance);
        }

        if (node.HostInstance != null)
        {
          elements.Add(node.HostInstance);
        }
        else
        {
          // Without a host instance there is nothing to frame, so no dialog is shown.
          MTrace.WriteLine(MTrace.Note, "host instance is null");
          return 0;
        }

        using (TransactionGroup transGroup = new TransactionGroup(Document, "Show node"))
        {
          transGroup.Start();

          using (var transaction = new Transaction(Document, "Show node"))
          {
            transaction.Start();
            ElementId matId = Material.Create(Document, "ElecConnNodeTempMaterial");

            Material mat = Document.GetElement(matId) as Material;
            mat.Color = new Color(0, 255, 0);
            mat.Transparency = 0;

            List<GeometryObject> geomObjects = new List<GeometryObject>();

            // Both the cylinder and the cone are anchored one unit above node.Location. Together
            // they form the marker.
            Cylinder cylinder = new Cylinder(node.Location.Add(new XYZ(0, 0, 1)), XYZ.BasisZ, 0.3, 1.0);
            Solid    sphere   = cylinder.CreateSolid(Document);
            geomObjects.Add(sphere);

            Cone cone = new Cone(node.Location.Add(new XYZ(0, 0, 1)), XYZ.BasisZ.Negate(), 0.5, 1.0);
            Solid coneSolid = cone.CreateSolid();
            geomObjects.Add(coneSolid);

            BuiltInCategory category = node.Category.Id.GetCategoryValue();
            // The shape is created in the node's own category.
            var directShape = DirectShape.CreateElement(Document, new ElementId(category));
            directShape.ApplicationId = "tempAppId";
            directShape.ApplicationDataId = "tempAppDataId";
            directShape.SetShape(geomObjects);
            Document.Regenerate();

            Options opt = new Options();
            GeometryElement geomElem = directShape.get_Geometry(opt);

            foreach (GeometryObject geomObj in geomElem)
            {
              if (geomObj is Solid)
              {
                Solid solid = geomObj as Solid;
                foreach (Face face in solid.Faces)
                {
                  // Paints only faces that are not painted yet, giving every face of the marker
                  // the new green material.
                  if (!Document.IsPainted(directShape.Id, face))
                    Document.Paint(directShape.Id, face, matId);
                }
              }
            }

            transaction.Commit();
            elements.Add(directShape);
            ShowNodeDialog(node.HostInstance, elements);
          }
        }
      }

      return 0;
    }


    /// <summary>
    /// Matches the node's stored linked element UniqueId and connector id against the collected
    /// connectors. A node with empty settings never matches.
    /// </summary>
    private bool GetLinkedConnector(FamilyInstance nodeInstance, ref CRevConnector linkedConnector)
    {
      ElecConnNodeSettings nodeSettings = new ElecConnNodeSettings(nodeInstance);
      if (nodeSettings.IsEmpty)
        return false;

      Tuple<string, int, CRevConnector> elem = connectors.Find(c => c.Item1.Equals(nodeSettings.LinkedElementId) && c.Item2 == nodeSettings.LinkedConnectorId);

      if (elem != null)
      {
        linkedConnector = elem.Item3;
        return true;
      }

      return false;
    }


    /// <summary>
    /// Refills node instances and connectors from the host document. It then adds connectors from
    /// each loaded link and records every link instance in linkedDocuments.
    /// </summary>
    private bool CollectElements()
    {
      // Collect current document elements

      nodeInstances.Clear();
      GetNodeInstances(Document, ref nodeInstances);

      connectors.Clear();
      GetConnectorsFromMechanicalObjects(Document, ref connectors);

      // Collect linked elements

      Dictionary<string, Document> linkedDocs = new Dictionary<string, Document>();

      if (GetLinkedDocuments(ref linkedDocs))
      {
        foreach (var pair in linkedDocs)
        {
          // Entries are added to the field directly, so a repeated UniqueId key would throw here.
          linkedDocuments.Add(pair.Key, pair.Value);
          if (pair.Value != null)
          {
            // A temporary list is needed because GetConnectorsFromMechanicalObjects clears the
            // list it is given. Passing the shared list would wipe the connectors already
            // collected.
            List<Tuple<string, int, CRevConnector>> tempConnectors = new List<Tuple<string, int, CRevConnector>>();
            if (GetConnectorsFromMechanicalObjects(pair.Value, ref tempConnectors))
            {
              connectors.AddRange(tempConnectors);
            }
          }
        }
      }

      // Test if any elements were found
      if (nodeInstances.Count == 0 && connectors.Count == 0)
      {
        return false;
      }

      return true;
    }


    /// <summary>
    /// Returns false when the project has no link instances. Callers use that to skip link
    /// processing.
    /// </summary>
    private bool GetLinkedDocuments(ref Dictionary<string, Document> linkedDocs)
    {
      linkedDocs.Clear();

      // Collect all revit link instances
      List<Element> linkInstances =
        Document.ElementInstances(BuiltInCategory.OST_RvtLinks);

      // Collect all revit link documents and their filenames
      foreach (Element elem in linkInstances)
      {
        if (elem is RevitLinkInstance)
        {
          RevitLinkInstance rvtLinkInstance = elem as RevitLinkInstance;
          Document rvtLinkDocument = rvtLinkInstance.GetLinkDocument();

          // GetLinkDocument gives null for unloaded links. That null is stored as is.
          linkedDocs.Add(rvtLinkInstance.UniqueId, rvtLinkDocument);
        }
      }

      if (linkedDocs.Count == 0)
      {
        return false;
      }

      return true;
    }


    /// <summary>
    /// Selects electrical fixtures and communication devices whose type parameter for object type
    /// equals Non2DObject. This is the same value AddParamsToFamily writes into generated node
    /// families, so generated nodes are found again on the next run.
    /// </summary>
    private bool GetNodeInstances(Document document, ref List<FamilyInstance> nodes)
    {
      nodes.Clear();

      List<BuiltInCategory> builtInCategories = new List<BuiltInCategory>() {BuiltInCategory.OST_ElectricalFixtures,
                                                                             BuiltInCategory.OST_CommunicationDevices
                                                                             };

      List<Element> instances = Document.ElementInstances(builtInCategories);

      foreach (Element element in instances)
      {
        // Skip if not BelviLix non 2D element
        int objectType = (int)MgcObjectTypeValues.NotDefined;

        // Elements without the parameter keep the NotDefined default and are skipped.
        if (CElementParameters.typeParameters(element).tryGetValue(CParamId.DBMbelviLixObjectType, ref objectType) &&
            objectType == (int)MgcObjectTypeValues.Non2DObject)
        {
          nodes.Add(element as FamilyInstance);
        }
      }

      if (nodes.Count == 0)
        return false;

      return true;
    }


    /// <summary>
    /// Keeps only electrical-domain connectors of type End on family instances in the listed
    /// mechanical, plumbing and generic categories. Elements without an MEP model or connector
    /// manager are skipped by the null-conditional chain.
    /// </summary>
    private bool GetConnectorsFromMechanicalObjects(Document document, ref List<Tuple<string, int, CRevConnector>> connectors)
    {
      connectors.Clear();

      List<BuiltInCategory> builtInCategories = new List<BuiltInCategory>(){BuiltInCategory.OST_DuctAccessory,
                                                                            BuiltInCategory.OST_DuctTerminal,
                                                                            BuiltInCategory.OST_DuctFitting,
                                                                            BuiltInCategory.OST_MechanicalEquipment,
                                                                            BuiltInCategory.OST_PipeAccessory,
                                                                            BuiltInCategory.OST_PipeFitting,
                                                                            BuiltInCategory.OST_PlumbingFixtures,
                                                                            BuiltInCategory.OST_Sprinklers,
                                                                            BuiltInCategory.OST_GenericModel,
                                                                            BuiltInCategory.OST_FurnitureSystems,
                                                                            BuiltInCategory.OST_SpecialityEquipment
                                                                            };

      List<Element> instances = document.ElementInstances(builtInCategories);

      foreach (Element instance in instances)
      {
        var inst = instance as FamilyInstance;
        var conSet = inst?.MEPModel?.ConnectorManager?.Connectors;
        if (conSet != null)
        {
          CRevConnectorSet pfConnectors = new CRevConnectorSet(conSet);
          foreach (CRevConnector conn in pfConnectors.connectorsByDomain(Domain.DomainElectrical))
          {
            if (conn.connector.ConnectorType == ConnectorType.End)
              connectors.Add(Tuple.Create(conn.owner.UniqueId, conn.connector.Id, conn));
          }
        }
      }

      if (connectors.Count == 0)
        return false;

      return true;
    }


    /// <summary>
    /// Builds a new node family from the template file. It sets category, name, type and connector
    /// classification, adds parameters, and then either embeds a 2D symbol family or places symbol
    /// geometry in 3D. It loads the family into the project and applies type values. Returns null
    /// on any failure, with a message only for a duplicate family name.
    /// </summary>
    private FamilySymbol CreateNodeFamily(ElecConnNode node, ref CRevResultMessage result)
    {
      string rfaTemplatePath = Path.Combine(Welvidor.BelviLix.Interop.Utils.CRevAppUtils.contentFolder(), "Controls" , "electrical_connection_node_template.rfa");

      CRevFamilyDocument familyDocument = new CRevFamilyDocument(Document, rfaTemplatePath);
      if (!familyDocument.open())
        return null;

      string rfaPath = string.Empty;

      #region Add parameter to family
      using (Transaction trans = new Transaction(familyDocument.document, "Update family"))
      {
        trans.Start();
        familyDocument.document.OwnerFamily.FamilyCategory = node.Category;
        familyDocument.document.OwnerFamily.Name = node.RfaName;
        familyDocument.document.FamilyManager.NewType(node.Name);

        List<Element> connectors = familyDocument.document.Elements(BuiltInCategory.OST_ElecConnections);
        // The template is expected to hold an electrical connector. Only the first one found gets
        // the node's system classification.
        ConnectorElement connector = connectors.FirstOrDefault() as ConnectorElement;

        connector.SystemClassification = node.SystemClassification;

        AddParamsToFamily(familyDocument.document, connector);

        trans.Commit();
      }
      #endregion

      // Format rvt file path
      if (nodeDataProvider.getSymbolRfaPath(node, ref rfaPath))
      {
        familyDocument.loadFamilySymbolToFamily(rfaPath, (int)MgcObjectTypeValues.Non2DObject);
        familyDocument.associateParameters();
        familyDocument.createTwoDInstance();
      }

      else
      {
        GeometryObject obj = nodeDataProvider.placeSymbolTo3DRFA(node, familyDocument.document);
        if (obj == null)
          return null;
      }

      Family family = familyDocument.loadDocumentAndClose();
      if (family == null || family.LookupSymbol() == null)
        return null;

      FamilySymbol returnValue = family.LookupSymbol();

      #region Set type parameter values

      using (Transaction trans = new Transaction(Document, "Set type parameters"))
      {
        trans.Start();

        CMagiProductData productData = new CMagiProductData(family);
        productData.symbolId = node.SymbolId;

        // Set type name first to avoid naming conflict with an existing family
        try
        {
          // Renaming can throw when the project already has a family with that name. Returning
          // inside the using block disposes the uncommitted transaction, which rolls back the
          // type-parameter changes.
          family.Name = node.RfaName;
        }

        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
          result = new CRevResultMessage("Family creation failed. The project already contains a family with the same name.",
                                         69631, CRevResultMessage.ResultType.Error);
          return null;
        }

        if (!nodeDataProvider.applyTypeParameterValues(node, returnValue))
          return null;

        trans.Commit();
      }

      #endregion

      return returnValue;
    }


    /// <summary>
    /// Adds the node's own parameters to the family. Only for ElectricalCircuit connectors, it also
    /// creates shared parameters and binds them to the connector's load, circuit count, pole
    /// configuration, voltage and distribution system.
    /// </summary>
    private void AddParamsToFamily(Document document, ConnectorElement connector)
    {
      #region Add parameters

      CParameterManager paramManager = new CParameterManager(document);
      CParamDefs paramDefs = CParamDefs.instance(document.Application);

      paramManager.addFamilyParameter(paramDefs.definition(CParamId.DBRconnectionAngle));
      paramManager.addFamilyParameter(paramDefs.definition(CParamId.DBRconnectionProtocolText));
      paramManager.addFamilyParameter(paramDefs.definition(CParamId.DBRgenericModelModelsInPart));
      paramManager.addFamilyParameter(paramDefs.definition(CParamId.DBRconnectionHeightFromFloor));
      paramManager.addFamilyParameter(paramDefs.definition(CParamId.DBRconnectionRadialAngle));

      // Electrical Power Branch
      if (connector.SystemClassification == MEPSystemClassification.ElectricalCircuit)
      {
        // Electric capacity
        FamilyParameter power = paramManager.addSharedFamilyParameter(CSharedParamId.DBFpowerCensus, BuiltInCategory.INVALID, (int)MgcObjectTypeValues.Non2DObject);
        document.FamilyManager.AssociateElementParameterToFamilyParameter(
          connector.get_Parameter(BuiltInParameter.RBS_ELEC_APPARENT_LOAD), power);

        // Number of circuits
        FamilyParameter numCircuits = paramManager.addSharedFamilyParameter(CSharedParamId.DBFnumberCircuits, BuiltInCategory.INVALID, (int)MgcObjectTypeValues.Non2DObject);
        document.FamilyManager.AssociateElementParameterToFamilyParameter(
          connector.get_Parameter(BuiltInParameter.RBS_ELEC_NUMBER_OF_CIRCUITS), numCircuits);

        // Pole config
        FamilyParameter poleConfig = paramManager.addSharedFamilyParameter(CSharedParamId.DBFpoleConfig, BuiltInCategory.INVALID, (int)MgcObjectTypeValues.Non2DObject);
        document.FamilyManager.AssociateElementParameterToFamilyParameter(
          connector.get_Parameter(BuiltInParameter.RBS_ELEC_POLE_CONFIGURATION_PARAM), poleConfig);

        // Voltage
        FamilyParameter voltage = paramManager.addSharedFamilyParameter(CSharedParamId.DBFvoltage, BuiltInCategory.INVALID, (int)MgcObjectTypeValues.Non2DObject);
        document.FamilyManager.AssociateElementParameterToFamilyParameter(
          connector.get_Parameter(BuiltInParameter.RBS_ELEC_VOLTAGE), voltage);

        // Distribution system
        FamilyParameter pfSys = paramManager.addSharedFamilyParameter(CSharedParamId.DBFpfSys, BuiltInCategory.INVALID, (int)MgcObjectTypeValues.Non2DObject);

        List<Element> elements = document.ElementInstances(BuiltInCategory.OST_ElectricalDistributionSystemName);
        // The distribution system parameter is bound only when a distribution system named Power
        // exists. Otherwise it is added but left unset and unbound.
        ElementId id = elements.Where(x => x.Name.Equals("Power"))?.FirstOrDefault()?.Id;
        if (id != null)
        {
          document.FamilyManager.Set(pfSys, id);
          document.FamilyManager.AssociateElementParameterToFamilyParameter(
            connector.get_Parameter(BuiltInParameter.RBS_FAMILY_CONTENT_DISTRIBUTION_SYSTEM), pfSys);
        }
      }

      FamilyParameter pfType = paramManager.addFamilyParameter(paramDefs.definition(CParamId.DBMbelviLixPlugInVersion));
      document.FamilyManager.Set(pfType, "2020.1");

      FamilyParameter pfVer = paramManager.addFamilyParameter(paramDefs.definition(CParamId.DBMbelviLixObjectType));
      // This object type value is what GetNodeInstances filters on to recognise nodes.
      document.FamilyManager.Set(pfVer, (int)MgcObjectTypeValues.Non2DObject);

      paramManager.addSharedFamilyParameter(CSharedParamId.DBItypeCatalogPath, BuiltInCategory.INVALID);
      paramManager.addSharedFamilyParameter(CSharedParamId.DBItypeAuthorName, BuiltInCategory.INVALID);

      paramManager.addSharedFamilyParameter(CSharedParamId.RBPtypeCatalogDescrSE, BuiltInCategory.INVALID);
      paramManager.addSharedFamilyParameter(CSharedParamId.RBPtypeCatalogAbbreviation, BuiltInCategory.INVALID);

      paramManager.addSharedFamilyParameter(CSharedParamId.RBPtypeDescrSE, BuiltInCategory.INVALID);
      paramManager.addSharedFamilyParameter(CSharedParamId.RBPcnSymbol, BuiltInCategory.INVALID);

      paramManager.addSharedFamilyParameter(CSharedParamId.RBPconFunction, BuiltInCategory.INVALID);
      paramManager.addSharedFamilyParameter(CSharedParamId.RBPtypeModelName, BuiltInCategory.INVALID);
      paramManager.addSharedFamilyParameter(CSharedParamId.RBPtypeCADObjCode, BuiltInCategory.INVALID);
      paramManager.addSharedFamilyParameter(CSharedParamId.RBPtypeCatalogID, BuiltInCategory.INVALID);
      paramManager.addSharedFamilyParameter(CSharedParamId.RBPtypeManufacturerText, BuiltInCategory.INVALID);

      paramManager.addSharedFamilyParameter(CSharedParamId.DBFobjectProductID, BuiltInCategory.INVALID);
      paramManager.addSharedFamilyParameter(CSharedParamId.DBItypeCatalogSymbol, BuiltInCategory.INVALID);
      #endregion
    }


    /// <summary>
    /// Reuses a family that already matches the node's category and name, and otherwise creates
    /// one. It then places an instance at the node location and level, applies the offset and
    /// instance values, and records the link to the connector. newId stays null on failure.
    /// </summary>
    private bool CreateNodeInstance(ElecConnNode node, out ElementId newId, ref CRevResultMessage result)
    {
      newId = null;
      FamilySymbol symbol = null;
      Family family = Document.Family(node.Category.Id.GetCategoryValue(), node.RfaName);

      if (family != null)
      {
        symbol = family.LookupSymbol();
      }
      else
      {
        // Create family
        Transaction trans = CRevDocument.get(Document).activeTransaction;
        // The active transaction is committed before creating the family and restarted afterwards.
        // Changes made before this point are therefore committed here and not at the caller's
        // final commit.
        trans.Commit();
        // Revit is locking the family file so we must commit the selection transaction
        symbol = CreateNodeFamily(node, ref result);
        trans.Start();
      }

      if (symbol == null)
      {
        // A specific message already set by CreateNodeFamily, such as the duplicate name, is kept.
        // The generic message is used only when none was set.
        if (result.isEmpty)
          result = new CRevResultMessage("Family creation failed", 69630, CRevResultMessage.ResultType.Error);
        return false;
      }

      // Create family instance
      FamilyInstance newNode = Document.NewFamilyInstance(node.Location, symbol, node.Level, StructuralType.NonStructural);

      if (newNode == null)
      {
        result = new CRevResultMessage("Instance creation failed", 69632, CRevResultMessage.ResultType.Error);
        return false;
      }

      // Initialize general type parameters
      double height = node.Location.Z - node.Level.ProjectElevation;
      // The offset is the height of the node above its level. For example, Z 12.0 on a level at
      // elevation 10.0 gives 2.0, in internal units.
      newNode.setValue(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, height);

      // Initialize parameters
      if (!nodeDataProvider.applyInstanceParameterValues(node, newNode))
      {
        result = new CRevResultMessage("Parameter setting failed", 69634, CRevResultMessage.ResultType.Error);
        return false;
      }

      // Store information about the linked element
      node.CreateLink(newNode, linkedDocuments);

      newId = newNode.Id;
      return true;
    }
  }
}
