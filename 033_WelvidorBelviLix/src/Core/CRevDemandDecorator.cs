using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Wraps a demand; in silent mode an unmet demand is refused without a dialog.
    /// </summary>
    public class CRevDemandDecorator : IRevEnvironmentDemand
    {
        private readonly IRevEnvironmentDemand decorated;

        public CRevDemandDecorator(IRevEnvironmentDemand decorated)
        {
            this.decorated = decorated;
        }

        /// <summary>The type of demand this decorator wraps.</summary>
        public Type decorableType => decorated.GetType();

        public bool useSilentMode { get; set; }

        public bool isMet(Document document, out string message) => decorated.isMet(document, out message);
    }
}
