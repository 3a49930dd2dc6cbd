/*
 * A view model for one node in a tree of filter rules. Each node wraps its selectable lists (logic
 * rule, category, parameter, operator, value) in ListCollectionViews and keeps child rules and
 * sets in two observable collections. CurrentChanged handlers copy the selection into the Selected
 * properties. Assigning SelectedParameter raises an event that filters operators to those whose
 * model list contains the parameter's model, and it reloads the value strings stored for the
 * parameter id. Choosing an operator enables the value field or clears it. AddRule and AddSet
 * create a child from cloned item lists that share model objects, and a child removes itself
 * through the parent's collections. Optional delegates gate the add commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class FilterRuleItemVM : SimpleItemVM
    {
        #region Delegates
        /// <summary>
        /// Consulted by the add commands' CanExecute check; when no delegate is set, adding is
        /// always allowed.
        /// </summary>
        public delegate bool CanAddRulesOrSetsDelegate();
        #endregion

        #region Public Attributes
        /// <summary>
        /// These fields keep the lists as they were passed in, and AddNewItem clones them rather
        /// than the collection views. AllParameterValueItem maps a parameter id to its value
        /// strings. AvailParameterValueItem is the mutable list behind the value view and is
        /// refilled for each selected parameter.
        /// </summary>
        public List<SimpleItemVM> AvailLogicFilterRuleSimpleItem;
        public List<SimpleItemVM> AvailCategorySimpleItem;
        public List<SimpleItemVM> AvailParameterSimpleItem;
        public List<SimpleItemVM> AvailOperatorSimpleItem;
        public Dictionary<long, HashSet<string>> AllParameterValueItem;
        public List<string> AvailParameterValueItem;
        #endregion

        #region Private Attributes
        /// <summary>
        /// The node whose SubFilterRules and SubFilterSets this item's remove commands edit. It is
        /// null for a root item, and then both remove commands do nothing.
        /// </summary>
        private FilterRuleItemVM m_parentItemVM;
        /// <summary>
        /// Ids of operators that take no value. ChangeValueField compares the current operator's Id
        /// against them to disable and clear the value field.
        /// </summary>
        private List<long> m_nonValueOperators;
        #endregion

        #region Constructors
        /// <summary>
        /// The add commands built here have no CanExecute check, so they stay enabled. A null list
        /// becomes an empty view, and its enabled flag is set false.
        /// </summary>
        public FilterRuleItemVM(FilterRuleItemVM parentItem, 
            List<SimpleItemVM> logicFilterRuleList, List<SimpleItemVM> availCategoryList,
            List<SimpleItemVM> availParameterList, List<SimpleItemVM> availOperatorList,
            Dictionary<long, HashSet<string>> allParameterValueList)
        {
            // setting the parent item
            m_parentItemVM = parentItem;
            // initializing all lists
            InitAllLists(logicFilterRuleList, availCategoryList, availParameterList, availOperatorList, allParameterValueList);

            // initializing all commands
            RemoveRuleCmd = new RelayCommand(param => RemoveRule(param));
            RemoveSetCmd = new RelayCommand(param => RemoveSet(param));

            // initializing all variables/objects
            SubFilterRules = new ObservableCollection<FilterRuleItemVM>();
            SubFilterSets = new ObservableCollection<FilterRuleItemVM>();
            // setting the commands
            AddRuleCmd = new RelayCommand(param => AddRule(param));
            AddRulesEnabled = true;
            AddSetCmd = new RelayCommand(param => AddSet(param));
            AddSetsEnabled = true;
            m_nonValueOperators = new List<long>() { 74780L, 74793L, 74794L };
        }

        /// <summary>
        /// Runs the basic constructor first, then replaces each add command with a guarded one only
        /// when its delegate is non-null. A null delegate keeps the unguarded command.
        /// </summary>
        public FilterRuleItemVM(FilterRuleItemVM parentItem,
            List<SimpleItemVM> logicFilterRuleList, List<SimpleItemVM> availCategoryList,
            List<SimpleItemVM> availParameterList, List<SimpleItemVM> availOperatorList,
            Dictionary<long, HashSet<string>> allParameterValueList,
            CanAddRulesOrSetsDelegate canAddRules, CanAddRulesOrSetsDelegate canAddSets)
            : this(parentItem, logicFilterRuleList, availCategoryList, availParameterList, availOperatorList, allParameterValueList)
        {
            if (canAddRules != null)
            {
                // setting the rule command including its execution check
                CanAddRuleExecuteDelegate = canAddRules;
                AddRuleCmd = new RelayCommand(param => AddRule(param), param => CanAddRulesExecute(param));
            }
            if (canAddSets != null)
            {
                // setting the set command including its execution check
                CanAddSetExecuteDelegate = canAddSets;
                AddSetCmd = new RelayCommand(param => AddSet(param), param => CanAddSetsExecute(param));
            }
        }

        /// <summary>
        /// Stores the raw lists before building the views, because AddNewItem and
        /// ReOrderParameterValueList read these fields later.
        /// </summary>
        private void InitAllLists(List<SimpleItemVM> logicFilterRuleList, List<SimpleItemVM> availCategoryList,
            List<SimpleItemVM> availParameterList, List<SimpleItemVM> availOperatorList,
            Dictionary<long, HashSet<string>> availParameterValueList)
        {
            // setting the models
            AvailLogicFilterRuleSimpleItem = logicFilterRuleList;
            AvailCategorySimpleItem = availCategoryList;
            AvailParameterSimpleItem = availParameterList;
            AvailOperatorSimpleItem = availOperatorList;
            AllParameterValueItem = availParameterValueList;
            // setting the logic rule list
            InitLogicRuleList(logicFilterRuleList);
            // setting the category list
            InitCategoryList(availCategoryList);
            // setting the parameter list
            InitParameterList(availParameterList);
            // setting the operator list
            InitOperatorList(availOperatorList);
            // setting the parameter value list
            InitParameterValueList(availParameterValueList);
        }

        private void InitLogicRuleList(List<SimpleItemVM> logicFilterRuleList)
        {
            // setting the logic rules list
            AvailLogicFilterRuleList = logicFilterRuleList == null ? 
                new ListCollectionView(new List<object>()) : new ListCollectionView(logicFilterRuleList);
            AvailLogicFilterRuleList.CurrentChanged += AvailLogicFilterRuleList_CurrentChanged;
            LogicListEnabled = !AvailLogicFilterRuleList.IsEmpty;
        }

        private void InitCategoryList(List<SimpleItemVM> availCategoryList)
        {
            // setting the category list
            AvailCategoryList = availCategoryList == null ? 
                new ListCollectionView(new List<object>()) : new ListCollectionView(availCategoryList);
            AvailCategoryList.CurrentChanged += AvailCategoryList_CurrentChanged;
            CategoryListEnabled = !AvailCategoryList.IsEmpty;
        }        

        private void InitParameterList(List<SimpleItemVM> availParameterList)
        {
            // setting the parameter list
            AvailParameterList = availParameterList == null ? 
                new ListCollectionView(new List<object>()) : new ListCollectionView(availParameterList);
            // The parameter view gets no CurrentChanged handler. Reordering reacts to the
            // SelectedParameter setter through SelectedParameterChanged instead.
            SelectedParameterChanged += OnSelectedParameterChanged;
            ParameterListEnabled = !AvailParameterList.IsEmpty;
        }

        private void InitOperatorList(List<SimpleItemVM> availOperatorList)
        {
            // setting the operator list
            AvailOperatorList = availOperatorList == null ? 
                new ListCollectionView(new List<object>()) : new ListCollectionView(availOperatorList);
            AvailOperatorList.CurrentChanged += AvailOperatorList_CurrentChanged;
            OperatorListEnabled = !AvailOperatorList.IsEmpty;
        }

        /// <summary>
        /// The dictionary argument is not read here. The value view starts empty and is filled only
        /// when a parameter with a model is selected.
        /// </summary>
        private void InitParameterValueList(Dictionary<long, HashSet<string>> availParameterValueList)
        {
            AvailParameterValueItem = new List<string>();
            // setting the parameter value list
            AvailParameterValueList = new ListCollectionView(AvailParameterValueItem);
            AvailParameterValueList.CurrentChanged += AvailParameterValueList_CurrentChanged;
            OperatorListEnabled = !AvailOperatorList.IsEmpty;
        }

        /// <summary>
        /// Unlike the category and operator handlers, this does not skip a null current item, so
        /// SelectedLogicRule can become null.
        /// </summary>
        private void AvailLogicFilterRuleList_CurrentChanged(object sender, EventArgs e)
        {
            // getting the simple item
            var simpleItem = (SimpleItemVM)AvailLogicFilterRuleList.CurrentItem;
            // setting the current selected logic rule
            SelectedLogicRule = simpleItem;
        }

        /// <summary>
        /// Runs on every SelectedParameter assignment, even when the value is unchanged. Operators
        /// are reordered before the value list is reloaded.
        /// </summary>
        private void OnSelectedParameterChanged(object sender, EventArgs e)
        {
            // getting the current selected parameter
            var selectedParameter = SelectedParameter;
            // reordering the operator list and parameter value list
            ReOrderOperatorList(selectedParameter);
            ReOrderParameterValueList(selectedParameter);
        }

        /// <summary>
        /// A null current item leaves the previous SelectedCategory in place.
        /// </summary>
        private void AvailCategoryList_CurrentChanged(object sender, EventArgs e)
        {            
            // getting the simple item
            var simpleItem = (SimpleItemVM)AvailCategoryList.CurrentItem;
            if (simpleItem == null)
            {
                // no selected element -> just exit
                return;
            }
            // setting the current selected category
            SelectedCategory = simpleItem;
            // reordering the parameter list 
            ReOrderParameterList(simpleItem);
        }        

        /// <summary>
        /// SelectedOperator is set before ChangeValueField runs, and a null current item changes
        /// neither.
        /// </summary>
        private void AvailOperatorList_CurrentChanged(object sender, EventArgs e)
        {
            // getting the operator element
            var operatorItem = (SimpleItemVM)AvailOperatorList.CurrentItem;
            if (operatorItem == null)
            {
                // no selected element -> just exit
                return;
            }
            // setting the current selected operator list
            SelectedOperator = operatorItem;
            // changing the value field
            ChangeValueField(SelectedOperator);
        }

        private void AvailParameterValueList_CurrentChanged(object sender, EventArgs e)
        {
            // getting the parameter element
            var paramElement = (string) AvailParameterValueList.CurrentItem;
            // A null or empty current item is ignored, so clearing or refreshing the value list
            // does not wipe a value already entered.
            if (string.IsNullOrEmpty(paramElement)) return;
            // set the selected text value
            SelectedValue = paramElement;
        }
        #endregion

        #region Public Properties
        public event EventHandler SelectedParameterChanged;
        public FilterRuleItemVM.CanAddRulesOrSetsDelegate CanAddRuleExecuteDelegate { get; set; }
        public FilterRuleItemVM.CanAddRulesOrSetsDelegate CanAddSetExecuteDelegate { get; set; }
        public SimpleItemVM SelectedLogicRule
        {
            get { return PropertyValue(() => SelectedLogicRule); }
            set { SetPropertyValue(() => SelectedLogicRule, value); }
        }
        public SimpleItemVM SelectedCategory
        {
            get { return PropertyValue(() => SelectedCategory); }
            set { SetPropertyValue(() => SelectedCategory, value); }
        }
        public SimpleItemVM SelectedParameter
        {
            get { return PropertyValue(() => SelectedParameter); }
            set
            {
                // The old value is captured before the store so the comparison below can detect a
                // real change.
                var oldValue = SelectedParameter;

                SetPropertyValue(() => SelectedParameter, value);

                // The value is cleared only when a previous parameter existed and differs. For
                // example, the first assignment from null to a parameter keeps the entered value,
                // but switching from one parameter to another clears it.
                if (oldValue != null && !oldValue.Equals(value))
                {
                    // reset value field on changed parameter
                    SelectedValue = string.Empty;
                }
                // Raised after the store and the value reset on every assignment, so handlers read
                // the new parameter.
                SelectedParameterChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public string SelectedParameterText
        {
            get { return PropertyValue(() => SelectedParameterText); }
            set { SetPropertyValue(() => SelectedParameterText, value); }
        }
        public SimpleItemVM SelectedOperator
        {
            get { return PropertyValue(() => SelectedOperator); }
            set { SetPropertyValue(() => SelectedOperator, value); }
        }
        public string SelectedValue
        {
            get { return PropertyValue(() => SelectedValue); }
            set
            {
                SetPropertyValue(() => SelectedValue, value);
                NotifyPropertyChanged(nameof(SelectedValue));
            }
        }

        public bool LogicListEnabled
        {
            get { return PropertyValue(() => LogicListEnabled); }
            set { SetPropertyValue(() => LogicListEnabled, value); }
        }
        public bool CategoryListEnabled
        {
            get { return PropertyValue(() => CategoryListEnabled); }
            set { SetPropertyValue(() => CategoryListEnabled, value); }
        }
        public bool ParameterListEnabled
        {
            get { return PropertyValue(() => ParameterListEnabled); }
            set { SetPropertyValue(() => ParameterListEnabled, value); }
        }
        public bool OperatorListEnabled
        {
            get { return PropertyValue(() => OperatorListEnabled); }
            set { SetPropertyValue(() => OperatorListEnabled, value); }
        }
        public bool ValueTextBoxEnabled
        {
            get { return PropertyValue(() => ValueTextBoxEnabled); }
            set { SetPropertyValue(() => ValueTextBoxEnabled, value); }
        }
        public bool ValueTextBoxEditable
        {
            get { return PropertyValue(() => ValueTextBoxEditable); }
            set { SetPropertyValue(() => ValueTextBoxEditable, value); }
        }
        public bool IsSCDropDownOpen
        {
            get { return PropertyValue(() => IsSCDropDownOpen); }
            set { SetPropertyValue(() => IsSCDropDownOpen, value); }
        }
        public bool AddRulesEnabled
        {
            get { return PropertyValue(() => AddRulesEnabled); }
            set { SetPropertyValue(() => AddRulesEnabled, value); }
        }
        public bool AddSetsEnabled
        {
            get { return PropertyValue(() => AddSetsEnabled); }
            set { SetPropertyValue(() => AddSetsEnabled, value); }
        }
        public bool AddRulesVisible
        {
            get { return PropertyValue(() => AddRulesVisible); }
            set { SetPropertyValue(() => AddRulesVisible, value); }
        }
        public bool AddSetsVisible
        {
            get { return PropertyValue(() => AddSetsVisible); }
            set { SetPropertyValue(() => AddSetsVisible, value); }
        }

        /// <summary>
        /// AddRule and AddSet append children here, and each child's remove commands take it back
        /// out of these same collections.
        /// </summary>
        public ObservableCollection<FilterRuleItemVM> SubFilterRules { get; set; }
        public ObservableCollection<FilterRuleItemVM> SubFilterSets { get; set; }

        // collection view list
        public ListCollectionView AvailLogicFilterRuleList { get; set; }
        public ListCollectionView AvailCategoryList { get; set; }
        public ListCollectionView AvailParameterList { get; set; }
        public ListCollectionView AvailOperatorList { get; set; }
        public ListCollectionView AvailParameterValueList { get; set; }

        // commands
        public RelayCommand AddRuleCmd { get; set; }
        public RelayCommand AddSetCmd { get; set; }
        public RelayCommand RemoveRuleCmd { get; set; }
        public RelayCommand RemoveSetCmd { get; set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns early when the parameter or its model is null. Otherwise it treats each
        /// operator's Model as an IList of parameter models, which must hold, since a non-list
        /// model makes Contains fail, and sets IsVisible to whether that list contains the
        /// parameter's model. It keeps the previous current operator when it is still visible. For
        /// example, with A covering [p1,p2], B covering [p2] and B current, selecting p1 hides B,
        /// so the current item moves to A.
        /// </summary>
        private void ReOrderOperatorList(SimpleItemVM filterRuleItemVm)
        {
            // check if there is a model
            if (filterRuleItemVm?.Model == null)
            {
                return;
            }
            // collecting the current operator
            var curOperator = (SimpleItemVM)AvailOperatorList.CurrentItem;
            // updating the first parameter
            var isNewItemAvailable = false;
            // checking the available items
            foreach (SimpleItemVM curItem in AvailOperatorList.SourceCollection)
            {
                // checking if the parameter model is part of the filter rule VM model
                curItem.IsVisible = (curItem.Model as IList).Contains(filterRuleItemVm.Model);
            }
            // updating to the first visible element
            foreach (SimpleItemVM curItem in AvailOperatorList.SourceCollection)
            {
                // curOperator can be null when the view has no current item; then no item matches.
                if (curItem.IsVisible && curOperator != null && curItem.Id == curOperator.Id)
                {
                    // updating the new ID
                    isNewItemAvailable |= AvailOperatorList.MoveCurrentTo(curItem);
                }
            }
            // Falls back to the first visible item in the source, or to the first item when none
            // is visible.
            if (!isNewItemAvailable)
            {
                // The search runs over the source collection, not the view order. Moving the
                // current item runs the operator CurrentChanged handler, which updates
                // SelectedOperator and the value field.
                var firstVisible = AvailOperatorList.SourceCollection.Cast<SimpleItemVM>().FirstOrDefault(i => i.IsVisible);
                if (firstVisible != null)
                {
                    AvailOperatorList.MoveCurrentTo(firstVisible);
                }
                else
                {
                    // moving to the first item
                    AvailOperatorList.MoveCurrentToFirst();
                }
            }
            // refreshing the available operators
            AvailOperatorList.Refresh();
        }

        /// <summary>
        /// Refills the same list object that the value view wraps, looking it up by the parameter
        /// item's Id. An unknown id leaves the list empty.
        /// </summary>
        private void ReOrderParameterValueList(SimpleItemVM filterRuleItemVm)
        {
            // check if there is a model
            if (filterRuleItemVm?.Model == null)
            {
                return;
            }
            // clearing all current parameter values
            AvailParameterValueItem.Clear();
            // getting the parameter values
            if (AllParameterValueItem.TryGetValue(filterRuleItemVm.Id, out var parameterValueList))
            {
                // The strings come from a HashSet, so their order is not defined.
                AvailParameterValueItem.AddRange(parameterValueList);
            }
            // refreshing the available parameter values
            AvailParameterValueList.Refresh();
        }

        private void ReOrderParameterList(SimpleItemVM filterRuleItemVm)
        {
        }

        /// <summary>
        /// Reads the operator from the view's current item, not from the argument. A non-value
        /// operator clears SelectedValue and disables the box, while any other operator keeps the
        /// value and enables the box.
        /// </summary>
        private void ChangeValueField(SimpleItemVM filterRuleItemVm)
        {
            // get operator 
            var operatorItem = (SimpleItemVM)AvailOperatorList.CurrentItem;
            // getting the operator id
            // hide value
            var operatorIsValue = !m_nonValueOperators.Contains(operatorItem.Id);
            SelectedValue = operatorIsValue ? SelectedValue : string.Empty;
            ValueTextBoxEnabled = operatorIsValue;
        }

        /// <summary>
        /// Cloning the item lists gives the child its own selection and visibility state while it
        /// shares the Model objects. The child is built without add delegates, so its add commands
        /// are unguarded, and it copies this item's visibility and enabled flags.
        /// </summary>
        private FilterRuleItemVM AddNewItem()
        {
            // collecting a cloned lists of the basic models
            var baseFilterRuleParent = this;
            var logicFilterRuleItemList = CloneItemList(AvailLogicFilterRuleSimpleItem);
            var availCategoryItemList = CloneItemList(AvailCategorySimpleItem);
            var availParameterItemList = CloneItemList(AvailParameterSimpleItem);
            var availOperatorItemList = CloneItemList(AvailOperatorSimpleItem);
            // This is a shallow copy: the HashSets of value strings are shared with this item.
            var availParameterValueItemList = new Dictionary<long, HashSet<string>>(AllParameterValueItem);
            // adding a filter rule including all lists
            var newFilterRuleVm = new FilterRuleItemVM(baseFilterRuleParent, logicFilterRuleItemList,
                availCategoryItemList, availParameterItemList, availOperatorItemList, availParameterValueItemList);
            // setting the settings
            newFilterRuleVm.ApplySettings(AddRulesVisible, AddSetsVisible, CategoryListEnabled,
                ParameterListEnabled, OperatorListEnabled, ValueTextBoxEnabled);
            return newFilterRuleVm;
        }

        /// <summary>
        /// The child gets this item as its parent, so the child's RemoveRuleCmd removes it from
        /// this collection.
        /// </summary>
        private void AddRule(object obj)
        {
            // creating a new item
            var newFilterRuleVm = AddNewItem();
            // adding a filter rule including all lists
            SubFilterRules.Add(newFilterRuleVm);
        }

        private void AddSet(object obj)
        {
            // creating a new item
            var newFilterRuleVm = AddNewItem();
            // adding a filter set including all lists
            SubFilterSets.Add(newFilterRuleVm);
        }

        /// <summary>
        /// The command parameter must be the item to remove, and any other type is ignored. Removal
        /// edits the parent's collection, so the command is meant for a child or a sibling under
        /// the same parent.
        /// </summary>
        private void RemoveRule(object obj)
        {
            // check if parameter is a view model
            if (obj is FilterRuleItemVM filterRuleItemVm)
            {
                // removing it from base rule item list
                m_parentItemVM?.SubFilterRules.Remove(filterRuleItemVm);
            }
        }

        private void RemoveSet(object obj)
        {
            // check if parameter is a view model
            if (obj is FilterRuleItemVM filterRuleItemVm)
            {
                // removing it from base rule item list
                m_parentItemVM?.SubFilterSets.Remove(filterRuleItemVm);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sets only the four enabled flags and leaves the add-button visibility unchanged.
        /// </summary>
        public void ApplySettings(bool categoryEnabled, bool parameterEnabled,
            bool operatorEnabled, bool valueEnabled)
        {
            CategoryListEnabled = categoryEnabled;
            ParameterListEnabled = parameterEnabled;
            OperatorListEnabled = operatorEnabled;
            ValueTextBoxEnabled = valueEnabled;
        }

        /// <summary>
        /// Sets the add-button visibility and then delegates the enabled flags to the four-argument
        /// overload.
        /// </summary>
        public void ApplySettings(bool addRulesVisible, bool addSetsVisible, bool categoryEnabled, bool parameterEnabled,
            bool operatorEnabled, bool valueEnabled)
        {
            AddRulesVisible = addRulesVisible;
            AddSetsVisible = addSetsVisible;
            ApplySettings(categoryEnabled, parameterEnabled, operatorEnabled, valueEnabled);
        }

        /// <summary>
        /// Returns true when no delegate is set, so an unguarded configuration always allows
        /// adding.
        /// </summary>
        public bool CanAddRulesExecute(object obj)
        {
            return CanAddRuleExecuteDelegate == null || CanAddRuleExecuteDelegate();
        }

        public bool CanAddSetsExecute(object obj)
        {
            return CanAddSetExecuteDelegate == null || CanAddSetExecuteDelegate();
        }

        /// <summary>
        /// Keeps the order of the items. Each item is cloned, then given the same Model reference
        /// as its original, so clones share their models.
        /// </summary>
        public List<SimpleItemVM> CloneItemList(List<SimpleItemVM> simpleItemList)
        {
            // A null list is returned as null, which leaves the child's matching view empty and
            // that list disabled.
            if (simpleItemList == null) return simpleItemList;
            // collecting the cloned items
            var simpleItemNewList = new List<SimpleItemVM>();
            // going through all items
            foreach (SimpleItemVM item in simpleItemList)
            {
                // cloning the item
                var clonedItem = (SimpleItemVM)item.Clone();
                // applying the model
                clonedItem.Model = item.Model;
                // adding it to the new list
                simpleItemNewList.Add(clonedItem);
            }
            // returning it
            return simpleItemNewList;
        }
        #endregion
    }
}
