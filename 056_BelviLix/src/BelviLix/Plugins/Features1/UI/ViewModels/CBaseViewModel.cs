/*
 * Base view model that raises PropertyChanged by name and answers WPF's per-property
 * IDataErrorInfo queries through OnValidate. By default OnValidate returns an empty string, which
 * WPF treats as no error. Subclasses override it to return a message.
 */
using System;
using System.ComponentModel;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class CBaseViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public NorroVan.Utils.ExternalEventHelper ExternalEventHelper { get; set; }

        string IDataErrorInfo.Error
        {
            get
            {
                // Only the indexer is supported; a binding that reads Error gets
                // NotSupportedException.
                throw new NotSupportedException("IDataErrorInfo.Error is not supported, use IDataErrorInfo.this[propertyName] instead.");
            }
        }

        string IDataErrorInfo.this[string propertyName]
        {
            get { return OnValidate(propertyName); }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no listener attached, raising the event is skipped.
            if (PropertyChanged == null)
            {
                return;
            }
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual string OnValidate(string propertyName)
        {
            return string.Empty;
        }
    }
}
