// Stand-in for the AutoCAD .NET API (host not available here): the open documents; the active one takes the commands.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentCollection : IEnumerable<Document>
    {
        private readonly List<Document> documents = new List<Document>();
        private Document active;

        internal DocumentCollection() { }

        public int Count => documents.Count;

        public Document MdiActiveDocument
        {
            get => active;
            set
            {
                if (value != null && !documents.Contains(value)) documents.Add(value);
                active = value;
                HostApplicationServices.WorkingDatabase = value?.Database;
            }
        }

        /// <summary>Reads a drawing file (the stand-in's XML form) into a new active document.</summary>
        public Document Open(string fileName, bool forReadOnly)
        {
            var db = new Database(false, false);
            db.ReadDwgFile(fileName, FileShare.Read, false, "");
            var doc = new Document(db, fileName);
            MdiActiveDocument = doc;
            return doc;
        }

        /// <summary>A new drawing with the default contents, made active.</summary>
        internal Document Add(string name)
        {
            var doc = new Document(new Database(true, false), name);
            MdiActiveDocument = doc;
            return doc;
        }

        internal void Remove(Document document)
        {
            documents.Remove(document);
            if (active == document)
                MdiActiveDocument = documents.Count > 0 ? documents[documents.Count - 1] : null;
        }

        public IEnumerator<Document> GetEnumerator() => new List<Document>(documents).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
