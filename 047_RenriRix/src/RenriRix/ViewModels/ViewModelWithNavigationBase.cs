using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace RenriRix.ViewModels
{
	/// <summary>
	/// A view model that shows one of several pages, by key, in a navigation frame.
	/// </summary>
	public abstract class ViewModelWithNavigationBase : ViewModelBase
	{
		private readonly Dictionary<string, Page> views = new Dictionary<string, Page>();
		private readonly Stack<string> history = new Stack<string>();

		protected ViewModelWithNavigationBase(Dispatcher dispatcher, NavigationService navigator) : base(dispatcher)
		{
			Navigator = navigator;
		}

		public NavigationService Navigator { get; }

		public string ActiveViewKey { get; private set; }

		public bool CanGoBack => history.Count > 0;

		public virtual void SetOrAddView(string key, Page view)
		{
			views[key] = view;
		}

		/// <summary>
		/// Shows the page of the key; false when no page is registered under it. Going back to a page
		/// already in the history is allowed only when asked for.
		/// </summary>
		public bool Navigate(string key, bool allowBackwardNavigation = false)
		{
			if (!views.TryGetValue(key, out var view)) return false;
			if (key == ActiveViewKey) return true;
			if (history.Contains(key))
			{
				if (!allowBackwardNavigation) return false;
				while (history.Count > 0 && history.Pop() != key) { }
			}
			else if (ActiveViewKey != null)
			{
				history.Push(ActiveViewKey);
			}
			ActiveViewKey = key;
			Navigator?.Navigate(view);
			OnPropertyChanged(null);
			return true;
		}

		public bool NavigateBackward()
		{
			if (!CanGoBack) return false;
			string key = history.Pop();
			ActiveViewKey = key;
			Navigator?.Navigate(views[key]);
			OnPropertyChanged(null);
			return true;
		}
	}
}
