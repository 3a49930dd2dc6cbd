using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Project;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The command needs the project to be connected to a BelviLix dataset.
    /// </summary>
    public class CRevDatasetDemand : IRevEnvironmentDemand
    {
        private readonly bool demanded;

        public CRevDatasetDemand(bool demanded)
        {
            this.demanded = demanded;
        }

        /// <summary>A dataset demand, silent or with its dialog.</summary>
        public static IRevEnvironmentDemand create(bool demanded, bool silent)
        {
            return new CRevDemandDecorator(new CRevDatasetDemand(demanded)) { useSilentMode = silent };
        }

        public bool isMet(Document document, out string message)
        {
            message = null;
            if (!demanded || new DatasetDocumentReference(document).IsConnected)
            {
                return true;
            }
            message = CRevString.localStr(21030, "This command needs a BelviLix dataset. Connect the project to a dataset first.");
            return false;
        }
    }
}
