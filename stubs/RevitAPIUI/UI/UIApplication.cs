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
    public class UIApplication : IDisposable
    {
        public UIApplication(Application application) { Application = application; }
        public Application Application { get; }
        public UIDocument ActiveUIDocument { get; internal set; }
        public bool IsValidObject => true;
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public UIDocument OpenAndActivateDocument(string fileName)
        {
            var document = Application.Open(fileName);
            ActiveUIDocument = new UIDocument(document);
            ViewActivated?.Invoke(this, new ViewActivatedEventArgs(document, null, document.ActiveView));
            return ActiveUIDocument;
        }
        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;
        internal void RaiseIdling() => Idling?.Invoke(this, new IdlingEventArgs());
        public void Dispose() { }
    }
}
