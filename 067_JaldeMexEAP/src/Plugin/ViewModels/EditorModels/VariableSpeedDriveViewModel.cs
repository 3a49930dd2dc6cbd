/*
 * Backs a property-grid editor for a variable speed drive. The constructor loads three stored
 * values from the NetVariableSpeedDrive configuration into string properties. The grid offers the
 * values for each property from a list built by a matching item source class. The setters store
 * any value and raise a change notification, with no validation.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Puts the Property category first in the grid; PropertyOrder then ranks IP, Polarity and the
    /// transient overtorque entry within it.
    /// </summary>
    [CategoryOrder("Property", 0)]
    class VariableSpeedDriveViewModel : EditorBaseViewModel
    {
        private string _ip = string.Empty;
        private string _polarity = string.Empty;
        private string _permissibleTransient0vertorque = string.Empty;

        public VariableSpeedDriveViewModel(NetComponentConfig config) : base(config, typeof(NetVariableSpeedDrive))
        {
           
            // Each assignment runs through its setter, so a change notification is raised for all
            // three properties while the object is being built.
            PermissibleTransient0vertorque = GetPropertyLocalValue<NetVariableSpeedDrive>(x => x.PermissibleTransient0vertorque);
            Polarity = GetPropertyLocalValue<NetVariableSpeedDrive>(x => x.Polarity);
            IP = GetPropertyLocalValue<NetVariableSpeedDrive>(x => x.IP);
        }

        [Category("Property")]
        [ItemsSource(typeof(IPItemSource))]
        [PropertyOrder(1)]
        public string IP
        {
            get { return _ip; }
      
            set
            {
                _ip = value;
                OnPropertyChanged("IP");
            }
        }
        [Category("Property")]
        [ItemsSource(typeof(PolarityItemSource))]
        [PropertyOrder(2)]
        public string Polarity
        {
            get { return _polarity; }
            set
            {
                _polarity = value;
                OnPropertyChanged("Polarity");
            }
        }
        [Category("Property")]
        [ItemsSource(typeof(PermissibleTransient0vertorqueItemSource))]
        [PropertyOrder(3)]
        public string PermissibleTransient0vertorque
        {
           
            get { return _permissibleTransient0vertorque; }
            set
            {
                _permissibleTransient0vertorque = value;
                OnPropertyChanged("PermissibleTransient0vertorque");
            }
        }
        

    }
    /// <summary>
    /// Each of the three item source classes reads the allowed values of one NetVariableSpeedDrive
    /// property; the ItemsSource attributes link them to PermissibleTransient0vertorque, IP and
    /// Polarity.
    /// </summary>
    public class PermissibleTransient0vertorqueItemSource : ItemsBaseSource
    {

        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetVariableSpeedDrive>(x => x.PermissibleTransient0vertorque);
        }
    }
    /// <summary>
    /// Supplies the grid's choices for the IP property.
    /// </summary>
    public class IPItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetVariableSpeedDrive>(x => x.IP);
        }
    }
    /// <summary>
    /// Supplies the grid's choices for the Polarity property.
    /// </summary>
    public class PolarityItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetVariableSpeedDrive>(x => x.Polarity);
        }
    }
}
