using System;
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    //
    // Summary:
    //     Specifies the protocol for confirming changes to the Revit database. This attribute
    //     should only be applied to classes that implement either the IExternalCommand or
    //     IExternalApplication interfaces.
    //
    [Transaction(TransactionMode.Manual)]
    //
    // Summary:
    //     Specifies the journaling that the Revit user interface will make to the Revit
    //     journal file. This attribute should only be applied to implementations of the
    //     IExternalCommand or IExternalApplication interfaces.
    //
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.DuctWorkSizingNew)]
    [Regeneration(RegenerationOption.Manual)]
    //
    // Summary:
    //     If a command requires BelviLix virtual database content specifying it with this
    //     attribute will make BelviLix to generate the requested content automatically. Multiple
    //     attributes can be specified for the command.
    [ARevVirtualDbContentId(VirtualDataContentId.RectDuct, VirtualDataContentId.ElAllData)]
    [ARevDatasetDemand(false)]
    public class CExtDuctWorkSizingNew : CExtBaseCommand
    {
        /// <summary>
        /// Runs duct work sizing through the shared calculation driver. The attributes ask for
        /// rectangular duct and all element data from the virtual database, with manual
        /// transactions and manual regeneration. The result of Do is returned as the command
        /// result.
        /// </summary>
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevDuctWorkSizing> calculations = null;

            calculations = new CalculationsCommon<CRevDuctWorkSizing>(m_uiApplication);
            bool res = calculations.Do();
            // KeepAlive keeps this command object reachable until the sizing calculation has
            // finished.
            GC.KeepAlive(this);
            return res;
        }
    }
}
