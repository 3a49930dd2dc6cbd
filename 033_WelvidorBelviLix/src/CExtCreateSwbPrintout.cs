/*
 * Reuses the whole switchboard schematic command under a different command id, adding only its own
 * view-model id string.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [CommandId(CommandId.CreateSwbPrints)]
    [ARevDatasetDemand(false)]
    [ARevIgnoreViewChecking(true)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtCreateSwbPrintout : CExtCreateSwbSchematic
    {
        static private string m_vmId;

        /// <summary>
        /// Runs once before the type is first used and gives this class its own GUID string,
        /// separate from the base class's private m_vmId.
        /// </summary>
        static CExtCreateSwbPrintout()
        {
            Guid guid = System.Guid.NewGuid();
            m_vmId = guid.ToString();
        }
    }
}
