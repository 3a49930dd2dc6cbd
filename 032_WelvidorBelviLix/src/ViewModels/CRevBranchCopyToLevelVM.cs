using Welvidor.WPFAPI.ViewModels;

using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{

    /// <summary>
    /// View model for copy branch to level dialog
    /// </summary>
    public class CRevBranchCopyToLevelVM : WindowVM
    {
        /// <summary>
        /// Constructs the view model
        /// </summary>
        /// <param name="levels">List of levels <see cref="SimpleItemVM"/></param>
        public CRevBranchCopyToLevelVM(List<SimpleItemVM> levels)
        {
            // Stores the caller's list by reference; changes to it show up in the dialog.
            this.Levels = levels;

        }

        /// <summary>
        /// The values of Levels
        /// </summary>
        public List<SimpleItemVM> Levels { get; set; }

    }
}
