/*
 * Adds symbols at pipe elbow fittings in Revit floor plan views. BendSymbolBase loads and saves
 * the symbol settings in a named DataStorage element and builds the view rows shown in the dialog.
 * AddBendSymbols either shows the dialog or, without UI, uses the views saved as checked. It then
 * creates or updates the line style and runs HeightDifferenceSymbolManager over the elbows of each
 * chosen view inside one transaction group. All steps share symbolSettings, which is replaced as a
 * whole from dialog state. InitSettings must run first because GetViewData and the dialog read
 * symbolSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Features;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features.Piping;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;
using Welvidor.RevitAPI.Geometry;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.Features.Piping
{
    /// <summary>
    /// Holds the current settings and the shared helpers for loading, saving and listing views;
    /// subclasses decide which views count as floors.
    /// </summary>
    public abstract class BendSymbolBase : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Decides in Do whether the dialog is shown or the saved view selection is used.
        /// </summary>
        protected bool showUi;
        /// <summary>
        /// Null until InitSettings runs, which GetViewData guards against. Elsewhere it is replaced
        /// with a new instance, except that CreateLineStyle writes LineStyleUId in place.
        /// </summary>
        protected BendSymbolSettings symbolSettings;

        public BendSymbolBase(UIApplication uiApp, bool showUi) : base(uiApp) { this.showUi = showUi; }

        /// <summary>
        /// Resets symbolSettings to defaults before reading, so it is non-null even when false is
        /// returned because no storage exists. Each key falls back to its default when missing or
        /// empty, and the final settings are rebuilt from the gathered values.
        /// </summary>
        protected bool InitSettings()
        {
            // automatic settings load
            MTrace.WriteLine(MTrace.Note, "Start load settings");
            symbolSettings = new BendSymbolSettings();
            CRevElementSettings revSettings = null;
            var schemaGuid = CRevElementSettings.schemaId();
            // Uses the same schema and storage name as SaveSettings, so the two round-trip the
            // same keys.
            var dataStorage = RevitAPI.Element.ElementIter.DataStorageByName(Document, schemaGuid, DataStorageNames.PipeBendSymbolCreationSettings);
            if (dataStorage != null) revSettings = new CRevElementSettings(dataStorage);
            if (revSettings == null) return false; // No settings

            var uid = revSettings.value(BSDialogSettings.LineStyleUId.ToString());
            if (!string.IsNullOrEmpty(uid)) symbolSettings.LineStyleUId = uid;
            double tmp = 0;
            int lineWeight = symbolSettings.LineWeight;
            // Numbers are stored as doubles (see SaveSettings) and truncated by the int cast, so a
            // stored 2.0 gives line weight 2.
            if (revSettings.tryGetValue(BSDialogSettings.LineWeight.ToString(), ref tmp)) lineWeight = (int)tmp;
            tmp = 0;
            int pipeUpdate = symbolSettings.UpdateSettings;
            if (revSettings.tryGetValue(BSDialogSettings.UpdateSettings.ToString(), ref tmp)) pipeUpdate = (int)tmp;
            uid = revSettings.value(BSDialogSettings.IsPinSymbol.ToString());
            var isPinSymbol = symbolSettings.IsPinSymbol;
            // The flag is stored as bool.ToString(). The comparison is exact and case-sensitive,
            // so only "True" gives true and any other non-empty text gives false.
            if (!string.IsNullOrEmpty(uid))
            {
                if (uid == bool.TrueString) isPinSymbol = true;
                else isPinSymbol = false;
            }
            uid = revSettings.value(BSDialogSettings.SymbolDiameter.ToString());
            var diameterId = symbolSettings.Diameters;
            // Diameters are stored as comma-joined "[key: value]" entries, the format SaveSettings
            // writes.
            if (!string.IsNullOrEmpty(uid)) diameterId = BendSymbolSettings.ParseFormattedString(uid);
            uid = revSettings.value(BSDialogSettings.SelectedViews.ToString());
            var viewIds = symbolSettings.ViewUIds;
            // Views are stored as comma-joined UniqueIds; an empty stored string keeps the default
            // list.
            if (!string.IsNullOrEmpty(uid)) viewIds = uid.Split(',');

            symbolSettings = new BendSymbolSettings(symbolSettings.LineStyleUId, lineWeight, isPinSymbol,
                                                    pipeUpdate, diameterId, viewIds);
            MTrace.WriteLine(MTrace.Note, "End load settings");
            return true;
        }

        /// <summary>
        /// Writes every key in the format InitSettings reads, inside its own transaction. It
        /// creates the storage element on first save. For example, diameters {0: 50, 100: 30} are
        /// written as "[0: 50],[100: 30]".
        /// </summary>
        protected void SaveSettings()
        {
            MTrace.WriteLine(MTrace.Note, "Start save settings");

            var name = CRevString.localStr(75714, "Save Bend Symbols");
            // Creating storage and setting values change the document, so they need an open
            // transaction.
            using (var trans = new Transaction(Document, name))
            {
                trans.Start();
                var schemaGuid = CRevElementSettings.schemaId();
                var dataStorage = RevitAPI.Element.ElementIter.DataStorageByName(Document, schemaGuid, DataStorageNames.PipeBendSymbolCreationSettings);
                if (dataStorage == null)
                    dataStorage = DataStorageNames.Create(Document, DataStorageNames.PipeBendSymbolCreationSettings);

                var revSettings = new CRevElementSettings(dataStorage);
                revSettings.setValue(BSDialogSettings.LineStyleUId.ToString(), symbolSettings.LineStyleUId);
                revSettings.setValue(BSDialogSettings.LineWeight.ToString(), (double)symbolSettings.LineWeight);
                revSettings.setValue(BSDialogSettings.IsPinSymbol.ToString(), symbolSettings.IsPinSymbol.ToString());
                revSettings.setValue(BSDialogSettings.UpdateSettings.ToString(), (double)symbolSettings.UpdateSettings);
                revSettings.setValue(BSDialogSettings.SymbolDiameter.ToString(),
                    string.Join(",", symbolSettings.Diameters.Select(t => string.Format("[{0}: {1}]", t.Key, t.Value))));
                revSettings.setValue(BSDialogSettings.SelectedViews.ToString(),
                    string.Join(",", symbolSettings.ViewUIds));
                // The written values only reach the document through the commit of this
                // transaction.
                revSettings.saveWithoutCommit();
                trans.Commit();
            }
            MTrace.WriteLine(MTrace.Note, "End save settings");
        }
        /// <summary>
        /// Views offered in the list; in AddBendSymbols these are also the views cleared on a full
        /// update.
        /// </summary>
        protected abstract IList<View> FetchFloors();

        /// <summary>
        /// Collects the id of every view placed on any sheet. Invalid ids are skipped, and the set
        /// gives fast Contains checks in GetViewData.
        /// </summary>
        private ICollection<ElementId> FetchFloorsOnSheets()
        {
            var sheets = ElementIter.ViewInstances(Document, BuiltInCategory.OST_Sheets, ViewType.DrawingSheet);
            var floorIds = new HashSet<ElementId>();
            foreach (var sheetObj in sheets)
            {
                var sheet = (ViewSheet)sheetObj;
                foreach (var placedView in sheet.GetAllPlacedViews())
                {
                    if (placedView != ElementId.InvalidElementId)
                        floorIds.Add(placedView);
                }
            }
            return floorIds;
        }

        /// <summary>
        /// Builds one row per floor view, flagged by whether it sits on a sheet, and sorts the rows
        /// by level elevation. OfType also drops null entries.
        /// </summary>
        protected List<ViewDataVM> FetchFloorsList()
        {
            var floorsHashSet = FetchFloorsOnSheets();
            var floorPlanViews = FetchFloors();
            var views = floorPlanViews.OfType<View>()
                     .Select(v => GetViewData(v, floorsHashSet))
                     .ToList();

            views.Sort((x, y) => ViewDataVM.CompareByLevelElevation(x, y));
            return views;
        }

        /// <summary>
        /// Returns a provider limited to the given view, with the element filter applied on top of
        /// it.
        /// </summary>
        protected IElementProvider FetchElemens(ElementId viewid, CRevElementFilter ef)
        {
            FilteredElementProvider basicFilter = null;
            DocumentElementsProvider documentProvider = new DocumentElementsProvider(Document, viewid);
            basicFilter = new FilteredElementProvider(documentProvider)
            {
                ElementFilter = ef
            };
            return basicFilter;
        }

        /// <summary>
        /// Falls back to the fixed default name when no style is stored or the stored UniqueId no
        /// longer resolves to an element.
        /// </summary>
        protected string GetLineStyleName()
        {
            var defaultName = "MC Pipe Bend Symbol";
            if (string.IsNullOrEmpty(symbolSettings.LineStyleUId))
                return defaultName;
            var element = Document.GetElement(symbolSettings.LineStyleUId);
            if (element == null)
                return defaultName;
            return element.Name;
        }

        /// <summary>
        /// A row is checked when its UniqueId is in the saved list. The scale is shown as "1:" plus
        /// the scale, e.g. 100 gives "1:100". The last argument marks whether the view is placed on
        /// a sheet.
        /// </summary>
        protected ViewDataVM GetViewData(View v, ICollection<ElementId> floorIds)
        {
            var isChecked = false;
            if (symbolSettings != null)
                isChecked = symbolSettings.ViewUIds.Contains(v.UniqueId);

            var viewData = new ViewDataVM(RevitAPI.Element.ElemId.GetValue(v.Id), v.UniqueId, isChecked,
                                  GetElementName(v.GenLevel),
                                  GetLevelElevation(v.GenLevel),
                                  v.Name,
                                  GetElementName(v.GetTypeId()),
                                  GetElementName(v.ViewTemplateId),
                                  "1:" + v.Scale.ToString(),
                                  v.DetailLevel.ToString(), floorIds.Contains(v.Id));
            return viewData;
        }

        /// <summary>
        /// Null and invalid ids yield an empty name instead of a lookup.
        /// </summary>
        private string GetElementName(ElementId id)
        {
            if (id == null) return string.Empty;
            if (id == ElementId.InvalidElementId) return string.Empty;
            return GetElementName(Document.GetElement(id));
        }

        private string GetElementName(Element element)
        {
            if (element == null) return string.Empty;
            return element.Name;
        }

        /// <summary>
        /// Converts the level elevation from internal feet to whole millimetres, e.g. 10 ft gives
        /// 3048. Views without a level get 0.
        /// </summary>
        private int GetLevelElevation(Level level)
        {
            if (level == null) return 0;
            var elevation = UnitUtils.ConvertFromInternalUnits(level.Elevation, UnitTypeId.Millimeters);
            return (int)Math.Round(elevation);
        }
    }

    /// <summary>
    /// Adds the bend symbols, either through the dialog (Apply, Define, Save and OK) or directly
    /// from the saved settings.
    /// </summary>
    public class AddBendSymbols : BendSymbolBase
    {
        /// <summary>
        /// Static, so it is one id per session. It is shared by the main window and the diameter
        /// window.
        /// </summary>
        private static readonly string VmId = Guid.NewGuid().ToString();
        private string transactionGroupName = CRevString.localStr(75710, "Add Bend Symbols");
        private BendSymbolDiameterVM diameterVM;
        private AddBendSymbolsVM bendSymbolsVM;
        /// <summary>
        /// Set by CreateLineStyle and read by both update paths, which always call CreateLineStyle
        /// first.
        /// </summary>
        private ElementId lineStyleId;
        /// <summary>
        /// Starts as Update. Once Apply has run it becomes UpdateView, and Do then skips the update
        /// of the selected views.
        /// </summary>
        private UpdateCommand updateCommand;
        /// <summary>
        /// Set when the Define dialog changes the diameters. It keeps CanSave true until the
        /// settings are saved.
        /// </summary>
        private bool isDefineDiameterChanged;

        private enum UpdateCommand
        {
            Update = 1,
            UpdateView = 2
        };

        public AddBendSymbols(UIApplication uiApp, bool showUi) : base(uiApp, showUi)
        {
            updateCommand = UpdateCommand.Update;
            isDefineDiameterChanged = false;
        }

        public override string MainVMIdentifier
        {
            get { return VmId; }
        }

        /// <summary>
        /// A cancelled dialog returns true, not failure. Without UI, false means no view is saved
        /// as checked. The return value of InitSettings is ignored, so defaults are used when
        /// nothing is stored.
        /// </summary>
        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                InitSettings();

                var uiViews = new List<ViewDataVM>();
                if (showUi)
                {
                    if (!ShowWindow())
                    {
                        MTrace.WriteLine(MTrace.Note, "user cancel...");
                        return true;
                    }
                    uiViews = bendSymbolsVM.ViewList.GetSelectedViews().ToList();
                }
                else
                {
                    // The checked flag comes from the saved ViewUIds through GetViewData.
                    uiViews = FetchFloorsList()
                                .Where(v => v.IsChecked).ToList();
                    if (uiViews.Count == 0)
                    {
                        return false;
                    }
                }

                // Skipped after Apply has already updated the active view during the dialog.
                if (updateCommand == UpdateCommand.Update)
                    Update(uiViews);

                MTrace.WriteLine(MTrace.Note, "End");
                return true;
            }
        }

        /// <summary>
        /// Builds the view models from the current settings and binds the dialog buttons to this
        /// instance. On OK it copies the dialog state into symbolSettings before returning.
        /// </summary>
        private bool ShowWindow()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                var dialog = new AddBendSymbolsWindow();
                // The method groups bind to the object-taking overloads, so saveButton calls
                // SaveSettings(object), which pulls dialog state before saving.
                Action<object> applyButton = UpdateCurentView;
                Action<object> defineButton = DefineButtonClicked;
                Action<object> saveButton = SaveSettings;
                Predicate<object> canSave = CanSave;

                diameterVM = new BendSymbolDiameterVM(GetDiameterList(), GetViewScaleList());
                bendSymbolsVM = new AddBendSymbolsVM(FetchFloorsList(), diameterVM,
                    GetLineStyleName(), symbolSettings.UpdateSettings, symbolSettings.LineWeight,
                    symbolSettings.IsPinSymbol, applyButton, defineButton, saveButton, canSave);
                var ok = WindowManager.Instance.ShowWindow(dialog, bendSymbolsVM, MainVMIdentifier, true);

                if (ok)
                {
                    UpdateSettings(bendSymbolsVM);
                    dialog.DataContext = null;
                    return ok;
                }
                return false;
            }
        }

        /// <summary>
        /// Replaces the settings with the dialog values but keeps LineStyleUId. Selected views are
        /// kept as UniqueIds. Always returns true.
        /// </summary>
        private bool UpdateSettings(AddBendSymbolsVM vm)
        {
            symbolSettings = new BendSymbolSettings(symbolSettings.LineStyleUId, vm.LineWeight, vm.IsPinSymbol,
                    vm.UpdateSettings, vm.GetDiameter(),
                    vm.ViewList.GetSelectedViews().Select(v => v.UId).ToList());
            return true;
        }

        /// <summary>
        /// Replaces only the diameters, and only when they differ from the current ones; returns
        /// whether they changed.
        /// </summary>
        private bool UpdatetDiameterSettings(IDictionary<int, double> diameters)
        {
            var isChanged = !BendSymbolSettings.AreDictionariesEqual(diameters, symbolSettings.Diameters);
            if (isChanged)
            {
                symbolSettings = new BendSymbolSettings(symbolSettings.LineStyleUId,
                    symbolSettings.LineWeight, symbolSettings.IsPinSymbol, symbolSettings.UpdateSettings,
                    diameters, symbolSettings.ViewUIds);
            }
            return isChanged;
        }

        protected override IList<View> FetchFloors()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                return ElementIter.ViewInstances(Document, BuiltInCategory.OST_Views, ViewType.FloorPlan);
            }
        }

        /// <summary>
        /// Combines three rules: pipe fitting category, elbow part type, and instances only.
        /// </summary>
        private CRevElementFilter GetElbowFilter()
        {
            var elbowAndPipe = new CRevElementFilter();
            var categoryRule = new CRevCategoryFilterRule(BuiltInCategory.OST_PipeFitting);
            elbowAndPipe.addRule(categoryRule);

            var fittingTypeRule = new CRevFittingTypeFilterRule(PartType.Elbow);
            elbowAndPipe.addRule(fittingTypeRule);

            var instanceRule = new CRevInstanceFilterRule();
            elbowAndPipe.addRule(instanceRule);

            return elbowAndPipe;
        }

        /// <summary>
        /// Entries are sorted by key. Key 0 becomes the hidden, read-only "Default" row and is
        /// inserted at the front. Other keys become editable rows such as "1:50" for key 50.
        /// </summary>
        private List<SimpleItemVM> GetDiameterList()
        {
            var diameter2shows = new List<SimpleItemVM>();
            foreach (var pair in symbolSettings.Diameters.OrderBy(pair => pair.Key))
            {
                var mName = string.Format("1:{0}", pair.Key);
                if (pair.Key == 0)
                {
                    mName = "Default";
                    var viewMode = new SimpleItemVM(mName, "", pair.Value.ToString(), pair.Key)
                    {
                        IsVisible = false,
                        IsEditable = false
                    };
                    diameter2shows.Insert(0, viewMode);
                }
                else
                    diameter2shows.Add(new SimpleItemVM(mName, "", pair.Value.ToString(), pair.Key) { IsVisible = true, IsEditable = true });
            }
            return diameter2shows;
        }

        /// <summary>
        /// Runs its own transaction inside the caller's group. It creates or updates a black solid
        /// projection style with the configured weight, named by GetLineStyleName. The ElementId is
        /// kept for this run and the UniqueId for saving.
        /// </summary>
        private void CreateLineStyle()
        {
            MTrace.WriteLine(MTrace.Note, "Start create/update line style");
            using (var dynTransaction = new Transaction(Document, "Create Graphics Style"))
            {
                dynTransaction.Start();

                var lineStyle = new LineStyle(GetLineStyleName(),
                    new Autodesk.Revit.DB.Color(0, 0, 0), symbolSettings.LineWeight, "Solid", GraphicsStyleType.Projection);
                var style = LineStyleUtils.CreateGraphicsStyle(Document, BuiltInCategory.OST_Lines, lineStyle, true);
                dynTransaction.Commit();
                lineStyleId = style.Id;
                symbolSettings.LineStyleUId = style.UniqueId;
            }
            MTrace.WriteLine(MTrace.Note, "End create/update line style");
        }

        /// <summary>
        /// The "Default" entry carries scale 100 and cannot be edited; the rest are fixed standard
        /// scales.
        /// </summary>
        private List<SimpleItemVM> GetViewScaleList()
        {
            return new List<SimpleItemVM>()
            {
                new SimpleItemVM("Default", 100) { IsEditable = false },
                new SimpleItemVM("1:1", 1),
                new SimpleItemVM("1:2", 2),
                new SimpleItemVM("1:5", 5),
                new SimpleItemVM("1:10", 10),
                new SimpleItemVM("1:20", 20),
                new SimpleItemVM("1:25", 25),
                new SimpleItemVM("1:50", 50),
                new SimpleItemVM("1:100", 100),
                new SimpleItemVM("1:200", 200),
                new SimpleItemVM("1:500", 500),
                new SimpleItemVM("1:1000", 1000),
                new SimpleItemVM("1:2000", 2000),
                new SimpleItemVM("1:5000", 5000)
            };
        }

        /// <summary>
        /// Save button handler. It pulls dialog state, clears the pending Define flag and then
        /// persists the settings.
        /// </summary>
        private void SaveSettings(object buttonObj)
        {
            if (bendSymbolsVM != null)
            {
                UpdateSettings(bendSymbolsVM);
                isDefineDiameterChanged = false;
            }
            SaveSettings();
        }

        /// <summary>
        /// Applies the dialog state on trial and compares it to the previous settings through
        /// BendSymbolSettings.Equals, then restores the previous settings. A pending Define change
        /// makes the result true.
        /// </summary>
        private bool CanSave(object obj)
        {
            var oldSettings = symbolSettings;
            if (bendSymbolsVM != null)
            {
                UpdateSettings(bendSymbolsVM);
                if (isDefineDiameterChanged)
                {
                    return true;
                }

                var equal = oldSettings.Equals(symbolSettings);
                symbolSettings = oldSettings; //restore settings
                return !equal;
            }
            return false;
        }

        /// <summary>
        /// Apply button handler. It updates only the active view, with the line style and symbol
        /// transactions merged into one undo step by Assimilate. It also switches updateCommand so
        /// that Do does not run the full update afterwards.
        /// </summary>
        private void UpdateCurentView(object buttonObj)
        {
            if (bendSymbolsVM != null)
            {
                UpdateSettings(bendSymbolsVM);
            }

            MTrace.WriteLine(MTrace.Note, "Start update current view");
            using (var tg = new TransactionGroup(Document, transactionGroupName))
            {
                tg.Start();

                CreateLineStyle();
                using (var dynTransaction = new Transaction(Document, "update curent view"))
                {
                    dynTransaction.Start();
                    var view = Document.ActiveView;
                    updateCommand = UpdateCommand.UpdateView;
                    var options = new HeightDifferenceArcSymbolOptions(lineStyleId, symbolSettings.Diameters, symbolSettings.IsPinSymbol);
                    // The on-sheet flag does not matter here, so an empty set is passed.
                    IList<ViewDataVM> mViews = new List<ViewDataVM>() { GetViewData(view, new HashSet<ElementId>()) };
                    var heightDifferenceManager = new HeightDifferenceSymbolManager(Document, GetFittingsSegmentSetByView(mViews,GetElbowFilter()), options);
                    heightDifferenceManager.Update();
                    dynTransaction.Commit();
                }

                tg.Assimilate();
            }
            MTrace.WriteLine(MTrace.Note, "End update current view");
        }

        /// <summary>
        /// Updates the chosen views in one undo step. When UpdateSettings is 1, symbols are first
        /// deleted from every floor plan, not only the chosen ones, and then regenerated for the
        /// chosen views.
        /// </summary>
        private void Update(IList<ViewDataVM> views)
        {
            MTrace.WriteLine(MTrace.Note, "Start update");
            using (var tg = new TransactionGroup(Document, transactionGroupName))
            {
                tg.Start();

                CreateLineStyle();

                using (var dynTransaction = new Transaction(Document, "update"))
                {
                    dynTransaction.Start();
                    if (symbolSettings.UpdateSettings == 1) // full update
                    {
                        MTrace.WriteLine(MTrace.Note, "Start delete all");
                        HeightDifferenceSymbolManager.DeleteSymbols(FetchFloors().ToList());
                        MTrace.WriteLine(MTrace.Note, "End delete all");
                    }
                    // The options get their own copy of the diameters, so later changes to either
                    // dictionary do not reach the other.
                    var dictCopy = new Dictionary<int, double>(symbolSettings.Diameters);
                    var options = new HeightDifferenceArcSymbolOptions(lineStyleId, dictCopy, symbolSettings.IsPinSymbol);
                    var heightDifferenceManager = new HeightDifferenceSymbolManager(Document, GetFittingsSegmentSetByView(views, GetElbowFilter()), options);
                    MTrace.WriteLine(MTrace.Note, "Start update selected views");
                    heightDifferenceManager.Update();
                    MTrace.WriteLine(MTrace.Note, "End update selected views");
                    dynTransaction.Commit();
                }

                tg.Assimilate();
            }
            MTrace.WriteLine(MTrace.Note, "End update");
        }

        /// <summary>
        /// Opens the diameter window over diameterVM. On OK it applies the diameters read from the
        /// main view model when they differ. The view model is then always rebuilt from the
        /// settings, so edits that were not accepted are dropped.
        /// </summary>
        private void DefineButtonClicked(object buttonObj)
        {
            var bendSymbolDiameterDialog = new BendSymbolDiameterWindow();
            if (diameterVM == null)
            {
                diameterVM = new BendSymbolDiameterVM(new List<SimpleItemVM>(), new List<SimpleItemVM>());
            }

            var windowConfiguration = WindowConfiguration.Create(diameterVM, VmId, WindowConfigurationFLags.ModalLess);
            var ok = WindowManager.Instance.ShowWindow(bendSymbolDiameterDialog, windowConfiguration);
            if (ok && UpdatetDiameterSettings(bendSymbolsVM.GetDiameter()))
            {
                isDefineDiameterChanged = true;
            }
            diameterVM = new BendSymbolDiameterVM(GetDiameterList(), GetViewScaleList());
            bendSymbolsVM.SymbolDiameter = diameterVM;
            bendSymbolDiameterDialog.DataContext = null;
        }

        /// <summary>
        /// Maps each view to its filtered elbow provider and skips rows whose id is not valid. A
        /// view listed twice would make Add throw.
        /// </summary>
        private Dictionary<ElementId, Welvidor.RevitAPI.Element.IElementProvider> GetFittingsSegmentSetByView(IList<ViewDataVM> views, CRevElementFilter elementFilter)
        {
            var fittingsSegmentByView = new Dictionary<ElementId, Welvidor.RevitAPI.Element.IElementProvider>();
            foreach (var view in views)
            {
                var viewId = RevitAPI.Element.ElemId.Create(view.Id);
                if (viewId.IsValidId())
                {
                    var fittingsSegmentSet = FetchElemens(viewId, elementFilter);
                    fittingsSegmentByView.Add(viewId, fittingsSegmentSet);
                }
            }
            return fittingsSegmentByView;
        }
    }
}
