using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils.Environment
{
    /// <summary>
    /// The active project document changed from one document to another.
    /// </summary>
    public class ActiveDocumentEventArgs : EventArgs
    {
        public ActiveDocumentEventArgs(Document activatedDocument, Document deActivatedDocument)
        {
            ActivatedDocument = activatedDocument;
            DeActivatedDocument = deActivatedDocument;
        }

        public Document ActivatedDocument { get; }

        public Document DeActivatedDocument { get; }
    }
}
