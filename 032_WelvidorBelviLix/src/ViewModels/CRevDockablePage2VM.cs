using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using CollectionViewSource = System.Windows.Data.CollectionViewSource;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Dockable tab view view model.
	/// </summary>
	public class CRevDockableTabViewVM : VMBase, IRevDockableView
    {
		/// <summary>
		/// Starts on the "TabView" template. The TemplateName setter can switch the view to another
		/// xaml template later.
		/// </summary>
		public CRevDockableTabViewVM()
		{
			TemplateName = "TabView";
        }

        #region Public Properties

        /// <summary>
        /// Name of the template file (in xaml format) to be used as the user interface of the view.
        /// </summary>
        public string TemplateName { get => PropertyValue(() => TemplateName); set => SetPropertyValue(() => TemplateName, value); }
        /// <summary>
        /// Header for the child page.
        /// </summary>
        public string Header { get => PropertyValue(() => Header); set => SetPropertyValue(() => Header, value); }
		/// <summary>
		/// Selected sub view (tab) of the page.
		/// </summary>
		public CRevDockableTabItemVM SelectedTab { get => PropertyValue(() => SelectedTab); set => SetPropertyValue(() => SelectedTab, value); }
		/// <summary>
		/// Sub views (tabs) of the page.
		/// </summary>
		public ListCollectionView Tabs { get => PropertyValue(() => Tabs); set => SetPropertyValue(() => Tabs, value); }

		#endregion

		/// <summary>
		/// Returns -1 unless a subclass overrides it, so by default no context menu id is given.
		/// </summary>
		public virtual int ContextMenuId => -1;
		/// <summary>
		/// Refreshes every tab's content first and then re-evaluates the Tabs view, so its sorting
		/// and filtering see the updated items.
		/// </summary>
		public void RefreshAll()
		{
			// Tabs must be set and must hold only CRevDockableTabItemVM items, otherwise Cast
			// throws. ToList copies the items, so a refresh that changes the source collection
			// does not break the loop.
			Tabs.SourceCollection.Cast<CRevDockableTabItemVM>().ToList().ForEach(item => item.RefreshAll());
			Tabs.Refresh();
		}
    }

    /// <summary>
    /// Dockable page view model holding the views of the page.
    /// </summary>
    public class CRevDockablePageVM : WindowVM
    {
		public CRevDockablePageVM()
		{
			// A page starts enabled. Callers have to set IsEnabled to false themselves to disable
			// it.
			IsEnabled = true; //Active by default
		}

		public bool IsEnabled { get => PropertyValue(() => IsEnabled); set => SetPropertyValue(() => IsEnabled, value); }
		public ListCollectionView Views { get => PropertyValue(() => Views); set => SetPropertyValue(() => Views, value); }
        public IRevDockableView SelectedView { get => PropertyValue(() => SelectedView); set => SetPropertyValue(() => SelectedView, value); }
    }
}
