/*
 * Connects the ventilation plugin to Revit. OnStartup creates the Revit-backed ventilation, space
 * and piping services, stores the Revit application and document in static fields, and subscribes
 * to DocumentOpened so those fields and the platform settings follow newly opened documents.
 * InitCommand refreshes the same statics from each external command and passes them to the
 * services. The command overrides first check the active view through InitializeApp before
 * delegating to the base class, and the room commands also validate a drawn polygon selection. The
 * class also merges stored room settings, chooses project systems by dialog or by default ids, and
 * reads and writes a CAD project link in extensible storage on the project information.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Application.ViewModels;
using BelviLix.Plugins.Application.Views;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Exceptions;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Models.Extensions;
using BelviLix.Plugins.Models.Spaces;
using BelviLix.Plugins.Revit.Spaces;
using BelviLix.Plugins.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Collections.Concurrent;
using Autodesk.Revit.DB.ExtensibleStorage;
using BelviLix.Plugins.Application.Ventilation;
using BelviLix.Plugins.Models.Ventilation;
using Welvidor.RevitCommonUtils;
using ListExtensions = BelviLix.Plugins.Models.Extensions.ListExtensions;
using Newtonsoft.Json.Serialization;
using static BelviLix.Plugins.Application.Names.ExtensibleStorageNames;
using BelviLix.Plugins.Revit.Piping;
using BelviLix.Plugins.ViewModels;
using BelviLix.Plugins.Revit.PluginState;

namespace BelviLix.Plugins.Revit.Ventilation
{
    public class VentilationRevitApplication : VentilationApplication
    {
        /// <summary>
        /// These static fields are shared by every instance and are overwritten by OnStartup,
        /// InitCommand and DocumentOpened. Each command therefore works on whichever document was
        /// stored last.
        /// </summary>
        protected static UIApplication revitUiApp;
        protected static Autodesk.Revit.ApplicationServices.Application revitApp;
        protected static UIDocument revitUiDoc;
        private ExternalCommandData extCommandData;

        public VentilationRevitApplication(string pluginName) : base(pluginName)
        {
            // Reads platform settings from the static Revit fields as they stand when the object
            // is built.
            PlatformSettings = PlatformSettings.Set(RevitUtils.ReadRevitPlatformSettings(revitApp, revitUiDoc));
        }

        /// <summary>
        /// Set by the caller before a room command. ValidateElements checks these elements, and
        /// EditRoom deletes them when the polygon is invalid.
        /// </summary>
        public List<Element> RoomSelectionElements { get; set; }


        /// <summary>
        /// The statics are set before the services are initialized, because those services receive
        /// them. This method always returns 0.
        /// </summary>
        public int InitCommand(ExternalCommandData commandData)
        {
            extCommandData = commandData;
            revitApp = commandData.Application.Application;
            revitUiDoc = commandData.Application.ActiveUIDocument;
            if (VentilationService is VentilationRevitService service)
                service.Initialize(revitApp, revitUiDoc);
            if (SpaceService is SpaceRevitService)
                ((SpaceRevitService)SpaceService).Initialize(extCommandData, this);
            if (PipingService is PipingRevitService ventService)
                ventService.Initialize(revitApp, revitUiDoc);
            return 0;
        }

        /// <summary>
        /// The services are created before Initialize runs. SpaceRevitService is built on the new
        /// ventilation service instance. Any exception is shown to the user and reported to Revit
        /// as Failed.
        /// </summary>
        public virtual Result OnStartup(UIControlledApplication application)
        {
            try
            {
                VentilationService = new VentilationRevitService(application);
                SpaceService = new SpaceRevitService((VentilationRevitService)VentilationService);
                PipingService = new PipingRevitService();

                Initialize();
                RevitUtils.GetRevitAppsAndDoc(application, out revitUiApp, out revitApp, out revitUiDoc);
                PlatformSettings = PlatformSettings.Set(RevitUtils.ReadRevitPlatformSettings(revitApp, revitUiDoc));

                application.ControlledApplication.DocumentOpened += DocumentOpened;
            }
            catch (Exception ex)
            {
                ShowException(ex, PluginName);
                return Result.Failed;
            }

            return Result.Succeeded;
        }

        public virtual Result OnShutdown(UIControlledApplication application)
        {
            CustomerData.ApplicationTempFilesClear();
            return Result.Succeeded;
        }

        public override void CommandInsert(Version pluginVersion, bool showInsertView = false, InsertProductsViewConfig viewConfig = null, int operation = 0)
        {
            // Every command override below follows this pattern: it returns without doing anything
            // when InitializeApp reports an invalid view.
            if (!InitializeApp()) return;
            base.CommandInsert(pluginVersion, showInsertView, viewConfig, operation);
        }

        public override void CommandInsert(Version pluginVersion, InsertMode insertMode, InsertProductsViewConfig viewConfig = null, int operation = 0)
        {
            if (!InitializeApp()) return;
            base.CommandInsert(pluginVersion, insertMode, viewConfig, operation);
        }

        public override void CommandInsertDuctAccessory(Version pluginVersion, InsertProductsViewConfig viewConfig = null, string productClass = "dSilencerType")
        {
            if (!InitializeApp()) return;
            base.CommandInsertDuctAccessory(pluginVersion, viewConfig, productClass);
        }

        public override void CommandLinkToProjectView(Version pluginVersion, bool showInsertView = false, InsertProductsViewConfig viewConfig = null)
        {
            if (!InitializeApp()) return;
            base.CommandLinkToProjectView(pluginVersion, showInsertView, viewConfig);
        }

        public override void CommandDesign(Version pluginVersion, InsertProductsViewConfig viewConfig)
        {
            if (!InitializeApp()) return;
            base.CommandDesign(pluginVersion, viewConfig);
        }

        public override void EditRoom(Version pluginVersion, RoomSelectionType selType = RoomSelectionType.Integrated, double roomHeight = 0,
            InsertProductsViewConfig viewConfig = null, Func<List<ProductInstance>, object[]> systemsSelectionAllowanceFunc = null, bool singleOnly = true,
            SupportedRoomShapes allowedRoomShapes = SupportedRoomShapes.RectangleOnly, bool showErrorMessageForDisallowedShapes = false)
        {
            // An invalid polygon shows an error. For every error except WrongType, the drawn lines
            // are also deleted so the area can be drawn again; with WrongType the elements may not
            // be detail lines, so they are kept.
            if (!InitializeApp()) return;
            var validateResult = ValidateElements(RoomSelectionElements, selType);
            if (validateResult < 0)
            {
                ShowRoomSelectionError(validateResult);
                //Delete given room polygon area
                if (validateResult != (int)ErrorType.WrongType)
                using (var trans = new Transaction(revitUiDoc.Document, "Delete polygon area"))
                {
                    trans.Start();
                    RevitUtils.DeleteFamilyInstances(revitUiDoc, RoomSelectionElements);
                    trans.Commit();
                }
            }
            else
                base.EditRoom(pluginVersion, selType, roomHeight, viewConfig, systemsSelectionAllowanceFunc, singleOnly, allowedRoomShapes, showErrorMessageForDisallowedShapes);
        }

        public override void ImportProductsToSpaces(Version pluginVersion, List<BelviLixProjectSystem> ventilationSystems, List<BelviLixProjectSystem> pipingSystems,
            InsertProductsViewConfig config)
        {
            if (!InitializeApp()) return;
            base.ImportProductsToSpaces(pluginVersion, ventilationSystems, pipingSystems, config);
        }

        public override void ViewRoomAirDistribution(Version pluginVersion, RoomSelectionType selType, double roomHeight,
            Func<List<ProductInstance>, object[]> systemsSelectionAllowanceFunc = null)
        {
            if (!InitializeApp()) return;
            // Like EditRoom, but an invalid selection only shows the error and deletes nothing.
            var validateResult = ValidateElements(RoomSelectionElements, selType);
            if (validateResult < 0)
                ShowRoomSelectionError(validateResult);
            else
                base.ViewRoomAirDistribution(pluginVersion, selType, roomHeight, systemsSelectionAllowanceFunc);
        }

        public override void ViewRoom(Version pluginVersion, RoomSelectionType selType, double roomHeight)
        {
            if (!InitializeApp()) return;
            var validateResult = ValidateElements(RoomSelectionElements, selType);
            if (validateResult < 0)
                ShowRoomSelectionError(validateResult);
            else
                base.ViewRoom(pluginVersion, selType, roomHeight);
        }

        public override void ViewRoomSound(Version pluginVersion, RoomSelectionType selType, double roomHeight)
        {
            if (!InitializeApp()) return;
            var validateResult = ValidateElements(RoomSelectionElements, selType);
            if (validateResult < 0)
                ShowRoomSelectionError(validateResult);
            else
                base.ViewRoomSound(pluginVersion, selType, roomHeight);
        }

        public override void ViewProduct(Version pluginVersion)
        {
            if (!InitializeApp()) return;
            base.ViewProduct(pluginVersion);
        }

        public override void ViewProductSoundData(Version pluginVersion)
        {
            if (!InitializeApp()) return;
            base.ViewProductSoundData(pluginVersion);
        }

        /// <summary>
        /// Each element's room settings are stored as XML metadata. They are deserialized one by
        /// one and merged by RoomSettings.Validate. Any failure, such as an unknown id or
        /// unreadable XML, returns null instead of throwing.
        /// </summary>
        public override RoomSettings GetRoomSettings(List<string> idList)
        {
            try
            {
                List<RoomSettings> settingsList = new List<RoomSettings>();
                foreach (string id in idList)
                {
                    Element elem = revitUiDoc.Document.GetElement(id);
                    string elemSettings = RevitUtils.GetElementMetaData(elem, RevitUtils.GetElementDataKeyForRoomSettings());
                    settingsList.Add(XmlSerializeUtils.DeserializeObject<RoomSettings>(elemSettings));
                }

                var settings = new RoomSettings();
                return settings.Validate(settingsList);
            }
            catch
            {
                return null;
            }
        }

        public override void CommandInsertFanCoil(InsertMode insertMode, bool userPipeSelection = true, PlatformSettings platformSettings = null,
            InsertProductsViewConfig viewConfig = null)
        {
            if (!InitializeApp()) return;
            base.CommandInsertFanCoil(insertMode, userPipeSelection, platformSettings, viewConfig);
        }

        public override void WriteLogComment(Exception e, string comment)
        {
            // A null exception still produces a log line, with the exception parts left empty. The
            // text goes to both the Revit journal and the trace output.
            var message = "\n\r" + CustomerSpecificData.ApplicationName + " " + GetAssemblyPluginVersion() + ": " + comment + " exception:\n" + e?.ToString() + "\n" + e?.StackTrace;
            revitApp.WriteJournalComment(message, false);
            Trace.WriteLine(message);
        }

        /// <summary>
        /// Expects values[0] to be the bool that shows the dialog and values[1] to be the default
        /// ids by system type. The candidates are the project's ventilation systems followed by its
        /// heating and cooling systems.
        /// </summary>
        public override List<BelviLixProjectSystem> VentilationSystemsSelection(object[] values)
        {
            var showSelection = (bool)values[0];
            var defaultSystemIds = values[1] as Dictionary<PluginSystemTypes, string>;
            var returnSystems = new List<BelviLixProjectSystem>();

            var ventilationSystems = RevitSystemsService.GetVentilationSystems(revitUiDoc.Document);
            ventilationSystems.AddRange(RevitSystemsService.GetHeatingAndCoolingSystems(revitUiDoc.Document));
            if (showSelection)
            {
                var vm = new VentilationSystemsSelectionViewModel(defaultSystemIds, ventilationSystems);
                var form = new VentilationSystemsSelectionView(vm);

                // Cancelling the dialog returns null, which callers must tell apart from an empty
                // list.
                if (form.ShowDialog() == false) return null;

                vm.SelectedHeatingSupplySystem.PluginSystemType = PluginSystemTypes.HeatingSupply;
                vm.SelectedHeatingReturnSystem.PluginSystemType = PluginSystemTypes.HeatingReturn;
                vm.SelectedCoolingSupplySystem.PluginSystemType = PluginSystemTypes.CoolingSupply;
                vm.SelectedCoolingReturnSystem.PluginSystemType = PluginSystemTypes.CoolingReturn;
                vm.SelectedVentilationSupplySystem.PluginSystemType = PluginSystemTypes.VentilationSupply;
                vm.SelectedVentilationExtractSystem.PluginSystemType = PluginSystemTypes.VentilationExtract;

                // The order is fixed: ventilation supply and extract first, then heating supply
                // and return, then cooling supply and return.
                returnSystems = new List<BelviLixProjectSystem>
                {
                    vm.SelectedVentilationSupplySystem,
                    vm.SelectedVentilationExtractSystem,
                    vm.SelectedHeatingSupplySystem,
                    vm.SelectedHeatingReturnSystem,
                    vm.SelectedCoolingSupplySystem,
                    vm.SelectedCoolingReturnSystem
                };
            }
            else
            {
                if (defaultSystemIds != null)
                {
                    // A system is added once for each default entry whose id matches its own. For
                    // example, defaults {HeatingSupply: "A", HeatingReturn: "A"} with system A add
                    // A twice. Null defaults give an empty list.
                    foreach (var system in ventilationSystems)
                    {
                        returnSystems.AddRange(defaultSystemIds.Where(defaultId => system.ID.Equals(defaultId.Value))
                            .Select(defaultId => system));
                    }
                }
            }

            return returnSystems;
        }

        /// <summary>Stores data for selection tool communication link between Revit project and CAD project </summary>
        public override bool LinkSelectionToolProjectToCADProject(BelviLix.Plugins.Models.CADSelToolProjectLink projectLinkInfo)
        {
            using (Transaction t = new Transaction(revitUiDoc.Document, "CreateProjectLink"))
            {
                t.Start();
                try
                {
                    // The schema is looked up by the link's guid and built when missing. The entity replaces any
                    // earlier link stored on the project information.
                    Schema schema = Schema.Lookup(new Guid(projectLinkInfo.StorageGuid));
                    if (schema == null)
                    {
                    SchemaBuilder builder = new SchemaBuilder(new Guid(projectLinkInfo.StorageGuid));
                    builder.SetReadAccessLevel(AccessLevel.Public);
                    builder.SetWriteAccessLevel(AccessLevel.Public);
                    builder.AddSimpleField(projectLinkInfo.FieldName, typeof(string));
                    builder.AddSimpleField(projectLinkInfo.FieldNameProjExtId, typeof(string));
                    builder.SetSchemaName(projectLinkInfo.StorageName);
                    schema = builder.Finish();
                    }

                    Entity entity = new Entity(schema);
                    // If a schema already registered under this guid lacks these field names, the
                    // field lookup or Set fails. The catch then shows the message, rolls back and
                    // returns false.
                    Field fProjectInfo = schema.GetField(projectLinkInfo.FieldName);
                    entity.Set(fProjectInfo, projectLinkInfo.ProjectId);

                    Field fProjExtId = schema.GetField(projectLinkInfo.FieldNameProjExtId);
                    entity.Set(fProjExtId, projectLinkInfo.ProjectExternalId);

                    var projectInstance = revitUiDoc.Document.ProjectInformation;
                    projectInstance.SetEntity(entity);

                    t.Commit();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, CustomerData.ApplicationName);
                    t.RollBack();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the link info in place. Any exception returns false, for example when no schema or
        /// entity is stored for the guid.
        /// </summary>
        public override bool GetSelectionToolCADProjectLink(BelviLix.Plugins.Models.CADSelToolProjectLink projectLinkInfo)
        {
            try
            {
                Schema schema = Schema.Lookup(new System.Guid(projectLinkInfo.StorageGuid));
                Entity element = revitUiDoc.Document.ProjectInformation.GetEntity(schema);
                projectLinkInfo.ProjectId = element.Get<string>(projectLinkInfo.FieldName);
                projectLinkInfo.ProjectExternalId = element.Get<string>(projectLinkInfo.FieldNameProjExtId);
                return true;
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Passing false skips the view check and always succeeds. An exception from the check
        /// counts as an invalid view.
        /// </summary>
        private bool InitializeApp(bool checkValidView = true)
        {
            try
            {
                return !checkValidView || RevitUtils.CheckValidRevitView(CustomerSpecificData.ApplicationName, revitUiDoc);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Selections other than PolygonArea always pass. A polygon must be made only of detail
        /// lines, and each start point must coincide with exactly one end point, within 0.0001
        /// internal units. The four lines of a rectangle give one match each. A gap gives 0 matches
        /// and a branch gives 2, and both return AreaNotProperlyDefined. The overlap test and the
        /// rectangle test run only after that, so a selection that fails several checks reports the
        /// first one.
        /// </summary>
        private int ValidateElements(List<Element> elements, RoomSelectionType selType)
        {
            if (selType != RoomSelectionType.PolygonArea)
                return (int)ErrorType.StateNormal;

            if (!RevitUtils.IsElementsTypeof<DetailLine>(elements))
                return (int)ErrorType.WrongType;
            
            var curves = RevitUtils.GetStartAndEndPointsFromLineElements(elements, out var startPoints, out var endPoints);

            foreach (var startPoint in startPoints)
            {
                var connectionCount = 0;

                foreach (var endPoint in endPoints)
                {
                    if (startPoint.DistanceTo(endPoint) < 0.0001)
                        connectionCount++;
                }

                if (connectionCount != 1)
                    return (int)ErrorType.AreaNotProperlyDefined;
            }

            if (RevitUtils.LinesOverlapping(curves))
                return (int)ErrorType.AreaNotProperlyDefined;

            if (!RevitUtils.IsShapeRectangular(startPoints, endPoints))
                return (int)ErrorType.ShapeNotRectangular;

            return (int)ErrorType.StateNormal;
        }

        /// <summary>
        /// A code without a message, such as StateNormal, shows nothing.
        /// </summary>
        private void ShowRoomSelectionError(int status)
        {
            var message = string.Empty;
            switch (status)
            {
                case (int)ErrorType.WrongType:
                    message = "Wrong type of room definition.";
                    break;

                case (int)ErrorType.AreaNotProperlyDefined:
                    message = "Invalid room area definition.";
                    break;

                case (int)ErrorType.ShapeNotRectangular:
                    message = "Room shape is not rectangular. Only rectangular shapes are supported currently.";
                    break;
            }
            if (message == string.Empty)
                return;
            var button = MessageBoxButton.OK;
            MessageBox.Show(message, "Room area selection", button, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Failed or cancelled opens are ignored. On success, the application's active UI document
        /// is stored and the platform settings are read again from it.
        /// </summary>
        private void DocumentOpened(object sender, DocumentOpenedEventArgs args)
        {
            if (args.Status != RevitAPIEventStatus.Succeeded) return;
            revitUiDoc = revitUiApp.ActiveUIDocument;
            PlatformSettings = PlatformSettings.Set(RevitUtils.ReadRevitPlatformSettings(revitApp, revitUiDoc));
        }
    }
}
