/*
 * IFC export command that acts as its own trigger event source: commandTrigger returns this
 * instance. Its OnBefore and OnAfter events carry the document, and its GlobalId is built from the
 * same id string as its TriggerCommand attribute.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using System;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [TriggerCommand(CommandId.CmdIdIfcExport, "461de2b6-7ecf-4dba-bfa0-960d86663a71")]
    [ARevVirtualDbContentId(VirtualDataContentId.VdcAny)]
    [ARevDatasetDemand(true, true)]
    [ARevVirtualDbCategories(28)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.CmdIdIfcExport)]
    public class CExtIfcExport : CExtBaseCommand, ITriggerEventSource
    {
        private CRevIfcReportVM m_vm;
        private static string m_vmId = Guid.NewGuid().ToString();

        public virtual event EventHandler<Document> OnBefore;

        public virtual event EventHandler<Document> OnAfter;

        /// <summary>
        /// Parsed again from the string on each access.
        /// </summary>
        public virtual Guid GlobalId => Guid.Parse("461de2b6-7ecf-4dba-bfa0-960d86663a71");

        protected override ITriggerEventSource commandTrigger()
        {
            return this;
        }
    }
}
