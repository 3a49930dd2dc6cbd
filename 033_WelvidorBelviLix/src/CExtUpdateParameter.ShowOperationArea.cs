namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;

    /// <summary>
    /// Takes its view rules from the abstract base; only the command id is set here.
    /// </summary>
    [Journaling(JournalingMode.NoCommandData), CommandId(CommandId.ShowOperationAreas), Transaction(TransactionMode.Manual), ARevDatasetDemand(false)]
    public partial class CExtShowOperationArea : CExtShowHideOperationArea
    {
    }
}
