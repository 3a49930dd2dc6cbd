using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The distribution box dialog: the box's length, width and height in millimetres, its height
    /// (through the alignment fields), and its classification. Its buttons interrupt the dialog
    /// (InterruptId) so that the user picks a duct to take the size from, or a height reference.
    /// </summary>
    public class GenericDistributionBoxVM : WindowVM
    {
        /// <summary>
        /// Why the dialog was interrupted; CeilingHeight to FloorHeight pick a height reference.
        /// </summary>
        public enum InterruptType
        {
            None,
            DuctSize,
            CeilingHeight,
            TopHeight,
            CenterHeight,
            FloorHeight
        }

        private readonly Document document;
        private readonly UIDocument uiDocument;
        private readonly int partClassId;

        public GenericDistributionBoxVM(Document document, UIDocument uiDocument, int partClassId)
        {
            this.document = document;
            this.uiDocument = uiDocument;
            this.partClassId = partClassId;
            string formatError = CRevString.localStr(60554, "Invalid format");
            Length = new InputFieldVM<double>(formatError, 1000.0);
            Width = new InputFieldVM<double>(formatError, 600.0);
            Height = new InputFieldVM<double>(formatError, 400.0);
            AlignmentVm = new CRevAlignmentVM(BoxSpace, formatError);
        }

        public InputFieldVM<double> Length { get; }

        public InputFieldVM<double> Width { get; }

        public InputFieldVM<double> Height { get; }

        public CRevAlignmentVM AlignmentVm { get; }

        /// <summary>
        /// The height of the box's center, in millimetres.
        /// </summary>
        public double Offset => AlignmentVm.CenterOffset.Value;

        public string ClassificationGuid
        {
            get => PropertyValue(() => ClassificationGuid);
            set => SetPropertyValue(() => ClassificationGuid, value);
        }

        public bool HasPreviousSessionDimensions { get; set; }

        public bool HasPreviousSessionElevations { get; set; }

        public bool UseAbsoluteHeightLevel
        {
            get => AlignmentVm.UseAbsoluteHeightLevels;
            set => AlignmentVm.UseAbsoluteHeightLevels = value;
        }

        /// <summary>
        /// Takes the width and height (or the diameter) of the picked duct as the box's size.
        /// </summary>
        public void SetReferencedDimensionValues(CRevDetailedElement reference)
        {
            if (!(reference?.element is MEPCurve curve))
                return;
            double width = curve.Width > 0 ? curve.Width : curve.Diameter;
            double height = curve.Height > 0 ? curve.Height : curve.Diameter;
            Width.Value = Math.Round(UnitUtils.ConvertFromInternalUnits(width, UnitTypeId.Millimeters));
            Height.Value = Math.Round(UnitUtils.ConvertFromInternalUnits(height, UnitTypeId.Millimeters));
            AlignmentVm.UpdateOffsetFields();
        }

        /// <summary>
        /// Places the box at the picked height (internal units): its top under a ceiling or at a
        /// top, else its center.
        /// </summary>
        public void SetReferencedAlignmentValues(double offset, CRevAlignment alignment)
        {
            int mm = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(offset, UnitTypeId.Millimeters));
            AlignmentTarget target = alignment == CRevAlignment.CEILING || alignment == CRevAlignment.TOP
                ? AlignmentTarget.AlignmentTop
                : AlignmentTarget.AlignmentCenter;
            AlignmentVm.MatchJustification = true;
            AlignmentVm.SetEdgeAlignment(mm, target);
        }

        /// <summary>
        /// Half the box's height and width, the distances from its center to its edges.
        /// </summary>
        private bool BoxSpace(out int hSpace, out int wSpace)
        {
            hSpace = (int)Math.Round(Height.Value / 2.0);
            wSpace = (int)Math.Round(Width.Value / 2.0);
            return Height.IsValid && Width.IsValid;
        }
    }
}
