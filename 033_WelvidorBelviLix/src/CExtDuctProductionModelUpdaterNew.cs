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
    [CommandId(CommandId.DuctProductionModelUpdaterNew)]
    //
    // Summary:
    //     If a command requires BelviLix virtual database content specifying it with this
    //     attribute will make BelviLix to generate the requested content automatically. Multiple
    //     attributes can be specified for the command.
    [ARevVirtualDbCategories(4)]
    [ARevDatasetDemand(false)]
    public class CExtDuctProductionModelUpdaterNew : CExtBaseCommand
    {
    }
}
