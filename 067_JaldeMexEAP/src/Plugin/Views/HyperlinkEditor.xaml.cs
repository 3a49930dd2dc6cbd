/*
 * Provides an Xceed PropertyGrid editor that renders a property value as a hyperlink and runs an
 * action when the link is clicked. ResolveEditor requires the edited object to implement
 * IHyperlinkEditor and takes the Action mapped to this property's name from its delegate
 * dictionary. It then binds Value to the PropertyItem. Clicking the link invokes that stored
 * Action, so ResolveEditor must have run on this instance first.
 */
using JaldeMex.EAP.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace JaldeMex.EAP.Plugin.Views
{
    /// <summary>
    /// Interaction logic for HyperlinkEditor.xaml
    /// </summary>
    public partial class HyperlinkEditor : UserControl, ITypeEditor
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
                                                               typeof(string),
                                                               typeof(HyperlinkEditor),
                                                               new FrameworkPropertyMetadata("Test",
                                                                                             FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty HyperlinkCommandProperty = DependencyProperty.Register("Command",
                                                                                                        typeof(ICommand),
                                                                                                        typeof(HyperlinkEditor),
                                                                                                        new UIPropertyMetadata(null));
        /// <summary>
        /// Set only by ResolveEditor and null until then, so a click before resolution throws
        /// NullReferenceException.
        /// </summary>
        private Action hyperlinkExecuteDelegate = null;

        public ICommand HyperlinkCommand {
            get { return (ICommand)GetValue(HyperlinkCommandProperty); }
            set { SetValue(HyperlinkCommandProperty, value); }
        }

        public string Value { get; set; }

        public HyperlinkEditor()
        {
            InitializeComponent();
            // Lets bindings in the markup resolve against this control's own properties.
            DataContext = this;
        }

        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            if (!(propertyItem.Instance is IHyperlinkEditor))
            {
                var strExceptionMessage = String.Format("{0} does not implement IHyperlinkEditor",
                                                  propertyItem.Instance.GetType().FullName);
                throw new GenericException(strExceptionMessage);
            }

            IHyperlinkEditor Instance = propertyItem.Instance as IHyperlinkEditor;
            Dictionary<String, Action> dictDelegatesForHyperlinks = Instance.GetHyperlinkDelegates();

            // Both checks throw before any binding is made, so a failed resolve leaves the editor
            // unbound.
            if (!dictDelegatesForHyperlinks.ContainsKey(propertyItem.PropertyName))
            {
                var strExceptionMessage = String.Format("{0} does not have delegate to execute hyper link command",
                                                  propertyItem.PropertyName);
                throw new GenericException(strExceptionMessage);
            }
            // A dictionary entry that is null leaves the delegate null, which makes the later
            // click throw.
            hyperlinkExecuteDelegate = dictDelegatesForHyperlinks[propertyItem.PropertyName] as Action;

            Binding PropertyBinding = new Binding("Value");
            PropertyBinding.Source = propertyItem;
            // Read-only properties bind OneWay so the editor never writes back to the edited
            // object.
            PropertyBinding.Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay;
            
            BindingOperations.SetBinding(this, HyperlinkEditor.ValueProperty, PropertyBinding);
            return this;
        }

        /// <summary>
        /// Any exception from the object's action propagates out of this click handler.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            hyperlinkExecuteDelegate.Invoke();
        }       
    }
}
