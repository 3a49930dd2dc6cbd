// Stand-in for the host ribbon library (Autodesk.Windows) (host program, not served): Autodesk.Windows.RibbonTab, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonTab : INotifyPropertyChanged
    {
        private string title;
        private bool isVisible = true;
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get => title; set { title = value; Changed(nameof(Title)); } }
        public bool IsVisible { get => isVisible; set { isVisible = value; Changed(nameof(IsVisible)); } }
        public ObservableCollection<RibbonPanel> Panels { get; } = new ObservableCollection<RibbonPanel>();
        private void Changed(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
