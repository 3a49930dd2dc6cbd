/*
 * Backs a column-picker dropdown by holding the option list and the selected column. Each
 * selection change calls Action with the old and new items before raising property-changed.
 */
using BelviLix.Plugins.Features1.UI.Models;
using System;
using System.Collections.ObjectModel;

namespace NorroVan.Models.ViewManager
{
    public class AddParameterControlInfo : NotifyPropertyChanged
    {
        public Action<ViewManagerConlumnInfo, ViewManagerConlumnInfo> Action { get; set; }

        private ViewManagerConlumnInfo name;
        public ViewManagerConlumnInfo SelectedItem
        {
            get { return name; }
            set
            {
                var oldValue = name;
                name = value;
                // There is no equality check, so Action also fires when the same item is set
                // again.
                Action?.Invoke(oldValue, value);
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ViewManagerConlumnInfo> ShowDropdowmParameters { get; set; }
    }
}
