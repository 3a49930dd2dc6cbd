using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Features1.UI.Views;
using NorroVan;
using NorroVan.Utils;
using SelvaLin;

namespace BelviLix.Plugins.Features1.UI
{
    /// <summary>
    /// The generic air handling unit dialog: it edits the unit selected in the document (its stored data), or a new
    /// unit when the selection holds no single unit, and exports the unit's report from the Excel template.
    /// </summary>
    public class GenericAHUDirector
    {
        private readonly UIDocument m_uiDoc;
        private readonly string m_excelTemplate;
        private readonly ExternalEventHelper m_externalEventHelper;
        private GenericAHUData m_data;

        public GenericAHUDirector(UIDocument uiDoc, string excelTemplate, ExternalEventHelper externalEventHelper)
        {
            m_uiDoc = uiDoc;
            m_excelTemplate = excelTemplate;
            m_externalEventHelper = externalEventHelper;
            m_data = SelectedUnitData() ?? new GenericAHUData();
        }

        /// <summary>
        /// The data of the one unit selected in the document, or null.
        /// </summary>
        private GenericAHUData SelectedUnitData()
        {
            List<FamilyInstance> units = m_uiDoc.Selection.GetElementIds()
                .Select(id => m_uiDoc.Document.GetElement(id) as FamilyInstance)
                .Where(fi => fi != null && GAHUUtility.IsGAHUInstance(fi))
                .ToList();
            return units.Count == 1 ? GAHUDataUtility.GetGenericAHUData(units[0]) : null;
        }

        /// <summary>
        /// True when the user accepts the unit.
        /// </summary>
        public bool showDialog(IntPtr owner)
        {
            var window = new GenericAHUWindow(this);
            new WindowInteropHelper(window).Owner = owner;
            return window.ShowDialog() == true;
        }

        public GenericAHUData GetGenericAHUData()
        {
            return m_data;
        }

        /// <summary>
        /// The report's caption texts, each under its placeholder key (GAHUExportLabel), in the user's language.
        /// </summary>
        public static Dictionary<string, string> GetExcelLabels()
        {
            return typeof(GAHUExportLabel).GetFields(BindingFlags.Public | BindingFlags.Static)
                .ToDictionary(f => (string)f.GetValue(null), f => NorroVanRes.ResourceManager.GetString("AHUExcel_" + f.Name, NorroVanRes.Culture));
        }

        /// <summary>
        /// False when the template is missing or the report could not be written.
        /// </summary>
        public bool ExportExcel(string filePath)
        {
            if (!File.Exists(m_excelTemplate))
            {
                return false;
            }
            return new GAHUExport(m_uiDoc, m_data, GetExcelLabels()).ExportExcel(m_excelTemplate, filePath);
        }
    }
}
