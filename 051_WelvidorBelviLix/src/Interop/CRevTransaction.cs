// BelviLix element and calculation layer (Welvidor.BelviLix): a Revit transaction that, while it runs, is the document's active transaction (CRevDocument.activeTransaction), so that code further down can end and restart it; started again after it ended, it runs as a new transaction of the same name.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevTransaction : IDisposable
    {
        private Transaction m_transaction;
        private readonly CRevDocument m_document;
        private readonly string m_name;

        public CRevTransaction(Document document, string name)
        {
            m_transaction = new Transaction(document, name);
            m_document = CRevDocument.get(document);
            m_name = name;
        }

        public TransactionStatus Start()
        {
            if (m_transaction.HasEnded()) m_transaction = new Transaction(m_document.document, m_name);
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
