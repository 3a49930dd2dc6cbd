// Stand-in for the Revit API (host program, not served): Autodesk.Revit.ApplicationServices.ControlledApplication, written from the add-ins' calls.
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
    public class ControlledApplication : IDisposable
    {
        internal ControlledApplication(Application application) { this.application = application; }
        private readonly Application application;
        public string VersionNumber => application.VersionNumber;
        public string VersionName => application.VersionName;
        public string VersionBuild => application.VersionBuild;
        public string SubVersionNumber => application.SubVersionNumber;
        public LanguageType Language => application.Language;
        public string CurrentUsersDataFolderPath => application.CurrentUsersDataFolderPath;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add => application.DocumentOpened += value; remove => application.DocumentOpened -= value; }
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing { add => application.DocumentClosing += value; remove => application.DocumentClosing -= value; }
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged { add => application.DocumentChanged += value; remove => application.DocumentChanged -= value; }
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated { add => application.DocumentCreated += value; remove => application.DocumentCreated -= value; }
        public event EventHandler<DocumentSavedAsEventArgs> DocumentSavedAs { add => application.DocumentSavedAs += value; remove => application.DocumentSavedAs -= value; }
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed { add => application.DocumentClosed += value; remove => application.DocumentClosed -= value; }
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving { add => application.DocumentSaving += value; remove => application.DocumentSaving -= value; }
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs { add => application.DocumentSavingAs += value; remove => application.DocumentSavingAs -= value; }
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral { add => application.DocumentSynchronizingWithCentral += value; remove => application.DocumentSynchronizingWithCentral -= value; }
        public event EventHandler<DocumentOpeningEventArgs> DocumentOpening { add => application.DocumentOpening += value; remove => application.DocumentOpening -= value; }
        public event EventHandler<DocumentPrintingEventArgs> DocumentPrinting { add => application.DocumentPrinting += value; remove => application.DocumentPrinting -= value; }
        public event EventHandler<FileExportingEventArgs> FileExporting { add => application.FileExporting += value; remove => application.FileExporting -= value; }
        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized { add => application.ApplicationInitialized += value; remove => application.ApplicationInitialized -= value; }
        public void Dispose() { }
        public void WriteJournalComment(string comment, bool timeStamp) => application.WriteJournalComment(comment, timeStamp);
        public Autodesk.Revit.Creation.Application Create => application.Create;
        public string SharedParametersFilename { get => application.SharedParametersFilename; set => application.SharedParametersFilename = value; }
        public DefinitionFile OpenSharedParameterFile() => application.OpenSharedParameterFile();
        public AddInId ActiveAddInId => application.ActiveAddInId;
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing { add => application.FailuresProcessing += value; remove => application.FailuresProcessing -= value; }
    }
}
