using System;
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Command;
using CommandId = Welvidor.BelviLix.Command.CommandId;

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
    [CommandId(CommandId.DuctWorkSoundCalcNew)]
    [Regeneration(RegenerationOption.Manual)]
    //
    // Summary:
    //     If a command requires BelviLix virtual database content specifying it with this
    //     attribute will make BelviLix to generate the requested content automatically. Multiple
    //     attributes can be specified for the command.
    [ARevVirtualDbContentId(VirtualDataContentId.Duct, VirtualDataContentId.ElAllData)]
    [ARevDatasetDemand(false)]
    public class CExtDuctWorkSoundCalcNew : CExtBaseCommand
    {
        /// <summary>
        /// Runs the duct work sound calculation through the shared calculation driver. The
        /// attributes ask for duct and all element data from the virtual database, with manual
        /// transactions and manual regeneration. The result of Do becomes the command result.
        /// </summary>
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevDuctWorkSoundCalc> calculations = null;

            calculations = new CalculationsCommon<CRevDuctWorkSoundCalc>(m_uiApplication);
            bool res = calculations.Do();
            // KeepAlive keeps this command object reachable until the sound calculation has
            // returned.
            GC.KeepAlive(this);
            return res;
        }
    }
}
