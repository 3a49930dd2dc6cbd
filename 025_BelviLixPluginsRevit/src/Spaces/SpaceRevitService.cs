/*
 * Connects the plugin's space and ventilation model to a Revit document. It turns picked MEP
 * spaces, or a drawn polygon of line elements, into plugin spaces and gathers the duct terminals,
 * duct accessories and mechanical equipment inside them as air devices and product instances. It
 * also places, replaces, updates and deletes devices through Revit transactions. Initialize must
 * run before the other members, because it stores the UI document, the Revit application and the
 * plugin application that they read. Device work is handed to the VentilationRevitService given to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Application;
using BelviLix.Plugins.Application.Ventilation;
using BelviLix.Plugins.Application.ViewModels;
using BelviLix.Plugins.Application.Views;
using BelviLix.Plugins.Applications.Common;
using BelviLix.Plugins.Applications.Spaces;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Extensions;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Spaces;
using BelviLix.Plugins.Models.Ventilation;
using BelviLix.Plugins.Revit.Ventilation;
using BelviLix.Plugins.Services;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace BelviLix.Plugins.Revit.Spaces
{
    using Floor = BelviLix.Plugins.Models.Spaces.Floor;
    using Space = BelviLix.Plugins.Models.Spaces.Space;
    using Spaces = BelviLix.Plugins.Models.Spaces.Spaces;

    /// <summary>
    /// Revit implementation of SpaceService. Its state comes only from the constructor and
    /// Initialize, so one instance serves one active document.
    /// </summary>
    public class SpaceRevitService : SpaceService
    {
        /// <summary>
        /// Active UI document stored by Initialize. Every selection, collector and transaction in
        /// this class runs against its Document, so it stays null until Initialize is called.
        /// </summary>
        private UIDocument uiDoc;
        /// <summary>
        /// Service given to the constructor. It is used for variant lookup, product instance
        /// creation, family checks, copying parameters and deletion, separately from the
        /// ventilationService parameters some methods take.
        /// </summary>
        private VentilationRevitService ventilationService;

        public SpaceRevitService(VentilationRevitService service)
        {
            this.ventilationService = service;
        }

        /// <summary>
        /// Builds a new SpaceProject on each read, so a caller that changes an empty result does
        /// not affect later calls.
        /// </summary>
        public SpaceProject EmptySpaceProject => new SpaceProject();

        protected Autodesk.Revit.ApplicationServices.Application RevitApp { get; set; }

        protected BasePluginApplication PluginApplication { get; set; }

        /// <summary>
        /// Takes the Revit application and the active UI document from the command data. Call this
        /// before SpaceSelection, ReadSpacesFromActiveProject or PlaceAirDevice, which all
        /// dereference uiDoc.
        /// </summary>
        public void Initialize(ExternalCommandData extCmdData, BasePluginApplication pluginApplication)
        {
            this.RevitApp = extCmdData.Application.Application;
            this.uiDoc = extCmdData.Application.ActiveUIDocument;
            this.PluginApplication = pluginApplication;
        }

        
        /// <summary>
        /// Gets the source elements for the chosen selection mode and converts them to plugin
        /// spaces. It then simplifies each space's outline, collects the devices inside and, for
        /// area selection, deletes the drawn polygon. Any rejected selection returns an empty
        /// project; for example, singleOnly set with two spaces picked.
        /// </summary>
        public override SpaceProject SpaceSelection(string prompt, bool singleOnly, RoomSelectionType selType, double roomHeight,
            SupportedRoomShapes allowedRoomShapes, bool showErrorMessageForDisallowedShapes)
        {
            List<Element> mechanicalElements = null;

            // RoomSelection asks the user to pick MEP spaces. The other two modes read
            // RoomSelectionElements prepared earlier, which requires PluginApplication to be a
            // VentilationRevitApplication or the cast throws.
            switch (selType)
            {
                case RoomSelectionType.RoomSelection:
                    mechanicalElements = SpaceRevitSelections.MepSpacesSelection(this.uiDoc, prompt, singleOnly, allowedRoomShapes, showErrorMessageForDisallowedShapes);
                    // Rejects a cancelled or empty pick, more than one element when singleOnly is
                    // set, or a null first element.
                    if (mechanicalElements == null || mechanicalElements.Count == 0 ||
                        singleOnly && mechanicalElements.Count > 1 || mechanicalElements.First() == null)
                        return EmptySpaceProject;
                    break;

                case RoomSelectionType.RoomSelectionCommand:
                    mechanicalElements = ((VentilationRevitApplication) PluginApplication).RoomSelectionElements;
                    // The command path accepts exactly one prepared element.
                    if (mechanicalElements == null || 
                        mechanicalElements.Count != 1 || mechanicalElements.First() == null)
                        return EmptySpaceProject;
                    break;

                case RoomSelectionType.AreaSelection:
                    mechanicalElements = ((VentilationRevitApplication)PluginApplication).RoomSelectionElements;
                    // In area mode the elements are the edges of a polygon. Fewer than three
                    // cannot enclose an area, and a single null edge rejects the whole selection.
                    if ((mechanicalElements == null || mechanicalElements.Count < 3)
                        || mechanicalElements.Any(elem => elem == null))
                        return EmptySpaceProject;
                    break;
            }

            // Area mode yields one space built from all edges. Room modes yield one entry per
            // element, and an entry can be null when conversion fails.
            Spaces spaces = MechanicalElementsToPluginSpaces(selType, mechanicalElements, roomHeight);
            // A space that fails to convert is dropped with its element, as the project reader
            // drops it, so that index i of both lists still matches.
            if (spaces.Any(space => space == null))
            {
                mechanicalElements = mechanicalElements.Where((element, i) => spaces[i] != null).ToList();
                spaces.RemoveAll(space => space == null);
            }
            // May replace the outline of a space that has more than four edges.
            foreach (var space in spaces)
            {
                this.OptimizeSpaceCurves(space);
            }

            List<AirDevice> airDevices = new List<AirDevice>();
            // Area mode collects everything inside the extruded polygon and files it under index
            // 0, the only space. Room modes query each MEP space separately, and index i matches
            // spaces[i] because of the filtering above.
            switch (selType)
            {
                case RoomSelectionType.AreaSelection:
                    // Extrusion height is roomHeight plus 1 mm, converted to Revit's internal
                    // feet. For example, 2700 becomes 2701 mm, which is about 8.862 ft.
                    double quarterMeter = UnitUtils.ConvertToInternalUnits(roomHeight + 1, UnitTypeId.Millimeters);
                    List<Element> terminals = FetchContainingFamilyInstances(mechanicalElements, quarterMeter);
                    HandleTerminals(terminals, ref spaces, ref airDevices, 0);
                    break;
                case RoomSelectionType.RoomSelection:
                case RoomSelectionType.RoomSelectionCommand:
                    for (int i = 0; i < mechanicalElements.Count; i++)
                    {
                        List<Element> elements = FetchContainingFamilyInstances((Autodesk.Revit.DB.Mechanical.Space)mechanicalElements[i]);
                        HandleTerminals(elements, ref spaces, ref airDevices, i);
                    }
                    break;
                    
                default:
                    return EmptySpaceProject;
            }
            
            // The polygon lines are only a selection aid. They are deleted in their own
            // transaction, and this must come after terminal collection, which reads their
            // geometry.
            if (selType == RoomSelectionType.AreaSelection)
            {
                using (Transaction trans = new Transaction(uiDoc.Document, "Delete polygon area"))
                {
                    trans.Start();
                    RevitUtils.DeleteFamilyInstances(uiDoc, mechanicalElements);
                    trans.Commit();
                }
            }

            // Room modes end here with one entry per remaining space, and with air devices merged
            // by ID.
            return new SpaceProject()
            {
                SpaceList = spaces,
                AirDevices = airDevices,
            };
        }

        /// <summary>
        /// Collects the document's MEP spaces and groups them into floors, one per level id, in the
        /// order the levels are first met. Spaces without a level are skipped, and a null
        /// ToPluginSpace result is dropped while its floor is still added. For example, three
        /// spaces on one level and one on another give two floors holding three and one spaces.
        /// </summary>
        public override SpaceProject ReadSpacesFromActiveProject()
        {
            SpaceProject projectSpaces = new SpaceProject();
            var result = ElementIterGeneric.ElementsCollector<SpatialElement>(this.uiDoc.Document).OfCategory(BuiltInCategory.OST_MEPSpaces).ToElements();
            foreach (Element elem in result)
            {
                // The category filter limits the collector to MEP spaces, which this cast relies
                // on.
                Autodesk.Revit.DB.Mechanical.Space mepSpace = (Autodesk.Revit.DB.Mechanical.Space)elem;
                if (mepSpace.Level != null)
                {
                    // Linear search by level id, so each space scans the floors built so far.
                    Floor floor = projectSpaces.Floors.Find(level => level.Id == mepSpace.Level.Id.ElementIdValue());
                    if (floor == null)
                    {
                        floor = new Floor
                        {
                            Name = mepSpace.Level.Name,
                            Id = mepSpace.Level.Id.ElementIdValue()
                        };
                        var pspace = mepSpace.ToPluginSpace();
                        if (pspace != null)
                            floor.SpaceList.Add(pspace);
                        projectSpaces.Floors.Add(floor);
                    }
                    else
                    {
                        var pspace = mepSpace.ToPluginSpace();
                        if (pspace != null)
                            floor.SpaceList.Add(pspace);
                    }
                }
            }

            return projectSpaces;
        }

        /// <summary>
        /// Wraps all steps in a TransactionGroup, so the placement transaction and the parameter
        /// writes done by the product service commit or roll back together. Returns the variant's
        /// full product code, or an empty string after any exception, which is shown in a message
        /// box and logged.
        /// </summary>
        public override string PlaceAirDevice(Space pluginSpace, AirDevice airDevice, ProductInstance productInstance, VentilationService ventilationService)
        {
            using (TransactionGroup group = new TransactionGroup(uiDoc.Document, "Place air device"))
            {
                group.Start();
                try
                {
                    // CreateTempDatabase takes airDevice by ref and may replace it, so every later
                    // lookup uses the object it returns.
                    VentilationRevitService vService = (VentilationRevitService) ventilationService;
                    vService.CreateTempDatabase(ref airDevice);

                    AirDeviceVariant newVariant = airDevice.Variants.First(v => v.ID.Equals(productInstance.VariantId));
                    if (newVariant == null)
                    {
                        group.RollBack();
                        throw new Exception("Cannot find the variant (" + productInstance.VariantId + ")");
                    }

                    RevitVentilationProductService revServieCreator = null;

                    // A ClimateBeam gets the heating and cooling service with a
                    // ClimateBeamInstance. Any other device gets the ventilation service with an
                    // AirDeviceInstance. A mismatched instance type throws and reaches the catch
                    // below.
                    ClimateBeam beam = airDevice as ClimateBeam;
                    if (beam != null)
                    {
                        revServieCreator = new RevitHeatCoolVentilationProductService(CustomerSpecificData.ApplicationName, RevitApp, uiDoc, beam, (ClimateBeamInstance)productInstance);
                    }
                    else
                    {
                        revServieCreator = new RevitVentilationProductService(CustomerSpecificData.ApplicationName, RevitApp, uiDoc, airDevice, (AirDeviceInstance)productInstance);
                    }

                    string code = string.Empty;
                    // The symbol and family parameters are prepared before the new instance is
                    // added to the service's FamilyInstances list.
                    FamilySymbol symbol = revServieCreator.GetFamilySymbol(ref code);
                    revServieCreator.SetFamilyParams();

                    // A position at the origin means nothing is placed: only the symbol and family
                    // parameters are set before the group commits. Other positions are in
                    // millimetres and are converted to feet.
                    if (productInstance.Position != new Point3D(0, 0, 0))
                    {
                        XYZ p = new XYZ(productInstance.Position.X, productInstance.Position.Y, productInstance.Position.Z).ConvertMillimetersToFeet();
                        XYZ point = new XYZ(p.X, p.Y, p.Z);
                        
                        FamilyInstance inst = null;
                        using (Transaction trans = new Transaction(uiDoc.Document))
                        {
                            trans.Start("Place the actual device");
                            // Revit requires a symbol to be active before an instance of it is
                            // created, and regeneration makes the activation take effect.
                            if (!symbol.IsActive)
                            {
                                symbol.Activate();
                                uiDoc.Document.Regenerate();
                            }
                            // The instance is placed on the space's Level, which must hold a Revit
                            // Level for this cast.
                            inst = uiDoc.Document.Create.NewFamilyInstance(point, symbol, (Level)pluginSpace.Level, StructuralType.NonStructural);
                            if (inst == null)
                            {
                                trans.RollBack();
                                group.RollBack();
                                throw new Exception("Cannot create instance of variant (" + productInstance.VariantId + ")");
                            }

                            // Regenerates so the new instance's geometry is current before it is
                            // rotated to the product's direction and normal.
                            uiDoc.Document.Regenerate();
                            CInstanceCreator.rotateInstance(inst, productInstance.Direction.ToXYZ(), productInstance.Normal.ToXYZ());

                            trans.Commit();
                        }

                        // Runs after the inner transaction commits but still inside the group.
                        // System assignment is attempted only when the product instance names a
                        // system.
                        this.ventilationService.CopyAdditionalParamFromInstanceToVariant(productInstance, airDevice);
                        revServieCreator.FamilyInstances.Add(inst);
                        revServieCreator.SetFamilyInstanceParams();
                        if (!string.IsNullOrEmpty(productInstance.SystemId))
                        {
                            revServieCreator.SetFamilyInstanceSystems();
                        }
                    }

                    group.Commit();
                }
                catch (Exception e)
                {
                    // The group may already have been rolled back by the explicit paths above, so
                    // it is rolled back again only while still started.
                    MessageBox.Show(e.Message);
                    if (group.GetStatus() == TransactionStatus.Started)
                        group.RollBack();
                    this.PluginApplication.WriteLogComment(e, "SpaceRevitService/PlaceAirDevice");
                    return string.Empty;
                }
            }

            // Runs after the group has closed. Single requires exactly one variant with this ID.
            return airDevice.Variants.Single(v => v.ID == productInstance.VariantId)?.GetProductCodeAll();
        }
        
        /// <summary>
        /// Hands the change to the given service. On success it returns the product code of
        /// newDevice's variant matching newInst.VariantId, or null if there is none. On failure it
        /// returns an empty string.
        /// </summary>
        public override string UpdateDevice(AirDeviceInstance origInst, AirDeviceInstance newInst, AirDevice newDevice,
            VentilationService ventilationService, Space space)
        {
            if (ventilationService.UpdateDevice(origInst, newInst, newDevice))
            {
                AirDeviceVariant updatedVariant = newDevice.Variants.Find(prodVariant => prodVariant.ID == newInst.VariantId);
                return updatedVariant?.GetProductCodeAll();
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Places the new device only if deleting the original succeeded. A failed delete leaves
        /// the model unchanged and returns an empty string.
        /// </summary>
        public override string ReplaceDevice(Space space, ProductInstance origInstance, ProductInstance newInstance, AirDevice newDevice,
            VentilationService ventilationService)
        {
            if (DeleteDevice(space, origInstance))
            {
                return PlaceAirDevice(space, newDevice, newInstance, ventilationService);
            }

            return string.Empty;
        }

        /// <summary>
        /// Deletion goes through the constructor's ventilation service.
        /// </summary>
        public override bool DeleteDevice(Space space, ProductInstance productInstance)
        {
            return this.ventilationService.DeleteDevice(productInstance);
        }

        /// <summary>
        /// Marks a device as allowing symbol selection only when no family with its product code
        /// exists yet. Reads SpaceList[0], so the project needs at least one space.
        /// </summary>
        public override bool ShowInsertProductsView(SpaceProject customerSpaceProject, object viewConfig = null,
            List<BelviLixProjectSystem> selectedSystems = null, PlatformSettings settings = null)
        {
            foreach (AirDevice device in customerSpaceProject.AirDevices)
            {
                device.AllowSymbolSelection = !this.ventilationService.FamilyExists(device.GetProductCodeAll());
            }

            var config = (InsertProductsViewConfig)viewConfig;

            List<ProductInstance> instances = customerSpaceProject.SpaceList[0].ProductInstances;
            // When the config hides deletions and every instance of the first space is a Delete
            // operation, or there are none, all instances are marked executable and no dialog is
            // shown. A null config makes this test null rather than false, so the dialog is shown.
            if (config?.ShowProductsToDelete == false && !instances.Exists(prod => prod.Operation != ProductInstance.OperationType.Delete))
            {
                instances.ForEach(prod => prod.CanExecuteOperation = true);
                return true;
            }

            // With the new view, products are added to the data set only when the dialog returns
            // true. A closed or cancelled dialog returns false.
            if (CustomerSpecificData.UseNewInsertProductsView)
            {
                InsertProductsViewModelNew viewModel = new InsertProductsViewModelNew(customerSpaceProject,
                    RevitSystemsService.GetVentilationSystems(this.uiDoc.Document), 
                    RevitSystemsService.GetHeatingAndCoolingSystems(this.uiDoc.Document, false), config, 
                    selectedSystems, settings);

                InsertProductsViewNew view = new InsertProductsViewNew(viewModel);
                var result = view.ShowDialog();
                if(result == true)
                    this.ventilationService.AddProductsToDataSet(viewModel);
                return result ?? false;
            }
            else
            {
                InsertProductsViewModel viewModel = new InsertProductsViewModel(customerSpaceProject, 
                    RevitSystemsService.GetVentilationSystems(this.uiDoc.Document), 
                    RevitSystemsService.GetHeatingAndCoolingSystems(this.uiDoc.Document, false), config, 
                    selectedSystems, settings);

                InsertProductsView view = new InsertProductsView(viewModel);
                return view.ShowDialog() ?? false;
            }
        }

        /// <summary>
        /// Reads each element's serialized product from its family metadata. Families without that
        /// metadata go to HandleMcDatabaseProduct. Devices that fail to deserialize or that lack a
        /// device, variant or variant ID are skipped. Each product instance is added to
        /// pluginSpaces[spaceIndex].
        /// </summary>
        private void HandleTerminals(List<Element> terminals, ref Spaces pluginSpaces, ref List<AirDevice> airDevices, int spaceIndex)
        {
            foreach (Element terminal in terminals)
            {
                AirDevice airDevice = null;
                // Elements come from category filters for terminals, accessories and equipment,
                // and are treated as family instances.
                FamilyInstance instance = (FamilyInstance)terminal;

                string serialized = RevitUtils.GetElementMetaData(instance.Symbol.Family, CustomerSpecificData.XRecordVariableName);
                if (string.IsNullOrEmpty(serialized))
                {
                    HandleMcDatabaseProduct(instance, pluginSpaces[spaceIndex], ref airDevices);
                    continue;
                }

                airDevice = Utils.DeserializeToProduct(serialized);
                if (airDevice == null)
                    continue;

                // Picks the variant that matches this terminal, rather than the device's default.
                AirDeviceVariant variant = this.ventilationService.GetActiveVariant(airDevice, terminal);
                if (airDevice.ID == null || variant == null || variant.ID == null)
                    continue;

                var productInstance = this.ventilationService.CreateProductInstance(terminal, airDevice, variant);

                // The list is created lazily. HandleMcDatabaseProduct applies the same check
                // before adding to it.
                if (pluginSpaces[spaceIndex].ProductInstances == null)
                    pluginSpaces[spaceIndex].ProductInstances = new List<ProductInstance>();

                pluginSpaces[spaceIndex].ProductInstances.Add(productInstance);

                // The first device seen with a given ID becomes the shared entry, and later
                // devices only add variants it lacks. For example, two terminals of device A,
                // deserialized with variants [V1] and [V2], leave one A holding V1 and V2.
                AirDevice previousAirDevice = airDevices.Find(a => a.ID == airDevice.ID);
                if (previousAirDevice == null)
                {
                    previousAirDevice = airDevice;
                    airDevices.Add(previousAirDevice);
                }

                if (previousAirDevice.Variants.Find(v => v?.ID == productInstance.VariantId) == null)
                {
                    previousAirDevice.Variants.Add(airDevice.Variants.FirstOrDefault(v => v.ID == productInstance.VariantId));
                }
            }
        }
        
        /// <summary>
        /// Asks the ventilation service to build a device from a family without serialized
        /// metadata, and uses its first variant. The device is merged into airDevices by ID in the
        /// same way as in HandleTerminals. Returns true whenever a device was built, even if no
        /// product instance was created, and false otherwise.
        /// </summary>
        private bool HandleMcDatabaseProduct(FamilyInstance familyInstance, Space space, ref List<AirDevice> airDevices)
        {
            AirDevice device = this.ventilationService.HandleMcDatabaseProduct(familyInstance);
            if (device != null)
            {
                ProductInstance productInstance = null;
                AirDevice fetchedProduct = airDevices.Find(airDevice => airDevice.ID == device.ID);
                if (fetchedProduct == null)
                {
                    airDevices.Add(device);
                    // The first variant of a new device is assumed to exist, since Variants[0]
                    // throws on an empty list.
                    productInstance = this.ventilationService.CreateProductInstance(familyInstance, device, device.Variants[0]);
                }
                else
                {
                    var variant = device.Variants[0];
                    if (!fetchedProduct.Variants.Exists(v => v.ID == variant.ID))
                        fetchedProduct.Variants.Add(variant);

                    productInstance = this.ventilationService.CreateProductInstance(familyInstance, device, variant);
                }

                if (productInstance != null)
                {
                    if (space.ProductInstances == null)
                        space.ProductInstances = new List<ProductInstance>();
                    space.ProductInstances.Add(productInstance);
                }

                return true;
            }
            else
                return false;
        }
        
        /// <summary>
        /// Returns an empty Spaces for null or empty input, a null first element, or a selection
        /// type with no conversion.
        /// </summary>
        private Spaces MechanicalElementsToPluginSpaces(RoomSelectionType selType, List<Element> elements, double height)
        {
            if (elements == null || elements.Count == 0 || elements.First() == null)
                return new Spaces();

            switch (selType)
            {
                case RoomSelectionType.AreaSelection:
                    return ConvertMechanicalRoomsToPluginSpaces(elements, height);
                case RoomSelectionType.RoomSelectionCommand:
                case RoomSelectionType.RoomSelection:
                    return ConvertMechanicalSpacesToPluginSpaces(elements);
            }

            return new Spaces();
        }

        /// <summary>
        /// Finds the first HVAC connector that is not outgoing and carries supply or return air.
        /// Returns the UniqueId of its MEP system, or an empty string when no such connector or
        /// system exists or when any exception occurs.
        /// </summary>
        private string GetSystemId(Element element)
        {
            FamilyInstance instance = (FamilyInstance)element;

            Connector connector;
            try
            {
                connector = instance?.MEPModel?.ConnectorManager?.Connectors.Cast<Connector>()
                    .Where(conn =>
                        conn.Domain == Domain.DomainHvac &&
                        conn.Direction != FlowDirectionType.Out &&
                        (conn.DuctSystemType == global::Autodesk.Revit.DB.Mechanical.DuctSystemType.SupplyAir || conn.DuctSystemType == global::Autodesk.Revit.DB.Mechanical.DuctSystemType.ReturnAir))
                    .ToList().FirstOrDefault();

                if (connector?.MEPSystem != null)
                    return connector.MEPSystem.UniqueId.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Matches the connector whose Description equals the connection id as text; for example, 2
        /// matches "2". Looks up the piping system by the UniqueId of its MEP system, and returns
        /// null if nothing matches or on any exception.
        /// </summary>
        private BelviLixProjectSystem GetPipeSystem(Element element, int connectionId)
        {
            FamilyInstance instance = (FamilyInstance)element;

            Connector connector;
            try
            {
                connector = instance?.MEPModel?.ConnectorManager?.Connectors.Cast<Connector>()
                    .Where(conn => (conn.Description == connectionId.ToString()))
                    .ToList().FirstOrDefault();
                
                if (connector?.MEPSystem != null)
                    return RevitSystemsService.GetPipingSystem(this.uiDoc.Document, connector.MEPSystem.UniqueId.ToString());
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Loads every family instance in the three device categories, then keeps those whose space
        /// has this space's Id, without duplicates. It runs once per selected space, so each call
        /// scans the full set.
        /// </summary>
        private List<Element> FetchContainingFamilyInstances(Autodesk.Revit.DB.Mechanical.Space revitSpace)
        {
            List<Element> elementsInSpace = new List<Element>();
            List<BuiltInCategory> wantedCategories = new List<BuiltInCategory>() {BuiltInCategory.OST_DuctTerminal, BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_MechanicalEquipment};
            List<Element> elements = RevitUtils.GetFamilyInstancesFromRevit(this.uiDoc, wantedCategories);
            
            foreach (Element element in elements)
            {
                FamilyInstance inst = (FamilyInstance)element;
                Autodesk.Revit.DB.Mechanical.Space space = null;
                if (inst.TryGetSpace(out space) && space != null && space.Id == revitSpace.Id)
                {
                    if (elementsInSpace.Find(elem => elem.Id == element.Id) == null)
                        elementsInSpace.Add(element);
                }
            }

            return elementsInSpace;
        }

        /// <summary>
        /// Orders the polygon's lines into a loop and extrudes it straight up by height. Returns
        /// the device elements that fall inside the resulting solid.
        /// </summary>
        private List<Element> FetchContainingFamilyInstances(List<Element> elements, double height)
        {
            List<Curve> lines = RevitUtils.GetLinesFromElements(elements);
            List<Curve> sortedCurves = RevitUtils.SortCurves(lines);
            CurveLoop loop = CurveLoop.Create(sortedCurves);
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>() { loop }, new XYZ(0, 0, 1), height);

            return RevitUtils.GetElementsInsideSolid(this.uiDoc, solid, new List<BuiltInCategory>() { BuiltInCategory.OST_DuctTerminal, BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_MechanicalEquipment });
        }

        /// <summary>
        /// Null elements are filtered out before conversion, but ToPluginSpace can still return
        /// null entries, which SpaceSelection removes.
        /// </summary>
        private Spaces ConvertMechanicalSpacesToPluginSpaces(List<Element> elements)
        {
            Spaces spaces = new Spaces();
            spaces.AddRange(elements.Cast<Autodesk.Revit.DB.Mechanical.Space>()
                .Where(mechanicalSpace => mechanicalSpace != null)
                .Select(mechanicalSpace => mechanicalSpace.ToPluginSpace()));
            return spaces;
        }

        /// <summary>
        /// Builds one space from the polygon edges. Each edge becomes a "Line" curve in
        /// millimetres, and the curves are then put in order. The space has an empty id and name,
        /// zero flows and demands, the given height and the level of the active view.
        /// </summary>
        private Spaces ConvertMechanicalRoomsToPluginSpaces(List<Element> elements, double height)
        {
            RevitUtils.GetStartAndEndPointsFromLineElements(elements, out List<XYZ> startPoints, out List<XYZ> endPoints);
            List<SpaceCurve> curves = new List<SpaceCurve>();
            for (int i = 0; i < startPoints.Count; i++)
            {
                Point3D startPoint = RevitUtils.PointToMillimeters(startPoints[i]).ToPoint3D();
                // Rounding to five decimals makes the shared endpoints of adjacent lines produce
                // the same coordinates, so they match at the 0.001 tolerance used in SortLines.
                startPoint = new Point3D(
                    Math.Round(startPoint.X, 5),
                    Math.Round(startPoint.Y, 5),
                    Math.Round(startPoint.Z, 5)
                );
                Point3D endPoint = RevitUtils.PointToMillimeters(endPoints[i]).ToPoint3D();
                endPoint = new Point3D(
                    Math.Round(endPoint.X, 5),
                    Math.Round(endPoint.Y, 5),
                    Math.Round(endPoint.Z, 5)
                );

                var curve = new SpaceCurve()
                {
                    Type = "Line",
                    StartPoint = startPoint,
                    EndPoint = endPoint
                };
                
                curves.Add(curve);
            }

            List<SpaceCurve> orderedCurves = SortLines(curves);
            
            var space = new BelviLix.Plugins.Models.Spaces.Space
            {
                Id = string.Empty,
                Name = string.Empty,
                SupplyAirFlow = 0,
                ExtractAirflow = 0,
                CoolingDemand = 0,
                HeatingDemand = 0,
                Height = height,
                Curves = orderedCurves,
                Level = uiDoc.Document.GetElement(RevitUtils.ActiveViewLevel(uiDoc)) as Autodesk.Revit.DB.Level
            };

            Spaces spaces = new Spaces();
            spaces.Add(space);

            return spaces;
        }

        /// <summary>
        /// Starts from the first curve and follows the chain, where each curve's end meets the next
        /// curve's start. Curves not reachable this way are left out. For example, A (0,0 to
        /// 1000,0), C (1000,1000 to 0,1000), B (1000,0 to 1000,1000) and D (0,1000 to 0,0) sort to
        /// A, B, C, D. The input list must not be empty.
        /// </summary>
        private List<SpaceCurve> SortLines(List<SpaceCurve> curveList)
        {
            List<SpaceCurve> sortedList = new List<SpaceCurve>();
            sortedList.Add(curveList[0]);
            AddNextToList(curveList[0], curveList, sortedList);
            return sortedList;
        }

        /// <summary>
        /// Takes the first curve whose start meets the current end within 0.001 mm. If that curve
        /// is already in the sorted list, as when the loop closes back on its start, recursion
        /// stops. It returns after the first match either way, and the recursion depth equals the
        /// number of chained edges.
        /// </summary>
        private void AddNextToList(SpaceCurve currentLine, List<SpaceCurve> curveList, List<SpaceCurve> sortedList)
        {
            for (int i = 0; i < curveList.Count; i++)
            {
                if (currentLine.EndPoint.IsApproximatelyEqualPoints(curveList[i].StartPoint, 0.001))
                {
                    if (sortedList.Find(l => l.StartPoint
                            .IsApproximatelyEqualPoints(curveList[i].StartPoint, 0.001) &&
                        l.EndPoint.IsApproximatelyEqualPoints(curveList[i].EndPoint, 0.001)) == null)
                    {
                        sortedList.Add(curveList[i]);
                        AddNextToList(curveList[i], curveList, sortedList);
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Fills the selected variant with a fixed list of eight additional properties, five
        /// visible and three hidden, plus electrical connection data, and serializes the product
        /// into a local string.
        /// </summary>
        private void AddTestAdditionalProperties(AirDevice product)
        {
            AirDeviceVariant variant = product.Variants[product.GetSelectedVariantIndex()];
            if (variant == null)
                return;
            
            List<KeyValueItem> pairs = new List<KeyValueItem>();
            pairs.Add(new KeyValueItem() { Item = "Pressure drop (pa)", Value = "10.2 pa", Visible = true});
            pairs.Add(new KeyValueItem() { Item = "Sound Power Level", Value = "48.2", Visible = true });
            pairs.Add(new KeyValueItem() { Item = "Sound Power Level (A-weighted)", Value = "48.2", Visible = true });
            pairs.Add(new KeyValueItem() { Item = "Sound Level by octave band", Value = "48 33 28 28 26 20 13 16", Visible = true });
            pairs.Add(new KeyValueItem() { Item = "Throw Length", Value = "0.2", Visible = true });

            pairs.Add(new KeyValueItem() { Item = "Terminal air velocity", Value = "0.2", Visible = false });
            pairs.Add(new KeyValueItem() { Item = "Room temp", Value = "20", Visible = false });
            pairs.Add(new KeyValueItem() { Item = "Supply temp", Value = "20", Visible = false });

            variant.AdditionalProperties = pairs;
            // Indexes the same selected variant as variant above, so both writes land on one
            // object.
            product.Variants[product.GetSelectedVariantIndex()].ElectConnData = new ElectConnDimData()
            {
                ConnId = 701,
                Voltage = 230.0f,
                Phases = 1,
                Power = 100.0f,
                Current = 10.0f,
                CosPhi = 0.9f
            };
            string ser = XmlSerializeUtils.SerializeObject(product);
        }

        /// <summary>
        /// Converts the outline to Revit points and asks IsShapeRectangular about shapes with more
        /// than four edges. When it returns true, the outline is replaced by one curve per returned
        /// point pair. The new curves have no Type set.
        /// </summary>
        private void OptimizeSpaceCurves(Space space)
        {
            List<XYZ> startPoints = new List<XYZ>();
            List<XYZ> endPoints = new List<XYZ>();
            List<XYZ> newStartPoints = new List<XYZ>();
            List<XYZ> newEndPoints = new List<XYZ>();
            foreach(var curve in space.Curves)
            {
                startPoints.Add(curve.StartPoint.ToXYZ());
                endPoints.Add(curve.EndPoint.ToXYZ());
            }
            
            if (startPoints.Count > 4 && RevitUtils.IsShapeRectangular(startPoints, endPoints, ref newStartPoints, ref newEndPoints))
            {
                List<SpaceCurve> optimizedCurves = new List<SpaceCurve>();
                for (int i = 0; i < newStartPoints.Count; i++)
                {
                    var s = new SpaceCurve()
                    {
                        StartPoint = newStartPoints[i].ToPoint3D(),
                        EndPoint = newEndPoints[i].ToPoint3D()
                    };
                    optimizedCurves.Add(s);
                }

                space.Curves = optimizedCurves;
            }
        }
    }
}
