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

		/// <summary>A null name tells the view that every property changed.</summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
