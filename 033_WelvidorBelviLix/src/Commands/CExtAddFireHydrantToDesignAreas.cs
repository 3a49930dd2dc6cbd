using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A ribbon command: Adds fire hydrants to sprinkler design areas (the FireHydrantToDesignAreas feature). The command base runs that feature for the command's id.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.FireHydrantDesignAreas)]
    public class CExtAddFireHydrantToDesignAreas : CExtBaseCommand
    {
    }
}
