// Stand-in for the BrowserControlLib product view controls (not served): base of the browser controls' view models,
// with property change notification and per-property validation (IDataErrorInfo).
using System.ComponentModel;

namespace BrowserControlLib.WPF.ViewModels
{
	public class CBaseViewModel : INotifyPropertyChanged, IDataErrorInfo
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		/// <summary>The error text of the property; null when its value is valid.</summary>
		protected virtual string OnValidate(string propertyName) => null;

		public string Error => null;

		public string this[string columnName] => OnValidate(columnName);
	}
}
