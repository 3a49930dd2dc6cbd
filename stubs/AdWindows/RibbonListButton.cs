// Stand-in for the host ribbon library (Autodesk.Windows) (host program, not served): Autodesk.Windows.RibbonListButton, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonListButton : RibbonButton
    {
        private RibbonItem current;
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public RibbonItem Current
        {
            get => current;
            set { var old = current; current = value; Changed(nameof(Current)); CurrentChanged?.Invoke(this, new RibbonPropertyChangedEventArgs(old, value)); }
        }
        public event EventHandler<RibbonPropertyChangedEventArgs> CurrentChanged;
    }
}
