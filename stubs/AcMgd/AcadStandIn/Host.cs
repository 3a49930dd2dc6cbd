// Stand-in for the AutoCAD .NET API (host not available here): what the host runner (and tests) drive: the editor's answers, the drawing to open, and the
// command strings a document queued for the host. Not part of the host's API.
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;

namespace AcadStandIn
{
    public static class Host
    {
        /// <summary>Answers to the editor's prompts, one per prompt, in order.</summary>
        public static Queue<string> Answers { get; } = new Queue<string>();

        /// <summary>Opens the drawing file (a new default drawing when the file doesn't exist) as the active document.</summary>
        public static Document OpenDrawing(string path)
        {
            var documents = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
            if (path != null && File.Exists(path)) return documents.Open(path, false);
            Document doc = documents.Add(path ?? "Drawing1.dwg");
            return doc;
        }

        /// <summary>Marks a command as running in the document (Document.CommandInProgress), or none with null.</summary>
        public static void SetCommandInProgress(Document document, string command) =>
            document.CommandInProgress = command ?? "";

        /// <summary>The next command string the document sent to the host, or null.</summary>
        public static string NextQueuedCommand(Document document) =>
            document.Queued.Count > 0 ? document.Queued.Dequeue() : null;
    }
}
