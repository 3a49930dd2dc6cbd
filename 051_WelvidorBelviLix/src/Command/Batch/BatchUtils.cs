/*
 * Helpers for batch commands in a Revit add-in: resolving command identifiers from
 * BatchableCommandAttribute, building timestamped log files, assembling reactive batch process
 * templates and opening a modeless progress window. Templates are read from an embedded XML
 * resource, their names and descriptions are localized, and one reactive process is appended per
 * trigger command. The progress window is driven by Messenger messages registered with the window
 * as recipient: status messages update item roles, process messages move the active marker, and
 * both subscriptions are removed when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.Command.Batch
{
    public class BatchUtils
    {
        /// <summary>
        /// ToList evaluates eagerly, so the first type without the attribute makes this call throw
        /// and no partial list is returned.
        /// </summary>
        public static List<BatchCommandFeatureRef> BatchCommandFeatureRefsOf(IEnumerable<Type> types)
        {
            return types.Select(t =>
            {
                if (TryGetBatchCommandIdentifiers(t, out var guid, out var cid))
                {
                    return new BatchCommandFeatureRef(guid, cid, t);
                }
                
                throw new System.InvalidOperationException("Type didn't provide sufficient information. Are you missing BatchableCommandAttribute?");
            }).ToList();
        }

        /// <summary>
        /// Reads the first BatchableCommandAttribute found, including one inherited from a base
        /// class. When none exists it logs an error and returns false with Guid.Empty and
        /// CommandId.UnknownCommand, but a null type throws instead.
        /// </summary>
        public static bool TryGetBatchCommandIdentifiers(Type impClass, out Guid guid, out CommandId cid)
        {
            if (impClass == null)
            {
                throw new ArgumentNullException("commandClass");
            }
            
            var attrs = impClass.GetCustomAttributes(typeof(BatchableCommandAttribute), true);
            if (attrs.Length > 0)
            {
                var bcAttr = attrs[0] as BatchableCommandAttribute;
                guid = bcAttr.GlobalId;
                cid = bcAttr.InternalId;
                return true;
            }
           
            MTrace.WriteLine(MTrace.Error, "Invalid type (" + impClass.Name + "), no BatchableCommandAttribute found!");
            guid = Guid.Empty;
            cid = CommandId.UnknownCommand;
            return false;
        }

        public static System.IO.FileInfo DefaultLogFileLocation(string filePrefix)
        {   
            // The timestamp has second resolution, so two calls with the same prefix in the same
            // second give the same path. Only a FileInfo is built; nothing is created on disk
            // here.
            var fileName = filePrefix + "_" + DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss");
            var logPath = CRevAppUtils.applicationDataFolder() + "\\Batch\\" + fileName + ".log";
            return new System.IO.FileInfo(logPath);
        }

        public static Log InitNewMainLog(string fileTitle, string logTitle)
        {
            // The new log starts with the title line followed by an empty line.
            var mainLogFile = DefaultLogFileLocation(fileTitle);
            var mainLog = new Log(mainLogFile);
            mainLog.AddLine(logTitle);
            mainLog.AddNewLine();
            return mainLog;
        }

        public static BatchProcessConfiguration FetchReactiveProcessTemplates()
        {
            BatchProcessConfiguration templates = null;

            // Any failure while locating, reading or deserializing the embedded XML is shown to
            // the user and swallowed, so the method still returns a configuration.
            try
            {
                // Using the MagiRvtResource dll since it is the central place where resources are stored.
                System.Reflection.Assembly rAsm = System.Reflection.Assembly.GetAssembly(typeof(QuateZo.RibbonImages));
                using System.IO.Stream xmlStream = rAsm.GetManifestResourceStream("QuateZo.RevitBatchTriggerTemplates.xml");
                using System.IO.StreamReader reader = new System.IO.StreamReader(xmlStream);
                templates = SerializeXmlBase.FromReader<BatchProcessConfiguration>(reader);
                templates?.BatchProcesses?.ForEach(bp => 
                {
                    int id = -1;
                    // Name and Description may hold a numeric string id. When parsing fails, id
                    // becomes 0, and the stored text is passed along with it to localStr.
                    int.TryParse(bp.Name, out id);
                    bp.Name = CRevString.localStr(id, bp.Name);

                    int.TryParse(bp.Description, out id);
                    bp.Description = CRevString.localStr(id, bp.Description);
                });
            }
            catch (Exception)
            {
                CRevUIUtils.errMsg(45538,"Reactive templates reading from XML failed.");
            }
            // Falls back to an empty configuration when reading failed or produced null, so the
            // trigger processes below are still added.
            templates = templates ?? new BatchProcessConfiguration();
            
            // Add Reactive Trigger CommandBatchTemplates
            BatchInfoHost.GetTriggerCommands().ForEach(tuple => 
            {
                // Item1 is the process GUID, used both as GlobalId and as the trigger binding
                // target. Item2 is the command, whose localized name becomes the process name and
                // ends the description.
                var commandName = CommandUtils.LocalCommandName(tuple.Item2);
                var description = CRevString.localStr(45536, "Triggered before executing BelviLix's") + " " + commandName;
                BatchProcess cbt = new BatchProcess
                {
                    Name = commandName,
                    Type = BatchProcessType.Reactive,
                    GlobalId = tuple.Item1,
                    Description = description
                };

                // Binds the process to fire before the command runs: TriggerMode.Pre on the
                // MC_Command event.
                cbt.TriggerBinding = new TriggerBinding(new Trigger(TriggerEvent.MC_Command, TriggerMode.Pre), tuple.Item1);
                
                templates.BatchProcesses.Add(cbt);
            });

            return templates;
        }

        /// <summary>
        /// No-op delegate given to Dispatcher.Invoke below; one shared instance serves every
        /// message.
        /// </summary>
        static System.Action emptyDelegate = delegate() { };

        public static void ShowProgressWindow(Document doc, out BatchExecutionProgressWindow progressWnd, List<BatchProcess> processes)
        {
            using var _ = new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod());

            // Assigned only at the very end, so if anything below throws, the caller's variable
            // stays null.
            progressWnd = null;
            
            // Progress window with view model and it's message init
            var window = new BatchExecutionProgressWindow();
            // Places the window at the top-left corner of the active view's window rectangle.
            var revitRect = CRevView.activeView(doc).uiView(new Autodesk.Revit.UI.UIDocument(doc)).GetWindowRectangle();
            window.Top =  revitRect.Top;
            window.Left =  revitRect.Left;
            
            var processItems = processes.Select(bp => {
                SimpleItemVM svm = new SimpleItemVM(bp.Name)
                {
                    IsActive = false,
                    Role = ItemDisplayRole.Default,
                    UniqueId = bp.GlobalId
                };
                return svm;
            }).ToList();
 
            // Init indecs.
            processItems.Aggregate(0, (i, vm) => { vm.Id = i; i = i + 1; return i; });
            MTrace.WriteLine(MTrace.Note, $"Got {processItems.Count} process items.");
            
            var queueMessage = CRevString.localStr(45542, "Waiting for execution...");
            var viewModel = new CRevBatchExecutionProgressVM(processItems, queueMessage);
 
            // Captured by the process-message handler, so the status text switches to the
            // executing text only on the first process message.
            bool started = false;
            Messenger.Default.Register<GenericMessage<Tuple<Guid, BatchStatus>>>(window, (msg) => 
            {
                // A status message pairs a process GUID with its BatchStatus, and a GUID matching
                // no item is ignored. Aborted and ExecutionFailed both show as Rejected, while
                // partly failed, skipped and unknown show as Undefined.
                var process = processItems.FirstOrDefault(si => si.UniqueId == msg?.Content?.Item1);
                if (process != null)
                {
                    switch (msg.Content.Item2)
                    {
                        case BatchStatus.Unknown:
                            process.Role = ItemDisplayRole.Undefined;
                            break;
                        case BatchStatus.Queued:
                            process.Role = ItemDisplayRole.Default;
                            break;
                        case BatchStatus.Executed:
                            process.Role = ItemDisplayRole.Accepted;
                            break;
                        case BatchStatus.Aborted:
                            process.Role = ItemDisplayRole.Rejected;
                            break;
                        case BatchStatus.ExecutionFailed:
                            process.Role = ItemDisplayRole.Rejected;
                            break;
                        case BatchStatus.ExecutionPartlyFailed:
                            process.Role = ItemDisplayRole.Undefined;
                            break;
                        case BatchStatus.ExecutionSkipped:
                            process.Role = ItemDisplayRole.Undefined;
                            break;
                    }
                }
            });

            Messenger.Default.Register<GenericMessage<BatchProcess>>(window, (msg) => 
            {
                MTrace.WriteLine(MTrace.Note, "GenericMessage<BatchProcess> got.");
                if (!started)
                {
                    MTrace.WriteLine(MTrace.Note, "First time");
                    viewModel.Message = CRevString.localStr(45544, "Executing...");
                    started = true;
                }

                // Marks as active only the item whose UniqueId equals the announced process, and
                // clears all others.
                processItems.ForEach(si => { si.IsActive = si.UniqueId == msg?.Content?.GlobalId; });
                // A synchronous Invoke at Render priority on the current dispatcher lets work
                // already queued at higher priority, such as binding updates, run before the
                // handler returns.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, emptyDelegate);
            });
                       
            WindowManager.Instance.ShowModelessWindow(window, viewModel);
            // Both registrations use the window as recipient, so unregistering it on close removes
            // both handlers.
            window.Closed += (sender, args) => 
            {
                Messenger.Default.UnRegister(window);
            };

            progressWnd = window;
            MTrace.WriteLine(MTrace.Note, "All done, exit.");
        }
    }
}
