/*
 * Shows per-document content in a single Revit dockable pane, held in a singleton that Init
 * creates during startup. Init registers the pane, with this class as its provider, and subscribes
 * to view activation. Each activation swaps the pane's view list to the one cached for the newly
 * active document and re-selects the view with the same header. Show and Update add views to the
 * cache for the active document, keyed by header. The pane stays hidden on every activation until
 * Show has been called once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Utils
{
    /// <summary>
    /// Manager class for using dockable pane in the revit
    /// Singleton
    /// </summary>
    public class DockableWindowManager : IDockablePaneProvider
    {
        /// <summary>
        /// Throws until Init has assigned the singleton, so callers fail loudly when pane
        /// registration never ran.
        /// </summary>
        public static DockableWindowManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new InvalidOperationException("Initialization of dockable panel has failed");
                }
                return _instance;
            }
        }

        static DockableWindowManager _instance { get; set; }
        static DockablePaneId PanelId => new DockablePaneId(new Guid("5154f410-0e63-4b86-ae4e-2a29cac91f6d"));

        /// <summary>
        /// Private, so Init is the only place an instance is created.
        /// </summary>
        DockableWindowManager()
        {
            UIApp = null;
            ViewsByDocument = new Dictionary<Document, Dictionary<string, IRevDockableView>>();
            DockPanel = null;
            IsInitialized = false;
        }

        UIApplication UIApp { get; set; }
        /// <summary>
        /// Outer key is the Revit document and inner key is the view's Header, so a second view
        /// with the same header in one document replaces the first.
        /// </summary>
        Dictionary<Document, Dictionary<string, IRevDockableView>> ViewsByDocument { get; set; }
        DockablePage DockWindow { get; set; }
        CRevDockablePageVM DockVM { get; set; }
        DockablePane DockPanel { get; set; }
        /// <summary>
        /// Set only by Show, and while false every view activation hides the pane again.
        /// </summary>
        bool IsInitialized { get; set; }

        public static void Init(UIControlledApplication app)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                try
                {
                    _instance = new DockableWindowManager();
                    // RegisterWindow returns true on every path, so in practice a failure reaches
                    // the catch block, where it is logged and Init returns without subscribing.
                    if (!_instance.RegisterWindow(app))
                    {
                        return;
                    }
                    app.ViewActivated += OnViewActivated;
                    MTrace.WriteLine(MTrace.Note, "ViewActivated registered");
                }
                catch (Exception ex)
                {
                    MTrace.WriteLine(MTrace.Error, ex.Message);
                }
            }
        }

        /// <summary>
        /// When user change active view, need to activate matched pane content view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public static void OnViewActivated(object sender, ViewActivatedEventArgs args)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // This is the only place UIApp is assigned, and InitView reads ActiveUIDocument
                // from it, so Show and Update rely on at least one view activation having happened
                // first.
                _instance.UIApp = sender as UIApplication;

                MTrace.WriteLine(MTrace.Note, $"Current document: {args.Document.PathName}");

                if (DockablePane.PaneExists(PanelId))
                {
                    _instance.DockPanel = _instance.UIApp.GetDockablePane(PanelId);
                }
                else
                {
                    MTrace.WriteLine(MTrace.Note, "Dockable panel not registered");
                    return;
                }

                if (!_instance.IsInitialized)
                {
                    _instance.DockPanel.Hide();
                }

                // The header is captured before the view list is replaced. For example, with
                // "Pipes" selected in one document, switching to another document that also holds
                // a "Pipes" view selects that document's instance.
                string selectedHeader = null;
                if (_instance.DockVM.SelectedView != null)
                {
                    selectedHeader = _instance.DockVM.SelectedView.Header;
                }

                // A cached document re-enables the pane, which also undoes an earlier
                // EnableWindow(false).
                if (_instance.ViewsByDocument.TryGetValue(args.Document, out Dictionary<string, IRevDockableView> curDocViewsVM))
                {
                    _instance.DockVM.IsEnabled = true;
                    _instance.DockVM.Views = new ListCollectionView(new List<IRevDockableView>(curDocViewsVM.Values));
                    MTrace.WriteLine(MTrace.Note, "Views updated");
                    if (selectedHeader != null && curDocViewsVM.TryGetValue(selectedHeader, out IRevDockableView curSelectedView))
                    {
                        _instance.DockVM.SelectedView = curSelectedView;
                    }
                }
                else
                {
                    // A document without cached views shows an empty list, and IsEnabled keeps its
                    // previous value.
                    _instance.ResetViews();
                    MTrace.WriteLine(MTrace.Note, "Views reset");
                }
            }
        }

        /// <summary>
        /// Show needed view in dockable panel. If view was hided before - show it
        /// </summary>
        /// <param name="viewVM">View to show</param>
        public void Show(IRevDockableView viewVM)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Passing true creates the cache entry for the active document, so Show works even
                // the first time a document is seen.
                InitView(viewVM, true);
                DockVM.IsEnabled = true;
                DockVM.SelectedView = viewVM;

                DockPanel.Show();

                IsInitialized = true;
            }
        }

        /// <summary>
        /// When some fields changed and we need to update dockable panel
        /// </summary>
        /// <param name="viewVM">View which is updated</param>
        public void Update(IRevDockableView viewVM)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Passing false means a view is refreshed only when its document already has a
                // cache entry. Otherwise nothing is stored.
                InitView(viewVM, false);
            }
        }

        /// <summary>
        /// Enable or disable dockable view for current active document
        /// </summary>
        /// <param name="state">State of panel</param>
        public void EnableWindow(bool state)
        {
            // Affects only the current view model, and the next activation of a cached document
            // sets it back to true.
            DockVM.IsEnabled = state;
        }

        /// <summary>
        /// Supplies the page built in RegisterWindow as the pane content, docks it on the left, and
        /// uses KeepAlive so the pane stays usable while the editor is busy.
        /// </summary>
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                data.FrameworkElement = DockWindow as FrameworkElement;
                data.InitialState = new DockablePaneState();
                data.InitialState.DockPosition = DockPosition.Left;

                data.EditorInteraction.InteractionType = EditorInteractionType.KeepAlive;
            }
        }

        bool RegisterWindow(UIControlledApplication app)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // The page is created before registration so it already exists whenever Revit asks
                // this provider for its element.
                DockWindow = new DockablePage();
                app.RegisterDockablePane(PanelId, "BelviLix", this);
                DockVM = new CRevDockablePageVM();
                DockWindow.DataContext = DockVM;
                MTrace.WriteLine(MTrace.Note, "Dockable window registered");
                return true;
            }
        }

        void InitView(IRevDockableView viewVM, bool createNew)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (!ViewsByDocument.ContainsKey(UIApp.ActiveUIDocument.Document))
                {
                    if (createNew)
                    {
                        ViewsByDocument.Add(UIApp.ActiveUIDocument.Document, new Dictionary<string, IRevDockableView>());
                        MTrace.WriteLine(MTrace.Note, "Document added to cache: " + UIApp.ActiveUIDocument.Document.PathName);
                    }
                }
                if (ViewsByDocument.TryGetValue(UIApp.ActiveUIDocument.Document, out Dictionary<string, IRevDockableView> curDocViewsVM))
                {
                    // The list is rebuilt from the dictionary values after each change, so the
                    // pane shows one entry per header.
                    curDocViewsVM[viewVM.Header] = viewVM;
                    DockVM.Views = new ListCollectionView(new List<IRevDockableView>(curDocViewsVM.Values));
                    MTrace.WriteLine(MTrace.Note, "Views updated: " + UIApp.ActiveUIDocument.Document.PathName);
                }
            }
        }

        void ResetViews()
        {
            DockVM.Views = null;
        }
    }
}
