// BelviLix element and calculation layer (Welvidor.BelviLix): the focus window, a terminal's collar range, re-insulating and taking a height from a picked element.
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevUtil
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>The window the user works in (the foreground window); none off Windows.</summary>
        public static IntPtr getHandleOfFocusWindow() => onWindows ? GetForegroundWindow() : IntPtr.Zero;

        /// <summary>
        /// A terminal type's collar: its nominal width and the shortest and longest collar its family allows ("Nominal_Width",
        /// "Collar_Length_Min", "Collar_Length_Max"), in millimetres; a value the type lacks is left as given.
        /// </summary>
        public static void getCollarLengthData(FamilySymbol symbol, ref double nominalWidth, ref double minCollarLength, ref double maxCollarLength)
        {
            nominalWidth = ReadMM(symbol, "Nominal_Width", nominalWidth);
            minCollarLength = ReadMM(symbol, "Collar_Length_Min", minCollarLength);
            maxCollarLength = ReadMM(symbol, "Collar_Length_Max", maxCollarLength);
        }

        private static double ReadMM(Element type, string name, double fallback)
        {
            var p = type?.LookupParameter(name);
            return p != null && p.StorageType == StorageType.Double ? UnitUtils.ConvertFromInternalUnits(p.AsDouble(), UnitTypeId.Millimeters) : fallback;
        }

        /// <summary>Insulates the element again with the insulation type of the name at the thickness it has; false when it has none.</summary>
        public static bool insulate(Document document, Element element, string insulationTypeName)
        {
            if (element == null || element.Document != document) return false;
            double thickness = element.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS)?.AsDouble() ?? 0;
            return thickness > 0 && insulate(element, thickness, insulationTypeName);
        }

        /// <summary>
        /// Lets the user pick an element and gives the height of its bottom, middle or top (by the alignment) above its level,
        /// in millimetres; false when the pick is cancelled or the element has no extent.
        /// </summary>
        public static bool takeReferenceOffsetFromExistingElement(CRevSelection selection, CRevAlignment alignment, ref double offset, ref Element selected)
        {
            Element element;
            try
            {
                element = selection.selectElement();
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            var box = element?.get_BoundingBox(null);
            if (box == null) return false;
            double z = alignment == CRevAlignment.TX_BOTTOM_TO_BOTTOM ? box.Min.Z : alignment == CRevAlignment.TX_TOP_TO_TOP ? box.Max.Z : (box.Min.Z + box.Max.Z) / 2;
            double levelElevation = new CRevElement(element).level?.ProjectElevation ?? 0;
            offset = UnitUtils.ConvertFromInternalUnits(z - levelElevation, UnitTypeId.Millimeters);
            selected = element;
            return true;
        }
    }
}
