using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The add-in's running application, for the features: set when Revit has started, with an
    /// event for the features that start before that.
    /// </summary>
    public static class RALBERENInteropModule
    {
        public static BelviLixforRevit activeAddIn { get; private set; }

        public static event EventHandler applicationInitialized;

        /// <summary>Marks the add-in as running and tells the waiting features.</summary>
        internal static void initialized(BelviLixforRevit addIn)
        {
            activeAddIn = addIn;
            applicationInitialized?.Invoke(addIn, EventArgs.Empty);
        }

        /// <summary>
        /// The licence data of the last command, for its telemetry. The licence belongs to the
        /// native core, which this build does not have, so there is none.
        /// </summary>
        public static void getLatestCommandTelemetryData(ref string productId, ref string activationId)
        {
            productId = null;
            activationId = null;
        }

        public static void clearCommandTelemetryData()
        {
        }
    }
}
