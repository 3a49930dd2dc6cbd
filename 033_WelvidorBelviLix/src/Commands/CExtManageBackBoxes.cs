using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A ribbon command: Manages the back boxes of electrical devices (the ManageBackBoxes feature). The command base runs that feature for the command's id.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.ManageBackBoxes)]
    public class CExtManageBackBoxes : CExtBaseCommand
    {
    }
}
