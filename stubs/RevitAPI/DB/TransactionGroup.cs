// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.TransactionGroup, written from the add-ins' calls.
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
    public class TransactionGroup : IDisposable
    {
        private readonly Document document;
        private TransactionScope scope;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private string name;
        public TransactionGroup(Document document) : this(document, "") { }
        public TransactionGroup(Document document, string name) { this.document = document; this.name = name; }
        public bool IsValidObject => true;
        public bool IsFailureHandlingForcedModal { get; set; }
        public string GetName() => name;
        public void SetName(string name) => this.name = name;
        public TransactionStatus Start() => Start(name);
        public TransactionStatus Start(string transactionName)
        {
            name = transactionName;
            scope = new TransactionScope { modifies = false, name = "\u0001group" };
            document.scopes.Push(scope);
            return status = TransactionStatus.Started;
        }
        public TransactionStatus Commit() { document.EndScope(scope, true); return status = TransactionStatus.Committed; }
        /// <summary>
        /// Assimilate is just Commit here. Revit instead merges the group's transactions into one
        /// undo record under the group's name, and this stub keeps no such record.
        /// </summary>
        public TransactionStatus Assimilate() => Commit();
        public TransactionStatus RollBack() { document.EndScope(scope, false); return status = TransactionStatus.RolledBack; }
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status != TransactionStatus.Uninitialized;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }
}
