using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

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
    [ARevDatasetDemand(false)]
    [CommandId(CommandId.AddSoundSource)]
    public class CExtAddSoundSource : CExtBaseCommand
    {
    }
}
