/*
 * Tracks how Revit and BelviLix commands are used per project document and for the whole
 * application session, and turns that into telemetry requests. A single instance is created once
 * the interop module reports that the application is initialized. It then subscribes to Revit
 * document, command and application-closing events, plus BelviLix command and PostCommand events.
 * Per-project state lives in ProjectTelemetry sessions keyed by document telemetry id: they are
 * created lazily on first use, reported when the project is opened and when it closes, and removed
 * after the close report. Every report is assembled as a chain of telemetry providers and handed
 * out through the TelemetryRequest event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Telemetry;
using Welvidor.RevitAPI.Application;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitCommonUtils.Environment;
using Welvidor.WPFAPI.SimpleServices;

namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Registered with TelemetryManager as a client and raises LifeSpanEnded when Revit closes. All
    /// handlers catch their own exceptions so a telemetry failure never reaches Revit's event
    /// dispatch.
    /// </summary>
    public class ProjectUsageMonitor : ITelemetryClient, ILifeSpanBounded
    {
        /// <summary>
        /// Stays null until FinishInit runs from the applicationInitialized callback; Instance
        /// throws until then.
        /// </summary>
        private static ProjectUsageMonitor instance;

        /// <summary>
        /// Open project sessions keyed by ProjectTelemetry id; an entry is removed only after its
        /// closing report was sent.
        /// </summary>
        private Dictionary<Guid, ProjectTelemetry> projectSessions;
        /// <summary>
        /// Handoff between the per-document DocumentClosing handler, which fills it, and
        /// OnApplicationDocumentClosed, which consumes and clears it, because DocumentClosed is
        /// raised after DocumentClosing and the document is no longer readable then.
        /// </summary>
        private ProjectInfo? closingDocument;

        /// <summary>
        /// Newly created project documents waiting for their first successful Save As before they
        /// get a session.
        /// </summary>
        private List<Document> newDocuments = new List<Document>();

        /// <summary>
        /// Set while a PostCommand's life span is active so that OnRevitCommandUsage ignores the
        /// Revit commands it fires.
        /// </summary>
        private bool revitCommandSuspended;

        /// <summary>
        /// Application-wide totals since startup, reported only in the closing session telemetry;
        /// unlike per-session counts they are never reset.
        /// </summary>
        private int commandCountRevit;
        private int commandCountMagi;

        private ISet<string> commandsNoMonitor;

        /// <summary>
        /// Private so that only FinishInit creates the instance. The steps inside the try may fail
        /// without stopping the event subscriptions that follow it.
        /// </summary>
        private ProjectUsageMonitor(UIApplication app)
        {
            using (_ = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                UIApplication = app;
                projectSessions = new Dictionary<Guid, ProjectTelemetry>();

                // Registration comes first, so the client is known to TelemetryManager even if
                // command monitoring setup below throws.
                TelemetryManager.Instance.RegisterClient(this);

                try
                {
                    // Init must run before CommandUsageMonitor.Instance is used below and in the
                    // subscription after the try block.
                    CommandUsageMonitor.Init(app);

                    // Must be assigned before the ForEach below, because FilterRevitCommand reads
                    // this set for every command id.
                    commandsNoMonitor = GetNoMonitorCommands();

                    // Register monitor instances for all command IDs that we are interested in.
                    CommandIds.AllMEPCommands.ForEach(rcid =>
                    {
                        // Only ids that pass the filter get a monitor; a failed registration is
                        // logged and the loop goes on with the next id.
                        if (FilterRevitCommand(rcid.Name))
                        {
                            if (!CommandUsageMonitor.Instance.MonitorCommandUsage(rcid))
                            {
                                // We couldn't initialize the monitoring.
                                MTrace.WriteLine(MTrace.Warning, "Failed to initialize a command monitoring (" + rcid.Name + "), exit.");
                            }
                        }
                    });
                }
                catch (Exception exp)
                {
                    // We failed to initialize command tracking.
                    MTrace.WriteLine(MTrace.Error, "Unexpected error: " + exp.Message);
                }

                // Register to commands executed by others (ie. Revit)
                CommandUsageMonitor.Instance.CommandUsageDetected += OnRevitCommandUsage;

                // Register to commands executed from Magi
                CommandExecuter.Instance.BeforeExecuted += OnMagiCommandUsage;
                
                // Each new PostCommand reports its life span through OnNewPostCommandStarted,
                // which drives the Revit command suspension flag.
                CRevPostCommand.newPostCommandStarted += OnNewPostCommandStarted;

                // Register to document creation to get Magi project session heading right.
                new IdlingOneShot(app, uiapp => UIApplication.Application.DocumentCreated += OnNewDocumentCreated);

                // Register to document open to get Magi project session heading right.
                new IdlingOneShot(app, uiapp => UIApplication.Application.DocumentOpened += OnDocumentOpened);

                // Subscribed directly, not through IdlingOneShot; it only acts when a
                // DocumentClosing handler has left a ProjectInfo in closingDocument.
                UIApplication.Application.DocumentClosed += OnApplicationDocumentClosed;

                // Register for Revit closing
                UIApplication.ApplicationClosing += OnRevitClosing;
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when read before the applicationInitialized callback
        /// has run FinishInit.
        /// </summary>
        public static ProjectUsageMonitor Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new InvalidOperationException("Initialization not ready/done");
                }

                return instance;
            }
        }

        /// <summary>
        /// Carries every outgoing data bundle; with no subscriber SendTelemetry sends nothing.
        /// </summary>
        public event EventHandler<TelemetryRequestEventArgs> TelemetryRequest;

        public event EventHandler LifeSpanStarted;

        public event EventHandler LifeSpanEnded;

        public UIApplication UIApplication { get; }

        /// <summary>
        /// Constant client id, parsed from the same literal on every read.
        /// </summary>
        public Guid Id => Guid.Parse("FAE57391-95DA-4D23-9163-2B2FDE9BF556");

        /// <summary>
        /// Only subscribes to applicationInitialized; the instance is built later inside that
        /// callback. The guard throws when an instance already exists.
        /// </summary>
        public static void InvokeInit()
        {
            if (instance != null)
            {
                throw new InvalidOperationException("Initialization must be done only once");
            }

            MCREVInteropModule.applicationInitialized += (object sender, EventArgs args) =>
            {
                FinishInit(MCREVInteropModule.activeAddIn.UIApp);
            };
        }

        /// <summary>
        /// Entry point for product telemetry; invalid or family documents are ignored without a
        /// report. A session is created for the document if it has none yet.
        /// </summary>
        public void SendProductTelemetry(Document doc, string manu, string product, string productClass)
        {
            using (_ = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                if (doc?.IsValidObject != true || doc.IsFamilyDocument)
                {
                    return;
                }

                try
                {
                    ProjectTelemetry session = GetOrCreateProjectSession(doc);
                    if (session == null)
                    {
                        // Session not available even now, exit.
                        MTrace.WriteLine(MTrace.Error, @"Unable to get session for this document (" + doc.FileName() + "), exit.");
                        return;
                    }

                    // The product message wraps the platform provider of the session, so the
                    // bundle carries both session and product data.
                    var ptpPlatform = ProjectPlatformTelemetry.NewDefault(session);
                    var ptpMsg = new ProjectProductTelemetry(ptpPlatform, manu, product, productClass);
                    SendTelemetry(ptpMsg);
                }
                catch (Exception exp)
                {
                    // Failures are logged to the trace and the Revit journal and reported as
                    // exception telemetry.
                    HandleException(UIApplication, exp);
                }
            }
        }

        public void SendExceptionTelemetry(Exception e)
        {
            // Passing true lets a failure while sending be reported once more, as exception
            // telemetry of its own.
            SendExceptionTelemetryInternal(e, true);
        }

        /// <summary>
        /// Also the LifeSpanEnded callback for PostCommands, which ends the suspension set by
        /// OnNewPostCommandStarted.
        /// </summary>
        public void ClearRevitCommandSuspend()
        {
            revitCommandSuspended = false;
        }

        /// <summary>
        /// Decides whether a Revit command id gets a usage monitor: empty names, names in
        /// commandsNoMonitor and the three listed MEP commands are refused. For example, a name in
        /// the replaced-commands set returns false and is never monitored.
        /// </summary>
        private bool FilterRevitCommand(string commandName)
        {
            if (string.IsNullOrEmpty(commandName))
            {
                return false;
            }

            // Some commands are tracked by other - more low-level - means, discard from the basic monitor set here.
            if (commandsNoMonitor.Contains(commandName))
            {
                return false;
            }

            // Commands effectively started by Magi via Revit's RevitCommandId mechanism, discarding duplicate logging
            //  to Magi project session.
            if (string.Equals(commandName, CommandIds.MEP.MepPnModeler, StringComparison.Ordinal)
                || string.Equals(commandName, CommandIds.MEP.ToggleFabPartBrowser, StringComparison.Ordinal)
                || string.Equals(commandName, CommandIds.MEP.FabricationPartStartMpr, StringComparison.Ordinal))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs inside the applicationInitialized callback, so the UIApplication comes from the
        /// active add-in that is ready by then.
        /// </summary>
        private static void FinishInit(UIApplication app)
        {
            // Assigning the field here is what makes Instance usable from this point on.
            instance = new ProjectUsageMonitor(app);

            // Start session telemetry.
            instance.SendSessionTelemetry(false);


                // After Magi & Revit application started, check is there a BelviLix project already open (we must find
                // a way to process all projects before reload current project). There's no use checking this with
                // non-cloud Revit as new project open event (DocumentOpened) will be triggered and ultimately
                // InitProjectTelemetry is called. This concerns Revit with servers as ProjectDocumentOpened is only
                // called after Revit process initialization, which may be after Magi initialization as well.
                instance.InitProjectTelemetry(app.ActiveUIDocument?.Document);
                // ActiveUIDocument is null when no document is open. In that case both calls get
                // null and return without work, apart from a logged warning.
                instance.HandleProjectOpenedTelemetry(app.ActiveUIDocument?.Document);
            
        }

        /// <summary>
        /// When telemOnException is false, a failure while sending is only logged. This ends the
        /// recursion through HandleException after one retry at most.
        /// </summary>
        private void SendExceptionTelemetryInternal(Exception e, bool telemOnException)
        {
            try
            {
                using (_ = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
                {
                    // Exception reports have no project session, so the chain starts from a bare
                    // base telemetry with the UnexpectedError trigger.
                    var baseTelemetry = new ProjectTelemetryBase(ProjectTelemetryTrigger.UnexpectedError);
                    var ptProject = new ProjectSystemTelemetry(baseTelemetry);
                    IProjectTelemetryProvider ptp = ProjectPlatformTelemetry.NewDefault(ptProject);
                    var ptpMsg = new ProjectExceptionTelemetry(ptp, e);
                    SendTelemetry(ptpMsg);
                }
            }
            catch (Exception exp)
            {
                HandleException(UIApplication, exp, telemOnException);
            }
        }

        /// <summary>
        /// Logs first, then reports the exception as telemetry with telemOnException set to false.
        /// An exception thrown by that report is therefore logged but not reported again.
        /// </summary>
        private void HandleException(UIApplication uiapp, Exception exp, bool sendTele = true)
        {
            LogException(uiapp, exp);
            if (sendTele)
            {
                SendExceptionTelemetryInternal(exp, false);
            }
        }

        /// <summary>
        /// Writes the exception type to the trace and the Revit journal; the message and stack
        /// trace go to the journal only. The second argument of WriteJournalComment is true only
        /// for the first line.
        /// </summary>
        private void LogException(UIApplication uiapp, Exception exp)
        {
            using (_ = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                string msg = "BelviLix unexpected error (" + exp.GetType().FullName + ").";

                MTrace.WriteLine(MTrace.Error, msg);
                uiapp.Application.WriteJournalComment(msg, true);
                uiapp.Application.WriteJournalComment(exp.Message, false);
                uiapp.Application.WriteJournalComment(exp.StackTrace, false);
            }
        }

        // This method will get called when a PostCommand is created
        private void OnNewPostCommandStarted(object sender, ILifeSpanBounded e)
        {
            try
            {
                // If the command disables revit command, register to these events in order to suspend Revit command monitoring while the command executes.
                e.LifeSpanStarted += (o, args) =>
                {
                    // Any Revit command detected while this is true is left out of both the
                    // application and the project counts.
                    revitCommandSuspended = true;
                };
                e.LifeSpanEnded += (o, args) => ClearRevitCommandSuspend();
            }
            catch (Exception exp)
            {
                HandleException(UIApplication, exp);
            }
        }

        /// <summary>
        /// Sends the closing report of the session saved by the DocumentClosing handler and drops
        /// that session. The field is cleared so a later close of another document does not report
        /// it again.
        /// </summary>
        private void OnApplicationDocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            try
            {
                if (closingDocument != null)
                {
                    CloseProjectTelemetrySession(closingDocument.Value);
                    closingDocument = null;
                }
            }
            catch (Exception exp)
            {
                HandleException(UIApplication, exp);
            }
        }

        /// <summary>
        /// New project documents have no session yet; they are remembered and handled once a Save
        /// As on them succeeds.
        /// </summary>
        private void OnNewDocumentCreated(object sender, DocumentCreatedEventArgs args)
        {
            if (args?.Document?.IsValidObject != true || args.Document.IsFamilyDocument)
            {
                return;
            }

            // A new project gets its session once it has been saved.
            newDocuments.Add(args.Document);
            // Removing before adding keeps exactly one subscription when several new documents
            // wait at the same time.
            args.Document.Application.DocumentSavedAs -= OnNewDocumentSaved;
            args.Document.Application.DocumentSavedAs += OnNewDocumentSaved;
        }

        /// <summary>
        /// Opened project documents get their session and an opening report at once; family
        /// documents are skipped.
        /// </summary>
        private void OnDocumentOpened(object sender, DocumentOpenedEventArgs args)
        {
            if (args?.Document?.IsValidObject != true || args.Document.IsFamilyDocument)
            {
                return;
            }

            InitProjectTelemetry(args.Document);
            HandleProjectOpenedTelemetry(args.Document);
        }

        /// <summary>
        /// Only successful Save As of a remembered new document starts its session. For example,
        /// with new documents A and B waiting, saving A removes A, leaves one entry and keeps the
        /// subscription; saving B then empties the list and unsubscribes.
        /// </summary>
        private void OnNewDocumentSaved(object sender, DocumentSavedAsEventArgs args)
        {
            if (args?.Document?.IsValidObject != true || args.Document.IsFamilyDocument || args.Status != RevitAPIEventStatus.Succeeded)
            {
                return;
            }

            // Drops documents that became invalid, such as new documents closed without saving, so
            // they cannot keep the list non-empty.
            newDocuments.RemoveAll(d => !d.IsValidObject);
            int removed = newDocuments.RemoveAll(d => d.Equals(args.Document));
            if (newDocuments.Count == 0)
            {
                args.Document.Application.DocumentSavedAs -= OnNewDocumentSaved;
            }

            // A Save As of a document that was not created in this session changes nothing,
            // because it already got its session when it was opened.
            if (removed == 0)
            {
                return;
            }

            InitProjectTelemetry(args.Document);
            HandleProjectOpenedTelemetry(args.Document);
        }

        /// <summary>
        /// Called once for each newly created session. It hooks the document's own DocumentClosing
        /// event so the closing report can still read the document.
        /// </summary>
        private void PrepareForDocumentClosing(Document doc)
        {
            doc.DocumentClosing += (s, args) =>
            {
                if (args?.Document?.IsValidObject != true || args.Document.IsFamilyDocument)
                {
                    return;
                }

                MTrace.WriteLine(MTrace.Note, "Document closing event captured for the \"" + args.Document.FileName() + "\".");

                try
                {
                    ProjectTelemetry session = GetProjectSession(args.Document);
                    if (session != null)
                    {
                        // Project info must be read now, while the document is still valid;
                        // OnApplicationDocumentClosed later sends it using this value.
                        closingDocument = GetProjectInfo(args.Document);
                        session.PrepareClosing();
                    }
                }
                catch (Exception exp)
                {
                    HandleException(UIApplication, exp);
                    // Clearing here stops OnApplicationDocumentClosed from reporting a stale or
                    // partial closing state.
                    closingDocument = null;
                }
            };
        }

        /// <summary>
        /// Only makes sure a session exists for the document; a missing session is logged as a
        /// warning and nothing is sent.
        /// </summary>
        private void InitProjectTelemetry(Document doc)
        {
            using (_ = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                ProjectTelemetry session = GetOrCreateProjectSession(doc);
                if (session == null)
                {
                    // Session not initialized, exit.
                    MTrace.WriteLine(MTrace.Warning, "Project document session not available.");
                    return;
                }
            }
        }

        /// <summary>
        /// Needs a non-null document, since IsWorkshared is read without a check. Returns null when
        /// the document has no session, and callers then send nothing.
        /// </summary>
        private ProjectInfo? GetProjectInfo(Document doc)
        {
            using (_ = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                double dataSizeKb = -1;
                bool isWorksharingEnabled = false;
                bool isBim360 = false;

                if (doc.IsWorkshared)
                {
                    isWorksharingEnabled = true;

                    // The cloud check runs only for workshared models; otherwise isBim360 stays
                    // false.
                    isBim360 = doc.IsModelInCloudSafe();
                }

                MTrace.WriteLine(MTrace.Note, "Is workhared: %d, BIM360: %d", isWorksharingEnabled, isBim360);

                // Get data size. Catch Magi parameter handling exceptions.
                var demandProvider = new CRevDefaultEnvDemandProvider();
                var envManager = new CRevMCEnvironmentManager(doc);

                // Here, start a simple environment init (exit immediately if not an MC environment or not yet initialized).
                envManager.initOperation(demandProvider);

                MTrace.WriteLine(MTrace.Note, "Calculate dataset size");
                try
                {
                    // A null anywhere in the chain gives 0. If parameter handling throws,
                    // dataSizeKb keeps its initial -1, which is then passed on divided by 1024.
                    dataSizeKb = CRevDocument.get(doc)?.datasetSource()?.calculateSize() ?? 0;
                }
                catch (EParamHandlingException)
                {
                    // It's possible that we are not able to read Magi parameters, skip this data
                    MTrace.WriteLine(MTrace.Warning, "Magi internal parameter exception during Document info fetching.");
                }

                ProjectTelemetry session = GetProjectSession(doc);
                if (session != null)
                {
                    MTrace.WriteLine(MTrace.Note, "Project session found, construct info & exit.");
                    return new ProjectInfo(session.Id, dataSizeKb / 1024, isWorksharingEnabled, isBim360);
                }
                else
                {
                    MTrace.WriteLine(MTrace.Warning, "Project session NOT found for the " + (doc?.FileName() ?? "NULL") + ".");
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends the closing session telemetry with the application-wide totals, then ends this
        /// client's life span.
        /// </summary>
        private void OnRevitClosing(object sender, ApplicationClosingEventArgs e)
        {
            SendSessionTelemetry(true);

            LifeSpanEnded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Counts a Revit command for the application total and for the document's session. Invalid
        /// or family documents and commands run during a suspension are not counted.
        /// </summary>
        private void OnRevitCommandUsage(object sender, CommandUsageArgs e)
        {
            using (_ = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                if (e?.Document?.IsValidObject != true || e.Document.IsFamilyDocument)
                {
                    MTrace.WriteLine(MTrace.Note, "Unsupported or invalid document");
                    return;
                }

                if (revitCommandSuspended)
                {
                    MTrace.WriteLine(MTrace.Note, "Revit command monitoring suspended");
                    return;
                }

                try
                {
                    MTrace.WriteLine(MTrace.Note, "Command: " + e?.CommandId?.Name);

                    // The application total is raised before the session lookup, so it still
                    // counts when no session can be obtained.
                    commandCountRevit++;

                    ProjectTelemetry session = GetOrCreateProjectSession(e.Document);
                    if (session == null)
                    {
                        // Session not available even now, exit.
                        MTrace.WriteLine(MTrace.Error, @"Unable to get session for this document (" + e.Document.FileName() + "), exit.");
                        return;
                    }

                    // Increase project document command counter.
                    session.IncreaseCommandCount(CommandCountApp.Revit);
                    // The log compares the application-wide total with the count of this project
                    // since its last reset.
                    MTrace.WriteLine(MTrace.Note, $"New counts / Revit (session: {commandCountRevit}, project: {session.GetCommandCount(CommandCountApp.Revit)})");
                }
                catch (Exception exp)
                {
                    HandleException(UIApplication, exp);
                }

                MTrace.WriteLine(MTrace.Note, "Complete");
            }
        }

        /// <summary>
        /// Same counting as OnRevitCommandUsage but for BelviLix commands, which are never
        /// suspended.
        /// </summary>
        private void OnMagiCommandUsage(object sender, CommandExecutionArgs e)
        {
            using (_ = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                if (e?.Document?.IsValidObject != true || e.Document.IsFamilyDocument)
                {
                    MTrace.WriteLine(MTrace.Note, "Unsupported or invalid document");
                    return;
                }

                try
                {
                    MTrace.WriteLine(MTrace.Note, $"Command: {e?.Command}");

                    commandCountMagi++;

                    ProjectTelemetry session = GetOrCreateProjectSession(e.Document);
                    if (session == null)
                    {
                        // Session not available even now, exit.
                        MTrace.WriteLine(MTrace.Error, @"Unable to get session for this document (" + e.Document.FileName() + "), exit.");
                        return;
                    }

                    // Increase project document command counter.
                    session.IncreaseCommandCount(CommandCountApp.BelviLix);
                    MTrace.WriteLine(MTrace.Note, $"New counts / BelviLix (session: {commandCountMagi}, project: {session.GetCommandCount(CommandCountApp.BelviLix)})");
                }
                catch (Exception exp)
                {
                    HandleException(UIApplication, exp);
                }

                MTrace.WriteLine(MTrace.Note, "Complete");
            }
        }

        /// <summary>
        /// Reports the deactivated project's command counts and info, then resets its counters so
        /// the next report covers only commands since this switch.
        /// </summary>
        private void OnActiveProjectDocumentChanged(object sender, ActiveDocumentEventArgs e)
        {
            if (e?.DeActivatedDocument?.IsValidObject != true || e.DeActivatedDocument.IsFamilyDocument)
            {
                return;
            }

            try
            {
                ProjectTelemetry session = GetOrCreateProjectSession(e.DeActivatedDocument);
                if (session != null)
                {
                    MTrace.WriteLine(MTrace.Note, "Session found for previously active document.");

                    var baseTelemetry = ProjectPlatformTelemetry.NewDefault(session);
                    var ptProject = new ProjectSystemTelemetry(baseTelemetry);
                    var cmdCountTelemMagi = new ProjectCommandCountTelemetry(
                        ptProject, TelemetryProperties.BelviLixCommandCount, session.GetCommandCount(CommandCountApp.BelviLix));
                    var cmdCountTelemRevit = new ProjectCommandCountTelemetry(
                        cmdCountTelemMagi, TelemetryProperties.PlatformCommandCount, session.GetCommandCount(CommandCountApp.Revit));

                    ProjectInfo? projInfo = GetProjectInfo(e.DeActivatedDocument);
                    if (projInfo != null)
                    {
                        var ptpMsg = new ProjectInfoTelemetry(cmdCountTelemRevit, projInfo.Value.DatasetSize, projInfo.Value.IsWorkShared, projInfo.Value.IsBim360);
                        SendTelemetry(ptpMsg);
                    }

                    // Reset command count
                    session.ResetCommandCount(CommandCountApp.BelviLix);
                    session.ResetCommandCount(CommandCountApp.Revit);
                }
            }
            catch (Exception exp)
            {
                HandleException(UIApplication, exp);
            }

        }

        /// <summary>
        /// Lookup only; it never creates a session. Returns null for null, invalid or family
        /// documents and for documents without a session.
        /// </summary>
        private ProjectTelemetry GetProjectSession(Document doc)
        {
            if (doc?.IsValidObject == true && !doc.IsFamilyDocument)
            {
                MTrace.WriteLine(MTrace.Note, "Seek for existing project document session...");

                Guid telemetryId = ProjectTelemetry.ProjectTelemetryId(doc);

                if (projectSessions.ContainsKey(telemetryId))
                {
                    MTrace.WriteLine(MTrace.Note, "Existing session found, exit.");
                    return projectSessions[telemetryId];
                }
            }

            return null;
        }


        /// <summary>
        /// Creates a missing session and hooks its DocumentClosing handler in the same step, so
        /// each created session has a closing path. Returns null when creation fails.
        /// </summary>
        private ProjectTelemetry GetOrCreateProjectSession(Document doc)
        {
            if (doc?.IsValidObject != true || doc.IsFamilyDocument)
            {
                return null;
            }

            ProjectTelemetry session = null;
            session = GetProjectSession(doc);

            if (session == null)
            {
                MTrace.WriteLine(MTrace.Note, "There's no session yet for the document (" + doc.FileName() + ").");

                if (!TryCreateProjectTelemetrySession(doc, ref session))
                {
                    MTrace.WriteLine(MTrace.Error, @"Failed to initialize session for this document (" + doc.FileName() + "), exit.");
                    return null;
                }

                PrepareForDocumentClosing(doc);
            }

            return session;
        }

        /// <summary>
        /// All reports go out through this method, tagged with McRevProjectId as the project
        /// telemetry target.
        /// </summary>
        private void SendTelemetry(IProjectTelemetryProvider ptp)
        {
            var dataBundle = ptp.GetDataBundle();
            TelemetryRequest?.Invoke(this, new TelemetryRequestEventArgs(dataBundle, TelemetryRequestEventArgs.McRevProjectId));
        }

        /// <summary>
        /// The ref argument is written only on success; a false result leaves it as the caller
        /// passed it.
        /// </summary>
        private bool TryCreateProjectTelemetrySession(Document doc, ref ProjectTelemetry telemSession)
        {
            using (_ = new MTraceFunc(System.Reflection.MethodInfo.GetCurrentMethod()))
            {
                try
                {
                    if (doc?.IsFamilyDocument ?? true)
                    {
                        MTrace.WriteLine(MTrace.Note, "Family documents not supported, exit.");
                        return false;
                    }

                    var telemSessionCreated = new ProjectTelemetry(doc);
                    // An id that is already registered is refused rather than overwritten, so the
                    // existing session and its counts stay as they are.
                    if (projectSessions.ContainsKey(telemSessionCreated.Id))
                    {
                        // We're already in process of creating a project telemetry session (this actually happens now since
                        //  we (trying to) create a session document closing event).
                        MTrace.WriteLine(MTrace.Note, $@"The document already has an active sesison open: ""{Welvidor.RevitAPI.Element.DocumentExtensions.FileName(doc)}"" / {telemSessionCreated.Id}, exit");
                        return false;
                    }

                    projectSessions.Add(telemSessionCreated.Id, telemSessionCreated);
                    telemSession = telemSessionCreated;

                    MTrace.WriteLine(MTrace.Note, "Document session created successfully, exit");
                    return true;
                }
                catch (Exception exp)
                {
                    HandleException(UIApplication, exp);
                    // The closing handoff is cleared so that a failed creation cannot lead to a
                    // stale closing report.
                    closingDocument = null;
                    return false;
                }
            }
        }
        /// <summary>
        /// Sends the opening report with the session's current counts; nothing is sent when
        /// GetProjectInfo finds no session.
        /// </summary>
        private void HandleProjectOpenedTelemetry(Document doc)
        {
            if (doc?.IsValidObject != true || doc.IsFamilyDocument)
            {
                return;
            }

            try
            {
                var projInfo = GetProjectInfo(doc);
                if (projInfo != null)
                {
                    SendProjectTelemetry(projInfo.Value);
                }
            }
            catch (Exception exp)
            {
                // The main reason for exception here is that Magi is not ready to work
                //  with this document, for example parameters are not upgraded or document environment
                //  is not BelviLix MEP document. In both of these situations we can't collect telemetry and end
                //  this telemetry session while this is happening.
                HandleException(UIApplication, exp);
                closingDocument = null;
            }
        }

        /// <summary>
        /// The parameter hides the closingDocument field. The session stays registered when no
        /// report could be sent for it.
        /// </summary>
        private void CloseProjectTelemetrySession(ProjectInfo closingDocument)
        {
            if (SendProjectTelemetry(closingDocument))
            {
                projectSessions.Remove(closingDocument.DocumentId);
            }
        }

        /// <summary>
        /// Wraps the session in the chain platform, system, BelviLix command count, Revit command
        /// count and project info, then sends it. Returns false without sending when the id has no
        /// session.
        /// </summary>
        private bool SendProjectTelemetry(ProjectInfo docInfo)
        {
            if (projectSessions.ContainsKey(docInfo.DocumentId))
            {
                MTrace.WriteLine(MTrace.Note, "Project session found.");
                var session = projectSessions[docInfo.DocumentId];

                var baseTelemetry = ProjectPlatformTelemetry.NewDefault(session);
                var ptProject = new ProjectSystemTelemetry(baseTelemetry);
                var cmdCountTelemMagi = new ProjectCommandCountTelemetry(
                    ptProject, TelemetryProperties.BelviLixCommandCount, session.GetCommandCount(CommandCountApp.BelviLix));
                var cmdCountTelemRevit = new ProjectCommandCountTelemetry(
                    cmdCountTelemMagi, TelemetryProperties.PlatformCommandCount, session.GetCommandCount(CommandCountApp.Revit));

                var ptp = new ProjectInfoTelemetry(cmdCountTelemRevit, docInfo.DatasetSize, docInfo.IsWorkShared, docInfo.IsBim360);
                SendTelemetry(ptp);

                MTrace.WriteLine(MTrace.Note, "All done, exit.");

                return true;
            }
            else
            {
                MTrace.WriteLine(MTrace.Warning, "Project session NOT found, exit.");
                return false;
            }
        }

        /// <summary>
        /// Start reports carry only the trigger. End reports also wrap the Revit and BelviLix
        /// totals, in that order, around the platform provider.
        /// </summary>
        private void SendSessionTelemetry(bool isEnd)
        {
            var ptProject = new ProjectTelemetryBase(isEnd ? ProjectTelemetryTrigger.ApplicationClosed : ProjectTelemetryTrigger.ApplicationStarted);
            var ptpPlatform = new ProjectSystemTelemetry(ptProject);
            IProjectTelemetryProvider ptpMsgProvider = ProjectPlatformTelemetry.NewDefault(ptpPlatform);
            if (isEnd)
            {
                var ptpCommandCountRevit = new ProjectCommandCountTelemetry(ptpMsgProvider, TelemetryProperties.PlatformCommandCount, commandCountRevit);
                ptpMsgProvider = new ProjectCommandCountTelemetry(ptpCommandCountRevit, TelemetryProperties.BelviLixCommandCount, commandCountMagi);
            }
            SendTelemetry(ptpMsgProvider);
        }

        /**
         * Get a set of command names to not being monitored by this deep command monitor. This is because of
         *  commands being effectively tracked by other (more low-level) means.
         */
        private ISet<string> GetNoMonitorCommands()
        {
            // Never returns null, so FilterRevitCommand can call Contains without a check.
            return GetReplacedRevitCommands() ?? new HashSet<string>();
        }

        /**
         * Get a list of Revit commands that have been replaced by Magi.
         * This is done by calling a service provided by the MCREVPlugin.
         */
        private ISet<string> GetReplacedRevitCommands()
        {
            ISet<string> res = null;

            // If no service is registered under this name, the result is an empty set and nothing
            // is excluded.
            var service = ServiceProvider.Default.GetService("MCREV_Service_GetReplacedRevitCommands");
            if (service != null)
            {
                // A result that is not an ISet<string> throws InvalidCastException, which the
                // constructor's try block catches before any command monitor is registered.
                res = (ISet<string>)service.Execute(null);
            }

            return res ?? new HashSet<string>();
        }
    }
}
