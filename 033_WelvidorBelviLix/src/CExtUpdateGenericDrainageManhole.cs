/*
 * Runs the update-manhole command: performCommandTasks, the override this command supplies to
 * CExtBaseCommand, opens the manhole dialog for the current UI application. Unlike the create
 * command, it carries no view-type restriction and sets dataset demand to false.
 */
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Welvidor;
using Welvidor.BelviLix.Command;


using Welvidor.BelviLix.Features.Calculation;

using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using System.Resources;
using System.Windows;

using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop.Calculation;
using System.Security.Policy;
using Autodesk.Revit.DB.ExtensibleStorage;

using Welvidor.RevitAPI;

using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Electrical;

using Autodesk.Revit.DB.Structure;
using System.Runtime.Versioning;
using Welvidor.RevitAPI.Geometry;
using Welvidor.BelviLix.Electrical;





namespace Welvidor.BelviLix
{
    #region  Command handler

    /// <summary>
    /// Update manholes command handler 
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevDatasetDemand(false)]
    [CommandId(CommandId.UpdateGenericDrainageManhole)]
    public class CExtUpdateGenericDrainageManhole : CExtBaseCommand
    {
        /// <summary>
        /// Performs generic drainage manhole update tasks.
        /// </summary>
        /// <returns>True if success, false if an operation failed</returns>
        private protected override bool performCommandTasks()
        {
            // The dialog's boolean result is returned unchanged as the command's success, just as
            // in the create-manhole command.
            return CDrainListManager.ShowRevitManholeDialog(m_uiApplication);
        }
    }
    #endregion

   
}
