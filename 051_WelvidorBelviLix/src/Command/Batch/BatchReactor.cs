/*
 * Hooks Revit save, save-as, print, export and synchronize-with-central events, plus external
 * trigger sources, so that a matching pre-trigger batch process template runs before the operation
 * goes ahead. One lazily created instance holds the reactive templates, which are loaded once in
 * the constructor. When a template matches, the document's batch configuration is read from its
 * XML file, a progress window is shown and the processes derived from the template are executed.
 * On the asynchronous path the original Revit operation is cancelled and reissued from a
 * completion callback, while the shared selfChange flag makes every handler ignore the event that
 * this reissue raises. A one-shot idling action, armed when certain save-related dialogs appear,
 * stops saves from being cancelled until its callback clears it.
 */
using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Application;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;


namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    ///     Reactor
    /// </summary>
    public sealed class BatchReactor
    {
        /// <summary>
        ///     Default
        /// </summary>
        private static BatchReactor defaultReactor;

        /// <summary>
        ///     Add-in information host
        /// </summary>
        private readonly BatchInfoHost infoHost;

        /// <summary>
        ///     Reactive templates
        /// </summary>
        private readonly BatchProcessConfiguration reactiveTemplates;

        /// <summary>
        ///     Progress window
        /// </summary>
        private BatchExecutionProgressWindow progressWindow;

        /// <summary>
        /// Monitoring if this is a self initiated call
        /// </summary>
        private bool selfChange;

        /// <summary>
        /// "Actions" for post close idling
        /// </summary>
        private IdlingOneShot postCloseIdling;

        /// <summary>
        ///     Constructor
        /// </summary>
        private BatchReactor()
        {
            // The reactive template set is fetched only here and the field is readonly, so every
            // GetTemplateProcess lookup for the lifetime of the instance searches this one
            // configuration object. The instance is built only through the Default getter.
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                progressWindow = null;
                infoHost = new BatchInfoHost();
                reactiveTemplates = BatchUtils.FetchReactiveProcessTemplates();
            }
        }

        /// <summary>
        ///     Provide access to default reactor
        /// </summary>
        public static BatchReactor Default
        {
            get
            {
                // The first access creates the instance and every later access returns the same
                // one, so selfChange, postCloseIdling and progressWindow are shared by all
                // subscribed application events and trigger sources.
                if (defaultReactor == null) defaultReactor = new BatchReactor();
                return defaultReactor;
            }
        }

        /// <summary>
        ///     Subscribe events
        /// </summary>
        /// <param name="app"></param>
        public void SubscribeApplicationEvents(ControlledApplication app)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Each of these five handlers returns at once while selfChange is set, which lets
                // the reactor reissue a save, print or synchronization without running the
                // template a second time.
                app.DocumentSaving += AppOnDocumentSaving;
                app.DocumentSavingAs += AppOnDocumentSavingAs;
                app.DocumentPrinting += AppOnDocumentPrinting;
                app.FileExporting += AppOnFileExporting;
                app.DocumentSynchronizingWithCentral += AppOnDocumentSynchronizingWithCentral;
                // The dialog watcher needs a UIApplication, so it is attached only once the
                // application has finished initializing.
                app.ApplicationInitialized += AppOnApplicationInitialized;
            }
        }

        /// <summary>
        /// Subscribing triggers
        /// </summary>
        /// <param name="tes">Trigger event source</param>
        public void SubscribeTriggeringEvents(ITriggerEventSource tes)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // OnAfterTrigger detaches both handlers from the source that raised it, so a
                // source has to be subscribed again for each before/after cycle it should react
                // to.
                tes.OnBefore += OnBeforeTrigger;
                tes.OnAfter += OnAfterTrigger;
            }
        }

        /// <summary>
        /// Utility method to close the progress window
        /// </summary>
        private void ClearProgressWindow()
        {
            // Closes a window left by an earlier run and drops the reference so the next run
            // starts without one. When no window is held, nothing is closed.
            progressWindow?.Close();
            progressWindow = null;
        }

        /// <summary>
        /// Post initialize
        /// </summary>
        /// <param name="sender">Revit Application</param>
        /// <param name="e"></param>
        private void AppOnApplicationInitialized(object sender, ApplicationInitializedEventArgs e)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // DialogBoxShowing is an event of UIApplication, so the initialized application is
                // wrapped to reach it. The lambda below captures this uiapp for the one-shot it
                // may create.
                var app = sender as Application;
                var uiapp = new UIApplication(app);
                uiapp.DialogBoxShowing +=
                    (o, args) =>
                    {
                        MTrace.WriteLine(MTrace.Note, $"Dialog id: {args.DialogId}");
                        // Only these three dialog ids, compared ordinally, arm the one-shot. Every
                        // other dialog is traced and otherwise ignored.
                        if (string.Equals(args.DialogId, "TaskDialog_Save_File", StringComparison.Ordinal) ||
                            string.Equals(args.DialogId,
                                "TaskDialog_Changes_Not_Saved", StringComparison.Ordinal) ||
                            string.Equals(args.DialogId, "TaskDialog_Save_File_As_Central_Model",
                                StringComparison.Ordinal))
                        {
                            // The cancelation menu (for some reason?) will pop up for a second time when
                            // the BelviLix window is being closed!? To avoid this we setup this "one-shot" post idling
                            // action to take effect after Revit regains control.
                            if (postCloseIdling != null)
                            {
                                // A second matching dialog before the callback has run leaves the
                                // existing one-shot in place rather than creating another one.
                                MTrace.WriteLine(MTrace.Note, "Already acting on post idling, exit.");
                                return;
                            }

                            // Set the "action"
                            MTrace.WriteLine(MTrace.Note, "Setting post idling action.");
                            // While postCloseIdling is non-null, IsSaveCancellable returns false,
                            // so AppOnDocumentSaving neither cancels the save nor attaches its
                            // dialog handler. Example: a save dialog is shown and the field is
                            // set, a save raised during closing then goes through untouched, and
                            // when the one-shot callback runs the field is null again and normal
                            // cancellation resumes.
                            postCloseIdling = new IdlingOneShot(uiapp,
                                uiapplication =>
                                {
                                    MTrace.WriteLine(MTrace.Note, "We are idling, set postCloseIdling to null.");
                                    postCloseIdling = null;
                                });
                        }
                    };
            }
        }

        /// <summary>
        /// Event callback before triggering
        /// </summary>
        /// <param name="sender">Trigger event source></param>
        /// <param name="doc">Document</param>
        private void OnBeforeTrigger(object sender, Document doc)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // The lookup below needs the source's GlobalId, so a sender of any other type
                // makes the handler return without running anything.
                if (!(sender is ITriggerEventSource tes))
                {
                    MTrace.WriteLine(MTrace.Warning, "Sender wasn't a ITriggerEventSource, exit.");
                    return;
                }

                // Uses the Guid overload, which matches a template by its own GlobalId and mode
                // rather than by trigger event.
                var tbProcess = GetTemplateProcess(doc, tes.GlobalId, TriggerMode.Pre);
                if (tbProcess != null)
                {
                    MTrace.WriteLine(MTrace.Note, "Template process got...");
                    // Uses the synchronous path, which returns to the trigger source only after
                    // the loop over all derived processes and the window cleanup in
                    // ExecuteTemplate.
                    ExecuteTemplate(doc, tbProcess);
                }

                MTrace.WriteLine(MTrace.Note, "Exit.");
            }
        }

        /// <summary>
        /// Event callback after triggering
        /// </summary>
        /// <param name="sender">Trigger event source</param>
        /// <param name="doc">Document</param>
        private void OnAfterTrigger(object sender, Document doc)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (!(sender is ITriggerEventSource tes))
                {
                    MTrace.WriteLine(MTrace.Warning, "Sender wasn't a ITriggerEventSource, exit.");
                    return;
                }

                // Unsubscribes from the source that raised the event, ending this reactor's
                // involvement with it after one pre/post pair.
                tes.OnBefore -= OnBeforeTrigger;
                tes.OnAfter -= OnAfterTrigger;
            }
        }

        /// <summary>
        /// Event callback for synch
        /// </summary>
        /// <param name="sender">Revit Application</param>
        /// <param name="e">Event arguments</param>
        private void AppOnDocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs e)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // True only while the callback below reissues the synchronization, so that nested
                // event passes straight through instead of starting the template again.
                if (selfChange)
                {
                    MTrace.WriteLine(MTrace.Note, "Self change, exit");
                    return;
                }

                // The ?? true makes a null document count as a family document, so null, family
                // and no-longer-valid documents are all skipped before any template lookup.
                if ((e.Document?.IsFamilyDocument ?? true) ||
                    e.Document?.IsValidObject != true)
                {
                    MTrace.WriteLine(MTrace.Note, "Family document / not valid, exit");
                    return;
                }

                // Only a cancellable synchronization can be deferred; otherwise the template is
                // not looked up and Revit synchronizes as usual.
                if (e.Cancellable)
                {
                    MTrace.WriteLine(MTrace.Note, "Event cancellable");
                    var synchBatchProcess = GetTemplateProcess(e.Document, TriggerEvent.Rvt_Synch, TriggerMode.Pre);
                    if (synchBatchProcess != null)
                    {
                        MTrace.WriteLine(MTrace.Note, $"tbp ({synchBatchProcess.Name}) found");
                        var document = e.Document;
                        var options = e.Options;
                        var relinq = options.GetRelinquishOptions();

                        // Store the configurations to be restored post synch!
                        var optionsState = options.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                            .Where(pi => pi.CanWrite)
                            .ToDictionary(pi => pi, pi => pi.GetValue(options));
                        // Snapshots every public writable property of the event's synchronize
                        // options and of their relinquish options by reflection, keyed by
                        // PropertyInfo. The callback uses these snapshots to build equivalent new
                        // option objects once this event has been cancelled.
                        var relinqState = relinq.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                            .Where(pi => pi.CanWrite)
                            .ToDictionary(pi => pi, pi => pi.GetValue(relinq));

                        // A true return means the processes have started, so this synchronization
                        // is cancelled and later redone from the callback. A false return (no
                        // configuration or no valid process) leaves the event alone and Revit
                        // synchronizes normally.
                        if (ExecuteTemplateAsync(e.Document, synchBatchProcess,
                            () =>
                            {
                                try
                                {
                                    MTrace.WriteLine(MTrace.Note, "On executed...");
                                    // Set before building and calling the new synchronization so
                                    // the nested DocumentSynchronizingWithCentral event is
                                    // ignored. The finally block clears it even if copying the
                                    // options or synchronizing throws.
                                    selfChange = true;
                                    var newSynchOptions = new SynchronizeWithCentralOptions();
                                    // Both objects start from their defaults, with nothing
                                    // relinquished, and each captured value then overwrites the
                                    // matching writable property through the same PropertyInfo it
                                    // was read with.
                                    var newRelinqOptions = new RelinquishOptions(false);
                                    foreach (var pair in optionsState)
                                    {
                                        pair.Key.SetValue(newSynchOptions, pair.Value);
                                    }

                                    foreach (var pair in relinqState)
                                    {
                                        pair.Key.SetValue(newRelinqOptions, pair.Value);
                                    }

                                    // Attached after the copy loops so the new synchronize options
                                    // carry the restored relinquish settings rather than the
                                    // defaults from the constructor.
                                    newSynchOptions.SetRelinquishOptions(newRelinqOptions);

                                    // Start again...
                                    document.SynchronizeWithCentral(
                                        new TransactWithCentralOptions(),
                                        newSynchOptions);
                                }
                                finally
                                {
                                    MTrace.WriteLine(MTrace.Note, "On executed, finally");
                                    selfChange = false;
                                }
                            }))
                        {
                            // Cancelled only after ExecuteTemplateAsync has started the processes,
                            // so the callback's reissue is what actually performs the
                            // synchronization.
                            e.Cancel();
                            MTrace.WriteLine(MTrace.Note, "Event cancelled, exit");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event callback for export
        /// </summary>
        /// <param name="sender">Revit Application</param>
        /// <param name="e">Event arguments</param>
        private void AppOnFileExporting(object sender, FileExportingEventArgs e)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Set only while a reissue runs, so an export raised during it skips the template.
                if (selfChange)
                {
                    MTrace.WriteLine(MTrace.Note, "Self change, exit.");
                    return;
                }

                var format = e.Format;
                var isDwg = format == ImportExportFileFormat.DWG;
                var isPdf = false;
                // The format is compared as an integer here and a match sets isPdf. Any format
                // that is neither this one nor DWG leaves the handler below.
                if ((int) format == 16) isPdf = true; // PDF not supported under older versions

                if (!isPdf && !isDwg)
                {
                    MTrace.WriteLine(MTrace.Warning, "Exporting is not for PDF nor DWG format.");
                    return;
                }

                // Same rule as the other handlers: null, family and invalid documents are skipped.
                if ((e.Document?.IsFamilyDocument ?? true) ||
                    e.Document?.IsValidObject != true)
                {
                    MTrace.WriteLine(MTrace.Warning, "Invalid document, exit.");
                    return;
                }

                if (e.Cancellable)
                {
                    MTrace.WriteLine(MTrace.Note, "Event is cancelable.");
                    BatchProcess tbp = null;
                    // The export format picks the trigger event, so PDF and DWG exports can bind
                    // to different templates.
                    if (isPdf)
                        tbp = GetTemplateProcess(e.Document, TriggerEvent.Rvt_Pdf, TriggerMode.Pre);
                    else if (isDwg) tbp = GetTemplateProcess(e.Document, TriggerEvent.Rvt_Dwg, TriggerMode.Pre);

                    if (tbp != null)
                    {
                        MTrace.WriteLine(MTrace.Note, "Got template process.");
                        // The export runs the template synchronously and does not cancel the
                        // event, so Revit continues the export after all processes have run.
                        ExecuteTemplate(e.Document, tbp);
                        MTrace.WriteLine(MTrace.Note, "On executed...");
                    }
                }
            }
        }

        /// <summary>
        /// Event callback for print
        /// </summary>
        /// <param name="sender">Revit Application</param>
        /// <param name="e">Event arguments</param>
        private void AppOnDocumentPrinting(object sender, DocumentPrintingEventArgs e)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // True only while the callback below resubmits the print, so that nested print
                // event is ignored.
                if (selfChange)
                {
                    MTrace.WriteLine(MTrace.Note, "Self change, exit.");
                    return;
                }

                if ((e.Document?.IsFamilyDocument ?? true) ||
                    e.Document?.IsValidObject != true)
                {
                    MTrace.WriteLine(MTrace.Warning, "Invalid document, exit.");
                    return;
                }

                if (e.Cancellable)
                {
                    MTrace.WriteLine(MTrace.Note, "Event is cancelable.");

                    var tbProcess = GetTemplateProcess(e.Document, TriggerEvent.Rvt_Print, TriggerMode.Pre);
                    if (tbProcess != null)
                    {
                        MTrace.WriteLine(MTrace.Note, "Got template process.");
                        var document = e.Document;
                        // If the processes started, this print is cancelled now and resubmitted
                        // through the document's PrintManager once every process has reported
                        // back. The ?. skips the resubmit when PrintManager is null.
                        if (ExecuteTemplateAsync(e.Document, tbProcess, () =>
                        {
                            MTrace.WriteLine(MTrace.Note, "On executed...");
                            try
                            {
                                // Set around SubmitPrint so the print event it raises passes
                                // through, and reset in finally even if submitting throws.
                                selfChange = true;
                                document.PrintManager?.SubmitPrint();
                            }
                            finally
                            {
                                selfChange = false;
                            }
                        }))
                        {
                            MTrace.WriteLine(MTrace.Note, "Cancel the event.");
                            e.Cancel();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event callback for save
        /// </summary>
        /// <param name="sender">Revit Application</param>
        /// <param name="e">Event arguments</param>
        private void AppOnDocumentSaving(object sender, DocumentSavingEventArgs e)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // True only while the callback below saves the document again.
                if (selfChange)
                {
                    MTrace.WriteLine(MTrace.Note, "Self change, exit.");
                    return;
                }

                if ((e.Document?.IsFamilyDocument ?? true) ||
                    e.Document?.IsValidObject != true)
                {
                    MTrace.WriteLine(MTrace.Warning, "Invalid document, exit.");
                    return;
                }

                // IsSaveCancellable also refuses while the post-close one-shot is pending, so
                // saves made during closing go ahead without the template and without
                // cancellation.
                if (IsSaveCancellable(e))
                {
                    MTrace.WriteLine(MTrace.Note, "Event is cancelable.");

                    var tbp = GetTemplateProcess(e.Document, TriggerEvent.Rvt_Save, TriggerMode.Pre);
                    // Captured for the callback, which runs after this handler has returned and
                    // the event has been cancelled.
                    var targetDocument = e.Document;
                    if (tbp != null)
                    {
                        MTrace.WriteLine(MTrace.Note, "Got template process.");
                        // Some special care needed
                        var uiapp = new UIApplication(e.Document.Application);
                        // The callback saves again with selfChange set and always detaches
                        // OnSaveCancelationDialogBox in finally, so that dialog hook lasts at most
                        // one save cycle even when it never fired.
                        if (ExecuteTemplateAsync(e.Document, tbp, () =>
                        {
                            MTrace.WriteLine(MTrace.Note, "On executed...");
                            try
                            {
                                // Let's proceed...
                                selfChange = true;
                                targetDocument.Save();
                            }
                            finally
                            {
                                uiapp.DialogBoxShowing -= OnSaveCancelationDialogBox;
                                selfChange = false;
                            }
                        }))
                        {
                            // We can't cancel an unsaved central model!
                            if (targetDocument.IsUnsavedCentralModel())
                            {
                                // For an unsaved central model the event is neither cancelled nor
                                // given the dialog handler, yet the processes have already started
                                // and their callback will still call Save once more.
                                MTrace.WriteLine(MTrace.Note, "Is unsaved central model");
                                return;
                            }

                            MTrace.WriteLine(MTrace.Note, "Cancel the event.");

                            // Subscribe to the cancelation/yes/no dialog...
                            uiapp.DialogBoxShowing += OnSaveCancelationDialogBox;
                            // The handler is attached before Cancel so it is already in place for
                            // a task dialog shown as a result of the cancellation.
                            e.Cancel();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event callback for save as
        /// </summary>
        /// <param name="sender">Revit Application</param>
        /// <param name="e">Event arguments</param>
        private void AppOnDocumentSavingAs(object sender, DocumentSavingAsEventArgs e)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // True only while the callback below runs its Save.
                if (selfChange)
                {
                    MTrace.WriteLine(MTrace.Note, "Self change, exit.");
                    return;
                }

                if ((e.Document?.IsFamilyDocument ?? true) ||
                    e.Document?.IsValidObject != true)
                {
                    MTrace.WriteLine(MTrace.Warning, "Invalid document, exit.");
                    return;
                }

                // Captured for the callback, which runs after the handler has returned.
                var targetDocument = e.Document;
                var tbp = GetTemplateProcess(e.Document, TriggerEvent.Rvt_SaveAs, TriggerMode.Pre);
                if (tbp != null)
                {
                    MTrace.WriteLine(MTrace.Note, "Got template process.");
                    // The return value is ignored and the event is never cancelled, so the save-as
                    // goes ahead. Once all processes report back, the callback calls Save on the
                    // document with selfChange set.
                    ExecuteTemplateAsync(e.Document, tbp, () =>
                    {
                        MTrace.WriteLine(MTrace.Note, "On executed...");
                        try
                        {
                            // Let's proceed...
                            selfChange = true;
                            targetDocument.Save();
                        }
                        finally
                        {
                            selfChange = false;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Checks whether the save may be cancelled; it may not while a post close idling action is pending.
        /// </summary>
        /// <param name="ea">Document event arguments.</param>
        /// <returns></returns>
        private bool IsSaveCancellable(RevitAPIPreDocEventArgs ea)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // A pending one-shot takes precedence over the event's own Cancellable flag.
                if (postCloseIdling != null) return false;

                return ea.Cancellable;
            }
        }


        /// <summary>
        ///     Get template process
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="event">Event</param>
        /// <param name="mode">Trigger mode</param>
        /// <returns>Returns found process on success, otherwise null.</returns>
        private BatchProcess GetTemplateProcess(Document doc, TriggerEvent @event, TriggerMode mode)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                MTrace.WriteLine(MTrace.Note, $"Search template for: {@event:G} / {mode:G}");
                // Returns the first valid template whose trigger binding matches both the event
                // and the mode. Invalid templates are traced and skipped, a template without a
                // binding never matches, and no match gives null.
                var tbp = reactiveTemplates.BatchProcesses.FirstOrDefault(bp =>
                {
                    if (!bp.Validate())
                    {
                        MTrace.WriteLine(MTrace.Note, $"Invalid batch process ({bp.Name}), skip!");
                        return false;
                    }

                    return bp.TriggerBinding != null && bp.TriggerBinding.Trigger.Event == @event &&
                           bp.TriggerBinding.Trigger.Mode == mode;
                });

                return tbp;
            }
        }

        /// <summary>
        ///     Get template process
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="target">Trigger target</param>
        /// <param name="mode">Trigger mode</param>
        /// <returns>Returns found process on success, otherwise null.</returns>
        private BatchProcess GetTemplateProcess(Document doc, Guid target, TriggerMode mode)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                MTrace.WriteLine(MTrace.Note, $"Search template for: {target} / {mode:G}");
                // Matches the template's own GlobalId against the trigger source's id, together
                // with the mode. Validation and the null binding check are the same as in the
                // event overload.
                var tbp = reactiveTemplates.BatchProcesses.FirstOrDefault(bp =>
                {
                    if (!bp.Validate())
                    {
                        MTrace.WriteLine(MTrace.Note, $"Invalid batch process ({bp.Name}), skip!");
                        return false;
                    }

                    return bp.TriggerBinding != null && bp.GlobalId == target &&
                           bp.TriggerBinding.Trigger.Mode == mode;
                });

                return tbp;
            }
        }

        /// <summary>
        /// Callback for when save was cancelled.
        /// </summary>
        /// <param name="sender">Revit Application.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSaveCancelationDialogBox(object sender, DialogBoxShowingEventArgs e)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Only task dialogs can have their result overridden this way, so other dialog
                // kinds are left to Revit.
                TaskDialogShowingEventArgs args = e as TaskDialogShowingEventArgs;
                if (args == null)
                {
                    MTrace.WriteLine(MTrace.Warning, "Not a TaskDialogShowingEventArgs.");
                    return;
                }

                // We only want to act on unidentified task dialog boxes...
                if (!string.IsNullOrEmpty(e.DialogId))
                {
                    // Dialogs that carry an id are left alone. Only a task dialog without an id
                    // receives the override below.
                    MTrace.WriteLine(MTrace.Warning, "An ID assigned for the task dialog.");
                    return;
                }

                // The handler detaches itself before overriding, so it answers at most one dialog.
                // If the sender is not a UIApplication it stays attached until the save callback's
                // finally removes it.
                var uiapp = sender as UIApplication;
                if (uiapp == null)
                    MTrace.WriteLine(MTrace.Error,
                        "The sender wasn't a UIApplication!?");
                else
                    uiapp.DialogBoxShowing -= OnSaveCancelationDialogBox;

                // 1 is the "No", which seems to be the right way of cancelling a document save.
                args.OverrideResult(1);
            }
        }

        /// <summary>
        ///     Execute template
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="template">Template</param>
        private void ExecuteTemplate(Document doc, BatchProcess template)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                BatchProcessConfiguration conf = null;
                // Without a configuration file for the document nothing runs. The warning goes to
                // both the journal and the trace.
                if (!ResolveConfiguration(doc, out conf))
                {
                    LogWarning(doc.Application, "Failed to resolve configurations!");
                    return;
                }

                // The processes come from the document's configuration for this template. Unlike
                // the async path, no check is made that any of them validates before the loop.
                var processes = conf.CreateRunnableProcesses(template);
                MTrace.WriteLine(MTrace.Note,
                    $"Resulting {processes.Count} processes from the {template.Name}");

                // Display the progress window
                BatchExecutionProgressWindow wnd = null;
                // Closes a window left by an earlier run before showing the new one, so the field
                // only ever holds the latest window.
                ClearProgressWindow(); // Close leftover if any...
                BatchUtils.ShowProgressWindow(doc, out wnd, processes);
                progressWindow = wnd;

                try
                {
                    // Each process gets a new executor with its own StopOnFail setting and is
                    // broadcast as a GenericMessage<BatchProcess> just before it executes.
                    processes.ForEach(bp =>
                    {
                        MTrace.WriteLine(MTrace.Note, $"Executing \"{bp.Name}\".");

                        // Select the current batch process
                        Messenger.Default.Send(new GenericMessage<BatchProcess>(this, bp));

                        var bExecutor = new BatchExecutor(doc.Application);
                        bExecutor.StopOnFailure = bp.StopOnFail;
                        bExecutor.Execute(doc, bp.Items);
                    });
                }
                finally
                {
                    MTrace.WriteLine(MTrace.Note, "All done, close the progress window.");
                    // Runs even if an executor throws, so the window is closed before the
                    // exception leaves this method.
                    ClearProgressWindow();
                }

                MTrace.WriteLine(MTrace.Note, "Exit.");
            }
        }

        /// <summary>
        /// Execute template asynchronously (typically through initiated events)
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="template">Template to execute</param>
        private bool ExecuteTemplateAsync(Document doc, BatchProcess template, Action onExecuted = null)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                BatchProcessConfiguration conf = null;
                if (!ResolveConfiguration(doc, out conf))
                {
                    LogWarning(doc.Application, "Failed to resolve configurations!");
                    return false;
                }

                var processes = conf.CreateRunnableProcesses(template);
                // Requires at least one valid process. A false return tells the calling handler
                // not to cancel the Revit operation, so it proceeds as if no template had matched.
                if ((processes == null) || !processes.Any(bp => bp.Validate()))
                {
                    MTrace.WriteLine(MTrace.Note, "No valid process, exit.");
                    return false;
                }

                MTrace.WriteLine(MTrace.Note,
                    $"Resulting {processes.Count} processes from the {template.Name}");

                // Display the progress window
                BatchExecutionProgressWindow wnd = null;
                ClearProgressWindow(); // Close leftover if any...
                BatchUtils.ShowProgressWindow(doc, out wnd, processes);
                progressWindow = wnd;

                // Select the first batch process
                Messenger.Default.Send(new GenericMessage<BatchProcess>(this,
                    processes.FirstOrDefault()));
                // The first process is announced before the loop starts. Each later one is
                // announced from the completion callback of the one before it.
                try
                {
                    // count rises once per started process and falls once per completion callback,
                    // and only the callback that brings it to zero closes the window and calls
                    // onExecuted. Example: with three processes whose callbacks arrive after the
                    // loop, count reaches 3, then falls 2, 1, 0, and the third callback finishes
                    // up. If a callback ran before the next process started, count would reach
                    // zero earlier.
                    var count = 0;
                    processes.ForEach(bp =>
                    {
                        MTrace.WriteLine(MTrace.Note, $"Dealing the \"{bp.Name}\".");
                        count++;
                        var bExecutor = new BatchExecutor(doc.Application);
                        bExecutor.StopOnFailure = bp.StopOnFail;
                        bExecutor.ExecuteAsync(doc, bp.Items,
                            st =>
                            {
                                MTrace.WriteLine(MTrace.Note, $"On executed \"{bp.Name}\".");
                                var msg = new GenericMessage<Tuple<Guid, BatchStatus>>(this,
                                    new Tuple<Guid, BatchStatus>(bp.GlobalId, st));
                                Messenger.Default.Send(msg);

                                // Select the next one...
                                var bpIdx = processes.IndexOf(bp);
                                if (bpIdx < (processes.Count - 1))
                                    Messenger.Default.Send(new GenericMessage<BatchProcess>(this,
                                        processes.ElementAt(bpIdx + 1)));
                                else
                                    Messenger.Default.Send(new GenericMessage<BatchProcess>(this,
                                        null));

                                if (--count == 0)
                                {
                                    MTrace.WriteLine(MTrace.Note, "All executed, close the UI.");
                                    // Closing the window is a bit dodgy, so we do it with a small delay...
                                    DispatcherTimeout.Timeout(
                                        System.Windows.Threading.DispatcherPriority.Normal,
                                        TimeSpan.FromMilliseconds(1500),
                                        to =>
                                        {
                                            // Closes the window captured in wnd after a 1500 ms
                                            // delay on the dispatcher. The progressWindow field is
                                            // not cleared here and keeps that reference until the
                                            // next ClearProgressWindow.
                                            wnd?.Close();
                                        });
                                    // Invoked right away, before the delayed window close, so the
                                    // reissued Revit operation starts while the window may still
                                    // be open.
                                    onExecuted?.Invoke();
                                }
                            });
                    });
                }
                catch (Exception)
                {
                    MTrace.WriteLine(MTrace.Error,
                        "Unexpected exception. Closing dialog etc...");
                    // An exception while starting the processes closes the window at once and
                    // invokes onExecuted here. The method still returns true afterwards, so the
                    // caller goes on to cancel the original event.
                    ClearProgressWindow();
                    onExecuted?.Invoke();
                }

                MTrace.WriteLine(MTrace.Note, "Exit.");

                return true;
            }
        }

        /// <summary>
        ///     Resolve batch process configuration
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="conf">Resolved batch process configuration</param>
        /// <returns>Returns true on success, otherwise false</returns>
        private bool ResolveConfiguration(Document doc, out BatchProcessConfiguration conf)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                conf = null;

                // The configuration path is derived from the document and the Config folder id, so
                // each document can have its own batch setup.
                var confPath = CRevDocumentUtil.getConfFilePath(doc, ConfFolderId.Config);
                MTrace.WriteLine(MTrace.Note, $"Configuration path is: {confPath}");

                // A null result is logged to the journal and the trace, and makes this method
                // return false.
                conf = SerializeXmlBase.FromXmlFile<BatchProcessConfiguration>(confPath);
                if (conf == null)
                    LogWarning(doc.Application, "Failed to get the batch process configuration.");

                // Post-deserialization steps run with the shared add-in info host, and only when a
                // configuration was loaded.
                conf?.PostDeSerializationOperations(infoHost);

                MTrace.WriteLine(MTrace.Note, "All done, Exit.");
                return conf != null;
            }
        }

        /// <summary>
        ///     Log warning info
        /// </summary>
        /// <param name="app">Application</param>
        /// <param name="warnMsg">Warning</param>
        private void LogWarning(Application app, string warnMsg)
        {
            // With a null application only the trace entry is written. Otherwise the prefixed
            // message also goes to the Revit journal.
            app?.WriteJournalComment("BelviLix BatchReactor (W): " + warnMsg, true);
            MTrace.WriteLine(MTrace.Warning, warnMsg);
        }
    }
}
