/*
 * Base class implementing INotifyPropertyChanged; OnPropertyChanged raises the event only when a
 * handler is attached, and defaults the name to the calling member.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BelviLix.Plugins.Features1.UI.Models
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
