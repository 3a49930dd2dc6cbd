namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;

    /// <summary>
    /// Mirrors the show command, with its own command id.
    /// </summary>
    [Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false), Transaction(TransactionMode.Manual), CommandId(CommandId.HideOperationAreas)]
    public partial class CExtHideOperationArea : CExtShowHideOperationArea
    {
    }
}
