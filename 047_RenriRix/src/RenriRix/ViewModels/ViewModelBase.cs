using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace RenriRix.ViewModels
{
	/// <summary>
	/// Base of the view models: the dispatcher of their view and property change notification.
	/// </summary>
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		protected ViewModelBase(Dispatcher dispatcher)
		{
			Dispatcher = dispatcher;
		}

		public Dispatcher Dispatcher { get; }

		public event PropertyChangedEventHandler PropertyChanged;

		private DispatcherTimer refreshTimer;

		/// <summary>While on, the view re-reads every property twice a second.</summary>
		protected bool EnablePeriodicalRefresh
		{
			get => refreshTimer?.IsEnabled ?? false;
			set
			{
				if (value && refreshTimer == null)
				{
					refreshTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(500), DispatcherPriority.Background, (s, e) => OnPropertyChanged(null), Dispatcher ?? Dispatcher.CurrentDispatcher);
				}
				if (refreshTimer == null) return;
				if (value) refreshTimer.Start(); else refreshTimer.Stop();
			}
		}

		/// <summary>A null name tells the view that every property changed.</summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
