/*
 * Base for the circuit management commands. It holds a transaction group and a select-circuit view
 * model. saveChanges assimilates the running group and at once starts a new one, so edits made
 * afterwards are grouped again. activeManageLinksTab returns false here and can be overridden by
 * subclasses.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Base command for managing electrical circuits
    /// </summary>
    [CommandId(CommandId.ManageCircuits)]
    [ARevDatasetDemand(true)]
    [ARevIgnoreViewChecking(true)]
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtManageCircuits : CExtBaseCommand
    {
        /// <summary>
        /// Protected and static, so subclasses share it. The static constructor sets it once to a
        /// GUID string.
        /// </summary>
        protected static string m_selectCircuitVmId;

        private CRevSelectCircuitVM m_selectCircuitVM;

        private TransactionGroup m_groupTrans;

        /// <summary>
        /// Makes links tab active or not.
        /// </summary>
        /// <returns>True for making links tab active</returns>
        protected virtual bool activeManageLinksTab()
        {
            return false;
        }

        protected void saveChanges()
        {
            // Does nothing unless a group exists and has been started.
            if ((m_groupTrans != null) && m_groupTrans.HasStarted())
            {
                m_groupTrans.Assimilate();
                // Assimilate merges the group's committed transactions into a single undo entry.
                // Starting a replacement group straight away leaves a running group in the field,
                // so saveChanges can be called again later.
                m_groupTrans = new TransactionGroup(m_document, CRevString.localStr(21293, "Manage circuits"));
                m_groupTrans.Start();
                GC.KeepAlive(this);
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        static CExtManageCircuits()
        {
            Guid guid = System.Guid.NewGuid();
            m_selectCircuitVmId = guid.ToString();
        }
    }
}
