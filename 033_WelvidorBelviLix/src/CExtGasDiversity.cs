namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor.BelviLix.Command;

    /// <summary>
    /// The diversity factors command for gas pipes, under its own command id.
    /// </summary>
    [CommandId(CommandId.GasDiversity), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false)]
    public class CExtGasDiversity : CExtDiversityFactors
    {
        /// <summary>The diversity of its own pipes: gas pipes picked, the gas diversity written.</summary>
        private protected override bool performCommandTasks() => new Features.Ventilation.GasDiversityFactor(m_uiApplication).Do();
    }
}
