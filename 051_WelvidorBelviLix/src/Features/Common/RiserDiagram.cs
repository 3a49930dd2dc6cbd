/*
 * Creates a riser or ELV system schematic diagram in the active Revit view from the project's
 * electrical panels. Do stops at once if a detail component already sits at the view origin.
 * Otherwise it shows an options dialog whose view models are pre-filled from settings stored on
 * the active view and in a project data storage element. The dialog choices are copied into a
 * Settings object, and symbols are resolved and activated. One schematic network is built per
 * selected panel, wrapped in decorators, drawn, and each drawn item is linked back to its model
 * element. Symbol setup, drawing and saving of the choices run inside one transaction group, while
 * link and device-group messages collect in a shared result list that is shown as a report.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Electrical;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.Electrical.RiserDiagram;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using Settings = Welvidor.BelviLix.Electrical.RiserDiagram.Settings;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// ShowWindow, SetDrawingSettings, InitSettings and DrawDiagram must run in the order Do uses,
    /// because each of them reads fields that the step before it fills (riserDiagramVM, settings,
    /// symbolSelectionVM, results).
    /// </summary>
    public class RiserDiagram : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Static, so one instance is shared by every RiserDiagram object. ShowWindow replaces it
        /// on each run, and SymbolSelectionClicked creates an empty one if it is still null.
        /// </summary>
        protected static RDSymbolSelectionVM symbolSelectionVM;
        /// <summary>
        /// Drawing options handed to the network builder and decorators. SetDrawingSettings and
        /// InitSettings fill it, and CollectSymbolByProduct gives it a SymbolSettings lazily for
        /// ELV diagrams.
        /// </summary>
        protected readonly Settings settings;
        /// <summary>
        /// Line styles captured at construction. LoadGeneralSettings looks up the stored floor line
        /// style here by unique id (Text2).
        /// </summary>
        protected readonly List<SimpleItemVM> lineStyles;
        /// <summary>
        /// Wire types captured at construction. LoadGeneralSettings looks up the stored wire type
        /// here by unique id (Text2).
        /// </summary>
        protected readonly List<SimpleItemVM> wireTypes;

        /// <summary>
        /// Main dialog view model, created by ShowWindow. Every later step reads it, so none of
        /// them may run before ShowWindow.
        /// </summary>
        protected RiserDiagramVM riserDiagramVM;
        /// <summary>
        /// Copy of the dialog's floor-separation choice taken in SetDrawingSettings. DrawDiagram
        /// reads it to decide whether to add the floor layout decorator.
        /// </summary>
        protected bool seperatePanelsByFloor;
        /// <summary>
        /// Message list shared by device-group updating and link creation. Do recreates it before
        /// either runs and shows it as a report at the end.
        /// </summary>
        protected CRevOperationResult results;

        /// <summary>
        /// Generated once when the type is first used, so every instance returns the same
        /// identifier for the lifetime of the process.
        /// </summary>
        private static readonly string VmId = Guid.NewGuid().ToString();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiApp"></param>
        public RiserDiagram(UIApplication uiApp) : base(uiApp)
        {
            // Each instance gets its own fresh options. Values that SetDrawingSettings sets only
            // conditionally, such as the floor offset, keep whatever the Settings constructor
            // gives.
            settings = new Settings();
            // Both lists are built once here and used only to restore saved selections. ShowWindow
            // builds its own copies for the dialog.
            lineStyles = GetListOfLinestyles();
            wireTypes = FetchWireTypes();
        }

        /// <summary>
        /// Implements GuiFeatureImplementationBase.MainVMIdentifier
        /// </summary>
        public override string MainVMIdentifier
        {
            // Returns the static GUID string, which is identical for every instance.
            get { return VmId; }
        }

        /// <summary>
        /// Get or set does diagram type is ELV diagram
        /// </summary>
        public bool IsELVDiagram { get; set; }

        /// <summary>
        /// Implements GuiFeatureImplementationBase.Do()
        /// </summary>
        /// <returns></returns>
        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                //Check riser diagram
                if (IsRiserDiagramAllredyCreated())
                {
                    // ret picks the localized message id for the ELV or the main riser variant.
                    // The English text passed to localStr is the fallback.
                    int ret = -1;
                    if (IsELVDiagram)
                    {
                        ret = 70515;
                    }
                    else
                    {
                        ret = 70514;
                    }

                    // The same message is traced and then shown to the user with a colon and the
                    // active view name appended, all separated by single spaces.
                    MTrace.WriteLine(MTrace.Note, CRevString.localStr(ret, "The main riser diagram is already found from the view." +
                        "Please remove the existing diagram before making a new one"));

                    CRevUIUtils.errMsg(CommonTxtId.None, string.Format("{0} {1} {2}",
                        CRevString.localStr(ret, "The main riser diagram is already found from the view." +
                        " Please remove the existing diagram before making a new one"), ":",
                        Document.ActiveView.Name));
                    // Nothing in the document has changed at this point, so returning needs no
                    // rollback.
                    return false;
                }

                MTrace.WriteLine(MTrace.Note, "Show options window");

                // The dialog also loads stored settings into the view models. A cancel ends the
                // command before any transaction starts.
                if (!ShowWindow())
                {
                    return false;
                }

                // Created before device-group updating and drawing, because UpdateDeviceGroups and
                // the CreateLink overloads add messages to it.
                results = new CRevOperationResult();
                //Update and Read panel device groups =================================
                var manager = false;
                if (IsELVDiagram)
                {
                    // Only ELV diagrams update device groups, and only when the dialog enabled and
                    // ticked that option (see IsUpdateDeviceGroups).
                    CRevDeviceGroupManager groupManager = new CRevDeviceGroupManager(Document);
                    UpdateDeviceGroups(groupManager);
                    if (results.Count > 0)
                    {
                        manager = true;
                    }
                }

                // Runs after the group update, so that SetDrawingSettings reads the device groups
                // as they were just updated.
                SetDrawingSettings();

                MTrace.WriteLine(MTrace.Note, "Run operation");
                // The transactions opened below are collected in this group. Assimilate merges
                // them into one undo step; an early return disposes the group unassimilated, which
                // rolls them back.
                using (TransactionGroup tran = new TransactionGroup(Document, CRevString.localStr(21628, "Draw Riser")))
                {
                    tran.Start();

                    MTrace.WriteLine(MTrace.Note, "Init Settings");
                    // Fails when a required panel symbol, the wire type or the floor line type is
                    // missing. The group then rolls back any symbols already activated.
                    if (!InitSettings(symbolSelectionVM))
                    {
                        return false;
                    }
                    // Filled with the ids of families whose schematic symbol could not be found or
                    // loaded.
                    List<ElementId> schmaticSymbolFailedProducts = new List<ElementId>();
                    if (!DrawDiagram(ref schmaticSymbolFailedProducts))
                    {
                        // Each failed family id is resolved back to its element, so the report
                        // shows the family name and its id.
                        string errorString = CRevString.localStr(70534, "Schematic symbol not found for the product family:");
                        foreach (var instanceId in schmaticSymbolFailedProducts)
                        {
                            Element elc = Document.GetElement(instanceId);
                            results.addResultMessage(errorString + " " + elc.Name + " ID : " + ElemId.ValueToStr(instanceId), 0, CRevResultMessage.ResultType.success, elc);
                        }
                        if (results.Count > 0)
                        {
                            CRevResultReportView.show(this.UiApplication, results, true);
                        }
                        return false;
                    }

                    // Settings are stored only after a successful draw, so a failed or cancelled
                    // run leaves the saved choices as they were.
                    SaveSettings();
                    tran.Assimilate();
                    MTrace.WriteLine(MTrace.Note, "Actions done");
                }

                // Linking and device-group messages are reported after the group has been merged.
                if (results.Count > 0)
                {
                    CRevResultReportView.show(this.UiApplication, results, manager);
                }

                MTrace.WriteLine(MTrace.Note, "End");
                return true;
            }
        }

        /// <summary>
        /// Shows options window
        /// </summary>
        /// <returns>false if operation cancelled</returns>
        private bool ShowWindow()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                var result = false;
                // Fresh line style and wire type lists are read for the dialog. The shared symbol
                // model is replaced, so earlier choices come back only if LoadSettings restores
                // them.
                symbolSelectionVM = new RDSymbolSelectionVM(GetListOfLinestyles(), FetchWireTypes());
                // The main dialog calls this action when its symbol selection button is pressed.
                Action<object> symbolSelectionClicked = new Action<object>(SymbolSelectionClicked);
                riserDiagramVM = new RiserDiagramVM(FetchPanels(), FetchSchematicDiagramTypes(), symbolSelectionVM, symbolSelectionClicked, IsELVDiagram);

                // Must follow the creation of both view models, because it writes the restored
                // values into them.
                LoadSettings();

                // Both windows use the same view model and window configuration; only the window
                // class differs.
                if (IsELVDiagram)
                {
                    ELVSystemDiagramWindow elvDiagramWindow = new ELVSystemDiagramWindow();
                    result = WindowManager.Instance.ShowWindow(elvDiagramWindow, CreateDefaultWindowConfiguration(riserDiagramVM));
                }
                else
                {
                    RiserDiagramWindow riserDiagramWindow = new RiserDiagramWindow();
                    result = WindowManager.Instance.ShowWindow(riserDiagramWindow, CreateDefaultWindowConfiguration(riserDiagramVM));
                }
                // Do treats false as a cancelled dialog.
                return result;
            }
        }

        /// <summary>
        /// Set drawing settings based on RiserDiagramVM
        /// </summary>
        /// <returns>true on success, false otherwise</returns>
        protected bool SetDrawingSettings()
        {
            //ELV diagram settings
            if (this.IsELVDiagram)
            {
                // The combo box item's Id is the enum value stored by FetchSchematicDiagramTypes
                // and is cast back here.
                settings.ELVDiagramType = (TypeOfELVSchematic)riserDiagramVM.SelectedSchematicType.Id;
                settings.DrawReturnWiresForCircuits = riserDiagramVM.DrawReturnWiresForCircuits;
                // Splitting follows the check box only while that control is enabled; otherwise it
                // is forced off.
                if (riserDiagramVM.isDevicesPerLineEnabled)
                {
                    settings.SplitToPartialCircuits = riserDiagramVM.isDevicesPerLineChecked;
                }
                else
                {
                    settings.SplitToPartialCircuits = false;
                }

                // Copied whether or not splitting is enabled.
                settings.MaxNmbOfDevicesPerCircuit = riserDiagramVM.NumberOfDevicesPerLine.Value;

                // Dialog distances are in millimetres and are converted to Revit internal feet,
                // e.g. 3048 mm becomes 10.0.
                if (riserDiagramVM.DistanceH3 != null)
                {
                    settings.DefaultDeviceVerticalGap = UnitUtils.ConvertToInternalUnits((double)riserDiagramVM.DistanceH3.Value, UnitTypeId.Millimeters);
                }

                // The device count is shown only while that control is enabled; otherwise it is
                // forced off.
                if (riserDiagramVM.isShowNumberOfDevicesEnabled)
                {
                    settings.ShowNumberOfDevices = riserDiagramVM.ShowNumberOfDevices;
                }
                else
                {
                    settings.ShowNumberOfDevices = false;
                }

                //Update and Read panel device groups =================================
                CRevDeviceGroupManager grpMgr = new CRevDeviceGroupManager(Document);
                // Groups are read here, after any update Do performed, so newly updated groups
                // reach the diagram.
                settings.DeviceGroups = grpMgr.readGroups();

                settings.ContentFolderPath = CRevAppUtils.contentFolder();
            }

            // +Y is the default, and it stays in place when the direction option role is not 1, 2
            // or 3.
            settings.DefaultDrawDirection = new XYZ(0, 1, 0);
            seperatePanelsByFloor = riserDiagramVM.SeperatePanelsByFloor;
            settings.IsSeperatedToFloors = riserDiagramVM.SeperatePanelsByFloor;

            // Reset first, so that only role 2 (drawing along -Y) can turn base direction
            // maintenance on.
            settings.IsMaintainBaseDirection = false;
            // Role 1 draws along +Y, role 2 along -Y and role 3 along +X.
            if (riserDiagramVM.SelectedDirectionOption.Role == 1)
            {
                settings.DefaultDrawDirection = new XYZ(0, 1, 0);
            }
            else if (riserDiagramVM.SelectedDirectionOption.Role == 2)
            {
                settings.DefaultDrawDirection = new XYZ(0, -1, 0);
                settings.IsMaintainBaseDirection = riserDiagramVM.MaintainBaseDirectionChecked;
            }
            else if (riserDiagramVM.SelectedDirectionOption.Role == 3)
            {
                settings.DefaultDrawDirection = new XYZ(1, 0, 0);
            }

            // The floor line and its offset are set only when panels are separated by floor.
            // Otherwise the Settings values are left as they were.
            if (riserDiagramVM.SeperatePanelsByFloor)
            {
                settings.DrawFloorLine = riserDiagramVM.DrawFloorLine;
                settings.DefaultOffsetFromFloorLine = UnitUtils.ConvertToInternalUnits((double)riserDiagramVM.DistanceH2.Value, UnitTypeId.Millimeters);
            }

            // Circuit gap from W1, network gap from W2 and vertical panel gap from H1, each
            // converted from millimetres, e.g. a W1 of 500 becomes 500 / 304.8 ≈ 1.64 feet.
            settings.DefaultCircuitGap = UnitUtils.ConvertToInternalUnits((double)riserDiagramVM.DistanceW1.Value, UnitTypeId.Millimeters);
            settings.DefaultNetworkGap = UnitUtils.ConvertToInternalUnits((double)riserDiagramVM.DistanceW2.Value, UnitTypeId.Millimeters);
            settings.DefaultPanelVerticalGap = UnitUtils.ConvertToInternalUnits((double)riserDiagramVM.DistanceH1.Value, UnitTypeId.Millimeters);

            // Always returns true, and Do ignores the value.
            return true;
        }

        /// <summary>
        /// Opens new symbol selection window
        /// </summary>
        /// <param name="buttonObj"></param>
        private void SymbolSelectionClicked(object buttonObj)
        {
            // ExternalUICallback is set to SelectSymbolClicked, so the window can run the symbol
            // dataset editor against the document.
            SymbolSelectionWindow symbolSelectionWindow = new SymbolSelectionWindow();

            symbolSelectionWindow.ExternalUICallback = new Func<IntPtr, object, int>(this.SelectSymbolClicked);

            // Covers the case where the button is used before ShowWindow created the shared model.
            if (symbolSelectionVM == null)
            {
                symbolSelectionVM = new RDSymbolSelectionVM(new List<SimpleItemVM>(), new List<SimpleItemVM>());
            }

            // NeedsExternalUI is requested because the callback opens a further editor with the
            // owner handle it receives.
            var cfg = WindowConfiguration.Create(symbolSelectionVM, "Symbol Selection Dialog", WindowConfigurationFLags.NeedsExternalUI);
            var result = WindowManager.Instance.ShowWindow(symbolSelectionWindow, cfg);
            // Detaching the data context after ShowWindow returns keeps the shared view model from
            // staying bound to the closed window.
            symbolSelectionWindow.DataContext = null;
        }

        /// <summary>
        /// change schematic symbol 2D and 3D
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private int SelectSymbolClicked(IntPtr owner, object param)
        {
            // Returns -1 when no model was passed and 0 once the editor has run.
            if (param == null)
            {
                return -1;
            }
            var cRevSymbolSelectionVM = param as CRevSymbolSelectionVM;

            string loadName = string.Empty;
            string resultName = string.Empty;
            System.Drawing.Image dwgImg = null;

            // Opens the schematic symbol dataset editor with a 310 by 310 preview. The editor
            // fills the load name, the result name and the preview image through the ref
            // arguments.
            CRevDatasetUtils.editSchematicSymbolDataset(owner, Document, ref loadName, ref resultName, 310, 310, ref dwgImg);

            // Each output replaces the model value only when it was set, so a cancelled edit keeps
            // the previous name, option and preview.
            if (!string.IsNullOrEmpty(loadName))
            {
                cRevSymbolSelectionVM.TextFieldValue = loadName;
            }
            if (!string.IsNullOrEmpty(resultName))
            {
                cRevSymbolSelectionVM.OptionName = resultName;
            }

            if (dwgImg != null)
            {
                cRevSymbolSelectionVM.PreviewImage = dwgImg;
            }

            return 0;
        }

        /// <summary>
        /// Lists main panels for the dialog's panel selection. ELV diagrams get switchboards
        /// flagged as ELV main panels; other diagrams get main panels of a type supported for
        /// calculation. Each item carries the panel name, its unique id (read back as Text2) and
        /// its numeric element id.
        /// </summary>
        private List<SimpleItemVM> FetchPanels()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Only electrical equipment instances are scanned, and elements that are not
                // panels are skipped below.
                List<Element> panels = ElementIter.ElementInstances(Document, BuiltInCategory.OST_ElectricalEquipment);
                List<SimpleItemVM> result = new List<SimpleItemVM>();
                foreach (Element panel in panels)
                {
                    if (ElectricalPanel.IsElectricalPanel(panel))
                    {
                        ElectricalPanel p = new ElectricalPanel(panel);

                        if (IsELVDiagram)
                        {
                            if (p.PanelType == PartType.SwitchBoard && p.IsELVMainPanel)
                            {
                                SimpleItemVM item = new SimpleItemVM(panel.Name, panel.UniqueId, ElemId.GetValue(panel.Id));
                                result.Add(item);
                            }
                        }
                        else if (p.IsSupportedPanelTypeForCalculation)
                        {
                            if (p.IsMainPanel)
                            {
                                SimpleItemVM item = new SimpleItemVM(panel.Name, panel.UniqueId, ElemId.GetValue(panel.Id));
                                result.Add(item);
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Fetches schematic diagram types for ComboBox
        /// </summary>
        /// <returns></returns>
        protected List<SimpleItemVM> FetchSchematicDiagramTypes()
        {
            // Four items in a fixed order. Each Id is the enum value that SetDrawingSettings casts
            // back, while saved settings match items by their localized Text1.
            var types = new List<SimpleItemVM>();
            SimpleItemVM item = new SimpleItemVM(CRevString.localStr(70516, "Only panels"), (long)TypeOfELVSchematic.Panels);
            types.Add(item);
            item = new SimpleItemVM(CRevString.localStr(70518, "Panels and all devices"), (long)TypeOfELVSchematic.PanelsAndDevices);
            types.Add(item);
            item = new SimpleItemVM(CRevString.localStr(70520, "Panels and first and last device"), (long)TypeOfELVSchematic.PanelsAndFirstAndLastDevices);
            types.Add(item);
            item = new SimpleItemVM(CRevString.localStr(70522, "Panels and each object type"), (long)TypeOfELVSchematic.PanelsAndEachObjectType);
            types.Add(item);
            return types;
        }

        /// <summary>
        /// Fetches wire types for ComboBox
        /// </summary>
        /// <returns></returns>
        private List<SimpleItemVM> FetchWireTypes()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Every type of every line family registered for schematic wire drawing becomes an
                // item. InitSettings turns the chosen item's Id back into an element id.
                List<Family> linefamilies = SchematicInstallation.GetLineFamilies(UiApplication, CommandId.SchematicWireDrawing);
                List<SimpleItemVM> result = new List<SimpleItemVM>();
                foreach (Family lineFamily in linefamilies)
                {
                    foreach (FamilySymbol fs in lineFamily.Symbols())
                    {
                        SimpleItemVM item = new SimpleItemVM(fs.Name, fs.UniqueId, ElemId.GetValue(fs.Id));
                        result.Add(item);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns list of line styles in current Document
        /// </summary>
        /// <returns></returns>
        private List<SimpleItemVM> GetListOfLinestyles()
        {
            // Collects line subcategories: a graphics style qualifies when the parent of its
            // category is the Lines category. The top-level Lines category has no parent and is
            // therefore left out.
            List<SimpleItemVM> List = new List<SimpleItemVM>();
            List<Element> elements = CElementIter.findElements(Document, typeof(GraphicsStyle)).ToList();
            Category lineCategory = Document.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
            CategoryNameMap lineSubcategories = lineCategory.SubCategories;
            foreach (Element e in elements)
            {
                if (e is GraphicsStyle)
                {
                    GraphicsStyle s = e as GraphicsStyle;
                    Category c = s.GraphicsStyleCategory;
                    if (c != null && c.Name != null)
                    {
                        Category signalsCategory = c.Parent;

                        // A style whose category has no parent, or a parent other than Lines, is
                        // skipped.
                        if (signalsCategory != null && ElemId.GetCategoryValue(signalsCategory.Id) == BuiltInCategory.OST_Lines)
                        {
                            SimpleItemVM listItem = new SimpleItemVM(e.Name, e.UniqueId, ElemId.GetValue(e.Id));
                            List.Add(listItem);
                        }
                    }
                }
            }
            return List;
        }

        /// <summary>
        /// Draw diagram
        /// </summary>
        /// <param name="schmaticSymbolFailedProducts"></param>
        /// <returns></returns>
        private bool DrawDiagram(ref List<ElementId> schmaticSymbolFailedProducts)
        {
            // Builds one schematic network per selected panel, checks symbols for ELV diagrams,
            // wraps the result in decorators and draws it. Any selected item without a unique id,
            // or whose element no longer exists, aborts the whole draw with false and an empty
            // failure list.
            var result = false;
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                SchematicNetworkBuilder builder = new SchematicNetworkBuilder();

                Diagram diagram = new Diagram();

                // Build the schematic system diagram.
                foreach (SimpleItemVM item in riserDiagramVM.SelectedPanels.Items)
                {
                    // Unchecked panels in the list are ignored.
                    if (!item.IsSelected)
                    {
                        continue;
                    }
                    if (String.IsNullOrEmpty(item.Text2))
                    {
                        MTrace.WriteLine(MTrace.Note, "Not set Unique Id");
                        return false;
                    }

                    // Text2 holds the panel's unique id, so GetElement resolves the panel by that
                    // string.
                    Element elc = Document.GetElement(item.Text2);

                    if (elc == null)
                    {
                        MTrace.WriteLine(MTrace.Note, "Not valid Unique Id or Element does not exist in project");
                        return false;
                    }
                    // Elements that are not electrical panels are skipped without a message.
                    if (ElectricalPanel.IsElectricalPanel(elc))
                    {
                        ElectricalPanel elcPan = new ElectricalPanel(elc);

                        if (!IsELVDiagram && !elcPan.IsMainPanel && IsELVDiagram && !elcPan.IsELVMainPanel)
                        {
                            continue;
                        }

                        // A null network from the builder is skipped rather than treated as an
                        // error.
                        var schemPanelNetwork = builder.Build(elcPan, settings);
                        if (schemPanelNetwork != null)
                        {
                            diagram.AddFigure(schemPanelNetwork);
                        }
                    }
                }

                // Only ELV diagrams place product symbols, so only they need every product's
                // schematic symbol before drawing. Failures fill schmaticSymbolFailedProducts for
                // Do's report.
                if (IsELVDiagram && !AllSchematicSymbolsLoaded(diagram, ref schmaticSymbolFailedProducts))
                {
                    return false;
                }

                IDiagram dcNetworkDiagram = null;

                // The decorator chain is: the device decorator (ELV only), then the multi-network
                // decorator, then the floor layout decorator when panels are separated by floor.
                if (this.IsELVDiagram)
                {
                    dcNetworkDiagram = this.GetDeviceDecorator(diagram);
                }
                else
                {
                    dcNetworkDiagram = diagram;
                }

                DiagramMultiNetworkDecorator multiNwDecorator = new DiagramMultiNetworkDecorator(dcNetworkDiagram, settings);

                // The floor grid is created even when the floor decorator is not used.
                SchematicFloorGrid floorGrid = new SchematicFloorGrid(Document, settings);

                IDiagram floorDecorated = null;

                if (this.seperatePanelsByFloor)
                {
                    floorDecorated = new DiagramFloorLayoutDecorator(multiNwDecorator, floorGrid, settings);
                }
                else
                {
                    floorDecorated = multiNwDecorator;
                }

                // The overload below draws the decorated diagram and then links it.
                result = DrawDiagram(floorDecorated);

            }
            return result;
        }

        protected bool DrawDiagram(IDiagram diagram)
        {
            // Draws inside its own transaction on the active view, then creates links once the
            // drawing is committed. Returns false only for a null diagram; link outcomes go to
            // results and do not change the returned value.
            var status = false;

            if (diagram == null)
            {
                return status;
            }
            using (Transaction t = new Transaction(Document, "Draw Riser"))
            {
                //Init status
                t.Start();

                // Draw the diagram in the project.

                diagram.Draw(this.UiDocument.ActiveView);

                t.Commit();
                status = true;
            }

            // Linking runs after the commit, so the drawn elements already exist in the document.
            CreateLink(diagram);

            return status;
        }

        protected virtual IDiagram GetDeviceDecorator(Diagram diagram)
        {
            // Virtual, so a subclass can supply a different device decorator. A null diagram gives
            // null.
            if (diagram == null)
            {
                return null;
            }

            return new DiagramDeviceDecorator(diagram, settings);
        }

        /// <summary>
        /// For main riser diagrams, creates and activates the main, sub, final panel and
        /// transformer symbols named in the dialog. ELV diagrams skip this step and get per-product
        /// symbols later. Both kinds then require a wire type and a floor line style, whose item
        /// Ids become element ids. Any missing piece makes the method return false.
        /// </summary>
        protected bool InitSettings(RDSymbolSelectionVM symbolSlectionVM)
        {
            if (symbolSlectionVM == null)
            {
                MTrace.WriteLine(MTrace.Note, "Symbol symbolSlectionVM is null");
                return false;
            }

            var symbolSettings = new SymbolSettings();

            if (!this.IsELVDiagram)
            {
                //Main panel symbol
                FamilySymbol symbol = CreateSymbol(symbolSlectionVM.MainSymbolRfaName);
                // The first missing symbol stops the method, so the symbols after it are not
                // created.
                if (symbol == null)
                {
                    return false;
                }
                symbolSettings.SetSymbol(new SchematicSymbol(symbol, SchematicSymbolType.MainPanel));

                //Sub panel symbol
                symbol = CreateSymbol(symbolSlectionVM.SubSymbolRfaName);
                if (symbol == null)
                {
                    return false;
                }
                symbolSettings.SetSymbol(new SchematicSymbol(symbol, SchematicSymbolType.SubPanel));

                //Final panel symbol
                symbol = CreateSymbol(symbolSlectionVM.FinalSymbolRfaName);
                if (symbol == null)
                {
                    return false;
                }
                symbolSettings.SetSymbol(new SchematicSymbol(symbol, SchematicSymbolType.FinalPanel));

                //Transformer
                symbol = CreateSymbol(symbolSlectionVM.TransformerSymbolRfaName);
                if (symbol == null)
                {
                    return false;
                }
                symbolSettings.SetSymbol(new SchematicSymbol(symbol, SchematicSymbolType.Transformer));
                // Replaces any earlier symbol set with the four symbols just created.
                settings.SchematicSymbols = symbolSettings;
            }

            if (symbolSlectionVM.SelectedWireType == null)
            {
                MTrace.WriteLine(MTrace.Note, "Symbol symbolSlectionVM  wire type is null");
                return false;
            }
            // The item Id is the numeric element id stored by FetchWireTypes.
            settings.WireFamilySymbolId = ElemId.Create(symbolSlectionVM.SelectedWireType.Id);

            if (symbolSlectionVM.SelectedFloorLineType == null)
            {
                MTrace.WriteLine(MTrace.Note, "Symbol name  Floor line type is null");
                return false;
            }
            // The item Id is the numeric element id stored by GetListOfLinestyles.
            settings.FloorLineStyle = ElemId.Create(symbolSlectionVM.SelectedFloorLineType.Id);

            return true;
        }

        /// <summary>
        /// Activate symbol
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        protected FamilySymbol ActivateSymbol(FamilySymbol symbol)
        {
            // Revit requires a family symbol to be active before instances of it are placed, so an
            // inactive symbol is activated in a short transaction. An already active symbol is
            // returned without opening one.
            if (symbol == null)
            {
                return null;
            }

            //activate the symbol
            if (!symbol.IsActive)
            {
                using (var trans = new Transaction(Document, "Activate symbol"))
                {
                    trans.Start();
                    symbol.Activate();
                    trans.Commit();
                }
            }

            return symbol;
        }

        protected bool AllSchematicSymbolsLoaded(Diagram diagram, ref List<ElementId> failedProducts)
        {
            // The &= keeps checking every panel after a failure, so the failure list names every
            // missing family and not only the first.
            var result = true;

            foreach (var figure in diagram.Figures)
            {
                if (figure is ShematicPanelNetwork)
                {
                    var panNw = figure as ShematicPanelNetwork;

                    foreach (SchematicPanel panel in panNw.AllPanels)
                    {
                        result &= CollectSchematicSymbols(panel.ElcPanel, ref failedProducts);
                    }
                }
            }

            if (!result)
            {
                return false;
            }

            return true;

        }

        private bool CollectSchematicSymbols(ElectricalPanel electricalPanel, ref List<ElementId> failedProducts)
        {
            // A failed family id is added only once, even when several instances share it. The
            // method returns true only while the shared failure list is still empty, so one
            // earlier failure makes every later call return false.
            if (!CollectSymbolByProduct(electricalPanel.Instance) && !failedProducts.Contains(electricalPanel.Instance.Symbol.Family.Id))
            {
                failedProducts.Add(electricalPanel.Instance.Symbol.Family.Id);
            }

            // Any schematic type whose enum value is greater than Panels includes devices, so
            // their symbols are checked too. The panels-only type checks just the panel.
            if (settings.ELVDiagramType > TypeOfELVSchematic.Panels)
            {
                CollectSchematicSymbolToCircuits(electricalPanel, ref failedProducts);
            }

            return failedProducts.Count == 0; // No fails
        }

        /// <summary>
        /// Colelct symbol by family instance product, if product not found in symbols dictionary.
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        protected bool CollectSymbolByProduct(FamilyInstance instance)
        {
            // Symbols are cached by the instance's type id, so each type is looked up or loaded
            // once. Returns false for a null instance or when no schematic symbol can be found or
            // loaded.
            if (instance == null)
            {
                return false;
            }

            if (settings.SchematicSymbols == null)
            {
                SymbolSettings set = new SymbolSettings();
                settings.SchematicSymbols = set;
            }

            // The type is already registered, so nothing more is loaded.
            if (settings.SchematicSymbols.SymbolByProduct(instance.Symbol.Id) != null)
            {
                return true;
            }

            // Searched in the project first or loaded, as the helper's name states; a null result
            // counts as a failure.
            var symbol = CRevSchematicUtils.FindOrLoadSchematicSymbol(instance);
            if (symbol == null)
            {
                return false;
            }

            // The symbol is activated before it is cached, so that later drawing can place it.
            SchematicSymbol schematicSmb = new SchematicSymbol(ActivateSymbol(symbol), SchematicSymbolType.Product);
            settings.SchematicSymbols.AddSymbolByProduct(instance.Symbol.Id, schematicSmb);
            return true;

        }

        /// <summary>
        /// Collects schematic symbols of the devices connected to the circuits of the panel.
        /// <param name="electricalPanel"></param>
        /// <param name="failedProducts">List of failed products </param>
        /// </summary>
        protected virtual void CollectSchematicSymbolToCircuits(ElectricalPanel electricalPanel, ref List<ElementId> failedProducts)
        {
            // Virtual, so a subclass can change which devices are checked. This version uses the
            // panel's devices grouped by circuit.
            if (electricalPanel == null)
            {
                return;
            }

            this.CollectSchematicSymbolToCircuits(electricalPanel.ConnectedDevicesByCircuits, ref failedProducts);
        }

        protected void CollectSchematicSymbolToCircuits(Dictionary<ElementId, List<ElectricalDevice>> panelDeviceSet, ref List<ElementId> failedProducts)
        {
            if (panelDeviceSet == null)
            {
                return;
            }

            // Each circuit's devices are handled separately, so first and last are taken per
            // circuit.
            foreach (ElementId circuitId in panelDeviceSet.Keys)
            {
                List<ElectricalDevice> circuitDevSet = panelDeviceSet[circuitId];

                this.CollectSchematicSymbolToCircuit(circuitDevSet, ref failedProducts);
            }
        }

        protected void CollectSchematicSymbolToCircuit(List<ElectricalDevice> circuitDevSet, ref List<ElementId> failedProducts)
        {
            if (circuitDevSet == null)
            {
                return;
            }
            var devices = new List<ElectricalDevice>();

            // The all-devices and each-object-type modes check every device. Any other mode checks
            // only the first and last device, e.g. a circuit of five devices checks devices one
            // and five. A single-device circuit yields the same device twice, and the second check
            // finds it in the cache.
            if (settings.ELVDiagramType == TypeOfELVSchematic.PanelsAndDevices || settings.ELVDiagramType == TypeOfELVSchematic.PanelsAndEachObjectType)
            {
                devices.AddRange(circuitDevSet);
            }
            else
            {
                devices.Add(circuitDevSet.First());
                devices.Add(circuitDevSet.Last());
            }

            foreach (ElectricalDevice device in devices)
            {
                // Family ids are collected without duplicates.
                if (!CollectSymbolByProduct(device.Instance) && !failedProducts.Contains(device.Instance.Symbol.Family.Id))
                {
                    failedProducts.Add(device.Instance.Symbol.Family.Id);
                }
            }
        }



        /// <summary>
        /// Visits every item of every figure that carries linking data. Always returns true; the
        /// outcome of each link lands in results.
        /// </summary>
        private bool CreateLink(IDiagram diagram)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                foreach (IDiagramFigure figure in diagram.Figures)
                {
                    // The filtered items are copied to a list so that ForEach can run CreateLink
                    // on each one.
                    figure.Items.OfType<ISchematicLinkingData>().ToList().ForEach(item => CreateLink(item));
                }

                return true;
            }
        }

        /// <summary>
        /// Links the model instance to its drawn 2D symbol and, when both ids are present, the
        /// circuit to its drawn wire line. Missing symbol or instance ids skip the item with false
        /// and no message. The result is true only if every link attempted succeeded.
        /// </summary>
        protected bool CreateLink(ISchematicLinkingData linkingData)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                var twoDSymbolInstanceId = linkingData.TwoDSymbolInstanceId;
                var instanceUniqueId = linkingData.InstanceUniqueId;
                var wireLineInstanceId = linkingData.WireLineInstanceId;
                var circuitUniqueId = linkingData.CircuitUniqueId;

                var result = false;

                // Without both ids there is nothing to link, so false is returned and no message
                // is added.
                if (twoDSymbolInstanceId.IsEmpty || instanceUniqueId.IsEmpty)
                {
                    return result;
                }

                MTrace.WriteLine(MTrace.Note, "CreateLink panel " + instanceUniqueId.UniqueId + " - " + twoDSymbolInstanceId.UniqueId);

                result = CreateLink(instanceUniqueId, twoDSymbolInstanceId);


                // The circuit link is optional, and its result is combined with the panel link.
                if (!wireLineInstanceId.IsEmpty && !circuitUniqueId.IsEmpty)
                {
                    MTrace.WriteLine(MTrace.Note, "CreateLink circuit " + circuitUniqueId.UniqueId + " - " + wireLineInstanceId.UniqueId);
                    result &= CreateLink(circuitUniqueId, wireLineInstanceId);
                }

                return result;

            }
        }

        /// <summary>
        /// Resolves both ids to elements and creates the schematic link between them, adding one
        /// message per element. Empty ids return false with no message.
        /// </summary>
        protected bool CreateLink(ObjectId objId1, ObjectId objId2)
        {
            CRevSchematicUtils.SchematicLinkCreationStatus element1LinkStatus = CRevSchematicUtils.SchematicLinkCreationStatus.success;
            CRevSchematicUtils.SchematicLinkCreationStatus element2LinkStatus = CRevSchematicUtils.SchematicLinkCreationStatus.success;
            // Stays a warning unless createLink succeeds, so both status messages share the same
            // type.
            CRevResultMessage.ResultType resultType = CRevResultMessage.ResultType.warning;
            var result = false;

            if (!objId1.IsEmpty && !objId2.IsEmpty)
            {
                var element1 = CRevSchematicUtils.elementByLinkId(Document, objId1);
                var element2 = CRevSchematicUtils.elementByLinkId(Document, objId2);
                // When either element is missing or invalid, a single warning is attached to
                // whichever element still exists, or is added without an element when neither
                // does, and false is returned.
                if (element1 == null || !element1.IsValidObject || element2 == null || !element2.IsValidObject)
                {
                    element1LinkStatus = CRevSchematicUtils.SchematicLinkCreationStatus.elementNotFound;

                    if (element1 != null && element1.IsValidObject)
                    {
                        results.addResultMessage(CRevSchematicUtils.getStatusText(element1LinkStatus), (int)element1LinkStatus, resultType, element1);
                    }
                    else if (element2 != null && element2.IsValidObject)
                    {
                        results.addResultMessage(CRevSchematicUtils.getStatusText(element1LinkStatus), (int)element1LinkStatus, resultType, element2);
                    }
                    else
                    {
                        element1LinkStatus = CRevSchematicUtils.SchematicLinkCreationStatus.pinSelectionCancelled;//  no element
                        results.addResultMessage(CRevSchematicUtils.getStatusText(element1LinkStatus), (int)element1LinkStatus, resultType);
                    }
                    return result;
                }

                // createLink sets the two status values through its ref arguments, one for each
                // element.
                if (CRevSchematicUtils.createLink(element1, element2, ref element1LinkStatus, ref element2LinkStatus))
                {
                    resultType = CRevResultMessage.ResultType.success;
                    result = true;
                }

                results.addResultMessage(CRevSchematicUtils.getStatusText(element1LinkStatus), (int)element1LinkStatus, resultType, element1);
                results.addResultMessage(CRevSchematicUtils.getStatusText(element2LinkStatus), (int)element2LinkStatus, resultType, element2);

            }
            return result;
        }

        /// <summary>
        /// Loads settings
        /// </summary>
        private void LoadSettings()
        {
            // Without an active view nothing is restored and the dialog keeps its defaults.
            if (Document.ActiveView == null)
            {
                return;
            }

            var viewSettings = new CRevElementSettings(Document.ActiveView);

            // Every save writes the IsELVDiagram key, so its absence means this view has never
            // stored settings. Only project-wide settings are loaded then.
            if (String.IsNullOrEmpty(viewSettings.value(RDDialogSettings.IsELVDiagram.ToString())))
            {
                LoadGeneralSettings(null);
                return;
            }
            // View settings are loaded before the panel selection is restored.
            LoadViewSettings(viewSettings);
            LoadSelectedPanels(viewSettings);
        }

        protected void LoadViewSettings(CRevElementSettings viewSettings)
        {
            // Loads project-wide values with view values taking priority, then the options stored
            // only on the view.
            if (viewSettings == null)
            {
                return;
            }
            LoadGeneralSettings(viewSettings);

            string registryValueString = viewSettings.value(RDDialogSettings.DirectionOption.ToString());
            if (!String.IsNullOrEmpty(registryValueString))
            {
                // Direction options are matched by the Id string that SaveViewSpecificSettings
                // writes. An unknown id keeps the current selection.
                SimpleItemVM selectedItem = riserDiagramVM.AllDirectionOptions.Find(s => s.Id.ToString() == registryValueString);
                if (selectedItem != null)
                {
                    riserDiagramVM.SelectedDirectionOption = selectedItem;
                }
            }

            registryValueString = viewSettings.value(RDDialogSettings.MaintainBaseDirection.ToString());
            if (!String.IsNullOrEmpty(registryValueString))
            {
                // Only the exact bool.TrueString ("True") sets true. Any other non-empty value
                // sets false, and an empty one leaves the control unchanged.
                if (registryValueString == bool.TrueString)
                {
                    riserDiagramVM.MaintainBaseDirectionChecked = true;
                }
                else
                {
                    riserDiagramVM.MaintainBaseDirectionChecked = false;
                }
            }
            registryValueString = viewSettings.value(RDDialogSettings.SeperatePanelsByFloor.ToString());
            if (!String.IsNullOrEmpty(registryValueString))
            {
                if (registryValueString == bool.TrueString)
                {
                    riserDiagramVM.SeperatePanelsByFloor = true;
                }
                else
                {
                    riserDiagramVM.SeperatePanelsByFloor = false;
                }
            }
            registryValueString = viewSettings.value(RDDialogSettings.DrawFloorLine.ToString());
            if (!String.IsNullOrEmpty(registryValueString))
            {
                if (registryValueString == bool.TrueString)
                {
                    riserDiagramVM.DrawFloorLine = true;
                }
                else
                {
                    riserDiagramVM.DrawFloorLine = false;
                }
            }

            // Distances are stored as doubles and narrowed to float for the view model. A missing
            // key leaves the dialog default.
            double value = 0;

            if (viewSettings.tryGetValue(RDDialogSettings.DistanceW1.ToString(), ref value))
            {
                riserDiagramVM.DistanceW1.Value = (float)value;
            }
            if (viewSettings.tryGetValue(RDDialogSettings.DistanceW2.ToString(), ref value))
            {
                riserDiagramVM.DistanceW2.Value = (float)value;
            }
            if (viewSettings.tryGetValue(RDDialogSettings.DistanceH1.ToString(), ref value))
            {
                riserDiagramVM.DistanceH1.Value = (float)value;
            }
            if (viewSettings.tryGetValue(RDDialogSettings.DistanceH2.ToString(), ref value))
            {
                riserDiagramVM.DistanceH2.Value = (float)value;
            }

            // ELV-only options are restored only for ELV diagrams.
            if (IsELVDiagram)
            {
                this.LoadELVSettings(viewSettings);
            }
        }

        private void LoadGeneralSettings(CRevElementSettings viewSettings)
        {
            // Reads the project's RiserDiagramSettings data storage, if it exists. For each key
            // the view value wins and the project value is the fallback (see GetSettingValue).
            // With neither source the method returns without changes; LoadSettings passes null
            // view settings when the view has none.
            CRevElementSettings projectSetting = null;
            Guid schemaId = CRevElementSettings.schemaId();
            DataStorage data = ElementIter.DataStorageByName(Document, schemaId, DataStorageNames.RiserDiagramSettings);
            if (data != null)
            {
                projectSetting = new CRevElementSettings(data);
            }

            if (projectSetting == null && viewSettings == null)
            {
                return;
            }

            string registryValueString = GetSettingValue(viewSettings, projectSetting, RDDialogSettings.FloorLine.ToString());

            if (!String.IsNullOrEmpty(registryValueString))
            {
                // Matched by unique id (Text2) in the list captured at construction, then copied
                // into the shared symbol model together with its display text.
                SimpleItemVM lineStyle = lineStyles.Find(s => s.Text2 == registryValueString);
                if (lineStyle != null)
                {
                    symbolSelectionVM.SelectedFloorLineType = lineStyle;
                    symbolSelectionVM.SelectedFloorLineTypeText = lineStyle.Text1;
                }
            }

            registryValueString = GetSettingValue(viewSettings, projectSetting, RDDialogSettings.WireType.ToString());
            if (!String.IsNullOrEmpty(registryValueString))
            {
                // Same lookup by unique id for the wire type; an id with no matching type leaves
                // the selection unchanged.
                SimpleItemVM wireType = wireTypes.Find(s => s.Text2 == registryValueString);
                if (wireType != null)
                {
                    symbolSelectionVM.SelectedWireType = wireType;
                    symbolSelectionVM.SelectedWireTypeText = wireType.Text1;
                }
            }
            if (IsELVDiagram)
            {
                registryValueString = GetSettingValue(viewSettings, projectSetting, RDDialogSettings.ELVSchematicType.ToString());
                if (!String.IsNullOrEmpty(registryValueString))
                {
                    // The ELV type is stored and matched by its localized display text, so a
                    // stored text that matches no item leaves the current selection.
                    SimpleItemVM iItem = riserDiagramVM.ELVSchematicDiagramTypes.Find(s => s.Text1 == registryValueString);
                    if (iItem != null)
                    {
                        riserDiagramVM.SelectedSchematicType = iItem;
                        riserDiagramVM.SelectedSchematicTypeText = iItem.Text1;
                    }
                }
            }
            else
            {
                // Main riser diagrams restore the four symbol names and previews instead.
                LoadSymbolSettings(viewSettings, projectSetting);
            }
        }

        private void LoadSymbolSettings(CRevElementSettings viewSettings, CRevElementSettings projectSetting)
        {
            // Returns at once when there is no stored source at all.
            if (viewSettings == null && projectSetting == null)
            {
                return;
            }

            Image dwgImg = null;

            // For each symbol type the stored RFA name is written to the model, and a missing key
            // sets it to null. A 310 by 310 preview is requested only for a non-empty name.
            symbolSelectionVM.MainSymbolRfaName = GetSettingValue(viewSettings, projectSetting, SchematicSymbolType.MainPanel.ToString());
            if (!String.IsNullOrEmpty(symbolSelectionVM.MainSymbolRfaName))
            {
                CRevDatasetUtils.getSchematicSymbolDataset(Document, symbolSelectionVM.MainSymbolRfaName, 310, 310, ref dwgImg);
                if (dwgImg != null)
                {
                    symbolSelectionVM.MainSymbolPreview = dwgImg;
                }
            }

            symbolSelectionVM.SubSymbolRfaName = GetSettingValue(viewSettings, projectSetting, SchematicSymbolType.SubPanel.ToString());
            if (!String.IsNullOrEmpty(symbolSelectionVM.SubSymbolRfaName))
            {
                CRevDatasetUtils.getSchematicSymbolDataset(Document, symbolSelectionVM.SubSymbolRfaName, 310, 310, ref dwgImg);
                if (dwgImg != null)
                {
                    symbolSelectionVM.SubSymbolPreview = dwgImg;
                }
            }

            symbolSelectionVM.FinalSymbolRfaName = GetSettingValue(viewSettings, projectSetting, SchematicSymbolType.FinalPanel.ToString());
            if (!String.IsNullOrEmpty(symbolSelectionVM.FinalSymbolRfaName))
            {
                CRevDatasetUtils.getSchematicSymbolDataset(Document, symbolSelectionVM.FinalSymbolRfaName, 310, 310, ref dwgImg);
                if (dwgImg != null)
                {
                    symbolSelectionVM.FinalSymbolPreview = dwgImg;
                }
            }

            symbolSelectionVM.TransformerSymbolRfaName = GetSettingValue(viewSettings, projectSetting, SchematicSymbolType.Transformer.ToString());
            if (!String.IsNullOrEmpty(symbolSelectionVM.TransformerSymbolRfaName))
            {
                CRevDatasetUtils.getSchematicSymbolDataset(Document, symbolSelectionVM.TransformerSymbolRfaName, 310, 310, ref dwgImg);
                if (dwgImg != null)
                {
                    symbolSelectionVM.TransformerSymbolPreview = dwgImg;
                }
            }
        }

        private void LoadELVSettings(CRevElementSettings settings)
        {
            // Here the parameter is the view storage, and it shadows the drawing Settings field of
            // the same name.
            if (settings == null)
            {
                return;
            }

            string registryValueString = settings.value(RDDialogSettings.GroupUpdateOnInsert.ToString());
            if (!String.IsNullOrEmpty(registryValueString))
            {
                if (registryValueString == bool.TrueString)
                {
                    riserDiagramVM.IsUpdateDeviceGroups = true;
                }
                else
                {
                    riserDiagramVM.IsUpdateDeviceGroups = false;
                }
            }

            registryValueString = settings.value(RDDialogSettings.ShowNumberOfDevices.ToString());
            if (!String.IsNullOrEmpty(registryValueString))
            {
                if (registryValueString == bool.TrueString)
                {
                    riserDiagramVM.ShowNumberOfDevices = true;
                }
                else
                {
                    riserDiagramVM.ShowNumberOfDevices = false;
                }
            }

            registryValueString = settings.value(RDDialogSettings.DrawReturnWires.ToString());
            if (!String.IsNullOrEmpty(registryValueString))
            {
                if (registryValueString == bool.TrueString)
                {
                    riserDiagramVM.DrawReturnWiresForCircuits = true;
                }
                else
                {
                    riserDiagramVM.DrawReturnWiresForCircuits = false;
                }
            }

            double value = 0;
            // The device gap is stored as a double and narrowed to float.
            if (settings.tryGetValue(RDDialogSettings.DistanceH3.ToString(), ref value))
            {
                riserDiagramVM.DistanceH3.Value = (float)value;
            }

            registryValueString = settings.value(RDDialogSettings.SplitToPartialCircuits.ToString());
            if (!String.IsNullOrEmpty(registryValueString))
            {
                if (registryValueString == bool.TrueString)
                {
                    riserDiagramVM.isDevicesPerLineChecked = true;
                }
                else
                {
                    riserDiagramVM.isDevicesPerLineChecked = false;
                }
            }

            value = 10;
            // The device count is stored as a double and truncated to int, e.g. 12.0 becomes 12.
            if (settings.tryGetValue(RDDialogSettings.MaxNumberOfDevices.ToString(), ref value))
            {
                riserDiagramVM.NumberOfDevicesPerLine.Value = (int)value;
            }
        }

        private void LoadSelectedPanels(CRevElementSettings settings)
        {
            if (settings == null)
            {
                return;
            }

            // The panel list must already exist, since only its items are ticked here.
            if (riserDiagramVM.AllPanels == null)
            {
                return;
            }

            string registryValueString = settings.value(RDDialogSettings.SelectedPanelIds.ToString());
            if (String.IsNullOrEmpty(registryValueString))
            {
                return;
            }

            // Ticks each panel whose unique id appears in the stored semicolon-separated list.
            // Panels not in the list keep their current state.
            HashSet<string> panelIds = registryValueString.Split(';').ToHashSet();
            foreach (SimpleItemVM item in riserDiagramVM.AllPanels)
            {
                if (panelIds.Contains(item.Text2))
                {
                    item.IsSelected = true;
                }
            }
        }

        
        /// <summary>
        /// Returns the view value when it is non-empty, otherwise the project value, or null when
        /// there is no project storage. For example, an empty view FloorLine with a project
        /// FloorLine set returns the project value.
        /// </summary>
        private string GetSettingValue(CRevElementSettings viewSettings, CRevElementSettings projectSetting, string name)
        {
            string registryValueString = null;

            if (viewSettings != null)
            {
                registryValueString = viewSettings.value(name);
            }
            // An empty view value counts as missing, so the project value is used.
            if (!String.IsNullOrEmpty(registryValueString))
            {
                return registryValueString;
            }

            if (projectSetting == null)
            {
                return null;
            }

            return projectSetting.value(name);
        }

        /// <summary>
        /// Saves settings
        /// </summary>
        private void SaveSettings()
        {
            // One transaction covers both saves. Both writers call saveWithoutCommit and leave the
            // commit to this transaction, which runs inside Do's transaction group.
            using (Transaction t = new Transaction(Document, "saveSettings"))
            {
                //Init status
                t.Start();

                // View settings are written first and project defaults second; the two write to
                // separate stores.
                SaveViewSpecificSettings();
                UpdateProjectData();

                t.Commit();
            }
        }

        private void UpdateProjectData()
        {
            // The project storage is created on first save. Later runs reuse the element found by
            // name and schema.
            Guid schemaId = CRevElementSettings.schemaId();

            DataStorage data = ElementIter.DataStorageByName(Document, schemaId, DataStorageNames.RiserDiagramSettings);
            if (data == null)
            {
                data = DataStorageNames.Create(Document, DataStorageNames.RiserDiagramSettings);
            }

            // This local shadows the drawing Settings field.
            var settings = new CRevElementSettings(data);

            // Only the floor line style, the wire type and either the ELV type text or the four
            // symbol names are stored project-wide. These are the values that LoadGeneralSettings
            // reads as fallbacks.
            settings.setValue(RDDialogSettings.FloorLine.ToString(),
                this.riserDiagramVM.SymbolSettings.SelectedFloorLineType.Text2);

            settings.setValue(RDDialogSettings.WireType.ToString(),
                this.riserDiagramVM.SymbolSettings.SelectedWireType.Text2);

            if (this.IsELVDiagram)
            {
                settings.setValue(RDDialogSettings.ELVSchematicType.ToString(),
                    this.riserDiagramVM.SelectedSchematicType.Text1);
            }
            else
            {
                settings.setValue(SchematicSymbolType.MainPanel.ToString(), this.riserDiagramVM.SymbolSettings.MainSymbolRfaName);

                settings.setValue(SchematicSymbolType.SubPanel.ToString(), this.riserDiagramVM.SymbolSettings.SubSymbolRfaName);

                settings.setValue(SchematicSymbolType.FinalPanel.ToString(), this.riserDiagramVM.SymbolSettings.FinalSymbolRfaName);

                settings.setValue(SchematicSymbolType.Transformer.ToString(), this.riserDiagramVM.SymbolSettings.TransformerSymbolRfaName);
            }
            // Writes the values into the storage element inside the caller's transaction.
            settings.saveWithoutCommit();
        }

        private void SaveViewSpecificSettings()
        {
            if (Document.ActiveView == null)
            {
                return; // no active view to save to
            }

            CRevElementSettings viewSettings = new CRevElementSettings(Document.ActiveView);
            // Written on every save. LoadSettings uses its presence to decide whether the view has
            // stored settings.
            viewSettings.setValue(RDDialogSettings.IsELVDiagram.ToString(), this.IsELVDiagram ? bool.TrueString : bool.FalseString);

            viewSettings.setValue(RDDialogSettings.FloorLine.ToString(),
                this.riserDiagramVM.SymbolSettings.SelectedFloorLineType.Text2);

            viewSettings.setValue(RDDialogSettings.WireType.ToString(),
                this.riserDiagramVM.SymbolSettings.SelectedWireType.Text2);

            viewSettings.setValue(RDDialogSettings.DirectionOption.ToString(),
                this.riserDiagramVM.SelectedDirectionOption.Id.ToString());

            viewSettings.setValue(RDDialogSettings.SeperatePanelsByFloor.ToString(),
                this.riserDiagramVM.SeperatePanelsByFloor ? bool.TrueString : bool.FalseString);

            viewSettings.setValue(RDDialogSettings.DistanceW1.ToString(),
                (double)this.riserDiagramVM.DistanceW1.Value);

            viewSettings.setValue(RDDialogSettings.DistanceW2.ToString(),
                (double)this.riserDiagramVM.DistanceW2.Value);

            viewSettings.setValue(RDDialogSettings.DistanceH1.ToString(),
                (double)this.riserDiagramVM.DistanceH1.Value);

            // Several keys are written only while their control is visible or enabled. Otherwise
            // an older stored value stays untouched and is restored next time.
            if (this.riserDiagramVM.IsMaintainBaseDirectionVisible)
            {
                viewSettings.setValue(RDDialogSettings.MaintainBaseDirection.ToString(),
                    this.riserDiagramVM.MaintainBaseDirectionChecked ? bool.TrueString : bool.FalseString);
            }

            if (this.riserDiagramVM.SeperatePanelsByFloor)
            {
                viewSettings.setValue(RDDialogSettings.DrawFloorLine.ToString(),
                    this.riserDiagramVM.DrawFloorLine ? bool.TrueString : bool.FalseString);
                viewSettings.setValue(RDDialogSettings.DistanceH2.ToString(),
                    (double)this.riserDiagramVM.DistanceH2.Value);
            }

            if (this.riserDiagramVM.SelectedPanels != null)
            {
                // The selected unique ids are joined with a trailing separator, e.g. two panels
                // give "id1;id2;". With no selection the key is not written, and any earlier list
                // remains.
                string idList = string.Empty;
                foreach (SimpleItemVM item in this.riserDiagramVM.SelectedPanels.Items)
                {
                    if (item.IsSelected && !string.IsNullOrEmpty(item.Text2))
                    {
                        idList += item.Text2+";";
                    }
                }
                if (!string.IsNullOrEmpty(idList))
                {
                    viewSettings.setValue(RDDialogSettings.SelectedPanelIds.ToString(), idList);
                }
            }

            // ELV diagrams save the type text, return wire, device gap and the conditional device
            // options.
            if (this.IsELVDiagram)
            {
                viewSettings.setValue(RDDialogSettings.ELVSchematicType.ToString(),
                    this.riserDiagramVM.SelectedSchematicType.Text1);

                viewSettings.setValue(RDDialogSettings.DrawReturnWires.ToString(),
                    this.riserDiagramVM.DrawReturnWiresForCircuits ? bool.TrueString : bool.FalseString);

                viewSettings.setValue(RDDialogSettings.DistanceH3.ToString(),
                    (double)this.riserDiagramVM.DistanceH3.Value);

                if (this.riserDiagramVM.isShowNumberOfDevicesEnabled)
                {
                    viewSettings.setValue(RDDialogSettings.ShowNumberOfDevices.ToString(),
                        this.riserDiagramVM.ShowNumberOfDevices ? bool.TrueString : bool.FalseString);
                }

                if (this.riserDiagramVM.IsEnableUpdatingDeviceGroups)
                {
                    viewSettings.setValue(RDDialogSettings.GroupUpdateOnInsert.ToString(),
                        this.riserDiagramVM.IsUpdateDeviceGroups ? bool.TrueString : bool.FalseString);
                }

                if (this.riserDiagramVM.isDevicesPerLineEnabled)
                {
                    viewSettings.setValue(RDDialogSettings.SplitToPartialCircuits.ToString(),
                        this.riserDiagramVM.isDevicesPerLineChecked ? bool.TrueString : bool.FalseString);
                }

                // The device count is saved as a double and read back through tryGetValue.
                if (this.riserDiagramVM.isDevicesPerLineTextBoxEnabled)
                {
                    viewSettings.setValue(RDDialogSettings.MaxNumberOfDevices.ToString(),
                        (double)this.riserDiagramVM.NumberOfDevicesPerLine.Value);
                }
            }
            else
            {
                // Main riser diagrams save the four symbol RFA names instead.
                viewSettings.setValue(SchematicSymbolType.MainPanel.ToString(), this.riserDiagramVM.SymbolSettings.MainSymbolRfaName);

                viewSettings.setValue(SchematicSymbolType.SubPanel.ToString(), this.riserDiagramVM.SymbolSettings.SubSymbolRfaName);

                viewSettings.setValue(SchematicSymbolType.FinalPanel.ToString(), this.riserDiagramVM.SymbolSettings.FinalSymbolRfaName);

                viewSettings.setValue(SchematicSymbolType.Transformer.ToString(), this.riserDiagramVM.SymbolSettings.TransformerSymbolRfaName);
            }
            viewSettings.saveWithoutCommit();
        }

        /// <summary>
        /// Checks is riser diagram allready created into view
        /// </summary>
        /// <returns></returns>
        private bool IsRiserDiagramAllredyCreated()
        {
            // Any detail component crossing a circle of 15 mm radius around the origin of the
            // active view counts as an existing diagram. 15 mm converts to about 0.0492 internal
            // feet.
            XYZ basisPoint = new XYZ(0, 0, 0);

            CurveArray curveArray = new CurveArray();
            curveArray.Append(Arc.Create(Plane.CreateByNormalAndOrigin(XYZ.BasisZ, basisPoint), UnitUtils.ConvertToInternalUnits(15, UnitTypeId.Millimeters), 0, 2 * Math.PI));
            List<Element> elist = ElementIter.ElementInstancesIntersecting(Document, curveArray, BuiltInCategory.OST_DetailComponents, Document.ActiveView.Id);

            if (elist.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Update groups into panel if IsUpdateDeviceGroups is true.
        /// </summary>
        private bool UpdateDeviceGroups(CRevDeviceGroupManager groupManager)
        {
            MTrace.WriteLine(MTrace.Note, "Update device group list");
            // Refreshes the device groups of the selected panels and sends their messages to the
            // shared results list. Returns false when the option is off or no selected panel
            // resolves to a valid element; Do ignores the return value and checks results instead.
            if (groupManager == null)
            {
                return false;
            }
            if (!IsUpdateDeviceGroups())
            {
                return false;
            }

            var elements = new List<Element>();

            foreach (SimpleItemVM item in riserDiagramVM.SelectedPanels.Items)
            {
                if (item.IsSelected && !String.IsNullOrEmpty(item.Text2))
                {
                    Element elc = Document.GetElement(item.Text2);
                    if (elc != null && elc.IsValidObject)
                    {
                        elements.Add(elc);
                    }
                }
            }
            if (elements.Count < 1)
            {
                MTrace.WriteLine(MTrace.Note, "No selected panels for update device group list");
                return false;
            }

            // The same results object is passed, so the update's messages appear in the final
            // report.
            UpdateDeviceGroupList updateDeviceGroup = new UpdateDeviceGroupList(this.UiApplication, groupManager, this.results);
            updateDeviceGroup.Do(elements, false);
            return true;
        }

        protected bool IsUpdateDeviceGroups()
        {
            // All three flags must hold: the dialog is in ELV mode, updating is enabled, and the
            // user ticked it.
            if (!riserDiagramVM.isELVSystemDiagram)
            {
                return false;
            }

            if (!riserDiagramVM.IsEnableUpdatingDeviceGroups)
            {
                return false;
            }

            if (!riserDiagramVM.IsUpdateDeviceGroups)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates symbol instance rfa file. Selects and activates symbol.
        /// </summary>
        /// <param name="rfaName"></param>
        /// <returns></returns>
        private FamilySymbol CreateSymbol(string rfaName)
        {
            // A null name is only traced. A name with no loadable RFA is traced and also shown to
            // the user as an error.
            if (rfaName == null)
            {
                MTrace.WriteLine(MTrace.Note, "Main symbol name is null");
                return null;
            }
            FamilySymbol symbol = SchematicInstallation.CreateSymbol(UiDocument, rfaName);
            if (symbol == null)
            {
                MTrace.WriteLine(MTrace.Note, string.Format("{0} {1}", CRevString.localStr(62735, "Symbol RFA file could not be found:"), rfaName));
                CRevUIUtils.errMsg(CommonTxtId.None, string.Format("{0} {1}", CRevString.localStr(62735, "Symbol RFA file could not be found:"), rfaName));
                return null;
            }

            // A found symbol is activated before it is returned, so it can be placed.
            symbol = ActivateSymbol(symbol);
            return symbol;
        }
    }
}
