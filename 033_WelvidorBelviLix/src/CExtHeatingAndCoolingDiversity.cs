namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor;
    using Welvidor.BelviLix.Command;

    /// <summary>
    /// Same diversity factors behavior, reached through a separate command id.
    /// </summary>
    [CommandId(0xbd4), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false)]
    public class CExtHeatingAndCoolingDiversity : CExtDiversityFactors
    {
    }
}
