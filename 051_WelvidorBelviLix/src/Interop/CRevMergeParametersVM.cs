// BelviLix element and calculation layer (Welvidor.BelviLix): the merge parameters dialog: the configurations to run (each
// a checked row) and the range (project, selection, sheets, levels); a selection of them can be saved and loaded (batch runs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Load and save work on the live configurationItems and rangeVm, so a load changes the
    /// dialog's checks and range in place.
    /// </summary>
    public class CRevMergeParametersVM : WindowVM, IRevSelectionApplicableVM
    {
        /// <summary>What a saved selection holds.</summary>
        public class Selection
        {
            /// <summary>
            /// XmlSerializer writes these public properties by name. On load a configuration is
            /// checked only if its id is listed, and listed ids that match no configuration are
            /// ignored.
            /// </summary>
            public List<string> activeIds { get; set; } = new List<string>();

            public RangeType range { get; set; }

            /// <summary>
            /// Ids of the range list items to select; saved empty when the range has no item list.
            /// </summary>
            public List<long> levelIds { get; set; } = new List<long>();
        }

        public CRevMergeParametersVM(CRevParameterConfigs confs, List<SimpleItemVM> levels, bool preSelection)
        {
            // Every configuration starts checked and keeps its configuration as Attachment, which
            // is where the saved ids are read from.
            configurationItems = confs.Select(c => new SimpleItemVM<CRevParameterConfig>(c.name, c) { IsActive = true }).ToList();
            rangeVm = new CRevRangeVM(RangeType.selected_in_platform | RangeType.Project | RangeType.selected_sheets | RangeType.selected_levels);
            rangeVm.SetItemsForRange(RangeType.selected_levels, levels);
            // With preSelection the range starts at the platform selection, otherwise at the whole
            // project.
            rangeVm.Range = preSelection ? RangeType.selected_in_platform : RangeType.Project;
        }

        public event EventHandler SelectionsChanged;

        public List<SimpleItemVM<CRevParameterConfig>> configurationItems { get; }

        public CRevRangeVM rangeVm { get; }

        /// <summary>The configurations the user left checked, in the file's order.</summary>
        public List<CRevParameterConfig> activeConfigurations() => configurationItems.Where(i => i.IsActive).Select(i => i.Attachment).ToList();

        public bool LoadSelection(string selFilePath)
        {
            // A missing or empty path gives false and leaves the dialog unchanged.
            if (string.IsNullOrEmpty(selFilePath) || !File.Exists(selFilePath))
                return false;
            Selection selection;
            try
            {
                selection = CRevSerializeXmlBase.fromXmlFile<Selection>(selFilePath);
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from reading also gives false before anything has
                // changed; other exceptions reach the caller.
                return false;
            }
            foreach (var item in configurationItems)
                item.IsActive = selection.activeIds.Contains(item.Attachment.id);
            rangeVm.Range = selection.range;
            // Level ids apply only when the loaded range has an item list; saved ids that are not
            // in the list simply match nothing.
            if (rangeVm.RangeListItems != null)
                rangeVm.RangeListItems.SetSelectedItems(rangeVm.RangeListItems.Cast<SimpleItemVM>().Where(i => selection.levelIds.Contains(i.Id)).ToList(), false);
            // Raised once, after checks, range and levels have all been updated.
            SelectionsChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool SaveSelection(string selFilePath)
        {
            var selection = new Selection
            {
                activeIds = activeConfigurations().Select(c => c.id).ToList(),
                range = rangeVm.Range,
                levelIds = rangeVm.RangeListItems?.SelectedItems.Select(i => i.Id).ToList() ?? new List<long>(),
            };
            // File.Create overwrites any existing file, and a failure to create or write it is
            // thrown, so the method returns true whenever it returns at all.
            using (var stream = File.Create(selFilePath))
                new XmlSerializer(typeof(Selection)).Serialize(stream, selection);
            return true;
        }
    }
}
