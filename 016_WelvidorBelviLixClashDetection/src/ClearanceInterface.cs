/*
 * Runs the clearance-height workflow inside Revit: dialogs for settings, export and grid analysis,
 * keeping coloured regions and height text current as the model changes. ClearanceSettingInner
 * stores per-document settings, which are keyed by the document's hash code, and can rebuild the
 * database. ClearanceExportInner and OutputRegionClearanceResult compute, show and write results.
 * When real-time mode is on, a registered updater, a DocumentChanged handler and an Idling handler
 * work as a pair. The change handler recomputes heights after undo, redo or rollback into
 * m_undoDrawingData, and the idling handler later redraws from it and clears it.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Windows;

using RalreRen;

using System;
using System.Collections.Generic;
using BelviLix.Plugins.Clash.UI;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.UI.Events;
using System.Xml.Serialization;
using System.Linq;

namespace Welvidor.BelviLix.ClashDetection
{

    public partial class ClearanceInterface
    {

        /// <summary>
        /// Ids replayed through the real-time height update when a transaction is rolled back, in
        /// place of the ids carried by the event arguments.
        /// </summary>
        public static List<ElementId> m_lastAddedIds = new List<ElementId>();
        public static List<ElementId> m_lastModofiedIds = new List<ElementId>();
        public static List<ElementId> m_lastDeletedIds = new List<ElementId>();

        /// <summary>
        /// Pending redraw filled by DocumentChanged_API and consumed by OnIdling_API; a new change
        /// event replaces any value that idling has not yet consumed.
        /// </summary>
        public static ClearanceUndoDrawingData m_undoDrawingData = null;
        /// <summary>
        /// Session-wide flags that keep the handlers from being added twice, since each += on a
        /// Revit event adds another call. The second flag is one for all documents, while the
        /// real-time switch is stored per document, so the last document run decides whether the
        /// handlers stay attached.
        /// </summary>
        public static bool BHasSubscribedRevitEvent = false;
        public static bool BHasSubscribedRevitForClash = false;

        private static RevitClashManager  m_clearanceManager;
        /// <summary>
        /// Creates the shared manager on first use and sets the manager's static direct-shape
        /// family name only at that moment; later calls return the same instance.
        /// </summary>
        public static RevitClashManager GetClearanceManager()
        {
            if (m_clearanceManager == null)
            {
                m_clearanceManager = new RevitClashManager();
                RevitClashManager.m_familyNameForDirectShape = 
                    MCClashRes.UI_Other;
            }
            return m_clearanceManager;
        }

        public static void SubscribeRevitEvent(UIDocument uiDoc)
        {
            // DocumentClosing is attached once per session, so each closing document drops its
            // clearance database and its DirectContext3D servers.
            if (!BHasSubscribedRevitEvent)
            {
                uiDoc.Document.Application.DocumentClosing += DocumentClosing_API;
                BHasSubscribedRevitEvent = true;
            }
        }

        private static ClearanceUpdater m_clearanceUpdater = null;
        /// <summary>
        /// Creates the updater once, registers it and its triggers once, and enables it whenever it
        /// is disabled. The triggers are built from the settings present at first registration
        /// only; a later call skips that block, so changed categories or clearance filters don't
        /// reach the triggers.
        /// </summary>
        public static void SubscribeRevitEventForClash(UIDocument uiDoc)
        {
            if (m_clearanceUpdater == null)
            {
                m_clearanceUpdater = new ClearanceUpdater(uiDoc.Document.Application.ActiveAddInId);
            }

            if (m_clearanceUpdater != null)
            {
                if (!UpdaterRegistry.IsUpdaterRegistered(m_clearanceUpdater.GetUpdaterId()))
                {
                    // The second argument marks the updater as optional, so Revit can open
                    // documents that hold its data without the add-in loaded and without raising
                    // an error.
                    UpdaterRegistry.RegisterUpdater(m_clearanceUpdater, true);

                    List<ElementFilter> lstCategoryFilters = new List<ElementFilter>();
                    foreach (BuiltInCategory enumCategory in CategoryManager_Clearance.GetAllAvailableCategorys())
                    {
                        lstCategoryFilters.Add(new ElementCategoryFilter(enumCategory));
                    }
                    lstCategoryFilters.Add(
                        RevitCommon.CreateClearanceElementsFilter(
                           uiDoc.Document,
                           GetClearanceManager().GetClearanceSettingData()
                            ));

                    // An element passes when it is not an element type and is either in one of the
                    // listed categories or matches the clearance-element filter.
                    LogicalOrFilter eleCategoryFilter = new LogicalOrFilter(lstCategoryFilters);
                    LogicalAndFilter elementFilter =
                        new LogicalAndFilter(
                           new ElementIsElementTypeFilter(true),
                            eleCategoryFilter
                            );

                    // Any change, element addition and element deletion are joined into one change
                    // type, so the updater fires on edits, new elements and removals.
                    ChangeType eleCategoryChange = ChangeType.ConcatenateChangeTypes(
                       ChangeType.ConcatenateChangeTypes(
                            Element.GetChangeTypeAny(),
                            Element.GetChangeTypeElementAddition()
                            ),
                            Element.GetChangeTypeElementDeletion()
                        );

                    UpdaterRegistry.AddTrigger(m_clearanceUpdater.GetUpdaterId(),
                        elementFilter, eleCategoryChange);

                    // Toposolids get their own trigger, which is not limited by the element-type
                    // filter above.
                    ElementCategoryFilter categoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_Toposolid);
                    UpdaterRegistry.AddTrigger(m_clearanceUpdater.GetUpdaterId(),
                        categoryFilter, eleCategoryChange);
                }

                if (!UpdaterRegistry.IsUpdaterEnabled(m_clearanceUpdater.GetUpdaterId()))
                {
                    UpdaterRegistry.EnableUpdater(m_clearanceUpdater.GetUpdaterId());
                }

            }

            // These += lines have no guard of their own; callers call this only while
            // BHasSubscribedRevitForClash is false, so each handler stays attached once.
            uiDoc.Document.Application.DocumentChanged += DocumentChanged_API;
            uiDoc.Application.Idling += OnIdling_API;
        }


        public static void UnSubscribeRevitEventForClash(UIDocument uiDoc)
        {

            // The updater is only disabled, not unregistered, so a later subscribe finds it still
            // registered and only enables it again.
            if (m_clearanceUpdater != null)
            {
                UpdaterRegistry.DisableUpdater(m_clearanceUpdater.GetUpdaterId());
            }
            uiDoc.Document.Application.DocumentChanged -= DocumentChanged_API;
            uiDoc.Application.Idling -= OnIdling_API;

        }


        /// <summary>
        /// Redraws outside DocumentChanged, because Revit does not allow a document to be modified
        /// from a DocumentChanged handler, while changes can be made during Idling. When the
        /// document is not initialised or real-time mode is off, the pending data is kept and
        /// checked again on a later idle. When there are no heights, nothing is redrawn, but the
        /// data is still disposed and cleared.
        /// </summary>
        public static void OnIdling_API(object sender, IdlingEventArgs args)
        {
            if (m_undoDrawingData != null)
            {
                Document doc = m_undoDrawingData.CurrentDoc;

                if (GetClearanceManager().IsInitialized(doc) && GetClearanceManager().GetClearanceSettingData().GetRealTimeON(doc.GetHashCode()))
                {
                    Dictionary<string, Dictionary<string, double>> regionClearanceHeight = m_undoDrawingData.RegionClearanceHeight;
                    if (regionClearanceHeight != null && regionClearanceHeight.Count > 0)
                    {
                        GetClearanceManager().UpdateColorRegionAndHeightText(doc,
                            m_undoDrawingData.UpdatedRegions,
                            m_undoDrawingData.DeletedRegions,
                            m_undoDrawingData.RegionClearanceHeight, false);

                    }

                    // The data is disposed only if its type implements IDisposable; clearing the
                    // field afterwards makes each pending redraw run once.
                    IDisposable disposable = m_undoDrawingData as IDisposable;

                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }

                    m_undoDrawingData = null;
                }
             
            }

        }

        /// <summary>
        /// Replays model changes that Revit applied outside the updater's normal path (rollback,
        /// undo, redo) through the real-time height calculation. It stores the results for
        /// OnIdling_API to draw. Other operations are ignored here. Any exception during the replay
        /// is caught and discarded, which leaves the previous pending data in place.
        /// </summary>
        public static void DocumentChanged_API(object sender, DocumentChangedEventArgs args)
        {

            Dictionary<string, Dictionary<string, double>> regionClearanceHeightForAdded = null;

            Dictionary<string, List<string>> _updatedRegions = null;
            Dictionary<string, List<string>> _updatedRegions_Delete = null;
            Dictionary<string, Dictionary<string, double>> _updatedClearanceHeight = null;

            Dictionary<string, List<string>> _updatedRegions_Add = null;
            Dictionary<string, List<string>> _updatedRegions_Update = null;

            Dictionary<string, Dictionary<string, double>> _updatedClearanceHeight_Add = null;

            var doc = args.GetDocument();

            if (doc != null && GetClearanceManager().GetClearanceSettingData().GetRealTimeON(doc.GetHashCode()))
            {
                // A rollback uses the saved static id lists; undo and redo below use the ids Revit
                // reports in the event.
                if (args.Operation == UndoOperation.TransactionRolledBack)
                {
                    try
                    {
                        if (GetClearanceManager().IsInitialized(doc))
                        {

                            _updatedClearanceHeight_Add = new Dictionary<string, Dictionary<string, double>>();

                            _updatedRegions_Add = new Dictionary<string, List<string>>();
                            _updatedRegions_Update = new Dictionary<string, List<string>>();

                            if (GetClearanceManager().GetClearanceSettingData().GetRealTimeON(doc.GetHashCode()))
                            {
                                regionClearanceHeightForAdded = null;
                                // Fills the two region dictionaries and the height dictionary
                                // passed in; the height dictionary goes by ref, so the manager may
                                // replace it.
                                GetClearanceManager().ClashDealRealTime_ClearanceHeight(
                                        doc,
                                        m_lastAddedIds,
                                        m_lastModofiedIds,
                                        m_lastDeletedIds,
                                         false,
                                        _updatedRegions_Add,
                                        _updatedRegions_Update,
                                        ref _updatedClearanceHeight_Add);
                            }
                            else
                            {
                                // With real-time off, only the deleted ids are removed from the
                                // manager's id cache and nothing is recalculated.
                                GetClearanceManager().RemoveEleIdToUnqueIdCache(doc, m_lastDeletedIds);
                            }

                            m_undoDrawingData = new ClearanceUndoDrawingData();
                            m_undoDrawingData.CurrentDoc = doc;
                            // The second dictionary from the calculation is stored as
                            // DeletedRegions, so the idling redraw removes those regions.
                            m_undoDrawingData.UpdatedRegions = _updatedRegions_Add;
                            m_undoDrawingData.DeletedRegions = _updatedRegions_Update;
                            m_undoDrawingData.RegionClearanceHeight = _updatedClearanceHeight_Add;
                        }

                    }
                    catch(Exception)
                    { }
                }
                else if (args.Operation == UndoOperation.TransactionUndone || args.Operation == UndoOperation.TransactionRedone)
                {
                    try
                    {
                        if (GetClearanceManager().IsInitialized(doc))
                        {
                            _updatedClearanceHeight = new Dictionary<string, Dictionary<string, double>>();
                            _updatedRegions = new Dictionary<string, List<string>>();
                            _updatedRegions_Delete = new Dictionary<string, List<string>>();

                            if (GetClearanceManager().GetClearanceSettingData().GetRealTimeON(doc.GetHashCode()))
                            {
                               

                                // Same calculation as the rollback path, fed with the added,
                                // modified and deleted ids from this undo or redo.
                                GetClearanceManager().ClashDealRealTime_ClearanceHeight(
                                    doc,
                                    args.GetAddedElementIds(),
                                    args.GetModifiedElementIds(),
                                    args.GetDeletedElementIds(),
                                     false,
                                    _updatedRegions,
                                    _updatedRegions_Delete,
                                    ref _updatedClearanceHeight);

                            }
                            else
                            {
                                GetClearanceManager().RemoveEleIdToUnqueIdCache(doc,args.GetDeletedElementIds());
                            }

                            m_undoDrawingData = new ClearanceUndoDrawingData();
                            m_undoDrawingData.CurrentDoc = doc;
                            m_undoDrawingData.UpdatedRegions = _updatedRegions;
                            m_undoDrawingData.DeletedRegions = _updatedRegions_Delete;
                            m_undoDrawingData.RegionClearanceHeight = _updatedClearanceHeight;
                          
                        }

                    }
                    catch (Exception)
                    {
                     
                    }
                }
            }

        }

        /// <summary>
        /// Drops the manager's per-document data and all DirectContext3D servers of the closing
        /// document, so nothing refers to it after it closes.
        /// </summary>
        public static void DocumentClosing_API(object sender, DocumentClosingEventArgs args)
        {
            GetClearanceManager().RemoveDatabase(args.Document);
            DirectContext3DServerUtils.UnregisterAllD3DServersInDocument(args.Document, false);
        }



        /// <summary>
        /// Shows the settings dialog and applies the choice. It then attaches or detaches the
        /// real-time handlers to match the document's new real-time state. The ribbon panel stays
        /// disabled while this runs and is enabled again on every path out. Exceptions other than a
        /// cancel are rethrown after the ribbon is restored.
        /// </summary>
        public static void RunClearanceSelection(UIDocument _uidoc)
        {
            SubscribeRevitEvent(_uidoc);
                // Disable ribbon button
                RibbonControl ribbonControl = ComponentManager.Ribbon;

            // ComponentManager.Ribbon can be null when no ribbon is available, so the panel is
            // disabled only when it exists.
            if (ribbonControl != null)
            {
                ribbonControl.IsPanelEnabled = false;
            }

            try
            {
                Document doc = _uidoc.Document;

                // newAdded is true when the document has no stored tree filter yet, that is on
                // first setup; it is passed on as bNeedUpdateLegend so the draw style's sub-schema
                // is set up.
                bool newAdded = true;
                if (GetClearanceManager().GetClearanceSettingData().GetTreeFilterCollector(doc.GetHashCode()) != null)
                {
                    newAdded = false;
                }


                ClearanceSelectionDirector selectionDirector = new ClearanceSelectionDirector(_uidoc,
                    GetClearanceManager().GetClearanceSettingData()
                    );

                IntPtr revitHandle = Process.GetCurrentProcess().MainWindowHandle;
                selectionDirector.showDialog(revitHandle, true);
                UIReturnType type = selectionDirector.m_ReturnType;

                try
                {
                    // ApplySettings rebuilds the database and redraws colour regions now.
                    // ApplySettingsAndExport skips that redraw, because the export below updates
                    // and redraws the regions it selects.
                    if (type == UIReturnType.ApplySettings)
                    {

                        ClearanceSettingInner(_uidoc, selectionDirector.m_treeFilterCollector, selectionDirector.m_clearanceConfigureData,
                                                                selectionDirector.m_IsRealTimeChecked, true, newAdded);// 这里也可能会抛出取消异常
                    }
                    else if (type == UIReturnType.ApplySettingsAndExport)
                    {

                        ClearanceSettingInner(_uidoc, selectionDirector.m_treeFilterCollector, selectionDirector.m_clearanceConfigureData,
                            selectionDirector.m_IsRealTimeChecked, false, newAdded);

                        // Real-time on gives 0, so the export's update flag is false; real-time
                        // off gives 1, so it is true.
                        byte updateIfNeeded = (byte)(selectionDirector.m_IsRealTimeChecked ? 0 : 1);

                        ClearanceExportInner(_uidoc, updateIfNeeded == 1);// 也有可能会取消
                    }

                }
                catch (ProgressCancelException)
                {

                }

                // Runs after a cancel as well, because the cancel exception is caught just above,
                // so the handlers always follow the stored real-time flag.
                if (GetClearanceManager().GetClearanceSettingData().GetRealTimeON(doc.GetHashCode()))
                {
                    if (!BHasSubscribedRevitForClash)
                    {
                        SubscribeRevitEventForClash(_uidoc);
                        BHasSubscribedRevitForClash = true;
                    }
                }
                else
                {
                    if (BHasSubscribedRevitForClash)
                    {
                        UnSubscribeRevitEventForClash(_uidoc);
                        BHasSubscribedRevitForClash = false;
                    }
                }
               
                // Enable ribbon button
                SetRevitRibbonButtonEnable(true);

            }
            catch (Exception)
            {
                SetRevitRibbonButtonEnable(true);
                throw;
            }

        }

        /// <summary>
        /// Runs grid clearance analysis on the active plan view. If no settings exist for the
        /// document, the settings dialog is shown first. If the database is missing while real-time
        /// is on, it is rebuilt. Then the grid range dialog runs and the analysis follows. Any
        /// other view type only shows a message and returns before the ribbon is touched.
        /// </summary>
        public static void RunGridClearanceExport(UIDocument _uidoc)
        {


            if (!(_uidoc.Document.ActiveView is ViewPlan))
            {
                MessageBox.Show(MCClashRes.UI_CurrentViewTypeCheckTips, "BelviLix");
                return;
            }

            SubscribeRevitEvent(_uidoc);
            // Disable ribbon button
            RibbonControl ribbonControl = ComponentManager.Ribbon;
            if (ribbonControl != null)
            {
                ribbonControl.IsPanelEnabled = false;

            }

            try
            {
                Document doc = _uidoc.Document;


                ClearanceConfigureData configureData = GetClearanceManager().GetClearanceSettingData().GetConfigureData(doc.GetHashCode());

                bool newAdded = true;

                try
                {
                    // No stored tree filter means settings were never applied. Cancelling this
                    // dialog sets newAdded to false, which skips both the database rebuild's
                    // colour redraw and the grid analysis.
                    if (GetClearanceManager().GetClearanceSettingData().GetTreeFilterCollector(doc.GetHashCode()) == null)
                    {
                        MessageBox.Show(MCClashRes.UI_ClearanceSetPrompt, "BelviLix");
                        ClearanceSelectionDirector selectionDirector = new ClearanceSelectionDirector(_uidoc,
                                                            GetClearanceManager().GetClearanceSettingData()
                                                            );
                        IntPtr selectionHandle = Process.GetCurrentProcess().MainWindowHandle;
                        selectionDirector.showDialog(selectionHandle, false);
                        UIReturnType proceedReturnType = selectionDirector.m_ReturnType;
                        if (proceedReturnType == UIReturnType.ApplySettings || proceedReturnType == UIReturnType.ApplySettingsAndExport)
                        {
                            // Colour regions are not redrawn here (false) but the legend is
                            // (true), since the grid analysis that follows produces its own
                            // output.
                            ClearanceSettingInner(_uidoc, selectionDirector.m_treeFilterCollector, selectionDirector.m_clearanceConfigureData,
                                                                    selectionDirector.m_IsRealTimeChecked, false, true);
                        }
                        else
                        {
                            newAdded = false;
                        }
                    }


                    ClearanceSettingData settingData = GetClearanceManager().GetClearanceSettingData();
                    // Settings can exist while the database is not built, for example after
                    // RemoveDatabase on a cancel. In that case it is rebuilt here before grid
                    // analysis. The rebuild and colour region redraw run only when grid analysis
                    // follows, that is when newAdded is true.
                    if (!GetClearanceManager().IsInitialized(doc)
                        && settingData.GetRealTimeON(doc.GetHashCode()))
                    {
                        int docId = doc.GetHashCode();
                        // When the settings dialog was cancelled, newAdded is false, so the
                        // rebuild happens without a colour redraw.
                        bool bNeedUpdateColorRegion = newAdded ? true : false;
                        ClearanceSettingInner(_uidoc, settingData.GetTreeFilterCollector(docId),
                                                                settingData.GetConfigureData(docId), settingData.GetRealTimeON(docId), bNeedUpdateColorRegion, false);
                    }

                    if (newAdded)
                    {
                        // A non-empty list from the manager marks that link files exist, which the
                        // range dialog is told about.
                        List<BoundingBoxXYZ> boundingList = GetClearanceManager().GetGridRangeBoundingBoxList();
                        bool hasLinks = boundingList.Count > 0 ? true : false;//是否存在link文件

                        ClearanceGridRangeDirector rangeDirector = new ClearanceGridRangeDirector(_uidoc, hasLinks);

                        IntPtr revitHandle = Process.GetCurrentProcess().MainWindowHandle;
                        bool dialogRes = rangeDirector.showDialog(revitHandle);
                        if (dialogRes)
                        {
                            ClearanceProgressShow clearanceShow = new ClearanceProgressShow(MCClashRes.Progress_DetectionFormat,
                                MCClashRes.Progress_GridClearanceDetectionCaption);
                            // The progress display is handed to the manager before ProgressStart,
                            // so the analysis can report and raise ProgressCancelException.
                            GetClearanceManager().SetProgressOperation(clearanceShow);
                            ProgressManager.GetInstance().ProgressStart();

                            GridRangeOption gridRangeOption = rangeDirector.GetGridRangeOption();

                            double gridSize = rangeDirector.GetGridSize();
                            // The dialog size is in millimetres and Revit works in feet, so
                            // dividing by 304.8 converts it: 1000 mm becomes about 3.281 ft.
                            gridSize = gridSize / 304.8;
                            BoundingBoxXYZ diyBoundingBox = rangeDirector.GetRangeBoundingBox();

                            var clearanceView = ZenvaTo.ClearanceDrawInterface.ActivateOrCreateViewForGridClearance(_uidoc,MCClashRes.GridClearanceViewSuffix, true);

                            GetClearanceManager().GridClearanceHeightAnalysis(_uidoc, gridRangeOption, gridSize, diyBoundingBox, false);
                            ProgressManager.GetInstance().ProgressClose();
                        }
                    }
                }
                catch (ProgressCancelException)
                {
                    // A cancel only detaches the progress display from the manager; the
                    // subscription sync and ribbon re-enable below still run.
                    GetClearanceManager().SetProgressOperation(null);
                }

                if (GetClearanceManager().GetClearanceSettingData().GetRealTimeON(doc.GetHashCode()))
                {
                    if (!BHasSubscribedRevitForClash)
                    {
                        SubscribeRevitEventForClash(_uidoc);
                        BHasSubscribedRevitForClash = true;
                    }
                }
                else
                {
                    if (BHasSubscribedRevitForClash)
                    {
                        UnSubscribeRevitEventForClash(_uidoc);
                        BHasSubscribedRevitForClash = false;
                    }
                }
                // Enable ribbon button
                SetRevitRibbonButtonEnable(true);

            }
            catch(Exception e)
            {
                SetRevitRibbonButtonEnable(true);
                throw e;
            }


        }

        /// <summary>
        /// Passes straight through to the manager's per-document initialised check.
        /// </summary>
        public static bool IsInitialized(Document _doc)
        {

            return GetClearanceManager().IsInitialized(_doc);
        }


        /// <summary>
        /// Builds the document's clearance database with its existing settings. The configure-data
        /// lookup comes before the update and its result is not used here. The method returns true
        /// in every case, whatever the update does.
        /// </summary>
        public static bool Initialize(UIDocument _uidoc)
        {

            Document doc = _uidoc.Document;

            GetClearanceManager().GetClearanceSettingData().GetConfigureData(doc.GetHashCode());
            GetClearanceManager().UpdateDatabaseWithoutSetting_Clearance(_uidoc, true);

            return true;
        }



        /// <summary>
        /// Enables or disables the whole ribbon panel area; nothing happens when no ribbon is
        /// available.
        /// </summary>
        private static void SetRevitRibbonButtonEnable(bool bEnable)
        {
            RibbonControl ribbonControl = ComponentManager.Ribbon;
            if (ribbonControl != null)
            {
                ribbonControl.IsPanelEnabled = bEnable;
            }
        }

        /// <summary>
        /// Stores the new tree filter, real-time flag and configure data for the document and sets
        /// up the draw style. When bNeedUpdateColorRegion is set, it also rebuilds the clearance
        /// database and redraws all colour regions. Order matters: the old configure data is read
        /// before the new one is stored, so the colour comparison sees a real difference. A cancel
        /// during the rebuild removes the database and rethrows. The stored settings stay, which is
        /// the state RunGridClearanceExport checks for.
        /// </summary>
        private static void ClearanceSettingInner(
            UIDocument _uidoc,
            TreeFilterCollector newTreeFilterCollector,
            ClearanceConfigureData newClearanceConfigData,
            bool newBRealTime,
            bool bNeedUpdateColorRegion,
            bool bNeedUpdateLegend
            )
        {
            Document doc = _uidoc.Document;
            ClearanceSettingData clearanceSettingData = GetClearanceManager().GetClearanceSettingData();
            int docId = doc.GetHashCode();
            // clearance item in tree
            clearanceSettingData.SetTreeFilterCollector(newTreeFilterCollector, docId);

            clearanceSettingData.SetRealTimeON(docId, newBRealTime);
            // Still the previous configure data at this point, because SetConfigureData runs
            // further down.
            ClearanceConfigureData configureData = clearanceSettingData.GetConfigureData(docId);

            // configure data in setting dialog

            if (newClearanceConfigData == null)
            {
                // With no new configure data from the dialog, the draw style is set up again from
                // the stored colours, with sub-schema set up forced on.
                ZenvaTo.ClearanceDrawInterface.InitClearanceDrawStyleInTransaction(doc,
                    configureData.m_colorRegionValues, true);
            }
            else
            {
                bool sameColorRegion = newClearanceConfigData.IsSameColorRegionData(configureData);

                byte bNeedInitSubSchema;
                // The sub-schema is set up again when a legend update is asked for or the colour
                // bands changed; unchanged colours without a legend request reuse it.
                if (bNeedUpdateLegend || !sameColorRegion)
                {
                    bNeedInitSubSchema = 1;
                }
                else
                {
                    bNeedInitSubSchema = 0;
                }

                ZenvaTo.ClearanceDrawInterface.InitClearanceDrawStyleInTransaction(doc,
                  newClearanceConfigData.m_colorRegionValues, bNeedInitSubSchema == 1 ? true : false);
            }


            if (newClearanceConfigData != null)
            {
                clearanceSettingData.SetConfigureData(docId, newClearanceConfigData);
            }


            if (bNeedUpdateColorRegion)
            {
                InitializeProgressShow initShow = new InitializeProgressShow(MCClashRes.Progress_DetectionFormat,
                    MCClashRes.Progress_ClearanceDetectionCaption);
                GetClearanceManager().SetProgressOperation(initShow);
                try
                {

                    Dictionary<string, List<string>> _deleted_Regions = new Dictionary<string, List<string>>();
                    Dictionary<string, List<string>> _updated_Regions = new Dictionary<string, List<string>>();
                    Dictionary<string, List<string>> _new_regionsSlabs = new Dictionary<string, List<string>>();
                    Dictionary<string, Dictionary<string, double>> _updated_ClearanceHeights = null;
                    Dictionary<string, HashSet<string>> _invalid_Regions = new Dictionary<string, HashSet<string>>();

                    // A null link map means the whole document is processed rather than a
                    // selection; the height dictionary starts null and is filled through ref.
                    GetClearanceManager().UpdateDatabase_ClearanceHeight(_uidoc, null, false, _updated_Regions,
                                                _new_regionsSlabs, _deleted_Regions, ref _updated_ClearanceHeights, _invalid_Regions);
                    GetClearanceManager().UpdateColorRegionAndHeightText(doc, _new_regionsSlabs,
                                                 _deleted_Regions, _updated_ClearanceHeights, true);

                }
                catch (ProgressCancelException pe)
                {
                    // Removing the database after a cancel leaves the document uninitialised, so
                    // the next run rebuilds it instead of using partial results.
                    GetClearanceManager().RemoveDatabase(doc);
                    GetClearanceManager().SetProgressOperation(null);
                    throw pe;
                }
                catch (Exception)
                {
                }
                // Runs after success or after a swallowed non-cancel exception; the cancel path
                // clears the progress display itself before rethrowing.
                GetClearanceManager().SetProgressOperation(null);
            }

        }

        /// <summary>
        /// Passes the selected regions and expected heights from ClearanceExportInner to
        /// OutputRegionClearanceResult; the writer clears it in its finally block.
        /// </summary>
        private static Dictionary<string, Dictionary<string, double>> selectedRegionsForOutputClearanceResult = null;
        /// <summary>
        /// Shows the range dialog, updates the database for the selected links and elements,
        /// redraws regions and reports invalid regions. When the dialog asks for it, it builds the
        /// per-region expected heights, shows the modeless report and writes the text output. A
        /// cancel during the update clears the progress display and rethrows, which skips
        /// everything after it.
        /// </summary>
        private static void ClearanceExportInner(UIDocument _uidoc, bool updateDatabase)
        {

          
            Document doc = _uidoc.Document;

            // This is to select file type and filepath
            IntPtr revitHandle = Process.GetCurrentProcess().MainWindowHandle;
            ClearanceRangeDirector rangeDirector = new ClearanceRangeDirector(_uidoc, GetClearanceManager().GetClearanceSettingData());
            bool dialogRes = rangeDirector.showDialog(revitHandle);

            if (dialogRes)
            {
                Dictionary<string, HashSet<string>> _linkIdToElementIds = rangeDirector.m_dicLinkIdToElementIds;
           
                // A duplicate view is activated or created only when results go into a plan view
                // and the active view's name does not already contain the clearance suffix.
                if (ClearanceRangeDirector.m_isShowInPlaneView && ClearanceRangeDirector.m_isDuplicateView)
                {
                    string sClearanceViewSuffix = MCClashRes.ClearanceViewSuffix;
                    if (!doc.ActiveView.Name.Contains(sClearanceViewSuffix))
                    {
                        ZenvaTo.ClearanceDrawInterface.ActivateOrCreateViewForClearance(_uidoc, sClearanceViewSuffix, true);
                    }
                }

                Dictionary<string, HashSet<string>> _invalid_Regions = new Dictionary<string, HashSet<string>>();

                ClearanceProgressShow clearanceShow = new ClearanceProgressShow(MCClashRes.Progress_DetectionFormat,
                    MCClashRes.Progress_ClearanceDetectionCaption);

                GetClearanceManager().SetProgressOperation(clearanceShow);

                // Starts as the dialog's selection and is replaced by the manager's regrouping
                // after the update. If a non-cancel exception occurs before that, the raw
                // selection is used for the report.
                Dictionary<string, HashSet<string>> _linkToSlabRegions = _linkIdToElementIds;

                try
                {
                    Dictionary<string, List<string>> _updated_Regions = new Dictionary<string, List<string>>();
                    Dictionary<string, List<string>> _deleted_Regions = new Dictionary<string, List<string>>();
                    Dictionary<string, List<string>>  _new_regionsSlabs = new Dictionary<string, List<string>>();
                    Dictionary<string, Dictionary<string, double>> _updated_ClearanceHeights = null; 
                   
                    GetClearanceManager().UpdateDatabase_ClearanceHeight(_uidoc, _linkIdToElementIds, false,
                        _updated_Regions, _new_regionsSlabs, _deleted_Regions,ref _updated_ClearanceHeights, _invalid_Regions);

                    _linkToSlabRegions = GetClearanceManager().GetClearanceRegionGroups(doc, _linkIdToElementIds);
                    GetClearanceManager().UpdateColorRegionAndHeightText(doc, _new_regionsSlabs, _deleted_Regions,
                        _updated_ClearanceHeights, true);
                    // Colour regions and height text are created only when the dialog chose
                    // plan-view display; the update call above runs either way.
                    if(ClearanceRangeDirector.m_isShowInPlaneView)
                    {
                        GetClearanceManager().CreateColorRegionAndHeightText(doc, _linkToSlabRegions, _updated_ClearanceHeights,
                            MCClashRes.UI_Slab, MCClashRes.UI_Region, true);
                    }
                }
                catch (ProgressCancelException pce)
                {
                    GetClearanceManager().SetProgressOperation(null);
                    throw pce;
                }
                catch (System.Exception ex)
                {
                    ex.Message.ToString();
                }

                // Sleep for more than 1 sec.
                int beginTickCount = Module1.GetTickCount();
                // Keeps processing Windows Forms messages with Application.DoEvents until 1500
                // ticks have passed since beginTickCount, so the progress display stays responsive
                // before it is detached.
                if (Module1.GetTickCount() - beginTickCount < 1500)
                    do
                    {
                        Application.DoEvents();
                    } while (Module1.GetTickCount() - beginTickCount < 1500);

                GetClearanceManager().SetProgressOperation(null);


                // Invalid regions are listed by the document name returned for each; regions that
                // cannot be resolved are left out, and the message shows only if at least one name
                // was found.
                if (_invalid_Regions.Count != 0)
                {
                    string invalidSlabsString = "";

                    foreach (var iContent in _invalid_Regions)
                    {
                        foreach(var eSlabId in iContent.Value)
                        {
                            string cLinkName = string.Empty;
                            Autodesk.Revit.DB.ElementId cSlabId = null;
                            string sDocName = null;
                            XYZ xyz = null;
                            XYZ xyz2 = null;
                            if (RalreRen.ClearanceInteractionManager.GetRegionElementPPs(
                                _uidoc.Document, iContent.Key, eSlabId,ref cLinkName,ref cSlabId,ref sDocName, ref xyz,
                                ref xyz2, MCClashRes.UI_Slab, MCClashRes.UI_Region))
                            {
                                invalidSlabsString = invalidSlabsString + "\n ";
                                invalidSlabsString = invalidSlabsString + sDocName;
                            }

                        }
                    }

                    if (!String.IsNullOrEmpty(invalidSlabsString))
                    {
                        invalidSlabsString = MCClashRes.UI_InvalidRegion + invalidSlabsString;

                        MessageBox.Show(invalidSlabsString, "BelviLix");
                    }
                    
                }


                // Show result window
                if (_linkToSlabRegions != null && ClearanceRangeDirector.m_isShowInDialog)
                {

                    // Document-wide expected height, used for a region when the manager has no
                    // height of its own for it.
                    double minheight = GetClearanceManager().GetClearanceSettingData()
                            .GetConfigureData(doc.GetHashCode()).m_expectedClearHeight;

                    Dictionary<string, Dictionary<string, double>> _exportSlabDetails = new Dictionary<string, Dictionary<string, double>>();
                    // Builds link id → (region id → expected height) for every selected region
                    // that is not invalid. For example, a region whose own lookup fails gets the
                    // document value minheight.
                    foreach (var linkSlabs in _linkToSlabRegions)
                    {
                        string linkId = linkSlabs.Key;
                        Dictionary<string, double> slabDetails  =   new Dictionary<string, double>();
                        _exportSlabDetails.Add(linkId, slabDetails);
                        HashSet<string> invalidSlabsInlink = null;
                        _invalid_Regions.TryGetValue(linkId, out invalidSlabsInlink);
                       
                        foreach (var slabInLink in linkSlabs.Value)
                        {
                            if (invalidSlabsInlink != null)
                            {
                                if (invalidSlabsInlink.Contains(slabInLink))
                                    continue;
                            }

                            double minHeightForSlab = minheight;
                            // GetExpectedHeight may overwrite the value through ref even when it
                            // fails, so the default is set again on failure.
                            if (!GetClearanceManager().GetExpectedHeight(doc, linkId, slabInLink, ref minHeightForSlab))
                            {
                                minHeightForSlab = minheight;
                            }
                            slabDetails.Add(slabInLink, minHeightForSlab);
                        }
                    }

                    // Stored before the report opens so OutputRegionClearanceResult, called right
                    // after, can read it.
                    selectedRegionsForOutputClearanceResult = _exportSlabDetails;


                    global::BelviLix.Plugins.Clash.UI.ClearanceReportDirector.GetSingleInstance().ShowModeless(revitHandle, _uidoc, GetClearanceManager(), _exportSlabDetails);
                    OutputRegionClearanceResult(_uidoc);

                }

            }
        }

        /// <summary>
        /// Writes a plain-text clearance report. It opens with a header of three configuration
        /// heights, then for each region lists the region, its virtual sub-regions and the elements
        /// that limit its clearance. Lengths are converted from feet to millimetres and rounded to
        /// one decimal. Any exception ends the writing quietly. The finally block clears the shared
        /// selection and closes the file even on the early returns.
        /// </summary>
        private static void OutputRegionClearanceResult(UIDocument _uidoc)
        {
          

            FileStream fsWriteStream = null;
            try
            {
                // Selected rooms and clearance result for these rooms
                var exportRegions = selectedRegionsForOutputClearanceResult;
                if (exportRegions == null)
                    return;
                // This is to select file type and filepath
                fsWriteStream = CreateOutputFile(_uidoc);
                // No file stream means no path was chosen or the file could not be created; the
                // return still runs the finally block.
                if (fsWriteStream == null)
                    return;
                UTF8Encoding UTF8Encoding = new UTF8Encoding(true);

                RevitClashManager clashManager = GetClearanceManager();
                ClearanceConfigureData configureData = clashManager.GetClearanceSettingData().GetConfigureData(_uidoc.Document.GetHashCode());
                // 0.5 ft × 304.8 = 152.4 mm, then rounded to one decimal.
                double ignoreHeight = System.Math.Round(configureData.m_ignoreHeightForClearance * 304.8, 1);
                string ignoreHeightString = ignoreHeight.ToString();

                double highestHeight = System.Math.Round(configureData.m_highestRiseFloor * 304.8, 1);
                string highestHeightString = highestHeight.ToString();

                double lowestHeight = System.Math.Round(configureData.m_lowestFallFloor * 304.8, 1);
                string lowestHeightString = lowestHeight.ToString();

                // Write some configure data to file
                string beginLinePara = "---------------------------------------------------------------------------------------------------------------------------------------\r\n";
                string blankString = "    ";
                OutputText(fsWriteStream, UTF8Encoding, beginLinePara);
                OutputText(fsWriteStream, UTF8Encoding, "Some configure data: \r\n");
                OutputText(fsWriteStream, UTF8Encoding, blankString + "Ignore height: " + ignoreHeightString + blankString);
                OutputText(fsWriteStream, UTF8Encoding, "Highest Rise Floor: " + highestHeightString + blankString);
                OutputText(fsWriteStream, UTF8Encoding, "Lowest Fall Floor: " + lowestHeightString + blankString);
                OutputText(fsWriteStream, UTF8Encoding, "\r\n");
                OutputText(fsWriteStream, UTF8Encoding, beginLinePara);
                OutputText(fsWriteStream, UTF8Encoding, "\r\n");
                // Keys are link id and object id concatenated, so each region is written at most
                // once even though it appears again in the inner scan.
                List<string> exportIds = new List<string>();
                int objectNumber = 0;
                List<ClearanceData> clearanceList = clashManager.GetClearanceDataBySelectedObjects(_uidoc.Document, exportRegions);
                foreach (var item in clearanceList)
                {

                    string linkId = item.m_linkId;
                    string objectId = item.m_objectId;
                    if (exportIds.Contains(linkId + objectId))
                        continue;
                    // Virtual elements are never numbered on their own; they are written only
                    // under a real region whose id their id contains.
                    if (ZenvaTo.ClearanceVirtualInterface.IsVirtualElement(objectId))
                        continue;

                    objectNumber++;

                    List<ClearanceData> virtualSlabSubFaceInfo = new List<ClearanceData>();
                    virtualSlabSubFaceInfo.Add(item);
                    exportIds.Add(linkId + objectId);

                    // Collects each not-yet-written virtual item whose id contains the current
                    // region's id, so it is written as a sub-entry of that region.
                    foreach (ClearanceData virtualItem in clearanceList)
                    {
                        string virtualLinkId = virtualItem.m_linkId;
                        string virtualObj = virtualItem.m_objectId;

                        if (exportIds.Contains(virtualLinkId + virtualObj))
                            continue;

                        if (!ZenvaTo.ClearanceVirtualInterface.IsVirtualElement(virtualObj))
                            continue;
                        if (!virtualObj.Contains(objectId))
                            continue;

                        virtualSlabSubFaceInfo.Add(virtualItem);
                        exportIds.Add(virtualLinkId + virtualObj);

                    }

                    // Item 0 is the real region, numbered like "3"; virtual sub-entries follow as
                    // "3-1", "3-2" and so on. An entry that cannot be resolved is skipped, but its
                    // index still counts.
                    for (int i = 0; i < virtualSlabSubFaceInfo.Count; i++)
                    {
                        ClearanceData currentItem = virtualSlabSubFaceInfo[i];
                        string slabName = null;
                        XYZ startLocation = null;
                        XYZ endLocation = null;
                        string linkName = string.Empty;
                        Autodesk.Revit.DB.ElementId elementId = null;
                        if (!RalreRen.ClearanceInteractionManager.GetRegionElementPPs(_uidoc.Document, currentItem.m_linkId, currentItem.m_objectId,
                            ref linkName, ref elementId,
                            ref slabName, ref startLocation, ref endLocation, MCClashRes.UI_Slab, MCClashRes.UI_Region))
                        {
                            continue;
                        }


                        // The expected height from the selection overrides the value held in the
                        // clearance data when the selection has one for this link and region.
                        if (exportRegions.ContainsKey(currentItem.m_linkId))
                        {
                            Dictionary<string, double> slabHeights = null;
                            if (exportRegions.TryGetValue(currentItem.m_linkId, out slabHeights))
                            {
                                double tempExpectedHeight = 0;
                                if (slabHeights.TryGetValue(currentItem.m_objectId, out tempExpectedHeight))
                                {

                                    currentItem.m_expectedHeight = tempExpectedHeight;
                                }
                            }
                        }

                        string objectNumberString = string.Empty;
                        if (i == 0)
                        {
                            objectNumberString = objectNumber.ToString();
                        }
                        else
                        {
                            objectNumberString = objectNumber.ToString() + "-" + i;
                        }

                        string name = slabName;

                       double  clearance = System.Math.Round(currentItem.m_clearanceHeight * 304.8, 1);
                        string clearanceString = clearance.ToString();
                        // A whole-cut real region shows a backslash instead of a height; virtual
                        // sub-entries always show their number.
                        if (i == 0 && currentItem.m_bWholeCut)
                        {
                            clearanceString = "\\";
                        }

                        double expected = System.Math.Round(currentItem.m_expectedHeight * 304.8, 1);
                        string expectedString = expected.ToString();
                        OutputText(fsWriteStream, UTF8Encoding, beginLinePara);
                        OutputText(fsWriteStream, UTF8Encoding, "Number: " + objectNumberString + blankString);
                        OutputText(fsWriteStream, UTF8Encoding, "Name: " + name + blankString);
                        OutputText(fsWriteStream, UTF8Encoding, "Document Name: " + linkName + blankString);
                        OutputText(fsWriteStream, UTF8Encoding, "Element Id: " + elementId + blankString);
                        OutputText(fsWriteStream, UTF8Encoding, "Clearance Height: " + clearanceString + blankString);
                        OutputText(fsWriteStream, UTF8Encoding, "Expected Height: " + expectedString + blankString);
                        OutputText(fsWriteStream, UTF8Encoding, "\r\n");
                        OutputText(fsWriteStream, UTF8Encoding, beginLinePara);

                        // Each limiting element becomes a height paired with its text lines, so
                        // the list can be sorted by ElementInfoPairComparer before writing.
                        List<KeyValuePair<double, List<string>>> goToElementInfoList = new List<KeyValuePair<double, List<string>>>();
                        foreach (var outterItems in currentItem.m_elements)
                        {
                            string checkLinkId = outterItems.Key;
                            foreach (var innerItem in outterItems.Value)
                            {
                                string checkElementId = innerItem.Key;
                                string checkElementName = null;
                                string linkDocName = string.Empty;
                                Autodesk.Revit.DB.ElementId checkEleId = null;
                                // Elements whose name, document and id cannot be resolved are left
                                // out of the report.
                                if (!RalreRen.ClearanceInteractionManager.GetCheckElementPPs(_uidoc.Document, checkLinkId, checkElementId,
                                     ref linkDocName,ref checkEleId, ref checkElementName))
                                {
                                    continue;
                                }
                                double intersectHeight = System.Math.Round(innerItem.Value * 304.8, 1);
                                string intersectString = intersectHeight.ToString();
                                List<string> strInfoList = new List<string>();
                                strInfoList.Add("Name: " + checkElementName + blankString);
                                strInfoList.Add("Document Name: " +linkDocName+blankString);
                                  strInfoList.Add("Element Id: " + checkEleId+blankString);
                                strInfoList.Add("Clearance Height: " + intersectString+blankString);
                                strInfoList.Add("\r\n");

                                goToElementInfoList.Add(new KeyValuePair<double, List<string>>(intersectHeight, strInfoList));
                            }
                        }

                        goToElementInfoList.Sort(new ElementInfoPairComparer());

                        // Indexes start at 1 and follow the sorted order, not the order in the
                        // clearance data.
                        int index = 0;
                        foreach (KeyValuePair<double, List<string>> iter in goToElementInfoList)
                        {
                            index++;
                            OutputText(fsWriteStream, UTF8Encoding, blankString + "Index: " + index + blankString);


                            foreach (string str in iter.Value)
                            {
                                OutputText(fsWriteStream, UTF8Encoding, str);
                            }



                        }
                        OutputText(fsWriteStream, UTF8Encoding, "\r\n");
                    }
                }


            }
            catch (Exception)
            {
            }
            finally
            {
                // Cleared whatever the outcome, so a later export never writes a stale selection.
                selectedRegionsForOutputClearanceResult = null;
                if (fsWriteStream != null)
                {
                    fsWriteStream.Flush();
                    fsWriteStream.Close();
                }

            }

        }


        /// <summary>
        /// Encodes one string as UTF-8 and appends it at the stream's current position; callers add
        /// their own separators and line breaks.
        /// </summary>
        private static void OutputText(FileStream fsWriteStream, UTF8Encoding utf8Encodeing, string textString)
        {

            byte[] encode = utf8Encodeing.GetBytes(textString);
            fsWriteStream.Write(encode, 0, encode.Length);

        }



    }



}
