/*
 * Exposes the plugin's AutoCAD commands and routes each one to a panel object built in the
 * constructor, so the class acts as a dispatcher rather than doing drawing or calculation work
 * itself. A typical command switches the thread culture, attaches the working-database
 * ObjectModified and ObjectErased handlers, calls one panel method, and passes any exception to
 * HandleErrorMessage. Those handlers hold the shared state. Any edit to the drawing clears the
 * calculate panel's IsCalculationDone flag, and an edited or erased block reference marks the
 * topology for rebuilding. The calculation command detaches the handlers for the length of its own
 * run. Commands that succeed may send their command name to an analytics tracker when the user has
 * opted in.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.GAConnector;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.ViewModels;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.SRP.Integration.oAuth.Models;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = System.Exception;
using Visibility = System.Windows.Visibility;
using JaldeMex.EAP.Common;
using System.Diagnostics;

namespace JaldeMex.EAP.Plugin.Ribbon
{
  #region SerRibbon
    /// <summary>
    /// Holds one instance of each panel, and each of the eight panel constructors receives this
    /// ribbon. Panels and commands therefore reach the same flags and the same database-event
    /// wiring.
    /// </summary>
    public class SERibbon : BaseViewModel
    {
        /// <summary>
        /// Component editing panel. The edit commands call its CompMove, CompCopy, CompDelete,
        /// CompStretch and CompEdit members, its SLDBuilder placers and its SLDPalette. The private
        /// setter means only the constructor assigns it.
        /// </summary>
        internal EditPanel EditPanel { get; private set; }

        /// <summary>
        /// Owns the Calculate object whose IsCalculationDone flag the database handlers clear. It
        /// also owns the network Validator and CBCurve, and its Ribbon member is what most
        /// placement commands use to attach the handlers.
        /// </summary>
        internal CalculatePanel CalculatePanel { get; private set; }

        /// <summary>
        /// Target of the experiment and service-query commands further down. Most of those commands
        /// forward to it without switching the culture first.
        /// </summary>
        internal Experimenter Experimenter { get; private set; }

        /// <summary>
        /// Supplies the exporters used by the export commands. Those commands catch and report
        /// failures themselves instead of calling HandleErrorMessage.
        /// </summary>
        internal ExportPanel ExportPanel { get; private set; }

        /// <summary>
        /// Provides ProjectParameters and ProjectManager, used by the project commands and by the
        /// project-file sharing command.
        /// </summary>
        internal ProjectPanel ProjectPanel { get; private set; }

        /// <summary>
        /// Provides ExcelImporter, which both the spreadsheet import and the template download
        /// commands call.
        /// </summary>
        internal ExcelPanel ExcelPanel { get; private set; }

        /// <summary>
        /// Provides the help object behind the about, help, license agreement, improvement program,
        /// contact support and survey commands.
        /// </summary>
        internal EcodialPanel EcodialPanel { get; private set; }

        /// <summary>
        /// Provides Networkdraw and NetworkGenie for the two drawing-utility commands.
        /// </summary>
        internal UtilityPanel UtilityPanel { get; private set; }

        /// <summary>
        /// Internal and settable, so other code in the assembly can switch it. The constructor
        /// starts it at ColumnDisplayFlag.BlockName.
        /// </summary>
        internal ColumnDisplayFlag CurrentDisplay { get; set; }

        /// <summary>
        /// Topology object shared through the ribbon. The constructor leaves it unset, so it is
        /// null until other code assigns it.
        /// </summary>
        internal SLDTopology Topology { get; set; }

        /// <summary>
        /// Marks that the drawn network has changed and the topology needs building. It is true at
        /// construction, and CheckNetworkChange sets it true again when a block reference is
        /// modified or erased. Nothing in this class sets it back to false.
        /// </summary>
        internal bool IsTopologyBuildRequired { get; set; }

        /// <summary>
        /// Creates all panels with this ribbon as their owner, then sets the start state: a
        /// topology build is required and the display starts at block names.
        /// </summary>
        public SERibbon()
        {
            EditPanel = new EditPanel(this);
            CalculatePanel = new CalculatePanel(this);
            Experimenter = new Experimenter(this);
            ExportPanel = new ExportPanel(this);
            ProjectPanel = new ProjectPanel(this);
            ExcelPanel = new ExcelPanel(this);
            EcodialPanel = new EcodialPanel(this);
            UtilityPanel = new UtilityPanel(this);
            IsTopologyBuildRequired = true;
            CurrentDisplay = ColumnDisplayFlag.BlockName;
        }

        #region EditPanel Commands

        /// <summary>
        /// Command for handling move command.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALMOVECOMPONENT", CommandFlags.Modal)]
        public void EditPanelCall_MoveCompCommand()
        {
            // The culture is switched before anything else, so every later step runs under it,
            // including any failure message read from the resources.
            SetPluginLanguage();
            try
            {
                // Attach the drawing-change handlers before the move, so moved blocks clear
                // IsCalculationDone and flag a topology rebuild. The subscription detaches before
                // attaching, so running the command repeatedly never stacks duplicate handlers.
                this.SubscribeDatabaseEvents();
                // Any exception from the move interaction lands in the catch below.
                this.EditPanel.CompMove.Call_MoveComp();
            }
            catch (Exception ex)
            {
                // HandleErrorMessage shows and logs the move-failed text plus the exception's own
                // message. A TransformerException is the exception: only its message is shown, as
                // information.
                HandleErrorMessage(CompositeApplicationResource.resmoveComponentCommandFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for handling copy command.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALCOPYCOMPONENT", CommandFlags.Modal)]
        public void EditPanelCall_CopyCompCommand()
        {
            // Same order as the move command: culture first, then handlers, then the copy itself.
            SetPluginLanguage();
            try
            {
                this.SubscribeDatabaseEvents();
                this.EditPanel.CompCopy.Call_CopyComp();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.rescopyComponentCommandFailed, MsgType.Error, ex);
        }
        }

        /// <summary>
        /// Command for handling delete command.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALDELETECOMPONENT", CommandFlags.Modal)]
        public void EditPanelCall_DeleteCompCommand()
        {
            SetPluginLanguage();
            try
            {
                this.SubscribeDatabaseEvents();
                // Erasing blocks fires ObjectErased, and that event is only seen because the
                // handlers were attached on the line above.
                this.EditPanel.CompDelete.Call_DeleteComp();
        }
            catch (Exception ex)
        {
                // Reported with the delete-failed resource text through the shared error path.
                this.HandleErrorMessage(CompositeApplicationResource.resDeleteComponentCommandFailed, MsgType.Error, ex);
                
            }
        }

        /// <summary>
        /// Command for placing Lv source.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACELVSOURCE", CommandFlags.Modal)]
        public void EditPanelCall_PlaceLVSourceCommand()
        {
            SetPluginLanguage();
            try
            {
                // Placement commands attach the handlers through CalculatePanel.Ribbon, the ribbon
                // reference held by the calculate panel, instead of calling
                // this.SubscribeDatabaseEvents directly.
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // SLDBuilder holds one placer per component kind. Each placement command picks its
                // placer here, and the rest of the command is the same across all of them.
                this.EditPanel.SLDBuilder.LVSource.Call_PlaceLVSource();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfLvsourceFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing Mv source.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEMVSOURCE", CommandFlags.Modal)]
        public void EditPanelCall_PlaceMVSourceCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Medium-voltage counterpart of the command above, with its own failure text.
                this.EditPanel.SLDBuilder.MVSource.Call_PlaceMVSource();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfMvsourceFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing Switch board.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACESWITCHBOARD", CommandFlags.Modal)]
        public void EditPanelCall_PlaceSwitchBoardCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Switchboards are placed through the Busbar placer.
                this.EditPanel.SLDBuilder.Busbar.Call_PlaceSwitchBoard();
            }
            catch (Exception ex)
        {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfSwitchboardFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing Switch board.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACESWITCHBOARDBTS", CommandFlags.Modal)]
        public void EditPanelCall_PlaceSwitchBoardCommand1()
        {
            SetPluginLanguage();
            try
       {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Busway distribution placement. It reports failures with the same
                // switchboard-failed text as the plain switchboard command.
                this.EditPanel.SLDBuilder.BtsDistribution.Call_PlaceBtsDistribution();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfSwitchboardFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Riser variant of the busway switchboard placement. It shares the switchboard-failed
        /// message with the two commands above.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACESWITCHBOARDRISERBTS", CommandFlags.Modal)]
        public void EditPanelCall_PlaceSwitchBoardCommand2()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                this.EditPanel.SLDBuilder.BtsRiser.Call_PlaceBtsRiser();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfSwitchboardFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing passive load.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEPASSIVELOAD", CommandFlags.Modal)]
        public void EditPanelCall_PlacePassiveLoadCommand()
        {
            SetPluginLanguage();
            try
        {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Passive load placement; the two motor commands below reuse its failure text.
                this.EditPanel.SLDBuilder.PassiveLoad.Call_PlacePassiveLoad();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfPassiveLoadFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing motor load.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEMOTORLOAD", CommandFlags.Modal)]
        public void EditPanelCall_PlaceMotorLoadCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Motor loads report failures with the passive-load message, and so does the VSD
                // motor command below.
                this.EditPanel.SLDBuilder.MotorLoad.Call_PlaceMotorLoad();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfPassiveLoadFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing VSD motor load.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEVSDMOTORLOAD", CommandFlags.Modal)]
        public void EditPanelCall_PlaceVsdMotorLoadCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Uses the same MotorLoad placer as the command above, but through its
                // VSD-specific entry point.
                this.EditPanel.SLDBuilder.MotorLoad.Call_PlaceVSDMotorLoad();
    }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfPassiveLoadFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing capacitor.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACECAPACITOR", CommandFlags.Modal)]
        public void EditPanelCall_PlaceCapacitorCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Capacitor placement, with its own failure text.
                this.EditPanel.SLDBuilder.Capacitor.Call_PlaceCapacitor();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfCapacitorFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing inter connection.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEINTERCONNECTION", CommandFlags.Modal)]
        public void EditPanelCall_PlaceInterConnectionCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // This command and the five interconnection commands after it differ only in the
                // placer they call. All six share the interconnection-failed message, so the text
                // alone does not tell which variant failed.
                this.EditPanel.SLDBuilder.InterConnectionProtectionWiringSwitch.Call_PlaceInterConnectionSwitchProductionSwitch();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfInterSectionBunchFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing inter connection cb.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEINTERCONNECTIONCB", CommandFlags.Modal)]
        public void EditPanelCall_PlaceInterConnectionCBCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Circuit-breaker variant, using the placer that adds wiring protection.
                this.EditPanel.SLDBuilder.InterConnectionProtectionWiringProtection.Call_PlaceInterConnectionProductionWiringProtection();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfInterSectionBunchFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing inter connection wiring.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEINTERCONNECTIONWIRING", CommandFlags.Modal)]
        public void EditPanelCall_PlaceInterConnectionCBCommand1()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Wiring-only variant of the interconnection placement.
                this.EditPanel.SLDBuilder.InterConnectionProtectionWiring.Call_PlaceInterConnectionProductionWiring();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfInterSectionBunchFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing inter connection wiring.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEINTERCONNECTIONWIRINGBTS", CommandFlags.Modal)]
        public void EditPanelCall_PlaceInterConnectionBtsCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Busway variant of the wiring-protection interconnection.
                this.EditPanel.SLDBuilder.InterConnectionProtectionWiringBts.Call_PlaceInterConnectionProductionWiringBtsProtection();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfInterSectionBunchFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing inter connection protection.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEINTERCONNECTIONPROTECTION", CommandFlags.Modal)]
        public void EditPanelCall_PlaceInterConnectionProtectionCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Protection-only variant.
                this.EditPanel.SLDBuilder.InterConnectionProtection.Call_PlaceInterConnectionProtection();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfInterSectionBunchFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing inter connection switch.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEINTERCONNECTIONSWITCH", CommandFlags.Modal)]
        public void EditPanelCall_PlaceInterConnectionSwitchCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Switch-only variant, the last of the six interconnection commands.
                this.EditPanel.SLDBuilder.InterConnectionSwitch.Call_PlaceInterConnectionSwitch();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfInterSectionBunchFailed, MsgType.Error, ex);
            }
        }


        /// <summary>
        /// Command for placing socket load.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACESOCKETLOAD", CommandFlags.Modal)]
        public void EditPanelCall_PlaceSocketLoadCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Socket load placement, with its own failure text.
                this.EditPanel.SLDBuilder.SocketLoad.Call_PlaceSocketLoad();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfSocketLoadFailed, MsgType.Error, ex);
    }
        }

        /// <summary>
        /// Command for placing generator source.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPLACEGENERATORSOURCE", CommandFlags.Modal)]
        public void EditPanelCall_PlaceGeneratorSourceCommand()
        {
            SetPluginLanguage();
            try
            {
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Generator source placement. The handlers are attached first, as for every
                // placement.
                this.EditPanel.SLDBuilder.GeneratorSource.Call_PlaceGeneratorSource();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resPlacementOfGeneratorFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for stretching a particular component.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALSTRETCHCOMPONENT", CommandFlags.Modal)]
        public void EditPanelCall_StretchComponentCommand()
        {
            SetPluginLanguage();
            try
            {
                // The handlers matter here beyond the calculation state:
                // WorkingDatabase_ObjectModified is where a stretch flagged for cancellation is
                // actually cancelled.
                this.SubscribeDatabaseEvents();
                this.EditPanel.CompStretch.Call_StretchComponent();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resStretchCommandFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for editing a particular component.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALEDITCOMPONENT", CommandFlags.Session)]
        public void EditPanelCall_EditComponentCommand()
        {
            // Unlike the other edit commands, this one does not switch the culture and is
            // registered with the Session flag rather than Modal.
            try
            {
                this.SubscribeDatabaseEvents();
                // CompEdit handles the whole edit interaction. Its failures are reported with the
                // component-edit text.
                this.EditPanel.CompEdit.Call_EditComponent();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resComponentEditFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for handling Tool palette.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALTOOLPALETTE", CommandFlags.Session)]
        public void call_imagewithbutton()
        {
            // Needs an active document. DWGNAME gives the drawing's file name, and the extension
            // is dropped so the name can be matched against the project's SLD file name.
            Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
            string currentActiveFilenamae = Path.GetFileNameWithoutExtension(Application.GetSystemVariable("DWGNAME").ToString());
            // A missing project and a mismatched drawing both print the same console message. The
            // palette therefore opens only on the project's single-line drawing.
            if (ProjectHelper.Instance.Project == null)
            {
                editor.WriteMessage("\nProject drawing file is invalid...");
            }
            else if (!ProjectHelper.Instance.Project.AssociatedFileInfo.SldFileName.Contains(currentActiveFilenamae))
            {
                // Contains is an ordinal, case-sensitive substring test. For example, Plant.dwg
                // gives Plant, which passes when SldFileName ends in Plant.dwg but fails when it
                // ends in plant.dwg.
                editor.WriteMessage("\nProject drawing file is invalid...");
            }
            else
            this.EditPanel.SLDPalette.ShowSLDToolPaletteSet();
        }

        /// <summary>
        /// Command for calling project parameters.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPROJECTPARAMETERS", CommandFlags.Session)]
        public void call_projectParameters()
        {
            try
            {
                // As with placement, the handlers are attached through the calculate panel's
                // ribbon reference before the parameters dialog runs. This command does not switch
                // the culture first.
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                this.ProjectPanel.ProjectParameters.call_projectParameters();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resProjectparameterCommandFailed, MsgType.Error, ex);
            }
        }
      #endregion

        #region Experimenter Commands
        /// <summary>
        /// Command for test tracer.
        /// </summary>
        [CommandMethod("SEPLUGINS", "EcodialManualTrace", CommandFlags.Modal)]
        public void ExperimenterCall_TestTracerCommand()
        {
            // Forwards with no culture switch and no catch, so an exception here propagates out of
            // the command.
            this.Experimenter.Call_TestTracer();
        }

        /// <summary>
        /// Command for printing debug text on ConsoleWindow
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALDEBUGENGINE", CommandFlags.Modal)]
        public void Call_DebugEngine()
        {
            try
            {
                // Debug output failures are reported under the export-failed resource text.
                this.Experimenter.Call_DebugEngine();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resExportFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for ecodial trail.
        /// </summary>
        [CommandMethod("SEPLUGINS", "EcodialTrail", CommandFlags.Modal)]
        public void ExperimenterCall_EcodialTrailCommand()
        {
            // Same bare forwarding as the manual trace command: no culture switch and no catch.
            this.Experimenter.Call_Trail();
        }
        #endregion

    #region ExportPanel Commands
    /// <summary>
    /// Command for handling Ecoreal export action.
    /// </summary>
    [CommandMethod("SEPLUGINS", "_ECODIALEXPORTECOREAL", CommandFlags.Session)]
        public void Call_ExportToEoreal()
    {
            SetPluginLanguage();
            try
        {
                // The configuration warning is shown before the export starts, so the user sees it
                // on every run of this command.
                ShowInformationMessage(CompositeApplicationResource.resEcorealConfigureWarningMessage, MsgType.Information, false, "Ok");
                this.ExportPanel.EcoRealExport.Call_ExportToEcoreal();
                // Analytics are sent only after the export returns without throwing.
                LogGoogleAnalytics();
            }
            catch (Exception ex)
        {
                // This catch does its own reporting instead of calling HandleErrorMessage. Every
                // exception type, TransformerException included, is shown as an error, logged, and
                // has its stack trace written to the console.
                ShowErrorMessage(CompositeApplicationResource.resExportFailed, MsgType.Error);
                PluginManager.Instance.Log(CompositeApplicationResource.resExportFailed, ex);
                ShowErrorMessage(ex.Message, MsgType.Error);
                LogToConsole(ex.StackTrace);
            }
        }

        /// <summary>
        /// Command for ecodial desktop export.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALEXPORTDESKTOP", CommandFlags.Modal)]
        public void ExportPanelCall_ExportToEcodialDesktopCommand()
        {
            try
            {
                // Runs without a culture switch, unlike the configuration export above. The catch
                // follows the same show, log, show, console pattern.
                this.ExportPanel.EacExport.Call_ExportToEcodialDesktop();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                ShowErrorMessage(CompositeApplicationResource.resEcodialDesktopExportFailed, MsgType.Error);
                PluginManager.Instance.Log(CompositeApplicationResource.resEcodialDesktopExportFailed, ex);
                ShowErrorMessage(ex.Message, MsgType.Error);
                LogToConsole(ex.StackTrace);
            }
        }

        /// <summary>
        /// Command for calculation report export.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALEXPORTREPORT", CommandFlags.Modal)]
        public void ExportPanelCall_ExportToEcodialReportCommand()
        {
            try
            {
                // Report export. On failure the report-failed text and the exception message are
                // shown as two separate errors.
                this.ExportPanel.WordReport.Call_ExportToEcodialReport();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                ShowErrorMessage(CompositeApplicationResource.resCalculationReportExportFailed, MsgType.Error);
                PluginManager.Instance.Log(CompositeApplicationResource.resCalculationReportExportFailed, ex);
                ShowErrorMessage(ex.Message, MsgType.Error);
                LogToConsole(ex.StackTrace);
            }
        }

        /// <summary>
        /// Command for exporting to Elv.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALEXPORTELV", CommandFlags.Modal)]
        public void ExportPanelCall_ExportToEcodialELVCommand()
        {
            try
            {
                // Light viewer export, reported through its own failure text.
                this.ExportPanel.ElvExport.Call_ExportToEcodialLightViewer();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                ShowErrorMessage(CompositeApplicationResource.resExportElvFailed, MsgType.Error);
                PluginManager.Instance.Log(CompositeApplicationResource.resExportElvFailed, ex);
                ShowErrorMessage(ex.Message, MsgType.Error);
                LogToConsole(ex.StackTrace);
            }
        }

        /// <summary>
        /// Command for exporting to loadlist.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALEXPORTLOADLIST", CommandFlags.Modal)]
        public void ExportPanelCall_ExportLoadList()
        {
            try
            {
                // Load list export. Its command name, without its prefix, is what
                // LogGoogleAnalytics sends as the event action.
                this.ExportPanel.LoadListReport.Call_ExportLoadList();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                ShowErrorMessage(CompositeApplicationResource.resLoadListReportExportFailed, MsgType.Error);
                PluginManager.Instance.Log(CompositeApplicationResource.resLoadListReportExportFailed, ex);
                ShowErrorMessage(ex.Message, MsgType.Error);
                LogToConsole(ex.StackTrace);
            }
        }
        #endregion

        #region CalculatePanel Commands
        /// <summary>
        /// Command for calculation.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALCALCULATION", CommandFlags.Modal)]
        public void CalculatePanelCall_CalculationCommand()
        {
            try
            {
                // The handlers are detached for the whole calculation. Drawing objects changed
                // while calculating would otherwise fire them, clearing IsCalculationDone and
                // flagging a topology rebuild.
                this.CalculatePanel.Ribbon.UnSubscribeDatabaseEvents();
                // The calculate button is disabled so it cannot be pressed again until this run
                // ends. Both the normal path and the catch re-enable it.
                PluginManager.Instance.EnableDisableItem(PluginManager.Instance.RibbonResource.CalculateButtonId, false);
                PrmRegistrationManager prm = new PrmRegistrationManager();
                // Calculation runs only for a registered installation. Otherwise the registration
                // flow starts and nothing is calculated or logged.
                if (prm.IsRegistered())
                {
                    this.CalculatePanel.Calculate.ProcessCalculation(true);
                    LogGoogleAnalytics();
    }
                else
                {
                    prm.ManagePrmRegistration();
}
                // Restore the button and the handlers that were taken down at the start of the
                // command.
                PluginManager.Instance.EnableDisableItem(PluginManager.Instance.RibbonResource.CalculateButtonId, true);
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
            }
            catch (Exception ex)
            {
                // The catch repeats the restore before showing the error, so a failed calculation
                // still leaves the button usable and the handlers attached.
                PluginManager.Instance.EnableDisableItem(PluginManager.Instance.RibbonResource.CalculateButtonId, true);
                this.CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                this.HandleErrorMessage(CompositeApplicationResource.resCalculationFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for view data.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALDATA", CommandFlags.Modal)]
        public void CalculatePanelCall_ViewDataCommand()
        {
            // The three view commands below have no catch and no culture switch, so any exception
            // propagates out of the command.
            this.CalculatePanel.Calculate.Call_ViewData();
        }

        /// <summary>
        /// Command for view solutions.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALSOLUTIONS", CommandFlags.Modal)]
        public void CalculatePanelCall_ViewSolutionsCommand()
        {
            this.CalculatePanel.Calculate.Call_ViewSolutions();
        }

        /// <summary>
        /// Command for view calculation results.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALCALCRESULTS", CommandFlags.Modal)]
        public void CalculatePanelCall_ViewCalcResults()
        {
            this.CalculatePanel.Calculate.Call_ViewCalcResults();
        }

        /// <summary>
        /// Command for view foliotage.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALELECSCHEDULE", CommandFlags.Session)]
        public void CalculatePanelCall_ViewFoliotage()
        {
            try
            {
                // Registered with the Session flag. Analytics are logged only if the schedule view
                // returns without throwing.
                this.CalculatePanel.Calculate.Call_ViewFoliotage();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
    {
                this.HandleErrorMessage(CompositeApplicationResource.resFoliotageReportFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for validating network.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALVALIDATENETWORK", CommandFlags.Modal)]
        public void CalculatePanelCall_ValidateNetwork()
        {
            try
            {
                // Validation failures go through HandleErrorMessage. Analytics are sent only after
                // a completed validation.
                this.CalculatePanel.Validator.Call_ValidateNetwork();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resNetworkValidationFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for viewing invalid defects.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALVIEWDEFECTS", CommandFlags.Modal)]
        public void CalculatePanelCall_ViewNetworkDefects()
        {
            try
            {
                // Showing the defects is not logged to analytics, unlike validation itself.
                this.CalculatePanel.Validator.Call_ViewNetworkDefects();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resViewNetworkDefectsFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Unlocks Data Tabs and Export options If component is deleted
        /// </summary>
        /// <param name="sender">sender param</param>
        /// <param name="e">e param</param>
        private void WorkingDatabase_ObjectErased(object sender, ObjectErasedEventArgs e)
        {
            // SetImportState runs only on the first change after a completed calculation, because
            // IsCalculationDone is cleared a few lines below and later events find it false.
            if (this.CalculatePanel.Calculate.IsCalculationDone)
            {
                PluginManager.Instance.RibbonResource.SetImportState();
            }
            // e.DBObject is the erased object. Only a block reference marks the network as
            // changed, while any erased object clears the calculation state.
            this.CheckNetworkChange(e.DBObject);
            this.CalculatePanel.Calculate.IsCalculationDone = false;
        }

        /// <summary>
        /// checks to set changed or not
        /// </summary>
        /// <param name="obj">component</param>
        private void CheckNetworkChange(DBObject obj)
        {
            // GetType() == typeof(BlockReference) matches only exact block references, so an
            // instance of a subclass would not mark the topology. The flag only ever moves to true
            // here.
            if (obj.GetType() == typeof(BlockReference) && !this.IsTopologyBuildRequired)
            {
                this.IsTopologyBuildRequired = true;
            }
        }

        /// <summary>
        /// Unlocks Data Tabs and Export options If Object Modified
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e param</param>
        private void WorkingDatabase_ObjectModified(object sender, ObjectEventArgs e)
        {
            // Same first-change rule as the erase handler: the ribbon is put into the import state
            // once, and then IsCalculationDone is cleared.
            if (this.CalculatePanel.Calculate.IsCalculationDone)
            {
                PluginManager.Instance.RibbonResource.SetImportState();
            }
            // Every modified object reaches this check, but only a block reference can set the
            // rebuild flag.
            this.CheckNetworkChange(e.DBObject);
            this.CalculatePanel.Calculate.IsCalculationDone = false;

            //Stretch opeartion done by block press , Drag and drop Canceled
            if (EditPanel.CompStretch.bCancelStretchOperation)
            {
                // bCancelStretchOperation is set outside this handler. The next modification event
                // performs the cancel and then clears the flag, so the cancel runs once per
                // request.
                EditPanel.CompStretch.CanCelStretchOperation();
                EditPanel.CompStretch.bCancelStretchOperation = false;
            }
        }
      #endregion

      #region ProjectPanel Commands
        /// <summary>
        /// Command for save project.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALSAVE", CommandFlags.Session)]
        public void ProjectPanelCall_SaveProject()
        {
            SetPluginLanguage();
            try
            {
                // The project commands use the Session flag, and none of them attach the drawing
                // handlers.
                this.ProjectPanel.ProjectManager.Call_SaveProject();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resSaveProjectFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for new project.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALPROJECT", CommandFlags.Session)]
        public void ProjectPanelCall_NewProject()
        {
            SetPluginLanguage();
            try
            {
                // Analytics are sent only after the new project is created without error.
                this.ProjectPanel.ProjectManager.Call_NewProject();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resNewProjectFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for opening plugin project.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALOPENPLUGINPROJECT", CommandFlags.Session)]
        public void ProjectPanelCall_OpenPluginProject()
        {
            SetPluginLanguage();
            try
            {
                // Opening a project follows the same pattern: culture, call, analytics on success,
                // and shared error handling.
                this.ProjectPanel.ProjectManager.Call_OpenPluginProject();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resOpenProjectFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for migrating plugin project.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALMIGRATEPLUGINPROJECT", CommandFlags.Session)]
        public void ProjectPanelCall_MigratePluginProject()
        {
            SetPluginLanguage();
            try
            {
                // Migration failures are reported with the migration-failed resource text.
                this.ProjectPanel.ProjectManager.Call_MigrateProject();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resProjectmigrationfailed, MsgType.Error, ex);
            }
        }
      #endregion

      #region ExcelPanel Commands
      /// <summary>
      /// Command for importing.
      /// </summary>
      [CommandMethod("SEPLUGINS", "_ECODIALIMPORTEXCEL", CommandFlags.Modal)]
        public void ExcelPanelCall_ImportExcel()
        {
            SetPluginLanguage();
            try
            {
                // The handlers are attached before the import, so objects the import changes or
                // erases clear the calculation state and can flag a rebuild.
                this.SubscribeDatabaseEvents();
                this.ExcelPanel.ExcelImporter.Call_ImportExcel();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resImportExcelFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for download template.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALDOWNLOADEXCELTEMPLATES", CommandFlags.Session)]
        public void Call_DownloadTemplates()
        {
            SetPluginLanguage();
            try
            {
                // Start and End bracket only the download. If the download throws, End is not
                // logged and the catch reports the failure instead.
                PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.DownloadTemplates, PluginManager.PerformanceMeasureAction.Start);
                this.ExcelPanel.ExcelImporter.Call_DownloadTemplates();
                PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.DownloadTemplates, PluginManager.PerformanceMeasureAction.End);
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage(CompositeApplicationResource.resDownloadTemplatesFailed, MsgType.Error, ex);
            }
        }
      #endregion

        #region EcodialPanel Commands
        /// <summary>
        /// Command for call about.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALABOUT", CommandFlags.Modal)]
        public void EcodialPanelCall_About()
        {
            SetPluginLanguage();
            // About and help are not wrapped in a try, so their failures propagate out of the
            // command.
            this.EcodialPanel.EcodialHelp.Call_About();
        }

        /// <summary>
        /// Command for call help.
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALHELP", CommandFlags.Modal)]
        public void EcodialPanelCall_Help()
        {
            SetPluginLanguage();
            this.EcodialPanel.EcodialHelp.Call_Help();
        }

        /// <summary>
        /// Command for opening License Agreement
        /// </summary>
        [CommandMethod("ECODIAL_LicenseAgreement")]
        public void EcodialCall_LicenseAgreement()
        {
            // Registered with a command name only, so no group name and default flags. Here the
            // culture switch sits inside the try, unlike in the earlier commands.
            try
            {
                SetPluginLanguage();
                this.EcodialPanel.EcodialHelp.Call_LicenseAgreement();
            }
            catch (Exception ex)
            {
                // Fixed English texts are passed here instead of resource strings, so these
                // failure messages do not follow the switched culture.
                HandleErrorMessage("License Agreement Command Failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for opening Improvement Program.
        /// </summary>
        [CommandMethod("ECODIAL_ImprovementProgram")]
        public void EcodialCall_ImprovementProgram()
        {
            try
            {
                SetPluginLanguage();
                // Same structure as the license command, with its own fixed failure text.
                this.EcodialPanel.EcodialHelp.Call_ImprovementProgram();
            }
            catch (Exception ex)
            {
                HandleErrorMessage("Improvement Program Command Failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for opening ContactSupport.
        /// </summary>
        [CommandMethod("ECODIAL_ContactSupport")]
        public void EcodialCall_ContactSupport()
        {
            try
            {
                SetPluginLanguage();
                // Contact support, using the same culture-then-call pattern inside the try.
                this.EcodialPanel.EcodialHelp.Call_ContactSupport();
            }
            catch (Exception ex)
            {
                HandleErrorMessage("Contact Support Command Failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for calling Take Survery
        /// </summary>
        [CommandMethod("ECODIAL_TakeSurvey")]
        public void EcodialCall_TakeSurvey()
        {
            try
            {
                SetPluginLanguage();
                // Survey command. Its help member's name keeps its own spelling.
                this.EcodialPanel.EcodialHelp.Call_TakeSurvery();
            }
            catch (Exception ex)
            {
                HandleErrorMessage("Take Survey Command Failed", MsgType.Error, ex);
            }
        }
        #endregion

        #region UtilityPanel Commands

        /// <summary>
        /// Command for Network Draw
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALSMARTDRAW", CommandFlags.Modal)]
        public void UtilityPanelCall_SmartDrawCommand()
        {
            SetPluginLanguage();
            try
            {
                // The handlers are attached through the calculate panel's ribbon before the
                // network is drawn, so the drawn blocks are tracked like placed ones.
                CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                UtilityPanel.Networkdraw.Call_NetworkDraw();
                LogGoogleAnalytics();
            }
            catch (TransformerException te)
            {
                // A TransformerException is caught before the general handler. Only its message is
                // shown, as information, with no log and no stack trace.
                this.ShowInformationMessage(te.Message, MsgType.Information);
            }
            catch (Exception ex)
            {
                HandleErrorMessage(CompositeApplicationResource.resnetworkDrawComponentCommandFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for placing Network Genie
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALNETGENIE", CommandFlags.Modal)]
        public void UtilityPanelCall_NetGenieCommand()
        {
            SetPluginLanguage();
            try
            {
                CalculatePanel.Ribbon.SubscribeDatabaseEvents();
                // Failures reuse the network-draw message. A TransformerException here goes
                // through HandleErrorMessage, which also shows it as information but writes the
                // stack trace to the console.
                UtilityPanel.NetworkGenie.Call_NetworkGenie();
                LogGoogleAnalytics();
            }
            catch (Exception ex)
            {
                HandleErrorMessage(CompositeApplicationResource.resnetworkDrawComponentCommandFailed, MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Opens Browser with PLM URL
        /// </summary>
        [CommandMethod("SEPLUGINS", "_ECODIALGOTOPLM", CommandFlags.Modal)]
        public void EcodialGotoPLM()
        {
            // The address goes straight to Process.Start without a try, so a failure to launch
            // propagates out of the command.
            Process.Start("https://portal.example/#/");
        }
        #endregion

        #region Other methods
        /// <summary>
        /// Subscribe database events.
        /// </summary>
        internal void SubscribeDatabaseEvents()
        {
            // Each handler is removed before it is added. A new delegate for the same method and
            // target compares equal, so the -= drops any earlier subscription and repeated calls
            // leave exactly one. Handlers attach to whichever database is the working one when
            // this runs.
            HostApplicationServices.WorkingDatabase.ObjectModified -= new ObjectEventHandler(this.WorkingDatabase_ObjectModified);
            HostApplicationServices.WorkingDatabase.ObjectModified += new ObjectEventHandler(this.WorkingDatabase_ObjectModified);
            // The erase handler follows the same remove-then-add order.
            HostApplicationServices.WorkingDatabase.ObjectErased -= new ObjectErasedEventHandler(this.WorkingDatabase_ObjectErased);
            HostApplicationServices.WorkingDatabase.ObjectErased += new ObjectErasedEventHandler(this.WorkingDatabase_ObjectErased);
        }

        /// <summary>
        /// UnSubscribe database events.
        /// </summary>
        internal void UnSubscribeDatabaseEvents()
        {
            // Removing a handler that was never added does nothing for .NET events, so this may
            // run whether or not SubscribeDatabaseEvents ran before. Only the current working
            // database is affected.
            HostApplicationServices.WorkingDatabase.ObjectModified -= new ObjectEventHandler(this.WorkingDatabase_ObjectModified);
            HostApplicationServices.WorkingDatabase.ObjectErased -= new ObjectErasedEventHandler(this.WorkingDatabase_ObjectErased);
        }

        /// <summary>
        /// handling the registtration event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Registration_OnRegistrationCompleted(object sender, RegistrationEventArgs e)
        {
            // The no-internet case is recognised by comparing ErrorMessage with a fixed English
            // text. Any other wording falls through to the result checks.
            if (e.ErrorMessage == "Unable to connect to Internet")
            {
                // Hidden keeps the cancel button's layout space while hiding it. The other two
                // branches use Collapsed, which removes that space.
                ShowInfoDialog(CompositeApplicationResource.resNoInternet, CompositeApplicationResource.Msg_NoInternet, Visibility.Hidden);
            }
            else if (e.RegistrationResult == JaldeMex.SRP.Integration.Core.RegistrationResult.Success)
            {
                string name = e.User.FirstName;
                 // The success resource is a format string, filled here with the user's first
                 // name.
                 ShowInfoDialog(CompositeApplicationResource.resLoginSuccess, string.Format(CompositeApplicationResource.Msg_LoginSuccess, name), Visibility.Collapsed);
            }
            else
            {
                // Any registration result other than Success ends up in this branch.
                ShowInfoDialog(CompositeApplicationResource.resValidationFailed, CompositeApplicationResource.Msg_ValidationFailed, Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Shows info message dialog
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="message">message</param>
        /// <param name="btnCancel">btncancel visibility</param>
        void ShowInfoDialog(string title, string message, Visibility btnCancel)
        {
            // The message is also stored in the static PluginManager.Error_Msg before the dialog
            // opens.
            PluginManager.Error_Msg = message;
            // Built as an information dialog, then its title and cancel-button visibility are
            // overridden with the arguments.
            var view = new CalculationError(message, MsgType.Information, false, "Yes");
            view.txtTitle.Text = title;
            view.btnCancel.Visibility = btnCancel;
            // ShowModalWindow blocks until the user closes the dialog.
            Application.ShowModalWindow(view);
        }

        /// <summary>
        /// The set plugin language.
        /// </summary>
        internal void SetPluginLanguage()
        {
                // Called at the start of most commands. It delegates entirely to PluginManager.
                PluginManager.Instance.ChangeThreadCulture();
        }

        /// <summary>
        /// The log to google analytics.
        /// </summary>
        /// <param name="callerName">The name of the calling command method.</param>
        internal void LogGoogleAnalytics([CallerMemberName] string callerName = null)
        {
            // Nothing is sent unless the ImprovementProgram setting equals Yes, compared
            // case-insensitively, so yes and YES also count as opting in.
            var ipValue = LazySingleton<EAPSettings>.Instance.ImprovementProgram;

            if (!ipValue.Equals("Yes", StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // Starts as the calling method's name and is replaced below by the command's global
            // name.
            string event_Action = callerName;

            // CallerMemberName fills callerName at compile time with the caller's member name. A
            // null or empty value, which only an explicit argument can give, skips logging.
            if (string.IsNullOrEmpty(callerName))
            {
                return;
            }


            // GetMethod finds a public method by name on the runtime type. Each command that calls
            // this is public and carries a CommandMethod attribute, so the lookup has something to
            // find.
            var t = GetType().GetMethod(callerName);
            var attr = t.GetCustomAttributes(typeof(CommandMethodAttribute), false);

            if (attr != null)
            {
                var a = attr[0] as CommandMethodAttribute;
                // The first attribute's GlobalName, with the underscore-prefixed product text
                // removed, becomes the event action. The load-list export's name loses that
                // prefix. The calculation command's name has no leading underscore, so Replace
                // finds no match and the name is sent whole.
                event_Action = a.GlobalName.Replace("_ECODIAL", "");
            }

            try
            {
                // Sends an event hit with the regulation area, the action and the plugin version
                // from EAPSettings. A failure in the tracker call is logged and does not fail the
                // command.
                GATrackerManager.Instance.Log(new TrackingDataItem(HitType.@event,
                                                                   LazySingleton<EAPSettings>.Instance.RegulationArea,
                                                                   (event_Action),
                                                                   LazySingleton<EAPSettings>.Instance.Version,
                                                                   null,
                                                                   "1.4"));
            }
            catch (Exception exception)
            {
                PluginManager.Instance.Log("Exception during GA", exception);
            }
        }
        /// <summary>
        /// Reports a command failure with message boxes and a console stack trace. For an ordinary
        /// exception, the given text is shown and logged with the exception, then ex.Message is
        /// shown as an error. For a TransformerException, the given text is neither shown nor
        /// logged, and ex.Message appears as information.
        /// </summary>
        internal void HandleErrorMessage(string msg, MsgType msgType, Exception ex)
        {

            if(!(ex is TransformerException))
            {

                ShowErrorMessage(msg, msgType);
                PluginManager.Instance.Log(msg, ex);
            }

            // A NetworkException that is not also a TransformerException has ex.Message shown here
            // and again by the branch below.
            if(ex is NetworkException)
            {
                ShowErrorMessage(ex.Message, msgType);
            }

            if(!(ex is TransformerException))
            {
                ShowErrorMessage(ex.Message, msgType);
            }
            else
            {
                ShowInformationMessage(ex.Message, MsgType.Information);
            }
            // The stack trace goes to the console for every exception type.
            LogToConsole(ex.StackTrace);
    }
      #endregion

        #region Demo

        /// <summary>
        ///  Function for testing deal breaker
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALBUILD", CommandFlags.Modal)]
        public void Call_ToplogyBuild()
        {
            SetPluginLanguage();
            try
            {
                // Works on the active document's database, not on the
                // HostApplicationServices.WorkingDatabase that the event subscription uses.
                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                TerminalSynchronizer sync = new TerminalSynchronizer(db);
                // Synchronize runs first, and its returned list is the input to Build, so the two
                // steps cannot be swapped.
                var list = sync.Synchronize();

                TopologyBuilder tts = new TopologyBuilder(db);
                tts.Build(list);
            }
            catch (Exception ex)
            {
                // Both the synchronizer and the builder report failures under this fixed text.
                HandleErrorMessage("TopologyBuild failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command for calling Taskpanel
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALSMARTPANEL", CommandFlags.Modal)]
        public void Call_Demo()
        {
            // ShowModelessWindow returns at once, so the window stays open after the command ends.
            SmartPanelDemo smartPanelDemo = new SmartPanelDemo();
            // Will display the window that we've just instantiated
            Application.ShowModelessWindow(smartPanelDemo);
        }

        /// <summary>
        /// Command for zipping project file 
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALSHAREPROJECTFILES", CommandFlags.Modal)]
        public void Call_ZipProject()
        {
            // No culture switch and no catch, so a failure while zipping propagates out of the
            // command.
            this.ProjectPanel.ProjectManager.Call_ZipProjectFiles();
        }

        /// <summary>
        /// Command to export ECODIAL data to JSON
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONEXPORT", CommandFlags.Modal)]
        public void Call_JSonExport()
        {
            try
            {
                // Failures here are reported under the text TopologyBuild failed, as are those of
                // the curve-details command below.
                this.Experimenter.Call_JsonExport();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("TopologyBuild failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command to get the curve details of a circuit breaker
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALCURVECB", CommandFlags.Modal)]
        public void Call_EcodialCurveCb()
        {
            try
            {
                // Forwards to Experimenter, with the same fixed failure text as the JSON export
                // above.
                this.Experimenter.Call_GetCurveDetails();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("TopologyBuild failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command to call service and give points for curves to plot from ois
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONCURVECB", CommandFlags.Modal)]
        public void Call_JsonEcodialCurveCb()
        {
            try
            {
                // The service commands from here on share one pattern: forward to Experimenter
                // with no culture switch, and send failures to HandleErrorMessage with a fixed
                // English text.
                this.Experimenter.Call_JsonCurveDetails();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Curve Points failed", MsgType.Error, ex);
            }

        }

        /// <summary>
        /// Command to call service ot get Downstream Cascading
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCASCADINGDOWNSTREAMCB", CommandFlags.Modal)]
        public void Call_JsonEcodialGetDownSteramCascading()
        {
            try
            {
                // Downstream cascading query. Its failure text names the direction.
                this.Experimenter.Call_JsonGetDownStreamCascading();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get DownStream Cascading failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command to call service ot get Upstream Cascading
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCASCADINGUPSTREAMCB", CommandFlags.Modal)]
        public void Call_JsonEcodialGetUpStreamCascading()
        {
            try
            {
                // Upstream counterpart of the cascading query above.
                this.Experimenter.Call_JsonGetUpStreamCascading();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get UpStream Cascading failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command to call service ot get Downstream Discrimination
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETDISCRIMINATIONDOWNSTREAMCB", CommandFlags.Modal)]
        public void Call_JsonEcodialGetDownStreamDiscirimination()
        {
            try
            {
                // Downstream discrimination query.
                this.Experimenter.Call_JsonGetDownStreamDiscrimination();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get DownStream Discrimination failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command to call service ot get Upstream Discrimination
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETDISCRIMINATIONUPSTREAMCB", CommandFlags.Modal)]
        public void Call_JsonEcodialGetUpStreamDiscirimination()
        {
            try
            {
                // Upstream counterpart of the discrimination query above.
                this.Experimenter.Call_JsonGetUpStreamDiscrimination();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get UpStream Discrimination failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command to calculate using a souce JSON file
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONCALCULATE", CommandFlags.Modal)]
        public void Call_JSonCalcualte()
        {
            try
            {
                // Calculation driven by a JSON source rather than the drawing. It does not touch
                // the database handlers or IsCalculationDone.
                this.Experimenter.Call_JsonCalculate();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("JSON Calculate failed.", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the usages of a circuit breaker rating
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERUSAGES", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerUsages()
        {
            try
            {
                // Usages query for a circuit breaker rating.
                this.Experimenter.Call_JsonGetCircuitBreakerUsages();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Usages failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the compatible ranges of a circuit breaker
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERRANGESCOMPATIBLE", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerRangesCompatible()
        {
            try
            {
                // Compatible ranges query. The plain ranges command below has its own failure
                // text.
                this.Experimenter.Call_JsonGetCircuitBreakerRangesCompatible();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Compatible Ranges failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the ranges of a circuit breaker
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERRANGES", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerRanges()
        {
            try
            {
                // Ranges query without the compatibility filter.
                this.Experimenter.Call_JsonGetCircuitBreakerRanges();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Ranges failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the breakers compatible with a set circuit breaker ratings
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERBREAKERSCOMPATIBLE", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerBreakersCompatible()
        {
            try
            {
                // Compatible breakers query. It shares its failure text with the next command.
                this.Experimenter.Call_JsonGetCircuitBreakerBreakersCompatible();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Breakers failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the breakers compatible with a set circuit breaker ratings
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERBREAKERS", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerBreakers()
        {
            try
            {
                // Reports failures under the same text as the compatible-breakers command above.
                this.Experimenter.Call_JsonGetCircuitBreakerBreakers();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Breakers failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the compatible ratings of a circuit breaker
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERRATINGSCOMPATIBLE", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerRatingsCompatible()
        {
            try
            {
                // Compatible ratings query. It shares its failure text with the plain ratings
                // command below.
                this.Experimenter.Call_JsonGetCircuitBreakerRatingsCompatible();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Ratings failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the ratings of a circuit breaker
        /// </summary>
        ///
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERRATINGS", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerRatings()
        {
            try
            {
                // Plain ratings query.
                this.Experimenter.Call_JsonGetCircuitBreakerRatings();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Ratings failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the poles compatible with a set circuit breaker ratings
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERPOLESCOMPATIBLE", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerPolesCompatible()
        {
            try
            {
                // Compatible poles query. It shares its failure text with the next command.
                this.Experimenter.Call_JsonGetCircuitBreakerPolesCompatible();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Poles failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the poles of a circuit breaker
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERPOLES", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerPoles()
        {
            try
            {
                // Plain poles query.
                this.Experimenter.Call_JsonGetCircuitBreakerPoles();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Poles failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the protections compatible with a set circuit breaker ratings
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERPROTECTIONSCOMPATIBLE", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerProtectionsCompatible()
        {
            try
            {
                // Compatible protections query. It shares its failure text with the next command.
                this.Experimenter.Call_JsonGetCircuitBreakerProtectionsCompatible();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Protection failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the protections compatible with a set circuit breaker ratings
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERPROTECTIONS", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerProtections()
        {
            try
            {
                // Plain protections query.
                this.Experimenter.Call_JsonGetCircuitBreakerProtections();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Protection failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the protection ratings compatible with a set circuit breaker ratings
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERPROTECTIONRATINGSCOMPATIBLE", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerProtectionRatingsCompatible()
        {
            try
            {
                // Compatible protection ratings query. It shares its failure text with the next
                // command.
                this.Experimenter.Call_JsonGetCircuitBreakerProtectionRatingsCompatible();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Protection Ratings failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the protection ratings compatible with a set circuit breaker ratings
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERPROTECTIONRATINGS", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerProtectionRatings()
        {
            try
            {
                // Plain protection ratings query.
                this.Experimenter.Call_JsonGetCircuitBreakerProtectionRatings();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Protection Ratings failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the precise CB for the set parameters
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERSOLUTIONS", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerSolutions()
        {
            try
            {
                // Solutions query for the set parameters.
                this.Experimenter.Call_JsonGetCircuitBreakerSolutions();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Solutions failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Commad to call the service and get the discrimination result of a circuit breaker
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALJSONGETCIRCUITBREAKERDISCRIMININATIONRESULT", CommandFlags.Modal)]
        public void Call_JsonGetCircuitBreakerDiscriminationResult()
        {
            try
            {
                // Reports failures with the same solutions text as the command above.
                this.Experimenter.Call_JsonGetCircuitBreakerDisCriminationResult();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Get Circuit Breaker Solutions failed", MsgType.Error, ex);
            }
        }

        /// <summary>
        /// Command to Show Curve Clicking on Component
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALCURVE", CommandFlags.Modal)]
        public void Call_EcodialCurve()
        {
            try
            {
                // Goes through the calculate panel's CBCurve rather than Experimenter, with a
                // generic failure text.
                this.CalculatePanel.CBCurve.CallCBCurve();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Command failed", MsgType.Error, ex);

            }
        }

        /// <summary>
        /// Service-side desktop export. It is separate from the export panel command and reports
        /// failures through HandleErrorMessage.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALEXPORTTOECODIALDESKTOP", CommandFlags.Modal)]
        public void Call_ExportToEcodialDesktop()
        {
            try
            {
                // Forwards to Experimenter; failures are shown with the generic text.
                this.Experimenter.Call_ExportToEcodialDesktop();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Command failed", MsgType.Error, ex);

            }
        }

        /// <summary>
        /// Registration export. Its failures are reported as a registration service failure.
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALREGEXPORT", CommandFlags.Modal)]
        public void Call_RegExport()
        {
            try
            {
                this.Experimenter.Call_RegExport();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Registration service failed", MsgType.Error, ex);


            }
        }


        /// <summary>
        /// Reads an IFC file through Experimenter. Failures go through the shared error path with
        /// the generic text.
        /// </summary>
        [CommandMethod("SEPLUGINS", "READIFC", CommandFlags.Modal)]
        public void Call_ReadIfc()
        {
            try
            {
                this.Experimenter.ReadIfcFile();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Command failed", MsgType.Error, ex);
            }
        }



           /// <summary>
           /// Switchgear solutions query, following the same forward-and-report pattern.
           /// </summary>
           [CommandMethod("SEPLUGINS", "ECODIALJSONGETSWITCHGEARSOLUTIONS", CommandFlags.Modal)]
        public void Call_JsonGetSwitchGearSolutions()
           {
            try
            {
                this.Experimenter.Call_JsonGetSwitchGearSolutions();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Command failed", MsgType.Error, ex);

            }

           }


        /// <summary>
        /// Command to call the service and get the switch range values
        /// </summary>
        [CommandMethod("SEPLUGINS", "ECODIALGETSWITCHRANGEVALUES", CommandFlags.Modal)]
        public void Call_GetSwitchRangeValues()
        {
            try
            {
                // Switch range values query. It is the last of the forwarding commands and uses
                // the generic failure text.
                this.Experimenter.Call_GetSwitchRangeValues();
            }
            catch (Exception ex)
            {
                this.HandleErrorMessage("Command failed", MsgType.Error, ex);
            }
        }
        #endregion
    }
    #endregion
}
