// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.UIApplication, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication : IDisposable
    {
        public UIApplication(Application application) { Application = application; }
        public Application Application { get; }
        public UIDocument ActiveUIDocument { get => activeUIDocument ?? ActiveIn(Application); internal set => Activate(value); }
        public bool IsValidObject => true;
        /// <summary>
        /// The handle is always zero because there is no main window, whereas Revit gives the
        /// handle of its main window.
        /// </summary>
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public AddInId ActiveAddInId => Application.ActiveAddInId;
        public UIDocument OpenAndActivateDocument(string fileName)
        {
            var document = Application.Open(fileName);
            ActiveUIDocument = new UIDocument(document) { uiApplication = this };
            ViewActivated?.Invoke(this, new ViewActivatedEventArgs(document, null, document.ActiveView));
            return ActiveUIDocument;
        }
        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;
        /// <summary>Raises Idling; true when a handler asked for it again without delay.</summary>
        internal bool RaiseIdling() { var e = new IdlingEventArgs(); Idling?.Invoke(this, e); return e.RaiseWithoutDelay; }
        public void Dispose() { }
        public event EventHandler<ApplicationClosingEventArgs> ApplicationClosing;
        internal void RaiseApplicationClosing() => ApplicationClosing?.Invoke(this, new ApplicationClosingEventArgs());
        internal readonly List<RevitCommandId> posted = new List<RevitCommandId>();
        public void PostCommand(RevitCommandId commandId) { posted.Add(commandId); StandInLog.Write("post command: " + commandId.Name); RaiseBeforeExecuted(commandId); }
        /// <summary>
        /// Every command counts as postable, and PostCommand never runs the command, unlike Revit,
        /// which runs a posted command once the add-in hands back control.
        /// </summary>
        public bool CanPostCommand(RevitCommandId commandId) => true;
        internal readonly Dictionary<Guid, DockablePane> panes = new Dictionary<Guid, DockablePane>();
        public DockablePane GetDockablePane(DockablePaneId id) => panes.TryGetValue(id.Guid, out var p) ? p : throw new Autodesk.Revit.Exceptions.InvalidOperationException("The dockable pane is not registered.");
    }
}
