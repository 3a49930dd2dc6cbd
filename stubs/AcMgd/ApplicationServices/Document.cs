// Stand-in for the AutoCAD .NET API (host not available here): an open drawing: its database, its editor, and the command strings queued for the host.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        internal Document(Database database, string name)
        {
            Database = database;
            Name = name;
            Editor = new Editor(this);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public string Name { get; internal set; }

        /// <summary>The name of the command running, empty when none.</summary>
        public string CommandInProgress { get; internal set; } = "";
        public TransactionManager TransactionManager => Database.TransactionManager;

        /// <summary>Command strings sent with SendStringToExecute, for the host to run after the current command.</summary>
        internal Queue<string> Queued { get; } = new Queue<string>();

        public event DocumentBeginCloseEventHandler BeginDocumentClose;
        public event EventHandler ImpliedSelectionChanged;

        public DocumentLock LockDocument() => new DocumentLock();

        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) =>
            Queued.Enqueue(command);

        internal void RaiseBeginClose() => BeginDocumentClose?.Invoke(this, new DocumentBeginCloseEventArgs());

        internal void RaiseImpliedSelectionChanged() => ImpliedSelectionChanged?.Invoke(this, EventArgs.Empty);
    }
}
