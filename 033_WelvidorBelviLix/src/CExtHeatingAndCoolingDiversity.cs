namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor;
    using Welvidor.BelviLix.Command;

    /// <summary>
    /// The diversity factors command for heating and cooling pipes, under its own command id.
    /// </summary>
    [CommandId(CommandId.HeatingDiversity), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false)]
    public class CExtHeatingAndCoolingDiversity : CExtDiversityFactors
    {
        /// <summary>The diversity of its own pipes: heating and cooling pipes picked in supply and return pairs, their diversity written.</summary>
        private protected override bool performCommandTasks() => new Features.Piping.HeatingAndCoolingDiversityFactor(m_uiApplication).Do();
    }
}
