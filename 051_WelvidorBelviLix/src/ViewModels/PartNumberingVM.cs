using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The part numbering dialog: the range of elements, the categories numbered, the number's
    /// format (prefix, up to three parts, suffix), and how numbers are given.
    /// </summary>
    public class PartNumberingVM : WindowVM
    {
        public enum NumberMode { Add, Overwrite, Clear }

        public enum NumberMethod { SameNumberToSameProduct, UniqueNumberToEveryPart }

        public enum NumberSeries { SameNumberSeriesForAllSystems, OneNumberSeriesForEachSystem }

        public enum CategoryOption { RectangularDucts, RoundDucts, AirDevices, Piping, PipeDevices, PipeAccessories }

        /// <summary>
        /// Roles of the format options as the numbering reads them: the running part number (3), or a built-in parameter's value (1).
        /// </summary>
        public static class Elements
        {
            public const int Text = 3;
            public const int Number = 1;
        }

        public PartNumberingVM(List<SimpleItemVM> levels, List<SimpleItemVM> options, List<SimpleItemVM> categoryOptions, bool preSelection)
        {
            RangeType ranges = RangeType.Project | RangeType.View | RangeType.Selection | RangeType.Levels;
            RangeVm = new CRevRangeVM(ranges);
            RangeVm.SetItemsForRange(RangeType.Levels, levels);
            RangeVm.Range = preSelection ? RangeType.Selection : RangeType.Project;
            Options = options;
            CategoryOptions = categoryOptions;
            foreach (SimpleItemVM item in categoryOptions)
                item.IsActive = true;
            SelectedOption1 = options.FirstOrDefault();
            StartNumber = 1;
        }

        public CRevRangeVM RangeVm { get; }

        public List<SimpleItemVM> Options { get; }

        public List<SimpleItemVM> CategoryOptions { get; }

        public int SelNumberMode { get; set; } = (int)NumberMode.Add;

        public int SelNumberMethod { get; set; } = (int)NumberMethod.SameNumberToSameProduct;

        public int SelNumberSeries { get; set; } = (int)NumberSeries.SameNumberSeriesForAllSystems;

        public int StartNumber { get; set; }

        public string PartNumberPrefix { get; set; } = string.Empty;

        public string PartNumberSuffix { get; set; } = string.Empty;

        public SimpleItemVM SelectedOption1 { get; set; }

        public SimpleItemVM SelectedOption2 { get; set; }

        public SimpleItemVM SelectedOption3 { get; set; }

        /// <summary>
        /// Whether the user left the category checked.
        /// </summary>
        public bool IsCheked(CategoryOption option)
        {
            return CategoryOptions.Any(item => item.Id == (long)option && item.IsActive);
        }
    }
}
