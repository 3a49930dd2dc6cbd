using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// Base of the view models: tells bound views when a property changes.
    /// </summary>
    public class VMBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged(string propertyName) => OnPropertyChanged(propertyName);
    }
}
