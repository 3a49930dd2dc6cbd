using Autodesk.Revit.DB;
using System;
using Autodesk.Revit.Exceptions;
using Welvidor.BelviLix.Features.Common;
using CommandId = Welvidor.BelviLix.Command.CommandId;
using Exception = System.Exception;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

namespace Welvidor.BelviLix.Command
{
    // Before creating new CRevRelayCommand check that Welvidor.BelviLix.Command.CommandId contains the id
    // The commands are defined to command groups to make sure the telemetry log event ids never cross each other.

    /// <summary>
    /// Provide an options to create a command without creating a command object.
    /// </summary>
    public class RelayCommand : IRevitCommand
    {
        /// <summary>
        /// Creates a command that requires a Revit document to execute
        /// </summary>
        /// <param name="doc">Revit document</param>
        /// <param name="rf">Delegate to run the command</param>
        /// <param name="cmdId">Command id</param>
        public RelayCommand(Document doc, Func<Document, bool> rf, CommandId cmdId)
        {
            // Document commands need a valid document at construction, since Run passes it to the
            // delegate unchecked.
            if (doc?.IsValidObject != true)
            {
                throw new ArgumentException("Document is null/invalid");
            }

            if (rf == null)
            {
                throw new InvalidOperationException("Run delegate undefined");
            }

            // UnknownCommand is refused because the executer would send no telemetry for it.
            if (cmdId == CommandId.UnknownCommand)
            {
                throw new InvalidOperationException("Illegal command id");
            }

            Id = cmdId;
            runFunc = rf;
            Document = doc;
        }

        /// <summary>
        /// Creates a command that doesn't require a Revit document to execute
        /// </summary>
        /// <param name="rf">Delegate to run the command</param>
        /// <param name="cmdId">Command id</param>
        public RelayCommand(Func<bool> rf, CommandId cmdId)
        {
            if (rf == null)
            {
                throw new InvalidOperationException("Run delegate undefined");
            }

            if (cmdId == CommandId.UnknownCommand)
            {
                throw new InvalidOperationException("Illegal command id");
            }

            Id = cmdId;
            runFuncNoDoc = rf;
            Document = null;
        }

        /// <summary>
        /// CommandId of the command.  
        /// </summary>
        public CommandId Id { get; private set; }

        /// <summary>
        /// Document of the command.  
        /// </summary>
        public Document Document { get; private set; }

        /// <summary>
        /// Runs the command and returns its success:  
        /// 1. The command has been successfully run 
        /// 2. Command was ended by the user
        /// 3. Command didn't need to execute because
        /// false is returned in other cases 
        /// </summary>
        /// <returns>True, if command was executed successfully or ended by
        ///   the user or if command wasn't needed to execute for some reason
        ///   false in other cases</returns>
        public bool Run()
        {
            // Exactly one delegate is set depending on the constructor; with neither, Run returns
            // false.
            if (runFunc != null)
            {
                return runFunc(Document);
            }
            else
            {
                return runFuncNoDoc?.Invoke() ?? false;
            }
        }

        private readonly Func<Document, bool> runFunc;
        private readonly Func<bool> runFuncNoDoc;
    }
}
