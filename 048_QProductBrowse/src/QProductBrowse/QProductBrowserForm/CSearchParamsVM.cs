/*
 * Backs the search parameters panel. A combo box offers the search properties not yet in use, and
 * choosing one adds an editor control for it. The search command gathers all editors plus the
 * quick search text into a product search filter and passes it to the form director. The list of
 * editor controls is the shared state: every change to it raises SearchParams, whose handler
 * rebuilds the combo items and resets the selection to the placeholder entry. Deleting an editor
 * also drops the editors that depend on the deleted property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using BrowserControlLib;
using BrowserControlLib.WPF.ViewModels;
namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// ViewModel fr die SearchParamsUC
    /// </summary>
    class CSearchParamsVM : CBaseViewModel
    {
        public CSearchParamsVM(CFormDirector pFormDirector)
        {
            m_FormDirector = pFormDirector;
            m_SearchCmd = new RelayCommand(
                param => this.SearchCommandExecute(),
                param => this.CanSearchCommandExecute());

            // Combo items are built before the change handler is attached, so this first build
            // needs the form director's part class ids to be available already.
            UpdateComboItems();
            PropertyChanged += CListItemVM_PropertyChanged;
        }

        /// <summary>
        /// Starts as the resource placeholder text; the search treats that exact text as no quick
        /// search.
        /// </summary>
        private string m_QuickSearchTxt = Properties.Resources.QuickSearchDefaultText;
        public string QuickSearchTxt
        {
            get { return this.m_QuickSearchTxt; }
            set
            {
                this.m_QuickSearchTxt = value;
                this.OnPropertyChanged("QuickSearchTxt");
            }
        }

        private List<CSearchProperty> m_ComboBoxItems = new List<CSearchProperty>();
        public List<CSearchProperty> AvailableSearchProperties
        {
            get { return m_ComboBoxItems; }
            set { m_ComboBoxItems = value; }
        }

        /// <summary>
        /// Property types hidden from the combo because a predefined filter already covers them;
        /// set by setPredefinedSearchParams.
        /// </summary>
        private List<ePropertyTypes> m_IgnoreComboItems = new List<ePropertyTypes>();

        private List<SearchParamContainerUC> m_SearchParams = new List<SearchParamContainerUC>();
        public List<SearchParamContainerUC> SearchParams
        {
            get { return m_SearchParams; }
            set
            {
                m_SearchParams = value;
                OnPropertyChanged("SearchParams");
            }
        }

        private RelayCommand m_SearchCmd;
        public ICommand SearchCmd
        {
            get { return m_SearchCmd; }
        }

        private int m_SelectedComboIndex;
        public int SelectedComboIndex
        {
            get { return m_SelectedComboIndex; }
            set
            {
                m_SelectedComboIndex = value;
                // Index 0 is the None placeholder, so selecting it adds nothing. Any other valid
                // index adds an editor for that property, and the resulting list refresh sets the
                // index back to 0.
                if (m_SelectedComboIndex > 0 && m_ComboBoxItems.Count > m_SelectedComboIndex)
                {
                    AddSearchParam(m_ComboBoxItems.ElementAt(m_SelectedComboIndex));
                }
                OnPropertyChanged("SelectedComboIndex");
            }
        }
        private CFormDirector m_FormDirector;

        public void setPredefinedSearchParams(CProductSearchFilter filter)
        {
            m_IgnoreComboItems = CSearchProperties.SearchPropertyTypesByFilter(filter);
            UpdateComboItems();
        }

        protected void CListItemVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SearchParams")
            {
                // During RefreshParamList the list is briefly null, so the rebuild is skipped for
                // that notification and runs on the next one.
                if (this.SearchParams != null) { UpdateComboItems(); }
                this.SelectedComboIndex = 0;
            }
        }

        private void UpdateComboItems()
        {
            m_ComboBoxItems = new List<CSearchProperty>();
            m_ComboBoxItems.Add(new CSearchProperty(ePropertyTypes.None));
            // The combo lists the None placeholder first, then the properties for the configured
            // part classes. Properties already added as editors (read from each control's Tag) and
            // those ignored by the predefined filter are left out.
            List<ePropertyTypes> param = (from SearchParamContainerUC searchParamControl in this.m_SearchParams
                                          select (searchParamControl.Tag as CSearchProperty).PropertyType).ToList();
            param.AddRange(this.m_IgnoreComboItems);
            m_ComboBoxItems.AddRange(CSearchProperties.AvailableSearchProperties(m_FormDirector.settings.partClassIds, param));
            this.OnPropertyChanged("AvailableSearchProperties");
        }

        private void AddSearchParam(CSearchProperty pSearchProperty)
        {
            ISearchPropertyModel searchModel =
                 CSearchProperties.GetModelForProperty(pSearchProperty.PropertyType);

            Control searchControl = CSearchPropertyControlFactory.GetControlForProperty(pSearchProperty.PropertyType, searchModel);

            CSearchParamContainerVM viewModel = new CSearchParamContainerVM(searchModel,
                new DDeleteParam(this.DeleteParam));

            SearchParamContainerUC speicherControl = new SearchParamContainerUC(searchControl);

            // The Tag keeps the property so that the combo rebuild, deletion and lookup can tell
            // which property this editor belongs to.
            speicherControl.Tag = pSearchProperty;
            speicherControl.DataContext = viewModel;

            this.m_SearchParams.Add(speicherControl);
            RefreshParamList();
        }

        /// <summary>
        /// this nasty little Method is only needed due the owerall layout.
        /// A more elegant way of doing this would be to strech and refresh the
        /// list box which is inside the scrollViewer which whould have been
        /// the ideal way of doing the Ui layout.
        /// If we catch the ScrollViewer in the cSearchParams GirdContainer in order to
        /// play around with it the Mouse Wheel Scroll would not work anymore.
        /// This would have ment that we need tin inherit the ScrollViewer to
        /// handle the MouseWheel event, whitch again would have been a no-go
        /// because of a nasty performance Problem.
        /// </summary>
        private void RefreshParamList()
        {
            // Setting the same list twice, first to null, raises SearchParams twice. This way the
            // bindings see a changed value and the handler rebuilds the combo.
            List<SearchParamContainerUC> tmp = SearchParams;
            this.SearchParams = null;
            this.SearchParams = tmp;
        }

        private void DeleteParam(ISearchPropertyModel pModel)
        {
            // remove wanted item
            this.m_SearchParams.Remove(GetControlByPropertyType(pModel.SearchProp.PropertyType)); // remove wanted view

            // remove view items that are not valid due property dependencies
            List<SearchParamContainerUC> removeList = new List<SearchParamContainerUC>();
            // Only editors whose dependency list contains the deleted property type are removed.
            // Collecting them first avoids changing the list while it is being iterated.
            foreach (SearchParamContainerUC pControl in this.m_SearchParams)
            {
                CSearchProperty tmp = pControl.Tag as CSearchProperty;
                if (!CSearchProperties.GetDependencies(tmp.PropertyType).Contains(
                    pModel.SearchProp.PropertyType))
                    continue;

                removeList.Add(pControl);
            }

            removeList.ForEach(delegate(SearchParamContainerUC control)
                {
                    this.m_SearchParams.Remove(control);
                });

            RefreshParamList();
            this.OnPropertyChanged("SearchParams");

        }

        private SearchParamContainerUC GetControlByPropertyType(ePropertyTypes pPropType)
        {
            foreach (SearchParamContainerUC pControl in this.m_SearchParams)
            {
                if ((pControl.Tag as CSearchProperty).PropertyType == pPropType)
                    return pControl;
            }

            // When no editor matches, a fresh unattached control is returned, so the Remove call
            // in DeleteParam finds nothing to remove.
            return new SearchParamContainerUC(null);
        }

        private void SearchCommandExecute()
        {
            CProductSearchFilter searchFilter = new CProductSearchFilter();
            // An empty text or the untouched placeholder leaves quickText empty in the filter.
            if(m_QuickSearchTxt.Length > 0 && m_QuickSearchTxt != Properties.Resources.QuickSearchDefaultText)
                searchFilter.quickText = m_QuickSearchTxt;

            foreach(SearchParamContainerUC searchCtrl in m_SearchParams)
            {
                if (searchCtrl.DataContext is CSearchParamContainerVM)
                {
                    ISearchPropertyModel model = (searchCtrl.DataContext as CSearchParamContainerVM).Model;
                    try
                    {
                        CSearchProperties.ExtractValues(model, ref searchFilter);
                    }
                    catch (Exception ex)
                    {
                        // A value that fails to parse resets that editor, and the search continues
                        // without it. Other exceptions are dropped without a reset.
                        if (ex is FormatException) { model.Reset(); }
                    }
                }
            }

            m_FormDirector.handleProductSearch(searchFilter);
        }

        private bool CanSearchCommandExecute()
        {
            foreach (SearchParamContainerUC pControl in this.m_SearchParams)
            {
                CSearchParamContainerVM viewModel = pControl.DataContext as CSearchParamContainerVM;
                if (viewModel == null)
                    continue;

                ISearchPropertyModel m_Model = viewModel.Model;
                string dsc = "";
                // Any editor reporting invalid values disables the search command. Controls
                // without an editor view model are skipped.
                if (!m_Model.ValidateValues(out dsc))
                    return false;
            }

            return true;
        }
    }
}
