/*
 * Adds or removes every shared parameter in the document given at construction through
 * CParameterManager, each operation in its own named transaction.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common;
using Welvidor.RevitAPI;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    class CRevBelviLixOptions
    {
        private readonly Document m_document;

        public CRevBelviLixOptions(Document document)
        {
            m_document = document;
        }

        public void addSharedParameters()
        {
            using (Transaction t = new Transaction(m_document, CRevString.localStr(25010, "Add parameters")))
            {
                t.Start();
                using (CParameterManager paramMan = new CParameterManager(m_document))
                {
                    paramMan.addAllSharedParameters();
                    // Commit runs while the manager is still open; an exception before this line
                    // leaves the transaction uncommitted, so it is rolled back on dispose.
                    t.Commit();
                }
            }
        }

        public void removeSharedParameters()
        {
            using (Transaction t = new Transaction(m_document, CRevString.localStr(25012, "Remove parameters")))
            {
                t.Start();
                using (CParameterManager paramMan = new CParameterManager(m_document))
                {
                    paramMan.removeAllSharedParameters();
                    // Same order as in addSharedParameters: commit inside the manager's scope,
                    // rollback on dispose if anything throws first.
                    t.Commit();
                }
            }
        }

    }
}
