// Stand-in for the Revit API (host program, not served): Autodesk.Revit.ApplicationServices.Application, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application : IDisposable
    {
        internal readonly List<Document> documents = new List<Document>();
        internal Application() { }
        public string VersionNumber { get; internal set; } = "2024";
        public string VersionName { get; internal set; } = "Revit stand-in 2024";
        public string VersionBuild { get; internal set; } = "0";
        public string SubVersionNumber => VersionNumber + ".0";
        public LanguageType Language { get; internal set; } = LanguageType.English_USA;
        public string Username { get; internal set; } = Environment.UserName;
        public string SharedParametersFilename { get; set; } = "";
        /// <summary>
        /// Both folders are the system temporary folder here, unlike Revit, which gives the user's
        /// own Revit data and add-in folders.
        /// </summary>
        public string CurrentUsersDataFolderPath => System.IO.Path.GetTempPath();
        public string CurrentUsersAddinsDataFolderPath => System.IO.Path.GetTempPath();
        public bool IsValidObject => true;
        public DocumentSet Documents { get { var set = new DocumentSet(); foreach (var d in documents) set.Insert(d); return set; } }
        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();
        public double ShortCurveTolerance => 1.0 / 256;
        public double VertexTolerance => 1.0 / 1024;
        /// <summary>
        /// The template and the unit system are ignored, so the project starts empty, unlike Revit,
        /// which builds it from the template.
        /// </summary>
        public Document NewProjectDocument(string templateFileName) => Created(Open(null));
        public Document NewProjectDocument(UnitSystem unitSystem) => Created(Open(null));
        /// <summary>
        /// Only the template's file name is used, as the family's name, whereas Revit loads the
        /// template's content into the new family.
        /// </summary>
        public Document NewFamilyDocument(string templateFileName) { var d = Open(null); d.IsFamilyDocument = true; d.OwnerFamily = d.AddHidden(new Family { name = System.IO.Path.GetFileNameWithoutExtension(templateFileName ?? "") }); return Created(d); }
        private Document Created(Document d) { DocumentCreated?.Invoke(this, new DocumentCreatedEventArgs(d)); return d; }
        public Document OpenDocumentFile(string fileName) => Open(fileName);
        internal Document Open(string path) => RaiseOpened(Open(path, false));
        /// <summary>The document of the file, opened; DocumentOpened is left to the caller when its elements are still to be read.</summary>
        internal Document Open(string path, bool opened)
        {
            if (path != null) DocumentOpening?.Invoke(this, new DocumentOpeningEventArgs(path));
            var d = new Document(this, path); documents.Add(d);
            return opened ? RaiseOpened(d) : d;
        }
        internal Document RaiseOpened(Document d) { DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(d)); return d; }
        internal void RaiseClosing(Document d) => DocumentClosing?.Invoke(this, new DocumentClosingEventArgs(d));
        internal void RaiseClosed(Document d) => DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(d.GetHashCode()));
        internal void RaiseSaving(Document d) => DocumentSaving?.Invoke(this, new DocumentSavingEventArgs(d));
        internal void RaiseSavingAs(Document d, string path) => DocumentSavingAs?.Invoke(this, new DocumentSavingAsEventArgs(d, path));
        internal void RaiseSavedAs(Document d) => DocumentSavedAs?.Invoke(this, new DocumentSavedAsEventArgs(d));
        internal void RaiseSynchronizing(Document d) => DocumentSynchronizingWithCentral?.Invoke(this, new DocumentSynchronizingWithCentralEventArgs(d));
        internal void RaiseInitialized() => ApplicationInitialized?.Invoke(this, new ApplicationInitializedEventArgs());
        public DefinitionFile OpenSharedParameterFile() => string.IsNullOrEmpty(SharedParametersFilename) ? null : DefinitionFile.Load(SharedParametersFilename);
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        public event EventHandler<DocumentSavedAsEventArgs> DocumentSavedAs;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs;
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;
        public event EventHandler<DocumentOpeningEventArgs> DocumentOpening;
        public event EventHandler<DocumentPrintingEventArgs> DocumentPrinting;
        public event EventHandler<FileExportingEventArgs> FileExporting;
        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;
        public void Dispose() { }
        internal readonly List<string> journal = new List<string>();
        /// <summary>
        /// The time-stamp flag is ignored and the text only goes into an in-memory list, whereas
        /// Revit writes it into the session's journal file.
        /// </summary>
        public void WriteJournalComment(string comment, bool timeStamp) => journal.Add(comment);
        public AddInId ActiveAddInId { get; internal set; }
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing;
        internal void RaiseDocumentChanged(DocumentChangedEventArgs args) => DocumentChanged?.Invoke(this, args);
    }
}
