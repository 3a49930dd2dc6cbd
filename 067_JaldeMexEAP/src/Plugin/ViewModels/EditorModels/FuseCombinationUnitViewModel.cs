/*
 * Presents a fuse combination unit in a property grid. The constructor copies values of the
 * underlying component into string-backed properties, and Category, CategoryOrder and
 * PropertyOrder attributes group and sort them into sections. Setters store the value and raise a
 * change notification. DistanceFromOrigin also validates the number and compares it with a length
 * obtained through a model interaction event. The item-source classes that follow supply the
 * drop-down choices named by ItemsSource attributes, each listing the allowed values of one
 * NetFuseCombinationUnit property.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.ComponentModel;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using System;
using Resources = JaldeMex.EAP.Plugin.Resources;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// CategoryOrder fixes the order of sections in the grid. Categories are matched by name
    /// against each property's Category attribute, so the strings must agree exactly.
    /// </summary>
    [CategoryOrder("Property", 1), CategoryOrder("Residual-current protection", 2), CategoryOrder("Thermal relay", 3), CategoryOrder("Contactor",4), CategoryOrder("Manual",5)]
    class FuseCombinationUnitViewModel : EditorBaseViewModel
    {

        /// <summary>
        /// Backing fields start as empty strings, and the constructor then overwrites each one
        /// through its property setter.
        /// </summary>
        private string _hasRcd = string.Empty;
        private string _componentType = string.Empty;
        private string _isFuseSizedAlone = string.Empty;
        private string _typeOf = string.Empty;
        private string _ib = string.Empty;
        private string _fuseTechnology = string.Empty;
        private string _distanceFromOrigin = string.Empty;
        private string _hasProtectionAgainstFire = string.Empty;

        private string _earthLeakageImplementation = string.Empty;
        private string _earthLeakageClass = string.Empty;

        private string _hasUpstreamProtection = string.Empty;
        private string _upstreamProtectionImplementation = string.Empty;
        private string _tripClass = string.Empty;
        private string _hasContactor = string.Empty;
        private string _coordinationTypeOf = string.Empty;
        private string _contactorImplementation = string.Empty;
        private string _isReversing = string.Empty;

        /// <summary>
        /// Passes the config and the NetFuseCombinationUnit type to the base view model. Each
        /// assignment below goes through the public setter, so every value raises a change
        /// notification during construction.
        /// </summary>
        public FuseCombinationUnitViewModel(NetComponentConfig config) : base(config, typeof(NetFuseCombinationUnit))
        {

            // ComponentChoice is stored in _componentType and ISizePhaseUser in _ib; these field
            // names differ from the property names.
            ComponentChoice = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.ComponentChoice);
            HasRcd = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.HasRcd);
            ISizePhaseUser = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.ISizePhaseUser);
            TypeOf = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.TypeOf);
            IsFuseSizedAlone = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.IsFuseSizedAlone);

            FuseTechnology = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.FuseTechnology);
            // Runs through the validating setter, so a value that fails validation or exceeds the
            // returned length leaves the field as an empty string.
            DistanceFromOrigin = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.DistanceFromOrigin);

            EarthLeakageImplementation = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation);
            EarthLeakageClass = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.EarthLeakageClass);

            HasUpstreamProtection = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.HasUpstreamProtection);
            UpstreamProtectionImplementation = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.UpstreamProtectionImplementation);
            TripClass = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.TripClass);

            HasContactor = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.HasContactor);
            CoordinationTypeOf = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.CoordinationTypeOf);
            ContactorImplementation = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.ContactorImplementation);
            IsReversing = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.IsReversing);
        }

        /// <summary>
        /// ItemsSource makes the grid offer the values from FuseTypeItemSource as a drop-down, and
        /// PropertyOrder places this property first in the Property category.
        /// </summary>
        [Category("Property"), DisplayName("Type"), ItemsSource(typeof(FuseTypeItemSource)), PropertyOrder(1)]
        public string ComponentChoice
        {
            get => _componentType;
            set
            {
                _componentType = value;
                // The notified name is taken by reflection from the running accessor, whose method
                // name is set_ComponentChoice; every setter in this class except
                // DistanceFromOrigin's rejection paths makes the same call.
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// ReadOnly(true) shows the value in the grid without letting the user edit it, yet the
        /// constructor still sets it from the config.
        /// </summary>
        [Category("Property"), PropertyOrder(2), ReadOnly(true)]
        public string ISizePhaseUser
        {
            get => _ib;
            set
            {
                _ib = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property"), ItemsSource(typeof(IsFuseSizedAloneItemSource)), PropertyOrder(3)]
        public string IsFuseSizedAlone
        {
            get => _isFuseSizedAlone;
            set
            {
                _isFuseSizedAlone = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property"), ItemsSource(typeof(FuseTypeOfItemSource)), PropertyOrder(4)]
        public string TypeOf
        {
            get => _typeOf;
            set
            {
                _typeOf = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        public string DistanceFromOrigin
        {
            get
            {
                return _distanceFromOrigin;
            }
            set
            {
                // A value that ValidatingDouble rejects is dropped and the previous value stays.
                if (!ValidatingDouble(System.Reflection.MethodBase.GetCurrentMethod().Name, value))
                    return;

                // The interaction event returns the limiting length as a string. Null or empty
                // means no limit, and the value is accepted as given.
                var preDistance = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionBtsLength);
                if (string.IsNullOrEmpty(preDistance))
                {
                    _distanceFromOrigin = value;
                    OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    if (Convert.ToDouble(value) > Convert.ToDouble(preDistance))
                    {
                        var strMsg = string.Format(Resources.CompositeApplicationResource.resBtsDistributionLengthValidation);
                        OnValidationMessage(strMsg);
                    }
                    else
                    {
                        _distanceFromOrigin = value;
                        OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
        }

        [Category("Property"), ItemsSource(typeof(FuseTechnologyItemSource)), PropertyOrder(5)]
        public string FuseTechnology
        {
            get => _fuseTechnology;
            set
            {
                _fuseTechnology = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The factory picks an RCD view model when the config's HasRcd is "yes" in any letter
        /// case. Setting this property only stores and notifies; it does not switch view models.
        /// </summary>
        [Category("Property"), DisplayName("Residual-current protection"), ItemsSource(typeof(FuseRcdItemSource))]
        public string HasRcd
        {
            get { return _hasRcd; }
            set
            {
                _hasRcd = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Residual-current protection"), ItemsSource(typeof(FuseCombinationUnitEarthImplementationItemSource))]
        public string EarthLeakageImplementation
        {
            get => _earthLeakageImplementation;
            set
            {
                _earthLeakageImplementation = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Residual-current protection"), ItemsSource(typeof(FuseCombinationUnitEarthClassItemSource))]
        public string EarthLeakageClass
        {
            get => _earthLeakageClass;
            set
            {
                _earthLeakageClass = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Without an ItemsSource attribute, the grid edits this value as free text.
        /// </summary>
        [Category("Thermal relay")]
        public string HasUpstreamProtection
        {
            get { return _hasUpstreamProtection; }
            set
            {
                _hasUpstreamProtection = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        [Category("Thermal relay"), ItemsSource(typeof(FuseCombinationUnitImplementationItemSource))]
        public string UpstreamProtectionImplementation
        {
            get => _upstreamProtectionImplementation;
            set
            {
                _upstreamProtectionImplementation = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Thermal relay"), ItemsSource(typeof(FuseCombinationUnitTripClassItemSource))]
        public string TripClass
        {
            get => _tripClass;
            set
            {
                _tripClass = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// No ItemsSource attribute, so the grid edits this as free text, like
        /// HasUpstreamProtection.
        /// </summary>
        [Category("Contactor")]
        public string HasContactor
        {
            get { return _hasContactor; }
            set
            {
                _hasContactor = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        [Category("Contactor"), ItemsSource(typeof(FuseCombinationUnitCoordinationTypeOfItemSource))]
        public string CoordinationTypeOf
        {
            get => _coordinationTypeOf;
            set
            {
                _coordinationTypeOf = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        [Category("Contactor"), ItemsSource(typeof(FuseCombinationUnitContactorImplementationItemSource))]
        public string ContactorImplementation
        {
            get => _contactorImplementation;
            set
            {
                _contactorImplementation = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Contactor"), DisplayName("Reversing")]
        public string IsReversing
        {
            get => _isReversing;
            set
            {
                _isReversing = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Virtual hook that does nothing here, and refreshValues has no effect in this class;
        /// subclasses can override it.
        /// </summary>
        public virtual void GetEntireCatalouge(bool refreshValues = false)
        {
            //Do nothing
        }
    }

    /// <summary>
    /// The grid creates these item-source types from the ItemsSource attributes. Each returns the
    /// collection that the base class builds for the NetFuseCombinationUnit property chosen by the
    /// lambda.
    /// </summary>
    public class FuseTypeItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.ComponentChoice);
        }
    }

    public class FuseRcdItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.HasRcd);
        }
    }

    public class IsFuseSizedAloneItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.IsFuseSizedAlone);
        }
    }

    public class FuseTypeOfItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.TypeOf);
        }
    }

    public class FuseTechnologyItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.FuseTechnology);
        }
    }

    public class FuseCombinationUnitEarthImplementationItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation);
        }

    }

    public class FuseCombinationUnitEarthClassItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.EarthLeakageClass);
        }

    }

    public class HasFuseCombinationUnitItemSource : ItemsBaseSource
    {

        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.HasUpstreamProtection);
        }

    }

    public class FuseCombinationUnitImplementationItemSource : ItemsBaseSource
    {

        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.UpstreamProtectionImplementation);
        }

    }

    public class FuseCombinationUnitTripClassItemSource : ItemsBaseSource
    {

        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.TripClass);
        }

    }

    public class FuseCombinationUnitHasContactorItemSource : ItemsBaseSource
    {

        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.HasContactor);
        }

    }

    public class FuseCombinationUnitCoordinationTypeOfItemSource : ItemsBaseSource
    {

        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.CoordinationTypeOf);
        }

    }

    public class FuseCombinationUnitContactorImplementationItemSource : ItemsBaseSource
    {

        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.ContactorImplementation);
        }

    }

    public class FuseCombinationUnitReversingItemSource : ItemsBaseSource
    {

        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.IsReversing);
        }

    }
}
