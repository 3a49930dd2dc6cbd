/*
 * Turns changes on the Revit ribbon into a single-element selection event. Start hooks the
 * PropertyChanged event of the ribbon tab whose Id is "Modify". Whenever that tab's Title changes,
 * the current selection is read. If it is exactly one element and differs from the last one
 * reported, every registered handler is called with the active UI document and that element's id.
 * All state is static and shared by the whole session, and no member removes a handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Windows;

namespace DalneNex.Connect.Revit.Events
{
    public class ElementSelectionListener
    {
        public delegate void SelectedElementChanged(UIDocument revDocument, ElementId id);

        /// <summary>
        /// Handlers are called in the order they were added.
        /// </summary>
        private static List<SelectedElementChanged> EventHandlers = new List<SelectedElementChanged>();

        private static UIApplication UiApp;
        /// <summary>
        /// Holds the last element id that was reported. It is not cleared when the selection
        /// becomes empty or holds several elements, so selecting the same single element again
        /// later raises no event.
        /// </summary>
        private static ElementId previousSelection;

        public static void Start(UIApplication uiApp)
        {
            UiApp = uiApp;
            foreach (RibbonTab rt in ComponentManager.Ribbon.Tabs)
            {
                if (rt.Id == "Modify")
                {
                    rt.PropertyChanged += PanelEvent;
                }
            }
        }

        public static void AddEventHandler(SelectedElementChanged listener)
        {
            EventHandlers.Add(listener);
        }

        private static void PanelEvent(object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Title")
            {
                SendSelectedElementChangedEvent(UiApp);
            }
        }

        private static void SendSelectedElementChangedEvent(UIApplication uiApp)
        {
            // Any exception is swallowed here, including the one thrown when there is no active UI
            // document, so a handler's failure never reaches Revit.
            try
            {
                var selection = uiApp.ActiveUIDocument.Selection.GetElementIds();

                // A selection of zero elements, or of several, raises nothing.
                if (selection.Count == 1)
                {
                    if (previousSelection != null &&
                            previousSelection.Compare(selection.ElementAt(0)) == 0)
                    {
                        return;
                    }
                    else
                    {
                        foreach (var eventHandlerItr in EventHandlers)
                        {
                            eventHandlerItr(uiApp.ActiveUIDocument, selection.ElementAt(0));
                        }

                        // This is set only after all handlers return. If one handler throws, the
                        // catch skips the remaining handlers, and the same element is reported
                        // again on the next Title change.
                        previousSelection = selection.ElementAt(0);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
