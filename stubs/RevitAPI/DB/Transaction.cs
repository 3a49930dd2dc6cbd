// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Transaction, written from the add-ins' calls.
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
    public class Transaction : IDisposable
    {
        private readonly Document document;
        private TransactionScope scope;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private string name;
        /// <summary>
        /// These options are only stored. Commit here always returns Committed and runs no failure
        /// preprocessing or handling, whereas Revit processes failures on commit and may return
        /// another status.
        /// </summary>
        private FailureHandlingOptions options = new FailureHandlingOptions();
        public Transaction(Document document) : this(document, "") { }
        public Transaction(Document document, string name) { this.document = document; this.name = name; }
        public bool IsValidObject => true;
        public string GetName() => name;
        public void SetName(string name) => this.name = name;
        public TransactionStatus Start() => Start(name);
        public TransactionStatus Start(string transactionName)
        {
            if (status == TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            if (document.scopes.Any(s => s.modifies && !(s.name is null) && s.name != "\u0001group")) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another transaction is already open in the document.");
            name = transactionName;
            scope = new TransactionScope { modifies = true, name = name ?? "" };
            document.scopes.Push(scope);
            return status = TransactionStatus.Started;
        }
        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            // as in Revit, the updaters whose triggers match run inside the transaction, before it ends
            UpdaterRegistry.Run(document, scope);
            var outermost = !document.scopes.Skip(1).Any(s => s.modifies);
            document.EndScope(scope, true);
            if (outermost) document.Application.RaiseDocumentChanged(new Autodesk.Revit.DB.Events.DocumentChangedEventArgs(document, scope.Ids('a'), scope.Ids('m').Except(scope.Ids('a')).ToList(), scope.Ids('d'), new List<string> { name }));
            return status = TransactionStatus.Committed;
        }
        public TransactionStatus Commit(FailureHandlingOptions options) { this.options = options; return Commit(); }
        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            document.EndScope(scope, false);
            return status = TransactionStatus.RolledBack;
        }
        public TransactionStatus RollBack(FailureHandlingOptions options) { this.options = options; return RollBack(); }
        public TransactionStatus GetStatus() => status;
        // open now: a transaction committed or rolled back can be started again, and its callers commit what is still open
        public bool HasStarted() => status == TransactionStatus.Started;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public FailureHandlingOptions GetFailureHandlingOptions() => options;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => this.options = options;
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }
}
