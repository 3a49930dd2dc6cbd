namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor.BelviLix.Command;

    /// <summary>
    /// Reuses the diversity factors command under its own command id.
    /// </summary>
    [CommandId(0xbd3), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false)]
    public class CExtGasDiversity : CExtDiversityFactors
    {
    }
}
