// BelviLix element and calculation layer (Welvidor.BelviLix): the add-in's helpers for the host window and parameter texts.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevUtil
    {
        private const uint WM_KEYDOWN = 0x0100;
        private const uint WM_KEYUP = 0x0101;
        private const int VK_ESCAPE = 0x1B;

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        private static IntPtr hostWindow => System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

        private static bool onWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Whether elements of the category show in the document's active view, so that a product of it
        /// can be placed there; hostChanged tells whether the view had to change for it (it never does here).
        /// </summary>
        public static bool checkVisibility(Document document, Category category, ref bool hostChanged)
        {
            hostChanged = false;
            View view = document.ActiveView;
            return view != null && category != null && category.get_Visible(view);
        }

        /// <summary>
        /// Insulates a duct or pipe part with the insulation type of the name (the first of its kind when none is named), at the
        /// thickness; an insulation it already has takes the thickness. False when the element can't be insulated.
        /// </summary>
        public static bool insulate(Element element, double thickness, string insulationTypeName)
        {
            var doc = element?.Document;
            if (doc == null) return false;
            foreach (var id in InsulationLiningBase.GetInsulationIds(doc, element.Id))
            {
                if (doc.GetElement(id) is Autodesk.Revit.DB.Mechanical.DuctInsulation || doc.GetElement(id) is Autodesk.Revit.DB.Plumbing.PipeInsulation)
                {
                    ((InsulationLiningBase)doc.GetElement(id)).Thickness = thickness;
                    return true;
                }
            }
            var category = element.Category?.Id.Value;
            bool isDuct = category == (long)BuiltInCategory.OST_DuctCurves || category == (long)BuiltInCategory.OST_DuctFitting || category == (long)BuiltInCategory.OST_DuctAccessory;
            bool isPipe = category == (long)BuiltInCategory.OST_PipeCurves || category == (long)BuiltInCategory.OST_PipeFitting || category == (long)BuiltInCategory.OST_PipeAccessory;
            var types = new FilteredElementCollector(doc).OfClass(isDuct ? typeof(Autodesk.Revit.DB.Mechanical.DuctInsulationType) : typeof(Autodesk.Revit.DB.Plumbing.PipeInsulationType)).ToElements();
            var type = types.FirstOrDefault(t => t.Name == insulationTypeName) ?? types.FirstOrDefault();
            if (type == null || !(isDuct || isPipe)) return false;
            if (isDuct) Autodesk.Revit.DB.Mechanical.DuctInsulation.Create(doc, element.Id, type.Id, thickness);
            else Autodesk.Revit.DB.Plumbing.PipeInsulation.Create(doc, element.Id, type.Id, thickness);
            return true;
        }

        /// <summary>Sends Escape to the host's main window, ending a pick the host is waiting on. Only Windows has the host window.</summary>
        public static void sendEscToRevit()
        {
            if (!onWindows || hostWindow == IntPtr.Zero) return;
            PostMessage(hostWindow, WM_KEYDOWN, (IntPtr)VK_ESCAPE, IntPtr.Zero);
            PostMessage(hostWindow, WM_KEYUP, (IntPtr)VK_ESCAPE, IntPtr.Zero);
        }

        /// <summary>Gives the keyboard focus back to the host's main window. Only Windows has the host window.</summary>
        public static void setFocusToRevit()
        {
            if (!onWindows || hostWindow == IntPtr.Zero) return;
            SetForegroundWindow(hostWindow);
        }

        /// <summary>
        /// Keeps the user interface running until the modeless window closes; false when the window
        /// is not shown.
        /// </summary>
        public static bool waitForWindow(System.Windows.Window window)
        {
            if (window == null || !window.IsVisible) return false;
            var frame = new System.Windows.Threading.DispatcherFrame();
            window.Closed += (sender, e) => frame.Continue = false;
            System.Windows.Threading.Dispatcher.PushFrame(frame);
            return true;
        }

        /// <summary>Makes the view the document's active view.</summary>
        public static void changeView(Autodesk.Revit.UI.UIDocument uiDocument, View view) => uiDocument.ActiveView = view;

        /// <summary>A parameter's value as text.</summary>
        public static string parameterValueToString(Parameter parameter, UnitConversionMethod method, bool withUnit = false)
        {
            if (parameter == null) return string.Empty;
            switch (parameter.StorageType)
            {
                case StorageType.String: return parameter.AsString() ?? string.Empty;
                case StorageType.Integer: return parameter.AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.ElementId: return parameter.AsElementId()?.Value.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
                case StorageType.Double:
                    if (method == UnitConversionMethod.DoNotConvertUnits) return parameter.AsDouble().ToString(CultureInfo.InvariantCulture);
                    return parameter.AsValueString() ?? parameter.AsDouble().ToString(CultureInfo.InvariantCulture);
                default: return string.Empty;
            }
        }

        /// <summary>The name of a part class of the product data.</summary>
        public static string getPartClassName(int partClass) => Enum.IsDefined(typeof(partClassId), partClass) ? ((partClassId)partClass).ToString() : partClass.ToString(CultureInfo.InvariantCulture);
    }
}
