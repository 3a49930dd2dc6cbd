// BelviLix element and calculation layer (Welvidor.BelviLix): making sheets from a template sheet: its title block, annotations and parameters, and the switchboard schematic sheets of a panel.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public static class CRevSheetUtils
    {
        /// <summary>The sheets of each panel code (the sheets' MCPanelCode); sheets without one are left out.</summary>
        public static Dictionary<string, List<ElementId>> panelCodeSheetDictionary(Document document, List<ViewSheet> sheets)
        {
            var result = new Dictionary<string, List<ElementId>>();
            foreach (var sheet in sheets.Where(s => s != null))
            {
                var code = panelCode(sheet);
                if (string.IsNullOrEmpty(code)) continue;
                if (!result.TryGetValue(code, out var ids)) result[code] = ids = new List<ElementId>();
                ids.Add(sheet.Id);
            }
            return result;
        }

        /// <summary>The type of the title block on the sheet of that name and number; null when there is none.</summary>
        public static ElementId findTitleBlockId(Document document, string sheetName, string sheetNumber)
        {
            var sheet = new FilteredElementCollector(document).OfClass(typeof(ViewSheet)).Cast<ViewSheet>()
                .FirstOrDefault(s => s.Name == sheetName && s.SheetNumber == sheetNumber);
            if (sheet == null) return null;
            var titleBlock = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_TitleBlocks).WhereElementIsNotElementType()
                .FirstOrDefault(e => e.OwnerViewId == sheet.Id);
            return titleBlock?.GetTypeId();
        }

        /// <summary>
        /// Makes a sheet with the title block, name, number, parameter values and views; null, with
        /// the reason in the result, when the sheet can't be made (its number is taken).
        /// </summary>
        public static ViewSheet createSheet(Document document, string name, string number, List<ElementId> views, ViewSheet templateSheet,
            Dictionary<string, string> parameterValues, ElementId titleBlockTypeId, CRevOperationResult result)
        {
            if (new FilteredElementCollector(document).OfClass(typeof(ViewSheet)).Cast<ViewSheet>().Any(s => s.SheetNumber == number))
            {
                result.addResultMessage(CRevString.localStr(50548, "Sheet number is already in use") + ": " + number, 50548, CRevResultMessage.ResultType.Error);
                return null;
            }
            var sheet = ViewSheet.Create(document, titleBlockTypeId);
            sheet.Name = name;
            sheet.SheetNumber = number;
            if (parameterValues != null)
            {
                foreach (var value in parameterValues)
                {
                    var p = sheet.LookupParameter(value.Key);
                    if (p != null && !p.IsReadOnly) p.Set(value.Value);
                }
            }
            foreach (var view in views ?? new List<ElementId>())
            {
                Viewport.Create(document, sheet.Id, view, XYZ.Zero);
            }
            return sheet;
        }

        /// <summary>Copies the template sheet's annotations onto the new sheet, in the same places.</summary>
        public static void copySheetElements(Document document, ViewSheet templateSheet, ViewSheet newSheet, List<Element> elements)
        {
            var ids = elements.Where(e => e != null).Select(e => e.Id).ToList();
            if (ids.Count == 0) return;
            ElementTransformUtils.CopyElements(templateSheet, ids, newSheet, Transform.Identity, new CopyPasteOptions());
        }

        /// <summary>The new sheet joins the panel's switchboard schematic: it takes the panel code.</summary>
        public static void setSwitchboardSchematicsParameters(Document document, string panelCode, ViewSheet templateSheet, ViewSheet newSheet, List<ElementId> panelSheets)
        {
            newSheet.LookupParameter(CSharedParamId.MCPanelCode.ToString())?.Set(panelCode);
        }

        private static string panelCode(ViewSheet sheet) => sheet.LookupParameter(CSharedParamId.MCPanelCode.ToString())?.AsString();
    }
}
