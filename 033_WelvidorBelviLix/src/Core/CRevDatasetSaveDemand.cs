using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The dataset is to be saved after the operation; the text names the change.
    /// </summary>
    public class CRevDatasetSaveDemand : IRevEnvironmentDemand
    {
        public bool saveNeeded { get; private set; }

        public string changeText { get; private set; }

        public void enableSaveNeeded(string changeText)
        {
            saveNeeded = true;
            this.changeText = changeText;
        }

        public bool isMet(Document document, out string message)
        {
            message = null;
            return true;
        }
    }
}
