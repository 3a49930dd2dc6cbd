// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SubTransaction, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class SubTransaction : IDisposable
    {
        private readonly Document document;
        private TransactionScope scope;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        public SubTransaction(Document document) { this.document = document; }
        public bool IsValidObject => true;
        public TransactionStatus Start()
        {
            if (!document.IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A sub-transaction can only be started inside an open transaction.");
            scope = new TransactionScope { modifies = true };
            document.scopes.Push(scope);
            return status = TransactionStatus.Started;
        }
        /// <summary>
        /// Commit and RollBack here check no status, whereas Revit throws when the sub-transaction
        /// was never started or has already ended.
        /// </summary>
        public TransactionStatus Commit() { document.EndScope(scope, true); return status = TransactionStatus.Committed; }
        public TransactionStatus RollBack() { document.EndScope(scope, false); return status = TransactionStatus.RolledBack; }
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status != TransactionStatus.Uninitialized;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }
}
