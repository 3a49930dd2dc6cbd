// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.ColorSelectionDialog, written from the add-ins' calls.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Revit's colour picker. The stand-in host has no user to pick: the dialog closes as
    /// cancelled and the selected colour stays the original one.
    /// </summary>
    public class ColorSelectionDialog : IDisposable
    {
        public Color OriginalColor { get; set; } = new Color(0, 0, 0);
        public Color SelectedColor => OriginalColor;
        public ItemSelectionDialogResult Show()
        {
            StandInLog.Write("color selection dialog: cancelled (no user)");
            return ItemSelectionDialogResult.Canceled;
        }
        public void Dispose() { }
    }
}
