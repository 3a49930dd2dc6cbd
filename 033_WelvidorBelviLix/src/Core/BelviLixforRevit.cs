using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Telemetry;
using Welvidor.RevitAPI.Communication;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The BelviLix add-in's start: it builds the BelviLix ribbon tab from the panel templates,
    /// binds the UI to Revit's main window, subscribes the batch triggers, starts the project
    /// telemetry and registers the tag tool's updater; once Revit has started, the features find the running add-in through
    /// RALBERENInteropModule.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class BelviLixforRevit : IExternalApplication
    {
        public const string TabName = "BelviLix";

        public static BelviLixforRevit instance { get; private set; }

        public IntPtr WindowHandle { get; private set; }

        /// <summary>The window that takes Revit's key messages (a posted Esc ends a pick).</summary>
        public IntPtr MsgWindowHandle => WindowHandle;

        public UIApplication UIApp { get; private set; }

        /// <summary>Whether exceptions are reported to the user; tools turn it off for a while.</summary>
        public bool reportExceptions { get; set; } = true;

        /// <summary>Runs the features' tasks when Revit next lets an add-in change the model.</summary>
        public ExternalTaskManager taskManager { get; private set; }

        public CParamDefs paramDefinitions => CParamDefs.instance(UIApp.Application);

        public Result OnStartup(UIControlledApplication application)
        {
            // The add-in's texts are looked up in its own text table (see LocalString).
            PmResources.PmResources.init(typeof(BelviLixforRevit).Assembly.GetName().Name);
            // The commands' telemetry carries the add-in's and Revit's version and language.
            DataBundle.SetApplicationTelemetryData(typeof(BelviLixforRevit).Assembly.GetName().Version.ToString(),
                System.Globalization.CultureInfo.CurrentUICulture.Name, application.ControlledApplication.VersionNumber,
                application.ControlledApplication.Language.ToString());
            WindowHandle = application.MainWindowHandle;
            taskManager = new ExternalTaskManager("BelviLix");

            application.CreateRibbonTab(TabName);
            var factory = new CRevBelviLixRibbonPanelTemplateFactory();
            foreach (CRevRibbonPanelTemplate template in panels(factory))
            {
                template.create(application, TabName);
            }

            // The schematic tools' dockable pane is registered with Revit while the add-in starts, as Revit demands.
            Welvidor.BelviLix.Utils.DockableWindowManager.Init(application);
            BatchReactor.Default.SubscribeApplicationEvents(application.ControlledApplication);
            ProjectUsageMonitor.InvokeInit();
            // The API service answers other add-ins' servers once Revit is up and a project is open.
            var apiService = new Services.ServiceExecutionBundle(new Services.ApiAccessService(application.ControlledApplication, new Services.CRevMcInfo()), new Services.ApiAccessServiceData(), Services.ApiAccessService.Options, Autodesk.Revit.DB.ExternalService.ExecutionPolicy.AllMatches);
            apiService.Register();
            Services.ServiceExecution.SingleStartupExecution(application.ControlledApplication, apiService);
            application.ControlledApplication.ApplicationInitialized += onApplicationInitialized;
            // The tag tool's updater tags new elements for the whole session.
            CRevTagTool.init(application.ControlledApplication.ActiveAddInId);

            // The add-in's windows (WPF) get Revit's main window as their owner; this comes last,
            // as it is the one step that needs WPF.
            CRevUI.Initialize(WindowHandle);
            // Only a start that got through is the running add-in: a second start in the process stops at the
            // once-only steps (telemetry, the tag updater) and leaves the running one in place.
            instance = this;
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            application.ControlledApplication.ApplicationInitialized -= onApplicationInitialized;
            CRevTagTool.close();
            taskManager?.Dispose();
            return Result.Succeeded;
        }

        private void onApplicationInitialized(object sender, ApplicationInitializedEventArgs e)
        {
            UIApp = new UIApplication((Application)sender);
            RALBERENInteropModule.initialized(this);
        }

        /// <summary>The tab's panels, left to right.</summary>
        private static CRevRibbonPanelTemplate[] panels(CRevBelviLixRibbonPanelTemplateFactory factory)
        {
            return new[]
            {
                factory.commonProjectPanelTemplate,
                factory.commonCreatePanelTemplate,
                factory.generalPanelTemplate,
                factory.commonToolsPanelTemplate,
                factory.modellingCoordinationTemplate,
                factory.ventilationtPanelTemplate,
                factory.ventilationSystemPanelTemplate,
                factory.pipingPanelTemplate,
                factory.pipingSystemPanelTemplate,
                factory.electricalPanelTemplate,
                factory.electricalCalcPanelTemplate,
                factory.circuitPanelTemplate,
                factory.contextualPanelTemplate,
                factory.schematicGeneralPanelTemplate,
                factory.schematicCreatePanelTemplate,
                factory.schematicToolPanelTemplate,
                factory.schematicEditPanelTemplate,
                factory.schematicElectricalPanelTemplate,
                factory.schematicLinkPanelTemplate,
                factory.utilityToolsPanelTemplate,
                factory.clashPanelTemplate,
                factory.commonExportImportPanelTemplate,
            };
        }
    }
}
