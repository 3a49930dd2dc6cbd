// BelviLix element and calculation layer (Welvidor.BelviLix): brings the add-in's shared parameters into the project, each bound to the categories it names.
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevSynchParameters
    {
        private readonly UIDocument m_uiDocument;

        public CRevSynchParameters(UIDocument uiDocument)
        {
            m_uiDocument = uiDocument;
        }

        /// <summary>Binds every shared parameter of the add-in to its categories, in one transaction.</summary>
        public bool run()
        {
            Document document = m_uiDocument.Document;
            using (var transaction = new Transaction(document, CRevString.localStr(0, "Synchronize parameters")))
            using (var manager = new CParameterManager(document))
            {
                transaction.Start();
                manager.addAllSharedParameters();
                return transaction.Commit() == TransactionStatus.Committed;
            }
        }
    }
}
