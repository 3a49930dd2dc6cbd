/*
 * Each clash or clearance dialog is wrapped in a director. The director builds the view model,
 * shows the window through DialogHost, and after it closes copies the choices into public or
 * static fields, which callers read once showDialog has returned. The range directors turn the
 * chosen range into a map from a link key to a set of element unique ids, built with
 * RangeElements. Host-document elements go under RevitCommon.CurrentProjectId and linked ones
 * under the link instance's UniqueId. Static fields carry the last choices from one dialog to the
 * next. The report director keeps one modeless window at a time and hands its Revit work to
 * external events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using BelviLix.Plugins.Clash.UI.ViewModels;
using BelviLix.Plugins.Clash.UI.Views;
using RalreRen;

namespace BelviLix.Plugins.Clash.UI
{
    /// <summary>
    /// Elements of a document by link (the host model is RevitCommon.CurrentProjectId) as unique ids, the way the engine takes a range.
    /// </summary>
    internal static class RangeElements
    {
        /// <summary>
        /// Creates the set the first time a link key appears. Because the set ignores duplicates,
        /// an element added twice is kept once.
        /// </summary>
        public static void Add(Dictionary<string, HashSet<string>> range, string linkId, Element element)
        {
            HashSet<string> ids;
            if (!range.TryGetValue(linkId, out ids))
            {
                ids = new HashSet<string>();
                range.Add(linkId, ids);
            }
            ids.Add(element.UniqueId);
        }

        /// <summary>
        /// Every element is filed under RevitCommon.CurrentProjectId, so only elements of the host
        /// document belong here. An empty input gives an empty map, never null.
        /// </summary>
        public static Dictionary<string, HashSet<string>> FromElements(IEnumerable<Element> elements)
        {
            Dictionary<string, HashSet<string>> range = new Dictionary<string, HashSet<string>>();
            foreach (Element element in elements)
            {
                Add(range, RevitCommon.CurrentProjectId, element);
            }
            return range;
        }

        /// <summary>
        /// Keeps element instances that have a category; element types and elements without a
        /// category are left out. ToElements runs at once, while the Where filter runs when the
        /// caller enumerates.
        /// </summary>
        public static IEnumerable<Element> Model(Document doc)
        {
            return new FilteredElementCollector(doc).WhereElementIsNotElementType().ToElements().Where(e => e.Category != null);
        }
    }

    /// <summary>
    /// The clash settings dialog: after it closes, the trees, colours, real-time flag and view range chosen,
    /// and how it was closed (Update: saved, UpdateAndBCF: saved and go on to the report).
    /// </summary>
    public class ClashSelectionDirector
    {
        private readonly UIDocument m_uiDoc;
        private readonly ClashSettingData m_clashSettingData;
        /// <summary>
        /// Holds eUIReturnTypeInit until showDialog has run, so callers must read the result fields
        /// only after that call.
        /// </summary>
        public UIReturnType m_ReturnType = UIReturnType.eUIReturnTypeInit;
        public TreeFilterCollector m_treeFilterCollector;
        public ConfigureData m_configureData;
        public bool m_IsRealTimeChecked;
        public bool m_IsIncludeClosedWorksetChecked;
        public List<long> m_ViewRanges;

        public ClashSelectionDirector(UIDocument uiDoc, ClashSettingData clashSettingData)
        {
            m_uiDoc = uiDoc;
            m_clashSettingData = clashSettingData;
        }

        /// <summary>
        /// Blocks until the window closes. The view model's fields are then copied whichever way
        /// the dialog ended, and callers tell the cases apart by m_ReturnType.
        /// </summary>
        public void showDialog(IntPtr owner, bool bEnableRun)
        {
            ClashSelectionUI window = new ClashSelectionUI();
            ClashSelectionVM vm = new ClashSelectionVM(m_uiDoc, m_clashSettingData, window, bEnableRun);
            DialogHost.ShowDialog(window, vm, owner);
            // Save becomes Update and ExportBCFC becomes UpdateAndBCF. Every other value is passed
            // through unchanged.
            m_ReturnType = vm.iRetType == UIReturnType.eUIReturnTypeSave ? UIReturnType.Update
                : vm.iRetType == UIReturnType.eUIReturnTypeExportBCFC ? UIReturnType.UpdateAndBCF : vm.iRetType;
            m_treeFilterCollector = vm.m_treeFilterCollector;
            m_configureData = vm.m_configureData;
            m_IsRealTimeChecked = vm.IsRealTimeChecked;
            m_IsIncludeClosedWorksetChecked = vm.IsIncludeClosedWorksetChecked;
            m_ViewRanges = vm.ViewRangeIds;
        }
    }

    /// <summary>
    /// The clearance settings dialog: after it closes, the trees, configuration and real-time flag, and how
    /// it was closed (ApplySettings, or ApplySettingsAndExport when the dialog may run the analysis).
    /// </summary>
    public class ClearanceSelectionDirector
    {
        private readonly UIDocument m_uiDoc;
        private readonly ClearanceSettingData m_clearanceSettingData;
        /// <summary>
        /// Holds DoNothing until showDialog has run.
        /// </summary>
        public UIReturnType m_ReturnType = UIReturnType.DoNothing;
        public TreeFilterCollector m_treeFilterCollector;
        public ClearanceConfigureData m_clearanceConfigureData;
        public bool m_IsRealTimeChecked;

        public ClearanceSelectionDirector(UIDocument uiDoc, ClearanceSettingData clearanceSettingData)
        {
            m_uiDoc = uiDoc;
            m_clearanceSettingData = clearanceSettingData;
        }

        public void showDialog(IntPtr owner, bool bEnableRun)
        {
            ClearanceSelectionUI window = new ClearanceSelectionUI();
            ClearanceSelectionVM vm = new ClearanceSelectionVM(m_uiDoc, m_clearanceSettingData, window, bEnableRun);
            DialogHost.ShowDialog(window, vm, owner);
            // Only DoOK is translated: it becomes ApplySettingsAndExport when bEnableRun is true
            // and ApplySettings otherwise. Every other return type passes through as it is.
            m_ReturnType = vm.iRetType != UIReturnType.DoOK ? vm.iRetType
                : bEnableRun ? UIReturnType.ApplySettingsAndExport : UIReturnType.ApplySettings;
            m_treeFilterCollector = vm.m_treeFilterCollector;
            m_clearanceConfigureData = vm.m_clearanceConfigureData;
            m_IsRealTimeChecked = vm.IsRealTimeChecked;
        }
    }

    /// <summary>
    /// The range of the clash report: the elements picked, in the current view, preselected, of the chosen
    /// projects or on the chosen levels.
    /// </summary>
    public class ClashRangeDirector
    {
        /// <summary>
        /// Static, so the range chosen last is offered as the default to every later instance for
        /// the life of the process.
        /// </summary>
        private static RangeEnum m_lastRange = RangeEnum.CurrentView;
        public static bool m_ReCalculateBeforeClearChecked;
        private readonly UIDocument m_uiDoc;
        private readonly ClashSettingData m_clashSettingData;
        /// <summary>
        /// Null until a confirmed showDialog, and replaced on each confirmation.
        /// </summary>
        public Dictionary<string, HashSet<string>> m_dicLinkIdToElementIds;

        public ClashRangeDirector(UIDocument uiDoc, ClashSettingData clashSettingData)
        {
            m_uiDoc = uiDoc;
            m_clashSettingData = clashSettingData;
        }

        /// <summary>
        /// Returns false and changes nothing when the dialog is not confirmed. On confirmation the
        /// static defaults are saved first and the range is computed afterwards, so a pick prompt
        /// that fails still leaves the new defaults stored.
        /// </summary>
        public bool showDialog(Dictionary<string, string> projectNames, Dictionary<string, string> guidToNames, List<string> levels, bool hasPreselectedObject, IntPtr owner)
        {
            ClashRangeUI window = new ClashRangeUI();
            // The view model receives the document only as its hash code, next to the saved
            // defaults.
            ClashRangeVM vm = new ClashRangeVM(window, m_uiDoc.Document.GetHashCode(), m_clashSettingData, projectNames, guidToNames, levels,
                hasPreselectedObject, m_lastRange, m_ReCalculateBeforeClearChecked);
            if (!DialogHost.ShowDialog(window, vm, owner))
            {
                return false;
            }
            m_lastRange = vm.EnumProperty;
            m_ReCalculateBeforeClearChecked = vm.ReCalculateBeforeClearChecked;
            m_dicLinkIdToElementIds = GetRange(vm);
            return true;
        }

        private Dictionary<string, HashSet<string>> GetRange(ClashRangeVM vm)
        {
            Document doc = m_uiDoc.Document;
            switch (vm.EnumProperty)
            {
                case RangeEnum.SelectObjects:
                    // Prompts the user to pick elements in the model. The picked references
                    // resolve in the host document, so every element goes under the host key.
                    return RangeElements.FromElements(m_uiDoc.Selection.PickObjects(ObjectType.Element).Select(r => doc.GetElement(r)));
                case RangeEnum.SelectedObjects:
                    // Uses the current selection; ids that no longer resolve to an element are
                    // dropped.
                    return RangeElements.FromElements(m_uiDoc.Selection.GetElementIds().Select(id => doc.GetElement(id)).Where(e => e != null));
                case RangeEnum.SelectProjects:
                    Dictionary<string, HashSet<string>> projects = new Dictionary<string, HashSet<string>>();
                    foreach (string path in vm.GetProjectsPath())
                    {
                        // The projects are listed by path: the host model's, or a loaded link's.
                        RevitLinkInstance link = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>()
                            .FirstOrDefault(l => l.GetLinkDocument() != null && l.GetLinkDocument().PathName == path);
                        // A path matching a loaded link uses that link's document; a path equal to
                        // the host's own PathName uses the host. Any other path gives no document
                        // and adds nothing to the range.
                        Document source = link == null ? (path == doc.PathName ? doc : null) : link.GetLinkDocument();
                        foreach (Element element in source == null ? Enumerable.Empty<Element>() : RangeElements.Model(source))
                        {
                            // When two link instances load the same file, FirstOrDefault takes the
                            // first one, so the elements are keyed under that instance alone.
                            RangeElements.Add(projects, link == null ? RevitCommon.CurrentProjectId : link.UniqueId, element);
                        }
                    }
                    return projects;
                case RangeEnum.SelectLevels:
                    // Chosen levels may arrive as names or as UniqueIds, and both forms are
                    // matched.
                    HashSet<string> levels = new HashSet<string>(vm.GetBuildngLevels());
                    // Only host elements with a valid level id that resolves to a Level are kept.
                    // For example, an element on a level named "L2" is in range when either "L2"
                    // or that level's UniqueId is in the list.
                    return RangeElements.FromElements(RangeElements.Model(doc).Where(e => e.LevelId != ElementId.InvalidElementId
                        && doc.GetElement(e.LevelId) is Level level && (levels.Contains(level.Name) || levels.Contains(level.UniqueId))));
                default:
                    // CurrentView and any other value land here. The collector scoped to the
                    // active view limits the result to elements visible there, filtered the same
                    // way as RangeElements.Model.
                    return RangeElements.FromElements(new FilteredElementCollector(doc, doc.ActiveView.Id).WhereElementIsNotElementType().ToElements().Where(e => e.Category != null));
            }
        }
    }

    /// <summary>
    /// The range of the clearance analysis: the regions and slabs picked, or those of the current view, and
    /// where the result goes (the plan view, a copy of it, the report dialog).
    /// </summary>
    public class ClearanceRangeDirector
    {
        /// <summary>
        /// These statics remember the last range and output choices for the next dialog; showing
        /// the result in the plan view starts enabled.
        /// </summary>
        private static ClearanceRangeEnum m_lastRange = ClearanceRangeEnum.CurrentView;
        public static bool m_isShowInPlaneView = true;
        public static bool m_isShowInDialog;
        public static bool m_isDuplicateView;
        private readonly UIDocument m_uiDoc;
        private readonly ClearanceSettingData m_clearanceSettingData;
        /// <summary>
        /// Not static: the view model is told whether this instance already holds a range. For
        /// choices other than SelectObjects and CurrentView, the previous value is kept.
        /// </summary>
        public Dictionary<string, HashSet<string>> m_dicLinkIdToElementIds;

        public ClearanceRangeDirector(UIDocument uiDoc, ClearanceSettingData clearanceSettingData)
        {
            m_uiDoc = uiDoc;
            m_clearanceSettingData = clearanceSettingData;
        }

        public bool showDialog(IntPtr owner)
        {
            Document doc = m_uiDoc.Document;
            // The hash code keys the per-document room, space and region flags in the setting
            // data. They are read before the dialog and written back after a confirmed close.
            int hash = doc.GetHashCode();
            ClearanceRangeUI window = new ClearanceRangeUI();
            ClearanceRangeVM vm = new ClearanceRangeVM(window, doc, m_clearanceSettingData, m_lastRange, m_dicLinkIdToElementIds != null,
                m_isShowInPlaneView, m_isShowInDialog, m_isDuplicateView, m_clearanceSettingData.GetRoomChecked(hash),
                m_clearanceSettingData.GetSpaceChecked(hash), m_clearanceSettingData.GetRegionChecked(hash));
            if (!DialogHost.ShowDialog(window, vm, owner))
            {
                return false;
            }
            m_lastRange = vm.EnumProperty;
            m_isShowInPlaneView = vm.IsShowInPlaneChecked;
            m_isShowInDialog = vm.IsShowInDialogChecked;
            m_isDuplicateView = vm.IsDuplicateViewChecked;
            m_clearanceSettingData.SetRoomChecked(hash, vm.IsRoomChecked);
            m_clearanceSettingData.SetSpaceChecked(hash, vm.IsSpaceChecked);
            m_clearanceSettingData.SetRegionChecked(hash, vm.IsRegionChecked);
            if (vm.EnumProperty == ClearanceRangeEnum.SelectObjects)
            {
                m_dicLinkIdToElementIds = RangeElements.FromElements(m_uiDoc.Selection.PickObjects(ObjectType.Element).Select(r => doc.GetElement(r)));
            }
            else if (vm.EnumProperty == ClearanceRangeEnum.CurrentView)
            {
                // The current-view range keeps only the elements that
                // RevitCommon.IsRegionObjectForClearanceCheck accepts.
                m_dicLinkIdToElementIds = RangeElements.FromElements(new FilteredElementCollector(doc, doc.ActiveView.Id).WhereElementIsNotElementType().ToElements()
                    .Where(e => RevitCommon.IsRegionObjectForClearanceCheck(e)));
            }
            return true;
        }
    }

    /// <summary>
    /// The grid clearance analysis: where the grid lies (current view, a picked rectangle, the last range)
    /// and the grid size.
    /// </summary>
    public class ClearanceGridRangeDirector
    {
        // In millimetres, as the dialog shows it and the clearance command reads it.
        private static double m_gridSize = 500;
        /// <summary>
        /// Static with m_lastBox, so both survive across instances. LastRange is offered as
        /// preselected only when an earlier rectangle pick left a box.
        /// </summary>
        private static GridRangeOption m_lastOption = GridRangeOption.CurrentView;
        private static BoundingBoxXYZ m_lastBox;
        private readonly UIDocument m_uiDoc;
        private readonly bool m_hasLinks;
        /// <summary>
        /// Results of this instance's latest confirmed showDialog. m_box stays null for
        /// CurrentView.
        /// </summary>
        private GridRangeOption m_option;
        private BoundingBoxXYZ m_box;

        public ClearanceGridRangeDirector(UIDocument uiDoc, bool hasLinks)
        {
            m_uiDoc = uiDoc;
            m_hasLinks = hasLinks;
        }

        public bool showDialog(IntPtr owner)
        {
            ClearanceGridRangeUI window = new ClearanceGridRangeUI();
            // The three flags preselect one option. When the last option was LastRange but no box
            // is stored, none of them is true.
            ClearanceGridRangeVM vm = new ClearanceGridRangeVM(window, m_uiDoc.Document, m_gridSize, m_lastOption == GridRangeOption.CurrentView,
                m_lastOption == GridRangeOption.SelectByRectangle, m_lastOption == GridRangeOption.LastRange && m_lastBox != null);
            if (!DialogHost.ShowDialog(window, vm, owner))
            {
                return false;
            }
            m_gridSize = vm.GridSize;
            // The rectangle choice takes precedence over last range; anything else is treated as
            // CurrentView.
            m_option = vm.IsSelectByRectangleChecked ? GridRangeOption.SelectByRectangle : vm.IsLastRangeChecked ? GridRangeOption.LastRange : GridRangeOption.CurrentView;
            if (m_option == GridRangeOption.SelectByRectangle)
            {
                // The corners are sorted per axis so the box is valid whichever way the rectangle
                // was dragged. For example, a drag from (10,5,0) to (2,8,0) gives Min (2,5,0) and
                // Max (10,8,0).
                PickedBox picked = m_uiDoc.Selection.PickBox(PickBoxStyle.Enclosing);
                m_box = new BoundingBoxXYZ
                {
                    Min = new XYZ(Math.Min(picked.Min.X, picked.Max.X), Math.Min(picked.Min.Y, picked.Max.Y), Math.Min(picked.Min.Z, picked.Max.Z)),
                    Max = new XYZ(Math.Max(picked.Min.X, picked.Max.X), Math.Max(picked.Min.Y, picked.Max.Y), Math.Max(picked.Min.Z, picked.Max.Z)),
                };
                // Kept so a later LastRange can reuse this rectangle.
                m_lastBox = m_box;
            }
            else if (m_option == GridRangeOption.LastRange)
            {
                // The same box object is now shared between this instance and the static field.
                m_box = m_lastBox;
            }
            m_lastOption = m_option;
            return true;
        }

        /// <summary>
        /// The getters report the latest confirmed dialog. GetGridSize reads the static value, so
        /// it is meaningful even before any dialog.
        /// </summary>
        public GridRangeOption GetGridRangeOption()
        {
            return m_option;
        }

        public double GetGridSize()
        {
            return m_gridSize;
        }

        public BoundingBoxXYZ GetRangeBoundingBox()
        {
            return m_box;
        }
    }

    /// <summary>
    /// The clearance report beside Revit: a row per region with its lowest clearance. A double click zooms to
    /// the region through an external event; on closing, the regions are redrawn and their expected heights
    /// stored, through the other two.
    /// </summary>
    public class ClearanceReportDirector
    {
        /// <summary>
        /// Created on the first GetSingleInstance call and kept for the life of the process.
        /// </summary>
        private static ClearanceReportDirector m_instance;
        /// <summary>
        /// The open report window, or null once it has closed.
        /// </summary>
        private ClearanceReportUI m_window;

        public static ClearanceReportDirector GetSingleInstance()
        {
            if (m_instance == null)
            {
                m_instance = new ClearanceReportDirector();
            }
            return m_instance;
        }

        public void ShowModeless(IntPtr owner, UIDocument uiDoc, RevitClashManager clearanceManager, Dictionary<string, Dictionary<string, double>> regions)
        {
            // Closing the previous window runs its Closed handler right away, so its redraw and
            // close events are raised and m_window is cleared before the new report is built.
            if (m_window != null)
            {
                m_window.Close();
            }
            Document doc = uiDoc.Document;
            List<RegionDetailInfo> rows = new List<RegionDetailInfo>();
            foreach (ClearanceData data in clearanceManager.GetClearanceDataBySelectedObjects(doc, regions))
            {
                // A link key that resolves to a RevitLinkInstance means the region is in that
                // link's document; otherwise it is looked up in the host.
                RevitLinkInstance link = doc.GetElement(data.m_linkId) as RevitLinkInstance;
                Element region = (link == null ? doc : link.GetLinkDocument()).GetElement(data.m_objectId);
                // A region that no longer resolves keeps an invalid element id and shows its
                // object id as the name. Rows are numbered from 1 in the order the manager returns
                // the data.
                rows.Add(new RegionDetailInfo
                {
                    RvtLinkId = data.m_linkId, RvtObjectId = data.m_objectId, RvtElementID = region == null ? ElementId.InvalidElementId : region.Id,
                    Column_No = rows.Count + 1, Column_Name = region == null ? data.m_objectId : region.Name, Column_MinHeight = data.m_clearanceHeight,
                });
            }
            // Revit API calls from a modeless window have to go through ExternalEvent. The handler
            // objects are kept here so the lambdas below can set their parameters just before each
            // Raise.
            SectionBoxExecuteEvent sectionBox = new SectionBoxExecuteEvent();
            UpdateRegionExecuteEvent updateRegion = new UpdateRegionExecuteEvent();
            CloseUIExecuteEvent closeUI = new CloseUIExecuteEvent();
            ExternalEvent sectionBoxEvent = ExternalEvent.Create(sectionBox);
            ExternalEvent updateRegionEvent = ExternalEvent.Create(updateRegion);
            ExternalEvent closeUIEvent = ExternalEvent.Create(closeUI);
            m_window = new ClearanceReportUI(rows);
            // Each double click overwrites the handler's parameters and raises the event. Raise
            // only queues the work, which Revit runs later.
            m_window.RowActivated += row =>
            {
                sectionBox.UpdateParameter(uiDoc, null, 0, null, null, null, true, row.RvtElementID);
                sectionBoxEvent.Raise();
            };
            m_window.Closed += (s, e) =>
            {
                Dictionary<string, List<string>> updated = regions.ToDictionary(p => p.Key, p => p.Value.Keys.ToList());
                // Groups rows by link key, then maps each object id to its minimum height; two
                // rows for one object id under the same link would make ToDictionary throw. For
                // example, rows r1 (2.4) and r2 (2.6) of link L give {L: {r1: 2.4, r2: 2.6}}.
                Dictionary<string, Dictionary<string, double>> heights = rows.GroupBy(r => r.RvtLinkId)
                    .ToDictionary(g => g.Key, g => g.ToDictionary(r => r.RvtObjectId, r => r.Column_MinHeight));
                updateRegion.UpdateParameter(uiDoc, clearanceManager, updated, new Dictionary<string, List<string>>(), heights,
                    regions.ToDictionary(p => p.Key, p => new HashSet<string>(p.Value.Keys)));
                updateRegionEvent.Raise();
                closeUI.UpdateParameter(uiDoc, clearanceManager, regions);
                closeUIEvent.Raise();
                // Cleared so a later ShowModeless does not close a window that is already closed.
                m_window = null;
            };
            if (owner != IntPtr.Zero)
            {
                new WindowInteropHelper(m_window).Owner = owner;
            }
            // Show returns at once, and the window stays open beside Revit until it is closed.
            m_window.Show();
        }
    }
}
