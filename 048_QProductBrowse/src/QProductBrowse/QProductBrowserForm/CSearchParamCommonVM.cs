/*
 * RelayCommand adapts an execute delegate and an optional predicate to WPF's ICommand, with
 * re-query notifications coming from CommandManager. CSearchParamCommonVM turns any search
 * property model into a CBoundarySearchProperty and exposes its one or two values, unit and
 * comparison choice to the view. The chosen comparison index decides whether the second value
 * field is shown and how many columns the first spans. The model validates both values together.
 */
using BrowserControlLib.WPF.ViewModels;
using System;
using System.Collections.Generic;

namespace QProductBrowse.QProductBrowserForm
{
    public class RelayCommand : System.Windows.Input.ICommand
    {
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
        : this(execute, null)
        {
        }

        /// <summary>
        /// A missing execute delegate throws ArgumentNullException; a missing predicate means the
        /// command can always run.
        /// </summary>
        public RelayCommand( Action<object> execute, Predicate<object> canExecute )
        {
            if( execute == null )
                throw new ArgumentNullException( "execute" );

            _execute = execute;

            _canExecute = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute( object parameters )
        {
            return _canExecute == null ? true : _canExecute(parameters);
        }

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so WPF decides when CanExecute
        /// is asked again.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        public void Execute( object parameters )
        {
            _execute(parameters);
        }
    }
    /* View model for a search parameter given to the WPF view
    * */
    public class CSearchParamCommonVM : CBaseViewModel
    {
        private CBoundarySearchProperty m_Model;
        private bool m_ComparisonItemsVisible = false;
        private List<string> m_ComparisonItems = new List<string>();

        /// <summary>
        /// Only a CBoundarySearchProperty gets comparison items and a preset index; the other two
        /// branches wrap the model, leave the list empty and keep the index the new model starts
        /// with.
        /// </summary>
        public CSearchParamCommonVM(ISearchPropertyModel pModel)
        {
            if (pModel is CBoundarySearchProperty)
            {
                m_Model = pModel as CBoundarySearchProperty;
                // Formatting with an empty argument removes each {0} placeholder from the item
                // text.
                foreach (string str in m_Model.ComparisonItems)
                    m_ComparisonItems.Add(string.Format(str, ""));


                // For AirDpRange and LiquidDpRange the combo is hidden and index 3 is preset;
                // every other type shows the combo starting at index 0.
                if (!(pModel.SearchProp.PropertyType == ePropertyTypes.AirDpRange || pModel.SearchProp.PropertyType == ePropertyTypes.LiquidDpRange))
                {
                    m_ComparisonItemsVisible = true;
                    SelectedComboIndex = 0;
                }
                else
                {
                    m_ComparisonItemsVisible = false;
                    SelectedComboIndex = 3;
                }

            } else if (pModel is CSimpleSearchProperty)
            {
                m_Model = new CBoundarySearchProperty(pModel as CSimpleSearchProperty);
            }
            else
            {
                m_Model = new CBoundarySearchProperty(pModel.SearchProp);
            }
        }

        public ISearchPropertyModel Model { get => m_Model; }

        /// <summary>
        /// Raises Value2 so the paired check of the second field runs again while it is shown.
        /// </summary>
        public string Value1
        {
            get => m_Model.Value1;
            set
            {
                m_Model.Value1 = value;
                if (Value2Visible)
                    OnPropertyChanged("Value2");
            }
        }

        public string Value2
        {
            get => m_Model.Value2;
            set
            {
                m_Model.Value2 = value;
                // Raises Value1 so the first field is checked again against the new second value.
                OnPropertyChanged("Value1");
            }
        }

        public string Unit => m_Model.SearchProp.DisplayUnit;
        public bool UnitVisible => m_Model.SearchProp.DisplayUnit.Length > 0;
        /// <summary>
        /// True only when the last comparison item is selected: with four items, index 3. With no
        /// items the target index is -1.
        /// </summary>
        public bool Value2Visible => SelectedComboIndex == (ComparisonItems.Count - 1);
        
        public bool ComparisonItemsVisible => m_ComparisonItemsVisible;
        public List<string> ComparisonItems => m_ComparisonItems;
        public int SelectedComboIndex
        {
            get => m_Model.SelectedIndex;
            set
            {
                m_Model.SelectedIndex = value;
                OnPropertyChanged("SelectedComboIndex");
                OnPropertyChanged("Value2Visible");
                OnPropertyChanged("Value1ColumnSpan");
            }
        }

        /// <summary>
        /// The first field takes one column next to the second field, or all three when it stands
        /// alone.
        /// </summary>
        public int Value1ColumnSpan
        {
            get
            {
                if (Value2Visible)
                    return 1;

                return 3;
            }

        }

        /// <summary>
        /// Value1 and Value2 are checked together by the model, and its message is returned
        /// whatever the bool result; other names go to the base class.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            if (!(propertyName.Equals("Value1") || propertyName.Equals("Value2")))
                return base.OnValidate ( propertyName );

            string errMsg;
            bool validValue = m_Model.ValidateValues ( out errMsg );

            return ( errMsg );
        }
    }
}
