/*
 * Runs the diversity factors command by handing the Revit UI application to a DiversityFactor
 * feature object and returning what its Do reports.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Features.Ventilation;
    using System;

    [CommandId(CommandId.DiversityFactors), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false)]
    public class CExtDiversityFactors : CExtBaseCommand
    {
        /// <summary>
        /// The gas and heating subclasses override this with their own feature objects, following
        /// the same construct-then-Do pattern.
        /// </summary>
        private protected override bool performCommandTasks()
        {
            DiversityFactor factor = null;
            factor = new DiversityFactor(m_uiApplication);
            bool result = factor.Do();
            System.GC.KeepAlive(this);
            return result;
        }
    }
}
