/*
 * Backs a find-and-replace dialog in which the user picks a column from Datas, types find and
 * replace text, and closes the dialog with a true or false DialogResult. Each time a column is
 * chosen, both text fields are cleared and IsLimit is recomputed. The save command stays disabled
 * while FindKey is empty.
 */
using BelviLix.Plugins.Features1.UI.Models;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models.ViewManager;
using System.Collections.Generic;
using System.Windows;

namespace NorroVan.ViewModels.ViewManager
{
    public class FindAndReplaceVm : NotifyPropertyChanged
    {
        private ViewManagerConlumnInfo selectedItem;
        private string findKey;
        private string replaceKey;

        public List<ViewManagerConlumnInfo> Datas { get; set; }
        public ViewManagerConlumnInfo SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                // IsLimit is true only for the column whose PropertyName is exactly "Name"; every
                // other column turns it off.
                IsLimit = value.PropertyName == "Name";
                // Clearing both keys on every column change makes the save predicate false again
                // until new find text is typed.
                FindKey = "";
                ReplaceKey = "";
                OnPropertyChanged("SelectedItem");
            }
        }
        public string FindKey
        {
            get { return findKey; }
            set { findKey = value; OnPropertyChanged("FindKey"); }
        }
        public string ReplaceKey
        {
            get { return replaceKey; }
            set { replaceKey = value; OnPropertyChanged("ReplaceKey"); }
        }
        public bool IsPreselectedView { get; set; }
        public bool IsRadioEnable { get; set; }
        public string AllViews { get; set; }
        /// <summary>
        /// Starts true, so the limit applies before any column has been picked.
        /// </summary>
        private bool isLimit = true;
        public bool IsLimit
        {
            get { return isLimit; }
            set { isLimit = value; OnPropertyChanged("IsLimit"); }
        }
        public FindAndReplaceVm()
        {

        }
        public RelayCommand SaveCommand
        {
            get
            {
                // Each read of the property builds a new command. The parameter is expected to be
                // the dialog window; setting DialogResult to true closes a window shown with
                // ShowDialog, and any other parameter does nothing.
                return new RelayCommand(param =>
                {
                    if (param is Window)
                    {
                        (param as Window).DialogResult = true;
                    }
                },
                param =>
                {
                    // Only the find text is required; an empty replace text is accepted.
                    return (!string.IsNullOrEmpty(FindKey));
                });
            }
        }
        public RelayCommand CloseCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    // A null or non-Window parameter returns without touching any window.
                    if (param as Window == null)
                    {
                        return;
                    }
                    (param as Window).DialogResult = false;
                });
            }
        }
    }
}
