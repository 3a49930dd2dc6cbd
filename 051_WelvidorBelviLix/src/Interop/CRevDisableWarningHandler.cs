// BelviLix element and calculation layer (Welvidor.BelviLix): while it lives, warnings of the given failures are removed before Revit shows them.
using System;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Use it around the transaction, for example in a using block: warnings of the given ids are
    /// removed for as long as it stays subscribed.
    /// </summary>
    public class CRevDisableWarningHandler : IDisposable
    {
        private readonly Application application;
        private readonly FailureDefinitionId[] failureIds;

        public CRevDisableWarningHandler(Application application, params FailureDefinitionId[] failureIds)
        {
            this.application = application;
            this.failureIds = failureIds;
            // Subscribes on construction, so suppression starts at once and covers every document
            // of the application.
            application.FailuresProcessing += onFailuresProcessing;
        }

        private void onFailuresProcessing(object sender, FailuresProcessingEventArgs e)
        {
            FailuresAccessor accessor = e.GetFailuresAccessor();
            foreach (FailureMessageAccessor message in accessor.GetFailureMessages(FailureSeverity.Warning))
            {
                // Ids are compared by Guid, and only warnings are looked at, so errors with the
                // same ids still reach the user.
                if (failureIds.Any(id => id.Guid == message.GetFailureDefinitionId().Guid))
                    accessor.DeleteWarning(message);
            }
        }

        public void Dispose()
        {
            // Unsubscribing ends the suppression; without Dispose the handler stays attached to
            // the application.
            application.FailuresProcessing -= onFailuresProcessing;
        }
    }
}
