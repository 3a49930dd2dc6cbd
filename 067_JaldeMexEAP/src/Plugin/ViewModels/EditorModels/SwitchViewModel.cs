/*
 * Edits a switch component's residual-current settings in a property grid. The constructor loads
 * three local values from the config through the base class, and the setters store the chosen
 * strings without validation and raise change notifications. Each drop-down's options come from
 * the matching item source below, which reads the config the base constructor stored on
 * PluginManager.Instance.
 */
using System.ComponentModel;
using System.Reflection;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// The Property group comes first, followed by the Residual-current protection group, which
    /// holds the implementation and class rows.
    /// </summary>
    [CategoryOrder("Property", 1)]
    [CategoryOrder("Residual-current protection", 2)]
    internal class SwitchViewModel : EditorBaseViewModel
    {
        #region Constructor

        public SwitchViewModel(NetComponentConfig config)
            : base(config, typeof(NetSwitch))
        {
            
            // Each value read here is migrated by the decorator that the base constructor built
            // for typeof(NetSwitch).
            HasRcd = GetPropertyLocalValue<NetSwitch>(x => x.HasRcd);
            EarthLeakageImplementation = GetPropertyLocalValue<NetSwitch>(x => x.EarthLeakageImplementation);
            EarthLeakageClass = GetPropertyLocalValue<NetSwitch>(x => x.EarthLeakageClass);
        }

        #endregion

        #region PID

        private string _hasRcd = string.Empty;
        [Category("Property")]
        [DisplayName("Residual-current protection")]
        [ItemsSource(typeof(SwitchRcdItemSource))]
        [PropertyOrder(1)]
        public string HasRcd
        {
            get { return _hasRcd; }
            set
            {
                // Any string is kept, including one that is not in the drop-down's list.
                _hasRcd = value;
                OnPropertyChanged("HasRcd");
            }
        }

        private string _earthLeakageImplementation = string.Empty;
        [Category("Residual-current protection")]
        [ItemsSource(typeof(SwitchEarthImplementationItemSource))]
        public string EarthLeakageImplementation
        {
            get { return _earthLeakageImplementation; }
            set
            {
                _earthLeakageImplementation = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }

        private string _earthLeakageClass = string.Empty;
        [Category("Residual-current protection")]
        [ItemsSource(typeof(SwitchEarthClassItemSource))]
        public string EarthLeakageClass
        {
            get { return _earthLeakageClass; }
            set
            {
                _earthLeakageClass = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion

        /// <summary>
        /// The virtual body is empty, so on this class the call does nothing, whatever
        /// refreshValues is.
        /// </summary>
        public virtual void GetEntireCatalouge(bool refreshValues = false)
        {
        }
    }

    /// <summary>
    /// Lists the active local values of HasRcd; the collection is empty when there is no current
    /// config or no electrical property list.
    /// </summary>
    public class SwitchRcdItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetSwitch>(x => x.HasRcd);
        }
    }

    /// <summary>
    /// Choices for EarthLeakageImplementation, built the same way.
    /// </summary>
    public class SwitchEarthImplementationItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetSwitch>(x => x.EarthLeakageImplementation);
        }
    }

    /// <summary>
    /// Choices for EarthLeakageClass, built the same way.
    /// </summary>
    public class SwitchEarthClassItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetSwitch>(x => x.EarthLeakageClass);
        }
    }
}
