/*
 * Supplies the dialogs' English texts as read-only static properties and draws their small
 * pictures in code instead of loading image files. Each picture property builds a new Bitmap on
 * every access, so repeated reads give separate images that each caller owns. The three tolerance
 * pictures share one drawing routine and differ only in colour.
 */
using System.Drawing;

namespace BelviLix.Plugins.Clash.UI
{
    /// <summary>
    /// The texts and pictures of the clash and clearance dialogs.
    /// </summary>
    public static class MCClashRes
    {
        public static string ClearanceHeight => "Clearance height";
        /// <summary>
        /// Starts with a space so it can be appended straight to a view name. For example, "Level
        /// 1" becomes "Level 1 - Clearance".
        /// </summary>
        public static string ClearanceViewSuffix => " - Clearance";
        public static string ClearanceViewWithSectionBox => "Clearance section box";
        public static string ColorText => "Color";
        public static string Discipline_Architectural => "Architectural";
        public static string Discipline_Coordination => "Coordination";
        public static string Discipline_Electrical => "Electrical";
        public static string Discipline_GenericModel => "Generic model";
        public static string Discipline_Other => "Other";
        public static string Discipline_Piping => "Piping";
        public static string Discipline_Structural => "Structural";
        public static string Discipline_Unkown => "Unknown";
        public static string Discipline_Ventilation => "Ventilation";
        public static string FloorSetting_BaseLevel => "Base level";
        public static string GridClearanceViewSuffix => "Grid Clearance";
        public static string Progress_ClearanceDetectionCaption => "Clearance analysis";
        public static string Progress_DetectionCaption => "Clash detection";
        /// <summary>
        /// A composite format string. For example, string.Format(Progress_DetectionFormat, 42)
        /// gives "42%".
        /// </summary>
        public static string Progress_DetectionFormat => "{0}%";
        public static string Progress_GridClearanceDetectionCaption => "Grid clearance analysis";
        public static string Progress__RealTime => "Real-time clash detection";
        public static string System_Piping => "Piping systems";
        public static string System_Ventilation => "Ventilation systems";
        public static string UI_AskSetTip => "The settings have changed. Apply them?";
        public static string UI_ClashSetPrompt => "Set the clash detection first.";
        public static string UI_ClearanceSetPrompt => "Set the clearance analysis first.";
        public static string UI_ClearanceSettingSavePrompt => "Save the clearance settings?";
        public static string UI_CurrentViewTypeCheckTips => "The current view can not show the result.";
        public static string UI_ErrorFilePath => "The file path is not valid.";
        public static string UI_GridClearanceOutputViewTip => "Name of the view for the grid clearance";
        public static string UI_InvalidRegion => "The region is not valid.";
        public static string UI_LoadScfFailed => "The settings file could not be read.";
        public static string UI_Other => "Other";
        public static string UI_ProjectTip => "Projects";
        public static string UI_Region => "Region";
        public static string UI_Selection => "Selection";
        public static string UI_SelectionA => "Selection A";
        public static string UI_SelectionB => "Selection B";
        public static string UI_Slab => "Slab";
        public static string UI_ViewTypeName_3DViews => "3D Views";
        public static string UI_ViewTypeName_CeilingViews => "Ceiling Plans";
        public static string UI_ViewTypeName_ElevationViews => "Elevations";
        public static string UI_ViewTypeName_FloorViews => "Floor Plans";
        public static string UI_ViewTypeName_SectionViews => "Sections";
        public static string UI_ViewTypeName_StructuralViews => "Structural Plans";
        public static string UI_WarningInvalidDataFormat => "The value is not a number.";
        public static string UI_WarningPositiveData => "The value must be positive.";

        /// <summary>
        /// Each access draws a fresh 16 by 16 image.
        /// </summary>
        public static Bitmap plus_alt => Sign(true);
        public static Bitmap minus_alt => Sign(false);
        public static Bitmap VentillationTollancePic => Tolerance(Color.SteelBlue);
        public static Bitmap PipingTollancePic => Tolerance(Color.SeaGreen);
        public static Bitmap ElectricalTollancePic => Tolerance(Color.DarkOrange);

        /// <summary>A plus or minus sign in a box, for expanding and collapsing the trees.</summary>
        private static Bitmap Sign(bool plus)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            // The using disposes only the Graphics; the bitmap is returned open for the caller.
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // The box starts at (2,2) and spans 11 pixels, so its edges lie at 2 and 13. The
                // horizontal bar runs from 5 to 11 at y 8, and for the plus the vertical bar runs
                // the same span at x 8, crossing it in the middle.
                g.DrawRectangle(Pens.Gray, 2, 2, 11, 11);
                g.DrawLine(Pens.Black, 5, 8, 11, 8);
                if (plus) g.DrawLine(Pens.Black, 8, 5, 8, 11);
            }
            return bitmap;
        }

        /// <summary>A run with the tolerance zone around it, as the configure dialog explains the tolerance.</summary>
        private static Bitmap Tolerance(Color color)
        {
            // A 96 by 48 canvas. The brush and the dashed pen are disposed together with the
            // Graphics.
            Bitmap bitmap = new Bitmap(96, 48);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush run = new SolidBrush(color))
            using (Pen zone = new Pen(color) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                // The solid bar spans x 8 to 88 and y 18 to 30. The dashed outline spans x 4 to 92
                // and y 10 to 38, so the zone reaches 4 pixels past each end of the bar and 8
                // above and below it.
                g.FillRectangle(run, 8, 18, 80, 12);
                g.DrawRectangle(zone, 4, 10, 88, 28);
            }
            return bitmap;
        }
    }
}
