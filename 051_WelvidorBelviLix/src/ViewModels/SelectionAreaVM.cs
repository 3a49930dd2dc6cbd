/*
 * Keeps the selection area dialog's fields as notifying properties and loads the document's levels
 * once, sorted by elevation. Each operation button runs OperationCommand, which stores the
 * button's parameter as OperationId and then closes the dialog with OK. The caller therefore reads
 * OperationId after the dialog returns to learn which action was chosen. CalculateHeight turns the
 * chosen levels and offset texts into the area's height.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Features.Common;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The selection area dialog: the area's code and description, its coverage and pick type,
    /// the levels and offsets (in internal units) that bound its height, and the operation the user
    /// chose (its buttons close the dialog with OK).
    /// </summary>
    public class SelectionAreaVM : WindowVM, IRestorableVM
    {
        /// <summary>
        /// None is the default value, so OperationId stays None until an operation button is
        /// pressed.
        /// </summary>
        public enum SelectionAreaOperationId
        {
            None,
            DefineSelectionArea,
            SelectSectionBox,
            SelectSelectionArea,
            SaveChanges
        }

        public SelectionAreaVM(Document document)
        {
            // Sorted ascending by elevation, so the level lists show the lowest level first.
            AllLevels = new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToList();
            OperationCommand = new RelayCommand(param =>
            {
                // The button's CommandParameter, given as text or a number, is converted to the
                // enum before OK closes the dialog, so OperationId is already set when the caller
                // reads it.
                OperationId = (SelectionAreaOperationId)System.Convert.ToInt32(param);
                OKCloseCommand.Execute(null);
            });
            // The texts start as empty strings rather than null, so the bound boxes open blank.
            Code = string.Empty;
            Description = string.Empty;
            TopOffset = string.Empty;
            BottomOffset = string.Empty;
        }

        public RelayCommand OperationCommand { get; }

        public SelectionAreaOperationId OperationId { get; set; }

        public FamilyInstance EditableArea { get; set; }

        public bool ValidArea
        {
            get => PropertyValue(() => ValidArea);
            set => SetPropertyValue(() => ValidArea, value);
        }

        public string Code
        {
            get => PropertyValue(() => Code);
            set => SetPropertyValue(() => Code, value);
        }

        public string Description
        {
            get => PropertyValue(() => Description);
            set => SetPropertyValue(() => Description, value);
        }

        public SelectionArea.CoverageId Coverage
        {
            get => PropertyValue(() => Coverage);
            set => SetPropertyValue(() => Coverage, value);
        }

        public SelectionArea.PickTypeId PickType
        {
            get => PropertyValue(() => PickType);
            set => SetPropertyValue(() => PickType, value);
        }

        public IList<Level> AllLevels { get; }

        public Level TopLevel
        {
            get => PropertyValue(() => TopLevel);
            set => SetPropertyValue(() => TopLevel, value);
        }

        public Level BottomLevel
        {
            get => PropertyValue(() => BottomLevel);
            set => SetPropertyValue(() => BottomLevel, value);
        }

        public string TopOffset
        {
            get => PropertyValue(() => TopOffset);
            set => SetPropertyValue(() => TopOffset, value);
        }

        public string BottomOffset
        {
            get => PropertyValue(() => BottomOffset);
            set => SetPropertyValue(() => BottomOffset, value);
        }

        /// <summary>
        /// From the bottom level plus its offset to the top level plus its offset; 0 while a level
        /// is missing. An offset that does not parse counts as 0.
        /// </summary>
        public double CalculateHeight()
        {
            if (TopLevel == null || BottomLevel == null)
                return 0.0;
            // The invariant culture means "1.5" parses, while "1,5" fails and counts as 0.
            double.TryParse(TopOffset, NumberStyles.Float, CultureInfo.InvariantCulture, out double top);
            double.TryParse(BottomOffset, NumberStyles.Float, CultureInfo.InvariantCulture, out double bottom);
            // With the top level at 10, TopOffset "2", the bottom level at 0 and BottomOffset
            // "0.5", the height is 10 + 2 - (0 + 0.5) = 11.5.
            return TopLevel.Elevation + top - (BottomLevel.Elevation + bottom);
        }
    }
}
