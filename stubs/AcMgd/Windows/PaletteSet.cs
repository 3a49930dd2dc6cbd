// Stand-in for the AutoCAD .NET API (host not available here): a dockable window of named palettes (WinForms controls); here it only keeps them.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Autodesk.AutoCAD.Windows
{
    public class PaletteSet
    {
        private readonly List<KeyValuePair<string, System.Windows.Forms.Control>> palettes = new List<KeyValuePair<string, System.Windows.Forms.Control>>();

        public PaletteSet(string name, Guid id) { Name = name; }

        public string Name { get; set; }
        public bool Visible { get; set; }
        public bool KeepFocus { get; set; }
        public Size Size { get; set; }
        public DockSides DockEnabled { get; set; }
        public DockSides Dock { get; set; }
        public PaletteSetStyles Style { get; set; }
        public Size MinimumSize { get; set; }

        public void Close() { Visible = false; }

        public void Add(string name, System.Windows.Forms.Control control) =>
            palettes.Add(new KeyValuePair<string, System.Windows.Forms.Control>(name, control));

        public void Remove(int index) => palettes.RemoveAt(index);
    }
}
