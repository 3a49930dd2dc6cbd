// BelviLix element and calculation layer (Welvidor.BelviLix): a Revit transaction that, while it runs, is the document's active transaction (CRevDocument.activeTransaction), so that code further down can end and restart it.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevTransaction : IDisposable
    {
        private readonly Transaction m_transaction;
        private readonly CRevDocument m_document;

        public CRevTransaction(Document document, string name)
        {
            m_transaction = new Transaction(document, name);
            m_document = CRevDocument.get(document);
        }

        public TransactionStatus Start()
        {
            var status = m_transaction.Start();
            m_document.activeTransaction = m_transaction;
            return status;
        }

        public TransactionStatus Commit() => end(m_transaction.Commit());

        public TransactionStatus RollBack() => end(m_transaction.RollBack());

        public void Dispose()
        {
            m_transaction.Dispose();
            end(TransactionStatus.RolledBack);
        }

        private TransactionStatus end(TransactionStatus status)
        {
            if (m_document.activeTransaction == m_transaction) m_document.activeTransaction = null;
            return status;
        }
    }
}
