namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor.BelviLix.Command;

    /// <summary>
    /// Base update command; each tool variant subclasses it with its own id.
    /// </summary>
    [CommandId(0x4d8), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData), Transaction(TransactionMode.Manual)]
    public class CExtSpaceParameterUpdate : CExtSpaceInformation
    {
    }
}
