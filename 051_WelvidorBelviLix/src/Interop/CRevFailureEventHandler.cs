// BelviLix element and calculation layer (Welvidor.BelviLix): a handler of the failures of the next transaction the application commits.
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Handles the failures of the next transaction committed after it is made, then lets go of the application: its
    /// warnings are deleted when asked, so that the user is not shown them. Disposing it before lets go at once.
    /// </summary>
    public class CRevFailureEventHandler : IDisposable
    {
        private readonly Application application;
        private readonly bool deleteWarnings;

        public CRevFailureEventHandler(Application application, bool deleteWarnings)
        {
            this.application = application;
            this.deleteWarnings = deleteWarnings;
            application.FailuresProcessing += onFailuresProcessing;
        }

        private void onFailuresProcessing(object sender, FailuresProcessingEventArgs e)
        {
            if (deleteWarnings)
            {
                FailuresAccessor accessor = e.GetFailuresAccessor();
                foreach (FailureMessageAccessor message in accessor.GetFailureMessages(FailureSeverity.Warning))
                    accessor.DeleteWarning(message);
            }
            Dispose();
        }

        public void Dispose()
        {
            application.FailuresProcessing -= onFailuresProcessing;
        }
    }
}
