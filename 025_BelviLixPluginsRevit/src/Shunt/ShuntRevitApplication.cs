/*
 * Connects the shunt workflow to Revit by keeping the Revit application and active UI document in
 * static fields, which are refreshed at startup, by InitCommand and after each successful document
 * open. The command overrides check the active view, let the user pick shunt elements when no
 * shunt is passed in, and hand the result to the base class. CreateShunt builds each Shunt model
 * from XML read through an element settings schema, then overwrites its handle, system ids, flows,
 * pressures and valve data with values from the element's parameters and piping connectors.
 * Heating and cooling systems are read from the document and split into supply and return lists
 * for the system selection dialog.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Application.Shunt;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Shunt;
using BelviLix.Plugins.Revit.Filters;
using BelviLix.Plugins.Revit.Selections;
using BelviLix.Plugins.Services;
using Newtonsoft.Json;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace BelviLix.Plugins.Revit.Shunt
{
    public class ShuntRevitApplication : ShuntApplication
    {
        /// <summary>
        /// Static, so every instance shares these handles; revitUiApp is set only in OnStartup, and
        /// DocumentOpened reads it.
        /// </summary>
        protected static UIApplication revitUiApp;
        static private Autodesk.Revit.ApplicationServices.Application revitApp;
        static private UIDocument revitUiDoc;

        private ShuntRevitService revitService;
        private const string ShuntDimensioningXml = "ShuntDimensioningXml";

        public ShuntRevitApplication(string pluginName) : base(pluginName)
        {
            // Uses whatever static Revit handles exist when the object is built; OnStartup and
            // DocumentOpened read the settings again later.
            PlatformSettings = PlatformSettings.Set(RevitUtils.ReadRevitPlatformSettings(revitApp, revitUiDoc));
        }

        /// <summary>
        /// Refreshes the shared handles from the command data; when ShuntService is not a
        /// ShuntRevitService, the cast yields null and the service initialization is skipped.
        /// </summary>
        public int InitCommand(ExternalCommandData commandData)
        {
            revitApp = commandData.Application.Application;
            revitUiDoc = commandData.Application.ActiveUIDocument;
            revitService = ShuntService as ShuntRevitService;
            revitService?.Initialize(revitApp, revitUiDoc);

            return (int)Result.Succeeded;
        }

        public virtual Result OnStartup(UIControlledApplication application)
        {
            try
            {
                // The Revit service is assigned before Initialize runs and before the Revit
                // handles and platform settings are read.
                ShuntService = new ShuntRevitService(application);
                Initialize();

                RevitUtils.GetRevitAppsAndDoc(application, out revitUiApp, out revitApp, out revitUiDoc);

                PlatformSettings = PlatformSettings.Set(RevitUtils.ReadRevitPlatformSettings(revitApp, revitUiDoc));
                // Lets platform settings and the UI document follow each document the user opens.
                application.ControlledApplication.DocumentOpened += DocumentOpened;
            }
            catch (System.Exception ex)
            {
                // Any startup exception is shown under the plugin name and reported to Revit as
                // Failed.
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

        public override void CommandInsert(int webApp = 1)
        {
            // When the view check fails or throws, the command ends without a message from this
            // class.
            if (!InitializeApp())
                return;

            base.CommandInsert(webApp);
        }

        public override void CommandCopy(Models.Shunt.Shunt shunt = null, string userPrompt = null)
        {
            if (!InitializeApp())
                return;

            // A prompt is only supplied when the caller passes null; a shunt passed in skips
            // selection, and a cancelled selection passes null to the base command.
            userPrompt = userPrompt ?? "Select the shunt unit to be copied";
            base.CommandCopy(shunt ?? ShuntSelection(userPrompt));
        }

        public override void CommandRecalculate(Shunts shunts = null, int webApp = 1, string userPrompt = null)
        {
            if (!InitializeApp())
                return;

            userPrompt = userPrompt ?? "Select the shunt unit(s) for recalculation";
            // Shunts passed in skip selection; if selection returns null, null goes to the base
            // command.
            base.CommandRecalculate(shunts ?? ShuntSelections(userPrompt), webApp);
        }

        public override void CommandView(Models.Shunt.Shunt shunt = null, string userPrompt = null)
        {
            if (!InitializeApp())
                return;

            userPrompt = userPrompt ?? "Select the shunt unit to view the technical data";
            base.CommandView(shunt ?? ShuntSelection(userPrompt));
        }

        public override void GetHeatingAndCoolingSystems(ref List<BelviLixProjectSystem> supplySystems, ref List<BelviLixProjectSystem> returnSystems)
        {
            // Systems whose type is neither supply nor return end up in neither list.
            List<BelviLixProjectSystem> systems = RevitSystemsService.GetHeatingAndCoolingSystems(revitUiDoc.Document, false);

            supplySystems = systems.FindAll(system => system.SystemTypeID == MagiDefines.EWA_SystemType.SUPPLY_SYSTEM);
            returnSystems = systems.FindAll(system => system.SystemTypeID == MagiDefines.EWA_SystemType.RETURN_SYSTEM);
        }

        public override List<string> PrimarySystemSelection(List<BelviLixProjectSystem> systems1, List<BelviLixProjectSystem> systems2)
        {
            List<string> systemNames = new List<string>();
            var selectionDialog = new SystemSelectionDialogRevit(CustomerData.ApplicationName, systems1, systems2);

            // ShowDialog returns a nullable bool, so false and null both count as cancel and give
            // an empty list; on acceptance the list holds the supply id first, then the return id.
            if (selectionDialog.ShowDialog() == true)
            {
                systemNames.Add(selectionDialog.SupplySystemId);
                systemNames.Add(selectionDialog.ReturnSystemId);
            }

            return systemNames;
        }

        protected Models.Shunt.Shunt ShuntSelection(string prompt)
        {
            DeviceSelection deviceSelection = new DeviceSelection(revitUiDoc);
            Element shuntElement = deviceSelection.SelectDevice(prompt, new ShuntFilter(), out _);

            // Null means nothing was picked, so callers receive null instead of an empty shunt.
            return shuntElement == null ? null : CreateShunt(shuntElement);
        }

        protected Shunts ShuntSelections(string prompt)
        {
            DeviceSelection deviceSelection = new DeviceSelection(revitUiDoc);
            List<Element> shuntElements = deviceSelection.SelectDevices(prompt, new ShuntFilter());
            // Null is passed on unchanged, which keeps a cancelled pick apart from an empty
            // result.
            if (shuntElements == null)
                return null;

            var shunts = new Shunts();
            shunts.AddRange(shuntElements.Select(element => CreateShunt(element)));
            return shunts;
        }

        private Models.Shunt.Shunt CreateShunt(Element shuntFamilyInstance)
        {
            // Default model with empty circuits and valves, kept only when no XML is found.
            Models.Shunt.Shunt shunt = new Models.Shunt.Shunt
            {
                PrimCircuit = new PrimaryCircuit(),
                SecCircuit = new SecondaryCircuit(),
                CValve = new ControlValve(),
                BValve = new BalancingValve()
            };

            var xml = GetXmlData(shuntFamilyInstance);
            if (!string.IsNullOrEmpty(xml))
            {
                // Replaces the default model entirely, so its circuits and valves come from the
                // XML.
                shunt = XmlSerializeUtils.DeserializeObject<Models.Shunt.Shunt>(xml);
            }

            // The handle always comes from the element's UniqueId, whatever the XML held.
            shunt.Handle = shuntFamilyInstance.UniqueId;

            GetSystemIdsForShunt(ref shunt, shuntFamilyInstance);

            // Flows and pressures from the element's parameters override the XML values; the out
            // results are discarded.
            shunt.PrimCircuit.Flow_ls = shuntFamilyInstance.GetPrimaryFlow(out _);
            shunt.PrimCircuit.DrivingPressure_Pa = shuntFamilyInstance.GetPrimaryDrivingPressure(out _);
            shunt.SecCircuit.Flow_ls = shuntFamilyInstance.GetSecondaryFlow(out _);
            shunt.SecCircuit.PressureDrop_pa = shuntFamilyInstance.GetSecondaryPressureDrop(out _);
            // Invariant culture keeps a period as decimal separator, so 10.5 becomes "10.5" on any
            // locale.
            shunt.SecCircuit.TempReturn = shuntFamilyInstance.GetGivenTemperatureDifference(out _).ToString(CultureInfo.InvariantCulture);

            // For other elements the valve type and position stay as the XML or default left them.
            if (shuntFamilyInstance is FamilyInstance)
            {
                int valveConfig = shuntFamilyInstance.GetValveConfiguration(out _);
                // A configuration of 0 maps to the independent control and balancing valve; any
                // other value, such as 2, is stored as the type unchanged.
                shunt.CValve.Type = valveConfig == 0 ? (int)MagiDefines.VALVE_TYPE.INDEPENDENT_CONTROL_AND_BALANCING_VALVE : valveConfig;
                shunt.CValve.Position = (short)shuntFamilyInstance.GetControlValveLocation(out _);
            }
            // Valve types not listed here keep the pressure drop and Kv values from the XML.
            switch (shunt.CValve.Type)
            {
                case (int)MagiDefines.VALVE_TYPE.ADJUSTABLE_CONTROL_VALVE:
                    GetInstanceParamsForAdjustableControlValveShunt(shuntFamilyInstance, ref shunt);
                    break;
                case (int)MagiDefines.VALVE_TYPE.PRESSURE_INDEPENDENT_CONTROL_VALVE:
                    GetInstanceParamsForPressureIndependentControlValveShunt(shuntFamilyInstance, ref shunt);
                    break;
                case (int)MagiDefines.VALVE_TYPE.INDEPENDENT_CONTROL_AND_BALANCING_VALVE:
                    GetInstanceParamsForControlAndBalancingValveShunt(shuntFamilyInstance, ref shunt);
                    break;
            }

            return shunt;
        }

        /// <summary>
        /// Reads the same Kv parameter as the adjustable case but stores it in KVS instead of KV.
        /// </summary>
        private void GetInstanceParamsForControlAndBalancingValveShunt(Element instance, ref Models.Shunt.Shunt shunt)
        {
            shunt.CValve.PressureDropPa = instance.GetControlValvePressureDrop(out _);
            shunt.CValve.KVS = instance.GetControlValveKv(out _);
        }

        private void GetInstanceParamsForAdjustableControlValveShunt(Element instance, ref Models.Shunt.Shunt shunt)
        {
            shunt.CValve.PressureDropPa = instance.GetControlValvePressureDrop(out _);
            shunt.CValve.KV = instance.GetControlValveKv(out _);
        }

        /// <summary>
        /// Only the pressure drop is read for this valve type; Kv values stay as they were.
        /// </summary>
        private void GetInstanceParamsForPressureIndependentControlValveShunt(Element instance, ref Models.Shunt.Shunt shunt)
        {
            shunt.CValve.PressureDropPa = instance.GetControlValvePressureDrop(out _);
        }

        private string GetXmlData(Element element)
        {
            ElementSettings settings = new ElementSettings(element, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
            string dims = settings.GetValue(ShuntDimensioningXml);
            // A missing or empty value shows a message and returns empty, so CreateShunt keeps its
            // default model.
            if (string.IsNullOrEmpty(dims))
            {
                MessageBox.Show("Cannot get xml data for shunt");
                return string.Empty;
            }

            return dims;
        }

        /// <summary>
        /// Fills the system UniqueIds from piping connectors: SystemId1 comes from supply hydronic
        /// and SystemId2 from return hydronic, and primary versus secondary follows ConnectorInfo.
        /// If several connectors match, the last one wins, and connectors of other system types or
        /// in no system are ignored.
        /// </summary>
        private void GetSystemIdsForShunt(ref Models.Shunt.Shunt product, Element element)
        {
            // The reads run inside a transaction that is committed even when no connector matched.
            using (Transaction transaction = new Transaction(revitUiDoc.Document, "Get systems"))
            {
                transaction.Start();
                if (element is FamilyInstance instance && instance.MEPModel.ConnectorManager != null)
                {
                    foreach (Connector connector in instance.MEPModel.ConnectorManager.Connectors)
                    {
                        // Only end, curve and physical connectors are considered; other connector
                        // types are skipped.
                        if (connector.ConnectorType == ConnectorType.End || connector.ConnectorType == ConnectorType.Curve ||
                            connector.ConnectorType == ConnectorType.Physical)
                        {
                            if (connector.Domain == Domain.DomainPiping)
                            {
                                var connInfo = ConnectorInfo.Get(connector);
                                if (connInfo == null || connector.MEPSystem == null)
                                {
                                    // Connectors without ConnectorInfo cannot be assigned to a
                                    // circuit, and connectors not yet in a pipe system have no
                                    // system id, so they are skipped.
                                    continue;
                                }

                                if (connector.PipeSystemType == Autodesk.Revit.DB.Plumbing.PipeSystemType.SupplyHydronic)
                                {
                                    if (connInfo.isPrimaryCircuit)
                                        product.PrimCircuit.SystemId1 = connector.MEPSystem.UniqueId;
                                    else
                                        product.SecCircuit.SystemId1 = connector.MEPSystem.UniqueId;
                                }
                                else if (connector.PipeSystemType == Autodesk.Revit.DB.Plumbing.PipeSystemType.ReturnHydronic)
                                {
                                    if (connInfo.isPrimaryCircuit)
                                        product.PrimCircuit.SystemId2 = connector.MEPSystem.UniqueId;
                                    else
                                        product.SecCircuit.SystemId2 = connector.MEPSystem.UniqueId;
                                }
                            }
                        }
                    }
                }
                transaction.Commit();
            }
        }

        private bool InitializeApp(bool checkValidView = true)
        {
            try
            {
                // Passing false skips the view check; any exception from the check counts as an
                // invalid view.
                return !checkValidView || RevitUtils.CheckValidRevitView(Models.CustomerData.CustomerSpecificData.ApplicationName, revitUiDoc);
            }
            catch
            {
                return false;
            }
        }

        private void DocumentOpened(object sender, DocumentOpenedEventArgs args)
        {
            // Failed or cancelled opens leave the current UI document and settings as they were.
            if (args.Status != RevitAPIEventStatus.Succeeded)
                return;

            // Takes the active UI document from the application captured in OnStartup, then reads
            // the platform settings for it.
            revitUiDoc = revitUiApp.ActiveUIDocument;
            PlatformSettings = PlatformSettings.Set(RevitUtils.ReadRevitPlatformSettings(revitApp, revitUiDoc));
        }
    }
}
