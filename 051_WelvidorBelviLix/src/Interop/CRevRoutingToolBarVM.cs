// BelviLix element and calculation layer (Welvidor.BelviLix): the routing tool's tool bar: its buttons, the size, level, offset, alignment and justifications of the next segment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The routing tool's tool bar. What the user sets here goes straight into the drawing data and the reference level
    /// data the tool draws the next segment with: sizes (mm, as text), the reference level, the offset from it (mm), the
    /// alignment added to a segment's length (mm) and the justifications.
    /// </summary>
    public class CRevRoutingToolBarVM : CRevToolBarVM
    {
        private readonly CRevCurveDialogData drawingData;

        public CRevRoutingToolBarVM(string title, string templateName, CRevCurveDialogData drawingData, CRevReferenceLevelData referenceLevelData)
            : base(title, templateName)
        {
            this.drawingData = drawingData;
            ReferenceLevelData = referenceLevelData;

            var document = drawingData?.document;
            Levels = document == null ? new List<Level>()
                : new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToList();
            LevelNames = Levels.Select(l => l.Name).ToList();
            var referenceLevel = Levels.FirstOrDefault(l => ElemId.GetValue(l.Id) == CRevReferenceLevelData.m_referenceLevelId);
            SetPropertyValue(() => selectedLevel, referenceLevel?.Name ?? string.Empty);

            var size = drawingData?.selectedSize ?? new DimensionData();
            SetPropertyValue(() => selectedDiameter, Text(size.Diameter));
            SetPropertyValue(() => selectedWidth, Text(size.Width));
            SetPropertyValue(() => selectedHeight, Text(size.Height));

            string formatError = CRevString.localStr(0, "Give a number.");
            offsetValue = new CRevInputInputFieldWithOffsetVM<double>(formatError, drawingData?.selectedOffset ?? 0);
            offsetValue.ValueChanged += (s, e) => { if (this.drawingData != null) this.drawingData.selectedOffset = offsetValue.Value; };
            alignmentValue = new InputFieldVM<double>(formatError, 0.0);

            SetPropertyValue(() => horizontalJustificationSelectedIndex, (int)CRevReferenceLevelData.m_horizontalJustification);
            SetPropertyValue(() => verticalJustificationSelectedIndex, (int)CRevReferenceLevelData.m_verticalJustification);
            SetPropertyValue(() => isOffsetEnable, true);
            SetPropertyValue(() => isJustificationEnable, true);
        }

        public CRevReferenceLevelData ReferenceLevelData { get; }

        /// <summary>The levels of the document, lowest first, and their names for the level list.</summary>
        public List<Level> Levels { get; }

        public List<string> LevelNames { get; }

        /// <summary>The name of the reference level; set, the level of the name becomes the reference level.</summary>
        public string selectedLevel
        {
            get { return PropertyValue(() => selectedLevel); }
            set
            {
                SetPropertyValue(() => selectedLevel, value);
                var level = currentSelectedLevel();
                if (level != null) CRevReferenceLevelData.m_referenceLevelId = ElemId.GetValue(level.Id);
            }
        }

        /// <summary>The level of the selected name; null when there is none of that name.</summary>
        public Level currentSelectedLevel() => Levels.FirstOrDefault(l => l.Name == selectedLevel);

        public bool isOffsetEnable
        {
            get { return PropertyValue(() => isOffsetEnable); }
            set { SetPropertyValue(() => isOffsetEnable, value); }
        }

        public bool isJustificationEnable
        {
            get { return PropertyValue(() => isJustificationEnable); }
            set { SetPropertyValue(() => isJustificationEnable, value); }
        }

        public bool isApplyButtonVisible
        {
            get { return PropertyValue(() => isApplyButtonVisible); }
            set { SetPropertyValue(() => isApplyButtonVisible, value); }
        }

        /// <summary>The offset of the next point from the reference level, in mm; a value typed in is the next segment's offset.</summary>
        public CRevInputInputFieldWithOffsetVM<double> offsetValue { get; }

        /// <summary>The length, in mm, added to (or, negative, taken from) the segment being drawn.</summary>
        public InputFieldVM<double> alignmentValue { get; }

        /// <summary>The horizontal justification (a HorizontalJustification) of the segments drawn.</summary>
        public int horizontalJustificationSelectedIndex
        {
            get { return PropertyValue(() => horizontalJustificationSelectedIndex); }
            set
            {
                SetPropertyValue(() => horizontalJustificationSelectedIndex, value);
                CRevReferenceLevelData.m_horizontalJustification = (HorizontalJustification)value;
            }
        }

        /// <summary>The vertical justification (a VerticalJustification) of the segments drawn.</summary>
        public int verticalJustificationSelectedIndex
        {
            get { return PropertyValue(() => verticalJustificationSelectedIndex); }
            set
            {
                SetPropertyValue(() => verticalJustificationSelectedIndex, value);
                CRevReferenceLevelData.m_verticalJustification = (VerticalJustification)value;
            }
        }

        /// <summary>The diameter of the next segment, in mm.</summary>
        public string selectedDiameter
        {
            get { return PropertyValue(() => selectedDiameter); }
            set { SetPropertyValue(() => selectedDiameter, value); UpdateSize(); }
        }

        /// <summary>The width of the next segment, in mm.</summary>
        public string selectedWidth
        {
            get { return PropertyValue(() => selectedWidth); }
            set { SetPropertyValue(() => selectedWidth, value); UpdateSize(); }
        }

        /// <summary>The height of the next segment, in mm.</summary>
        public string selectedHeight
        {
            get { return PropertyValue(() => selectedHeight); }
            set { SetPropertyValue(() => selectedHeight, value); UpdateSize(); }
        }

        /// <summary>A copy of the size the next segment is drawn with (mm).</summary>
        public DimensionData activeSize() => drawingData?.selectedSize == null ? null : new DimensionData(drawingData.selectedSize);

        /// <summary>The drawing data takes the sizes typed in that are numbers, in the shape of its size.</summary>
        private void UpdateSize()
        {
            var size = drawingData?.selectedSize;
            if (size == null) return;
            if (size.Shape == ConnectorProfileType.Round)
            {
                if (TryNumber(selectedDiameter, out double diameter)) size.Diameter = diameter;
            }
            else
            {
                if (TryNumber(selectedWidth, out double width)) size.Width = width;
                if (TryNumber(selectedHeight, out double height)) size.Height = height;
            }
        }

        private static bool TryNumber(string text, out double value)
            => double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) && value > 0;

        private static string Text(double value) => Convert.ToString(Math.Round(value, 1));
    }
}
