using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Command for exporting electrical network to belvilix network (.mcn) task file
    /// </summary>
    [CommandId(CommandId.ExportElectricalNetwork)]
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevIgnoreViewChecking(true)]
    [Journaling(JournalingMode.NoCommandData)]
    [BelviLix.Command.Batch.TriggerCommand(CommandId.ExportElectricalNetwork, "2c05c5ac-85f3-4a25-930e-92f5a4c87ea6")]
    public class CExtExportElectricalNetwork : CExtBaseCommand, ITriggerEventSource
    {
        /// <summary>
        /// Called before command's execution.
        /// </summary>
        public virtual event EventHandler<Document> OnBefore;

        /// <summary>
        /// Executes OnBefore event.
        /// </summary>
        /// <param name="value0">Command object.</param>
        /// <param name="value1">Revit document.</param>
        protected virtual void raise_OnBefore(object value0, Document value1)
        {
            // Copying the delegate first means a handler removed during the check cannot cause a
            // null call.
            EventHandler<Document> @event = this.OnBefore;
            if (@event != null)
            {
                @event.Invoke(value0, value1);
            }
        }

        /// <summary>
        /// Called after command's execution.
        /// </summary>
        public virtual event EventHandler<Document> OnAfter;

        /// <summary>
        /// Executes OnAfter event.
        /// </summary>
        /// <param name="value0">Command object.</param>
        /// <param name="value1">Revit document.</param>
        protected virtual void raise_OnAfter(object value0, Document value1)
        {
            EventHandler<Document> @event = this.OnAfter;
            if (@event != null)
            {
                @event.Invoke(value0, value1);
            }
        }

        /// <summary>
        /// Global TriggerCommand Id. 
        /// </summary>
        public virtual Guid GlobalId
        {
            get
            {
                // Must match the id in the TriggerCommand attribute on this class, or batch
                // triggers will not link to this command.
                Guid result = Guid.Parse("2c05c5ac-85f3-4a25-930e-92f5a4c87ea6");
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Gets the command trigger.
        /// </summary>
        /// <returns>Command trigger.</returns>
        protected override ITriggerEventSource commandTrigger()
        {
            // The command acts as its own trigger source, so OnBefore and OnAfter subscribers
            // receive its events.
            return this;
        }
    }
}
