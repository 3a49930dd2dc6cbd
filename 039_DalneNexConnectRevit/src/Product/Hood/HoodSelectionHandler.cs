/*
 * Listens for element selections and, when the picked element is an assembly, asks a callback for
 * a device selection and then replaces the Revit selection with one member of that assembly. The
 * constructor only stores the callback and window handle. Start must be called before any
 * selection reaches HoodSelected, because it registers that method with ElementSelectionListener.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DalneNex.Connect.Revit.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneNex.Connect.Revit.Product.Hood
{
    public class HoodSelectionHandler
    {
        /// <summary>
        /// The handler only checks whether the returned string differs from string.Empty. A null
        /// return also passes that check.
        /// </summary>
        public delegate string MakeDeviceSelection();

        private MakeDeviceSelection makeDeviceSelection;
        private IntPtr revWindowHandle;

        public HoodSelectionHandler(string elementDataKey, MakeDeviceSelection deviceSelection, IntPtr windowHandle)
        {
            this.makeDeviceSelection = deviceSelection;
            revWindowHandle = windowHandle;
        }

        public void Start()
        {
            ElementSelectionListener.AddEventHandler(HoodSelected);
        }

        /// <summary>
        /// Does nothing unless the id resolves to an AssemblyInstance.
        /// </summary>
        public void HoodSelected(UIDocument uiDoc, ElementId id)
        {
            var doc = uiDoc.Document;
            var result = doc.GetElement(id);

            if (result != null)
            {

                if (result is AssemblyInstance asi)
                {
                    List<ElementId> selected = new List<ElementId>();
                    var ids = asi.GetMemberIds();
                    foreach (var elemid in ids)
                    {
                        Element el = doc.GetElement(elemid);
                    }

                    if (makeDeviceSelection() != string.Empty)
                    {
                        // With more than two members the second member id (index 1) is selected;
                        // otherwise the first. For example, three members select index 1, and two
                        // members select index 0. The order is the enumeration order of
                        // GetMemberIds.
                        if (ids.Count > 2)
                        {
                            selected.Add(ids.ElementAt(1));
                        }
                        else
                        {
                            selected.Add(ids.ElementAt(0));
                        }

                        // SetElementIds replaces the whole current selection rather than adding to
                        // it.
                        uiDoc.Selection.SetElementIds(selected);
                    }
                }
            }
        }
    }
}
