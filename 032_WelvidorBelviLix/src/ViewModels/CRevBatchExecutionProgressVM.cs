using Welvidor.WPFAPI.ViewModels;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for Batch Execution Progress, progress of running BelviLix calculations in the back-end
    /// </summary>
    public class CRevBatchExecutionProgressVM : ModelessWindowVM, IRevTitlebarVM
    {
        /// <summary>
        /// Constructs the view model. List of <see cref="SimpleItemVM"/>, contains proccess ids of the process in menu tree and running process id
        /// </summary>
        /// <param name="processItems">List of simple items</param>
        /// <param name="initialMessage"></param>
        public CRevBatchExecutionProgressVM(List<SimpleItemVM> processItems, string initialMessage)
        {
            // The view wraps the caller's list rather than a copy, so the list must not be changed
            // outside the view while it is bound.
            RunningProcesses = new ListCollectionView(processItems);
            // Sorts by Id, ascending, so processes show in id order whatever order they were added
            // in.
            RunningProcesses.SortDescriptions.Add(new SortDescription("Id", ListSortDirection.Ascending));
            Message = initialMessage;
        }

        /// <summary>
        /// Items in a view
        /// </summary>
        public ListCollectionView RunningProcesses { get; set; }

        /// <summary>
        /// The value of Message variable
        /// </summary>
        public string Message
        {
            get { return PropertyValue(() => Message); }
            set { SetPropertyValue(() => Message, value); }
        }

        /// <summary>
        /// Gets or sets whether the Close (X) title bar button is visible at the window
        /// </summary>
        public bool IsCloseButtonVisible { get; set; }

        /// <summary>
        /// Gets or sets whether the Help (?) title bar button is visible at the window
        /// </summary>
        public bool IsHelpButtonVisible { get; set; }
    }
}
