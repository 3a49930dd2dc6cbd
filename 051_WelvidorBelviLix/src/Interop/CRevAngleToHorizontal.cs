// BelviLix element and calculation layer (Welvidor.BelviLix): Angle to Horizontal, which tilts a horizontal segment about its joined end by an angle the user gives.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
    public partial class CRevAngleToHorizontal
    {
        /// <summary>The options of Angle to Horizontal, kept for the session.</summary>
        public class Settings
        {
            /// <summary>The angle to the horizontal, in degrees; positive rises.</summary>
            public double angle { get; set; } = 45;
        }

        /// <summary>The options given last, offered again next time.</summary>
        public static Settings lastSettings { get; } = new Settings();

        /// <summary>The id of the segment tilted while a drawing tool runs; -1 when none.</summary>
        public static long usageDuringDrawing { get; private set; } = -1;

        private readonly UIApplication uiApplication;

        public CRevAngleToHorizontal(UIApplication uiApplication)
        {
            this.uiApplication = uiApplication;
        }

        /// <summary>The segment as tilted; null before startAngleToHorizontal succeeds.</summary>
        public CRevCurveElement createdCurve { get; private set; }

        /// <summary>Notes that the segment is tilted from within a drawing tool.</summary>
        public static void setUsageDuringDrawing(long curveId)
        {
            usageDuringDrawing = curveId;
        }

        /// <summary>
        /// Asks the angle for the curve, starting from the settings' angle, which takes the answer. The drawing data tells the
        /// drawing tool to go on drawing from the tilted segment unless the tool runs alone. The end's justification offset is
        /// 0: the segment is tilted about its axis. False when the user cancels.
        /// </summary>
        public static bool askOptions(UIApplication uiApplication, CRevCurveElement curve, bool standalone, out double endPipeJustation, ref CRevCurveDialogData drawingData, Settings settings)
        {
            endPipeJustation = 0;
            var dialog = new CRevDoubleInputDlgVM
            {
                Title = CRevString.localStr(49520, "Angle to Horizontal"),
                Tittle = CRevString.localStr(49520, "Angle to Horizontal"),
                Message = CRevString.localStr(0, "Angle to the horizontal (degrees):"),
                InputValue1 = settings.angle,
            };
            dialog.IsOpen = true;
            if (dialog.DialogResult != 1 || Math.Abs(dialog.InputValue1) >= 90)
                return false;
            settings.angle = dialog.InputValue1;
            if (drawingData == null)
                drawingData = new CRevCurveDialogData(curve.element.Document) { selectedCurveType = curve.curveType, selectedSize = curve.dimensions };
            drawingData.continueDrawing = !standalone;
            return true;
        }

        /// <summary>
        /// Tilts the segment by the last settings' angle: the end away from the given point stays, the end at the point rises
        /// (or falls) with the segment's length kept. False when the segment is not horizontal or the tilt fails.
        /// </summary>
        public bool startAngleToHorizontal(CRevCurveElement curve, XYZ point)
        {
            var line = curve.line;
            if (line == null || !curve.isHorizontal())
                return false;
            XYZ fixedEnd = line.GetEndPoint(0), movingEnd = line.GetEndPoint(1);
            if (fixedEnd.DistanceTo(point) < movingEnd.DistanceTo(point))
            {
                var swap = fixedEnd; fixedEnd = movingEnd; movingEnd = swap;
            }
            double angle = lastSettings.angle * Math.PI / 180;
            var horizontal = (movingEnd - fixedEnd).Normalize();
            var newEnd = fixedEnd + (horizontal * Math.Cos(angle) + XYZ.BasisZ * Math.Sin(angle)) * line.Length;

            var document = curve.element.Document;
            using (var transaction = new Transaction(document, CRevString.localStr(0, "Angle to Horizontal")))
            {
                transaction.Start();
                var moving = curve.endConnectors.nearestConnector(movingEnd);
                moving?.disconnect();
                ((LocationCurve)curve.element.Location).Curve = line.GetEndPoint(0).IsAlmostEqualTo(fixedEnd) ? Line.CreateBound(fixedEnd, newEnd) : Line.CreateBound(newEnd, fixedEnd);
                if (transaction.Commit() != TransactionStatus.Committed)
                    return false;
            }
            createdCurve = new CRevCurveElement(document, curve.element.Id);
            return true;
        }
    }
}
