// Stand-in for the host ribbon library (Autodesk.Windows) (host program, not served): Autodesk.Windows.RibbonItem, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonItem : INotifyPropertyChanged
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Name { get; set; }
        public object ToolTip { get; set; }
        public Uri HelpSource { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        protected void Changed(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
