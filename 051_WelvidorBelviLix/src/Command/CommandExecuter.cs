using System;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Telemetry;
using Welvidor.BelviLix.Common.Utility.Misc;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI;
using Document = Autodesk.Revit.DB.Document;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// Sent before/after command execution
    /// </summary>
    public class CommandExecutionArgs : EventArgs
    {
        public CommandExecutionArgs(CommandId command, Document doc)
        {
            Command = command;
            Document = doc;
        }

        public CommandId Command { get; }

        public Document Document { get; }
    }

    /// <summary>
    /// Executes commands and sends telemetry for them.
    /// </summary>
    public class CommandExecuter : ITelemetryClient, ILifeSpanBounded
    {        
        /// <summary>
        /// Created lazily, not locked; use from a single thread.
        /// </summary>
        private static CommandExecuter inst;

        private string marea; // Current marketarea, cache it for telemetry usage
        private UIApplication uiApp; // Mark for application closing events

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static CommandExecuter Instance
        {
            get
            {
                if (inst == null)
                {
                    MTrace.WriteLine(MTrace.Note, "New CRevCommandExecuter instance");

                    inst = new CommandExecuter();
                    // Registration happens once, at creation.
                    TelemetryManager.Instance.RegisterClient(inst);

                }
                return inst;
            }
        }

        /// <summary>
        /// <see cref="ITelemetryClient.TelemetryRequest"/>.
        /// </summary>
        public virtual event EventHandler<TelemetryRequestEventArgs> TelemetryRequest;

        /// <summary>
        /// When the command is executed (<see cref="ExecuteCommand(IRevitCommand, Document)"/>):
        /// 1. Send BeforeExecuted event
        /// 2. Run the command
        /// 3. Send Executed event (regardless of the outcome of the command)
        /// 4. Return the result of the command
        /// </summary>
        public event EventHandler<CommandExecutionArgs> BeforeExecuted;

        /// <summary>
        /// When the command is executed (<see cref="ExecuteCommand(IRevitCommand, Document)"/>):
        /// 1. Send BeforeExecuted event
        /// 2. Run the command
        /// 3. Send Executed event (regardless of the outcome of the command)
        /// 4. Returns the result of the command
        /// </summary>
        public event EventHandler<CommandExecutionArgs> Executed;

        /// <summary>
        /// <see cref="ILifeSpanBounded.LifeSpanStarted"/>
        /// </summary>
        public event EventHandler LifeSpanStarted;

        /// <summary>
        /// <see cref="ILifeSpanBounded.LifeSpanEnded"/>
        /// </summary>
        public event EventHandler LifeSpanEnded;
        
        private CommandExecuter() { }


        /// <summary>
        ///  <see cref="ITelemetryClient.Id"/>.
        /// </summary>
        public virtual Guid Id => new Guid("FAE57391-95DA-4D23-9163-2B2FDE9BF556");
               
        /// <summary>
        /// Conduct the specified command 
        /// </summary>
        /// <param name="cmd">Command to execute, can't be null</param>
        /// <param name="doc">Document of the command execution, can be null</param>
        /// <returns>True if command succeeded, false otherwise</returns>
        public bool ExecuteCommand(IRevitCommand cmd, Document doc)
        {
            using var func = new MTraceFunc("ExecuteCommand");
            
            if (cmd == null)
            {
                throw new ArgumentNullException(nameof(cmd));
            }
            
            // The closing subscription is made at the first call that carries a document.
            InitApplicationClosing(doc?.Application); // Get the right application operation for subscribe the terminate operation

            MTrace.WriteLine(MTrace.Note, $"Command with id {cmd.Id}");
            // Cleared before and after the run so license data from an earlier command is not sent
            // with this one.
            RALBERENInteropModule.clearCommandTelemetryData();

            // Read telemetry data when executing a command 
            bool isSuccessfull = ReadMarketArea(doc);
            MTrace.WriteLine(MTrace.Note, "Read market area: %d",isSuccessfull);

            // Beginning of the execution
            BeforeExecuted?.Invoke(this, new CommandExecutionArgs(cmd.Id, doc));

            // Execute
            MTrace.WriteLine(MTrace.Note, "Execute");
            // An exception from Run skips the Executed event and telemetry.
            bool res = cmd.Run();

            // End of the execution
            Executed?.Invoke(this, new CommandExecutionArgs(cmd.Id, doc));

            // Send telemetry for the valid commands, regardless of their success
            if (cmd.Id != CommandId.UnknownCommand)
            {
                MTrace.WriteLine(MTrace.Note, "Valid command id, send telemetry");
                string defaultName = CommandDefaultName(cmd.Id);
                if (string.IsNullOrEmpty(defaultName))
                {
                    MTrace.WriteLine(MTrace.Error, "Couldn't resolve the command name");
                    defaultName = "Unknown command";
                }

                // Send telemetry
                MTrace.WriteLine(MTrace.Note, "Send telemetry");
                // The command id is narrowed to short for the bundle and then widened to int.
                SendTelemetry(doc, (short)cmd.Id, defaultName);
                RALBERENInteropModule.clearCommandTelemetryData();
            }
            else
            {
                MTrace.WriteLine(MTrace.Note, "Invalid command id");
            }

            MTrace.WriteLine(MTrace.Note, $"Exit, {(res ? "success" : "Fail")}");

            return res;
        }

        private static string CommandDefaultName(CommandId cmdId)
        {            
            // Try first from the resources and if we fail then fall back to default values
            string resName = CommandUtils.CommandIdName(cmdId);
            if(!string.IsNullOrEmpty(resName))
            {
                return resName;
            }

            return String.Empty;
        }

        private bool ReadMarketArea(Document doc)
        {
            if (doc?.IsValidObject != true)
            {
                MTrace.WriteLine(MTrace.Warning, "Document object not valid!");
                return false;
            }

            var mcDoc = CRevDocument.get(doc);
            if (mcDoc != null)
            {
                // Update market area
                string m = mcDoc.marketArea;
                // An empty market area is stored as "All"; a failed read keeps the last cached
                // value.
                marea = string.IsNullOrEmpty(m) ? "All" : m;
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Construct a new telemetry data bundle and sent it as a telemetry request event
        /// </summary>
        /// <param name="cmdId">Command id to be sent for telemetry</param>
        /// <param name="cmdName"> Command name to be sent for telemetry</param>
        private void SendTelemetry(Document doc, short cmdId, string cmdName)
        {
            using var func = new MTraceFunc("CommandExecuter.SendTelemetry");

            DataBundle data = DataBundle.CreateDefaultMcCommandBundle();

            // Set mc revit command properties 
            data.SetProperty(TelemetryProperties.CommandName, cmdName);
            data.SetProperty(TelemetryProperties.Command, (int)cmdId);

            // Stored marketarea is used instead of doc because doc is
            // null when command is executed in project environment.
            string ma = string.IsNullOrEmpty(marea) ? string.Empty : marea;
            data.SetProperty(TelemetryProperties.MarketArea, ma);

            // Set license data
            String productId = null;
            String activationId = null;
            RALBERENInteropModule.getLatestCommandTelemetryData(ref productId, ref activationId);
            data.SetProperty(TelemetryProperties.ProductID, productId);
            data.SetProperty(TelemetryProperties.ActivationID, activationId);
            MTrace.WriteLine(MTrace.Note, "Set license info: ProductID: " + productId);
            
            // Raise the event
            var requestData = new TelemetryRequestEventArgs(data, TelemetryRequestEventArgs.McRevCommandId);
            TelemetryRequest?.Invoke(this, requestData);
        }

        /// <summary>
        /// Subscribes once to the application closing event to raise <see cref="LifeSpanEnded"/>.
        /// </summary>
        /// <param name="app">Application object, get connection to app closing event</param>
        private void InitApplicationClosing(Autodesk.Revit.ApplicationServices.Application app)
        {
            // Subscribes only once; later calls with other applications are ignored.
            if (app != null && uiApp == null)
            {
                uiApp = new UIApplication(app);
                uiApp.ApplicationClosing += (sender, args) => LifeSpanEnded?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
