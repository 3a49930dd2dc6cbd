/*
 * Exposes the settings of a circuit breaker component config as string properties for an Xceed WPF
 * PropertyGrid, grouped into five categories whose display order the CategoryOrder attributes fix.
 * The constructor loads each value from the config through the public setters, so every load
 * raises change notification and passes the same checks an edit would. Dropdown choices come from
 * the ItemsBaseSource subclasses at the end, each asking GetItemCollection for the allowed values
 * of one model property. Two setters do more than store: StandardTypeOf triggers an overridable
 * catalogue refresh, and DistanceFromOrigin checks a number against a length queried from the
 * model. A hyperlink row is mapped through GetHyperlinkDelegates to a handler that switches to a
 * product list chosen by HasRcd.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.ComponentModel;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.Common.Resources;
using System.Linq.Expressions;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    // これは NetCircuitBreaker に対する PropertyGrid のソース です。
    [CategoryOrder("Property", 1)]
    [CategoryOrder("Residual-current protection", 2)]
    [CategoryOrder("Thermal relay", 3)]
    [CategoryOrder("Contactor", 4)]
    [CategoryOrder("Manual", 5)]
    class CircuitBreakerViewModel : EditorBaseViewModel, IHyperlinkEditor
    {
        /// <summary>
        /// Each property is loaded by reading the config's local value for the same-named
        /// NetCircuitBreaker property and assigning it through the setter rather than the field, so
        /// each load raises OnPropertyChanged.
        /// </summary>
        public CircuitBreakerViewModel(NetComponentConfig config)
            : base(config, typeof(NetCircuitBreaker))
        {
            ComponentChoice = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.ComponentChoice);

            // A null or empty stored choice falls back to the fixed text "Circuit breaker", which
            // goes through the setter and so also notifies.
            if (string.IsNullOrEmpty(ComponentChoice))
                ComponentChoice = "Circuit breaker";
            HasRcd = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.HasRcd);
            ISizePhaseUser = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.ISizePhaseUser);
            // Loading StandardTypeOf here never triggers a catalogue refresh, because the field
            // still holds its empty default and the setter's change test is therefore false.
            StandardTypeOf = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.StandardTypeOf);
            IsWithdrawable = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.IsWithdrawable);
            IsCascading = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.IsCascading);
            IsMotorMechanism = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.IsMotorMechanism);
            // This load runs the full DistanceFromOrigin validation, including the model query; if
            // the stored text is rejected, the field keeps its empty default.
            DistanceFromOrigin = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.DistanceFromOrigin);
            Polarity = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.Polarity);

            EarthLeakageImplementation = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.EarthLeakageImplementation);
            EarthLeakageClass = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.EarthLeakageClass);

            HasUpstreamProtection = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.HasUpstreamProtection);
            UpstreamProtectionImplementation = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.UpstreamProtectionImplementation);
            TripClass = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.TripClass);

            HasContactor = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.HasContactor);
            CoordinationTypeOf = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.CoordinationTypeOf);
            ContactorImplementation = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.ContactorImplementation);
            IsReversing = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.IsReversing);
        }

        #region Property

        /// <summary>
        /// Backing fields start as empty strings, so a getter returns empty rather than null until
        /// its setter first runs.
        /// </summary>
        string _hasRcd = string.Empty;
        string _componentType = string.Empty;
        string _ib = string.Empty;
        string _isWithdrawable = string.Empty;
        string _iscascading = string.Empty;
        string _isMotorMechanism = string.Empty;
        string _standardTypeOf = string.Empty;
        string _distanceFromOrigin = string.Empty;
        string _polarity = string.Empty;

        /// <summary>
        /// ItemsSource fills this row's dropdown from CbTypeItemSource, and PropertyOrder places
        /// the row within the Property category.
        /// </summary>
        [Category("Property")]
        [DisplayName("Type")]
        [PropertyOrder(1)]
        [ItemsSource(typeof(CbTypeItemSource))]
        public string ComponentChoice
        {
            get
            {
                return _componentType;
            }
            set
            {
                _componentType = value;
                // Change notification is keyed by the name of the running accessor method,
                // obtained by reflection; the other setters follow the same pattern.
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        [DisplayName("Type")]
        [ItemsSource(typeof(TypeOfStandardItemSource))]
        [PropertyOrder(2)]
        public string StandardTypeOf
        {
            get
            {
                return _standardTypeOf;
            }
            set
            {
                // A refresh is needed only for a real change away from an existing value: empty to
                // A gives false, A to A gives false, A to B gives true.
                bool isChanged = false;
                if (_standardTypeOf != value && !string.IsNullOrEmpty(_standardTypeOf))
                {
                    isChanged = true;
                }
                // The field is stored and notified before the refresh, so GetEntireCatalouge sees
                // the new standard.
                _standardTypeOf = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (isChanged)
                {
                    GetEntireCatalouge(true);
                }
            }
        }

        /// <summary>
        /// Has an empty body here; because it is virtual, a derived view model can override it to
        /// reload its catalogue, receiving true when called from the StandardTypeOf setter and
        /// false by default.
        /// </summary>
        public virtual void GetEntireCatalouge(bool refreshValues = false)
        {

        }

        /// <summary>
        /// ReadOnly(true) makes the grid show this value without allowing it to be edited.
        /// </summary>
        [Category("Property")]
        [DisplayName("Residual-current protection")]
        [ReadOnly(true)]
        [PropertyOrder(4)]
        public string ISizePhaseUser
        {
            get
            {
                return _ib;
            }
            set
            {
                _ib = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        [DisplayName("Type")]
        [ItemsSource(typeof(WithDrawableItemSource))]
        [PropertyOrder(5)]
        public string IsWithdrawable
        {
            get
            {
                return _isWithdrawable;
            }
            set
            {
                _isWithdrawable = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        [DisplayName("Type")]
        [ItemsSource(typeof(CasCadingItemSource))]
        [PropertyOrder(6)]
        public string IsCascading
        {
            get
            {
                return _iscascading;
            }
            set
            {
                _iscascading = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        [DisplayName("Type")]
        [ItemsSource(typeof(MotorMechanismItemSource))]
        [PropertyOrder(7)]
        public string IsMotorMechanism
        {
            get
            {
                return _isMotorMechanism;
            }
            set
            {
                _isMotorMechanism = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Its value also decides which solution view the product selection hyperlink opens.
        /// </summary>
        [Category("Property")]
        [DisplayName("Residual-current protection")]
        [ItemsSource(typeof(CbRcdItemSource))]
        [PropertyOrder(8)]
        public string HasRcd
        {
            get
            {
                return _hasRcd;
            }
            set
            {
                _hasRcd = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Has no ItemsSource, so the grid edits it as free text, which the setter checks before
        /// storing.
        /// </summary>
        [Category("Property")]
        public string DistanceFromOrigin
        {
            get
            {
                return _distanceFromOrigin;
            }
            set
            {
                // A value that fails ValidatingDouble is dropped and the previous value stays;
                // ValidatingDouble receives the accessor name, as the change notifications do.
                if (!ValidatingDouble(System.Reflection.MethodBase.GetCurrentMethod().Name, value))
                    return;

                // The model is asked for the BTS distribution length, returned as a string; null
                // or empty means no upper limit applies.
                var isBtsDistributionLengthSet = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionBtsLength);

                if (string.IsNullOrEmpty(isBtsDistributionLengthSet))
                {
                    _distanceFromOrigin = value;
                    OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    if (Convert.ToDouble(value) > Convert.ToDouble(isBtsDistributionLengthSet))
                    {
                        // On rejection, the message is raised through OnValidationMessage, and
                        // neither the field nor any notification changes.
                        var message = string.Format(CompositeApplicationResource.resBtsDistributionLengthValidation);
                        OnValidationMessage(message);
                    }
                    else
                    {
                        _distanceFromOrigin = value;
                        OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Its choices come from the nested PolarityItemSource, which reads them from
        /// NetBtsDistribution rather than NetCircuitBreaker.
        /// </summary>
        [Category("Property")]
        [ItemsSource(typeof(PolarityItemSource))]
        public string Polarity
        {
            get
            {
                return _polarity;
            }
            set
            {
                _polarity = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Backing fields for the Residual-current protection category, loaded in the constructor
        /// from the same-named model properties.
        /// </summary>
        string _earthLeakageImplementation = string.Empty;
        string _earthLeakageClass = string.Empty;

        [Category("Residual-current protection")]
        [ItemsSource(typeof(EarthImplementationItemSource))]
        public string EarthLeakageImplementation
        {
            get
            {
                return _earthLeakageImplementation;
            }
            set
            {
                _earthLeakageImplementation = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Residual-current protection")]
        [ItemsSource(typeof(EarthClassItemSource))]
        public string EarthLeakageClass
        {
            get
            {
                return _earthLeakageClass;
            }
            set
            {
                _earthLeakageClass = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Backing fields for the Thermal relay category.
        /// </summary>
        string _hasProtectionAgainstFire = string.Empty;
        string _hasUpstreamProtection = string.Empty;
        string _upstreamProtectionImplementation = string.Empty;
        string _tripClass = string.Empty;

        /// <summary>
        /// Unlike its neighbours, this property has no ItemsSource attribute, so no dropdown list
        /// is attached.
        /// </summary>
        [Category("Thermal relay")]
        public string HasUpstreamProtection
        {
            get
            {
                return _hasUpstreamProtection;
            }
            set
            {
                _hasUpstreamProtection = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Thermal relay")]
        [ItemsSource(typeof(UpstreamProtectionImplementationItemSource))]
        public string UpstreamProtectionImplementation
        {
            get
            {
                return _upstreamProtectionImplementation;
            }
            set
            {
                _upstreamProtectionImplementation = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Thermal relay")]
        [ItemsSource(typeof(TripClassItemSource))]
        public string TripClass
        {
            get
            {
                return _tripClass;
            }
            set
            {
                _tripClass = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Backing fields for the Contactor category, loaded in the constructor from the same-named
        /// model properties.
        /// </summary>
        string _hasContactor = string.Empty;
        string _coordinationTypeOf = string.Empty;
        string _contactorImplementation = string.Empty;
        string _isReversing = string.Empty;

        [Category("Contactor")]
        public string HasContactor
        {
            get
            {
                return _hasContactor;
            }
            set
            {
                _hasContactor = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Contactor")]
        [ItemsSource(typeof(CoordinationTypeOfItemSource))]
        public string CoordinationTypeOf
        {
            get
            {
                return _coordinationTypeOf;
            }
            set
            {
                _coordinationTypeOf = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Contactor")]
        [ItemsSource(typeof(ContactorImplementationItemSource))]
        public string ContactorImplementation
        {
            get
            {
                return _contactorImplementation;
            }
            set
            {
                _contactorImplementation = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// DisplayName sets the grid label; like HasContactor, it has no ItemsSource attribute.
        /// </summary>
        [Category("Contactor")]
        [DisplayName("Reversing")]
        public string IsReversing
        {
            get
            {
                return _isReversing;
            }
            set
            {
                _isReversing = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The fixed getter text is what the HyperlinkEditor shows; with no setter the grid cannot
        /// change it, and a click runs the delegate registered under this property's name.
        /// </summary>
        [Category("Manual")]
        [DisplayName("Product selection")]
        [Editor(typeof(HyperlinkEditor), typeof(HyperlinkEditor))]
        [PropertyOrder(7)]
        public string ProductSelectionHyperlink
        {
            get
            {
                return "Select another product";
            }
        }

        #endregion

        #region IHyperlinkEditor
        /// <summary>
        /// Builds a new map on each call from property name to click handler; the key comes from
        /// GetPropName on the ProductSelectionHyperlink expression, so renaming the property keeps
        /// the key in step.
        /// </summary>
        public Dictionary<string, Action> GetHyperlinkDelegates()
        {
            var dictionary = new Dictionary<string, Action>();
            dictionary.Add(this.GetPropName<CircuitBreakerViewModel>(x => x.ProductSelectionHyperlink),
                ExecuteProductSelectionHyperlinkCommand);

            return dictionary;
        }


        /// <summary>
        /// Protected virtual, so a derived view model can send a different view switch.
        /// </summary>
        protected virtual void ExecuteProductSelectionHyperlinkCommand()
        {
            //Shift to the list of the appropriate products (with residual current protection when RCD is installed)
            var isRcd = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.ParseBoolean(HasRcd);

            // The HasRcd text is parsed by Utils.ParseBoolean; a true result opens the RCD
            // solution list, and any other result opens the plain circuit breaker list.
            if (isRcd)
            {
                RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBRcdSolutionView);
            }
            else
            {
                RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBSolutionView);
            }
        }

        #endregion
        #region ItemSources
        /// <summary>
        /// Nested inside the view model, it takes its values from NetBtsDistribution's Polarity
        /// property.
        /// </summary>
        public class PolarityItemSource : ItemsBaseSource
        {
            public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                return GetItemCollection<NetBtsDistribution>(x => x.Polarity);
            }
        }
        #endregion
    }

    #region Circuit breaker item source

    /// <summary>
    /// Each item source below returns, through GetItemCollection, the allowed values of the
    /// NetCircuitBreaker property named in its selector; a property's ItemsSource attribute links
    /// it to one of them, and the PropertyGrid calls GetValues to fill that dropdown.
    /// </summary>
    public class CbTypeItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.ComponentChoice);
        }
    }

    /// <summary>
    /// Feeds the StandardTypeOf dropdown; picking a different entry there triggers the catalogue
    /// refresh in that setter.
    /// </summary>
    public class TypeOfStandardItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.StandardTypeOf);
        }
    }

    public class WithDrawableItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.IsWithdrawable);
        }
    }

    public class MotorMechanismItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.IsMotorMechanism);
        }
    }

    public class CasCadingItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.IsCascading);
        }
    }

    /// <summary>
    /// Feeds HasRcd, whose value later selects the product list in
    /// ExecuteProductSelectionHyperlinkCommand.
    /// </summary>
    public class CbRcdItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.HasRcd);
        }
    }

    /// <summary>
    /// Feeds EarthLeakageImplementation in the Residual-current protection category.
    /// </summary>
    public class EarthImplementationItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.EarthLeakageImplementation);
        }
    }
    
    public class EarthClassItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.EarthLeakageClass);
        }
    }

    public class HasUpstreamProtectionItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.HasUpstreamProtection);
        }
    }

    public class UpstreamProtectionImplementationItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.UpstreamProtectionImplementation);
        }
    }

    /// <summary>
    /// Feeds TripClass in the Thermal relay category.
    /// </summary>
    public class TripClassItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.TripClass);
        }
    }

    public class HasContactorItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.HasContactor);
        }
    }

    /// <summary>
    /// Feeds CoordinationTypeOf in the Contactor category.
    /// </summary>
    public class CoordinationTypeOfItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.CoordinationTypeOf);
        }
    }

    public class ContactorImplementationItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.ContactorImplementation);
        }
    }

    public class ReversingItemSource : ItemsBaseSource
    {
        public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.IsReversing);
        }
    }
    #endregion
}
