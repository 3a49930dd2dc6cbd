// Stand-in for the host ribbon library (Autodesk.Windows) (host program, not served): Autodesk.Windows.RibbonControl, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonControl : INotifyPropertyChanged
    {
        public ObservableCollection<RibbonTab> Tabs { get; } = new ObservableCollection<RibbonTab>();
        private bool isPanelEnabled = true;
        public bool IsPanelEnabled { get => isPanelEnabled; set { isPanelEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPanelEnabled))); } }
        public RibbonTab FindTab(string id) => Tabs.FirstOrDefault(t => t.Id == id);
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
