/*
 * Keeps the ribbon this panel belongs to and creates one Excel importer tied to the panel at
 * construction.
 */
using JaldeMex.EAP.Plugin.Ribbon.Excel;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Interop;

namespace JaldeMex.EAP.Plugin.Ribbon
{
    class ExcelPanel
    {
        internal SERibbon Ribbon { get; private set; }

        internal ExcelImporter ExcelImporter { get; private set; }

        public ExcelPanel(SERibbon ribbon)
        {
            this.Ribbon = ribbon;
            // Ribbon is assigned first, so an importer that reads it through this panel during
            // construction finds it already set.
            this.ExcelImporter = new ExcelImporter(this);
        }
    }
}
