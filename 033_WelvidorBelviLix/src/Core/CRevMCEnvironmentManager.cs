using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Checks a command's demands against the document before the command runs: the application,
    /// then the project, then the operation.
    /// </summary>
    public class CRevMCEnvironmentManager
    {
        private readonly Document document;

        private readonly CRevMsgHandler messages;

        public CRevMCEnvironmentManager(Document document)
            : this(document, new CRevMsgHandler())
        {
        }

        public CRevMCEnvironmentManager(Document document, CRevMsgHandler messages)
        {
            this.document = document;
            this.messages = messages;
        }

        /// <summary>Why the last step failed.</summary>
        public string lastMessage { get; private set; }

        /// <summary>The dataset save asked for by the operation, if any.</summary>
        public CRevDatasetSaveDemand saveDemand { get; private set; }

        public bool initApplication(IRevEnvironmentDemandProvider demands)
        {
            lastMessage = null;
            return demands != null;
        }

        public bool initProject()
        {
            if (document != null && !document.IsFamilyDocument)
            {
                return true;
            }
            lastMessage = CRevString.localStr(21040, "This command needs an open project.");
            messages.addMessage(21040, lastMessage);
            return false;
        }

        /// <summary>
        /// True when every demand is met. The first unmet demand is refused: its message is kept in
        /// lastMessage and reported to the message handler, unless the demand is silent and the
        /// handler would show it in a dialog.
        /// </summary>
        public bool initOperation(IRevEnvironmentDemandProvider demands)
        {
            foreach (IRevEnvironmentDemand demand in demands.environmentDemands)
            {
                if (!demand.isMet(document, out string message))
                {
                    lastMessage = message;
                    bool silent = demand is CRevDemandDecorator decorator && decorator.useSilentMode;
                    if (!(silent && messages.showsDialogs))
                    {
                        messages.addMessage(0, message);
                    }
                    return false;
                }
            }
            saveDemand = demands.environmentDemands.OfType<CRevDatasetSaveDemand>().FirstOrDefault(d => d.saveNeeded);
            return true;
        }

        public void finishOperation()
        {
            saveDemand = null;
        }
    }
}
