using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The ribbon command that sets a section box around the selection in a 3d view. No part holds its task, so the command base reports it as not available.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.ThreeDBox)]
    public class CExt3DSectionBox : CExtBaseCommand
    {
    }
}
