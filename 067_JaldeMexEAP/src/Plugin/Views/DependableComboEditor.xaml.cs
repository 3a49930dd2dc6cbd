/*
 * Provides an Xceed PropertyGrid editor that shows a string property as a combo box whose choices
 * come from the object being edited. When the grid calls ResolveEditor, the editor first binds its
 * Value dependency property to the PropertyItem's Value. It then asks the edited object, which
 * must implement IDependableComboEditor, for its delegate map and looks up the entry for this
 * property's name. That delegate is invoked once, and the collection it returns becomes the combo
 * box items.
 */
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace JaldeMex.EAP.Plugin.Views
{
    /// <summary>
    /// Interaction logic for DependableComboEditor.xaml
    /// </summary>
    public partial class DependableComboEditor : UserControl, ITypeEditor
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(DependableComboEditor),
                                                      new FrameworkPropertyMetadata("Test", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ValueListProperty = DependencyProperty.Register(
          "ValueList",
          typeof(System.Collections.ObjectModel.ObservableCollection<string>),
          typeof(DependableComboEditor),
          new PropertyMetadata(new ObservableCollection<string>()));

        public string Value { get; set; }

        public ObservableCollection<string> ValueList {
            get { return (ObservableCollection<string>)GetValue(ValueListProperty); }
            set { SetValue(ValueListProperty, value); }
        }

        private Func<ObservableCollection<string>> ValueListDelegate = null;       

        public DependableComboEditor() {
            InitializeComponent();
            // Lets bindings in the control's markup resolve against its own properties such as
            // Value and ValueList.
            DataContext = this;
        }
     
        public FrameworkElement ResolveEditor(PropertyItem propertyItem) {

            if (!(propertyItem.Instance is IDependableComboEditor))
            {
                var strExceptionMessage = string.Format("{0} does not implement IDependableComboEditor",
                                                  propertyItem.Instance.GetType().FullName);
                throw new GenericException(strExceptionMessage);
            }

            Binding ValueBinding = new Binding("Value");
            ValueBinding.Source = propertyItem;                          
            // Read-only properties bind OneWay so the combo box cannot write back into the edited
            // object.
            ValueBinding.Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay;          
            BindingOperations.SetBinding(this, DependableComboEditor.ValueProperty, ValueBinding);

            var instance = propertyItem.Instance as IDependableComboEditor;           
            var valuesDelegate = instance.GetValueListDelegates();

            // A property with no entry in the map fails with GenericException, after the Value
            // binding has already been set.
            if (!valuesDelegate.ContainsKey(propertyItem.PropertyName))
            {
                var strExceptionMessage = string.Format("{0} does not have delegate to get the value list",
                                                  propertyItem.PropertyName);
                throw new GenericException(strExceptionMessage);
            }

            // The cast yields null if the stored delegate is not a Func returning
            // ObservableCollection<string>, and the call below then throws NullReferenceException.
            // Because the list is read only here, later changes appear only if they are made to
            // that same returned collection.
            ValueListDelegate = valuesDelegate[propertyItem.PropertyName] as Func<ObservableCollection<string>>;
            comboBox.ItemsSource = ValueListDelegate();

            return this;
        }
    }
}
