/*
 * Expands the user's selection in the document given to SetCurDocment so that picking one part of
 * an S&H assembly selects every part of that assembly. CreateEvent attaches EventHander to
 * PropertyChanged of the ribbon tab whose Id matches "Modify", ignoring case. The handler reacts
 * only to a "Title" change, and only while a document is set and
 * SHCommonSettings.PickAssemblySHWhole is on. It maps each selected element to a unique id through
 * SHInstanceDB, gathers the part ids of any assembly that is hit, and writes the larger set back
 * into the selection. LastSelectedIds is shared between calls, so a selection the handler has
 * already seen or written is not processed again.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using BrabeRex;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WF = System.Windows.Forms;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    class ModifySelectChanged
    {
        /// <summary>
        /// Tells CreateEvent whether the handler is attached, so each call can flip the
        /// subscription.
        /// </summary>
        private static bool _subscribed = false;
        private static Document CurDoc = null;
        /// <summary>
        /// Element id values of the selection last seen or last written by the handler; compared
        /// with the current selection to skip repeated work.
        /// </summary>
        private static HashSet<long> LastSelectedIds = new HashSet<long>();

        /// <summary>
        /// the revit doc changed to ‘CurDoc’ document when 'CurDoc' document active
        /// </summary>
        /// <param name="curDoc"></param>
        public static void SetCurDocment(Document curDoc)
        {
            CurDoc = curDoc;
            // Cleared so that ids remembered from the previous document cannot make the first
            // selection in this one look unchanged.
            LastSelectedIds.Clear();
        }

        /// <summary>
        /// Works as a toggle: the first call subscribes and the next one unsubscribes. If no Modify
        /// tab exists, nothing happens and _subscribed keeps its value.
        /// </summary>
        public static void CreateEvent()
        {
            var tab = Autodesk.Windows.ComponentManager.Ribbon.Tabs.FirstOrDefault(t => string.Compare(t.Id, "Modify", true) == 0);
            if (tab != null)
            {
                if (_subscribed)
                {
                    tab.PropertyChanged -= EventHander;
                    _subscribed = false;
                }
                else
                {
                    tab.PropertyChanged += EventHander;
                    _subscribed = true;
                }
            }
        }

        private static void EventHander(object sender, PropertyChangedEventArgs e)
        {
            if (sender is Autodesk.Windows.RibbonTab)
            {
                // Nothing is processed until SetCurDocment has supplied a document.
                if (CurDoc == null)
                {
                    return;
                }

                if (!SHCommonSettings.PickAssemblySHWhole)
                {
                    return;
                }

                // check focused document changed
                if (string.Compare(e.PropertyName, "Title", true) == 0)
                {
                    // do the picking
                    try
                    {
                        if (!SHCommon.IsDocumentValid(CurDoc))
                        {
                            return;
                        }

                        UIDocument uidoc = new UIDocument(CurDoc);
                        var selection = uidoc.Selection;
                        var sel = selection.GetElementIds();
                        // An empty selection also resets the memory, so reselecting the previous
                        // set later is treated as new.
                        if (sel.Count == 0)
                        {
                            LastSelectedIds.Clear();
                            return;
                        }

                        // Set equality: the counts match and every current id is in
                        // LastSelectedIds. Last {10, 11} and now {11, 10} is the same; now {10}
                        // differs on count.
                        bool isSame = true;
                        if (sel.Count == LastSelectedIds.Count)
                        {
                            foreach (var id in sel)
                            {
                                if (!LastSelectedIds.Contains(id.GetValue()))
                                {
                                    isSame = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            isSame = false;
                        }

                        if (isSame)
                        {
                            // do nothing.
                            return;
                        }

                        // Dictionary from element id value to unique id string for this document,
                        // keyed by the document's hash code.
                        var allUniqueIds = SHInstanceDB.GetDB().GetAllUinqueIdInDocument(CurDoc.GetHashCode());
                        if (allUniqueIds == null || allUniqueIds.Count == 0)
                        {
                            return;
                        }

                        // The expansion pass runs only if at least one selected element resolves
                        // to an SH instance.
                        bool hasShInstance = false;
                        foreach (var id in sel)
                        {
                            long eid = id.GetValue();
                            if (allUniqueIds.ContainsKey(eid))
                            {
                                string uid = allUniqueIds[eid];
                                if (SHInstanceDB.GetDB().GetSHInstanceById(uid, CurDoc.GetHashCode()) != null)
                                {
                                    hasShInstance = true;
                                    break;
                                }

                            }
                        }

                        if (!hasShInstance)
                        {
                            return;
                        }

                        List<ElementId> selectedWholeAssembly = new List<ElementId>();

                        // Unique ids already added as part of an assembly; a second selected part
                        // of the same assembly is skipped so its parts are not added twice.
                        HashSet<string> insertedUIds = new HashSet<string>();
                        foreach (var id in sel)
                        {
                            bool hasAssemblyIds = false;
                            long eid = id.GetValue();
                            if (allUniqueIds.ContainsKey(eid))
                            {
                                string uid = allUniqueIds[eid];
                                if (insertedUIds.Contains(uid))
                                {
                                    continue;
                                }

                                SHInstance instance = SHInstanceDB.GetDB().GetSHInstanceById(uid, CurDoc.GetHashCode());
                                if (instance != null)
                                {
                                    if (instance.IsAssemblyPart() || instance.IsAssemblyRootPart())
                                    {
                                        // The part list includes the instance's own uid. That
                                        // entry reuses the selected id, and the other parts are
                                        // looked up by unique id. Parts with no element are left
                                        // out but still set hasAssemblyIds.
                                        var assemblyIds = SHInstanceDB.getAllAssemblyPartIds(uid, CurDoc.GetHashCode());
                                        foreach (var assemblyUid in assemblyIds)
                                        {
                                            insertedUIds.Add(assemblyUid);
                                            if (assemblyUid == uid)
                                            {
                                                selectedWholeAssembly.Add(id);  // the same.
                                            }
                                            else
                                            {
                                                Element elemAssemblyPart = CurDoc.GetElement(assemblyUid);
                                                if (elemAssemblyPart != null)
                                                {
                                                    selectedWholeAssembly.Add(elemAssemblyPart.Id);
                                                }
                                            }

                                            hasAssemblyIds = true;
                                        }
                                    }
                                }
                            }

                            // Elements that are not SH assembly parts stay in the selection as
                            // they are.
                            if (!hasAssemblyIds)
                            {
                                // add the original id.
                                selectedWholeAssembly.Add(id);
                            }
                        }


                        // Records the expanded set, so the next Title change that reports this
                        // selection returns at the isSame check.
                        LastSelectedIds.Clear();

                        foreach (var wholeId in selectedWholeAssembly)
                        {
                            LastSelectedIds.Add(wholeId.GetValue());
                        }

                        // The selection is written back only when the count changed. For example,
                        // picking 1 part of a 3-part assembly gives 3 ids against 1, so the
                        // selection is replaced.
                        if (selectedWholeAssembly.Count != sel.Count)
                        {
                            selection.SetElementIds(selectedWholeAssembly);
                        }
                    }
                    catch (Exception ex)
                    {
                        // do nothing
                    }
                }
            }
        }
    }
}
