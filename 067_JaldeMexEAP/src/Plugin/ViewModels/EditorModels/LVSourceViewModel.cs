/*
 * Backs the property-grid editor of a low-voltage network feeder. Each feeder property is loaded
 * as a string from the component config into a backing field, and each edit is checked before it
 * is stored and a change notification is raised. Numeric properties are checked against a min/max
 * pair obtained through GetMaxMinpropertyvalue in the constructor. A rejected value is reported
 * through OnValidationMessage and the old value stays. Changing an already set voltage
 * recalculates the rated current from the busbar rating, and the fault current If is further
 * capped by Ik3max. Three item-source classes supply the choices for the drop-down properties.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    internal class LVSourceViewModel : EditorBaseViewModel
    {  
        #region Private Variable
        /// <summary>
        /// Backing fields start empty. Because _vr is empty while the constructor loads Vr, the Vr
        /// setter skips the rated-current recalculation during loading.
        /// </summary>
        string _vr = string.Empty;
        string _ik3max = string.Empty;
        string _ik1min = string.Empty;
        string _if = string.Empty;
        string _cosPhiShortCircuit = string.Empty;
        string _sea = string.Empty;
        string _voltageDropPercentage = string.Empty;
        string _ratedCurrent = string.Empty;
        string _isEquipotentialBonding = string.Empty;

        /// <summary>
        /// Range bounds for the numeric setters. The Max fields and the Min fields (whose 0
        /// initializers are replaced) are filled by GetMaxMinpropertyvalue through out arguments in
        /// the constructor, the only place readonly fields can be assigned.
        /// </summary>
        readonly double CosPhiShortCircuitMax;
        readonly double CosPhiShortCircuitMin = 0;

        readonly double Ik1minMax;
        readonly double Ik1minMin = 0;

        readonly double Ik3maxMax;
        readonly double Ik3maxMin = 0;

        readonly double IfMax;
        readonly double IfMin = 0;

        readonly private double RatedCurrentMax;
        readonly private double RatedCurrentMin = 0;

        readonly private double VoltageDropPercentageMax;
        readonly private double VoltageDropPercentageMin = 0;
        #endregion

        public LVSourceViewModel(NetComponentConfig config)
            : base(config, typeof(NetLvNetworkFeeder))
        {
            // Each bounds call must come before the matching property assignment, because the
            // setter checks against these bounds. With the default Max of 0, every positive loaded
            // value would be rejected.
            this.GetMaxMinpropertyvalue<NetLvNetworkFeeder>(x => x.CosPhiShortCircuit, out CosPhiShortCircuitMax, out CosPhiShortCircuitMin);
            CosPhiShortCircuit = this.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.CosPhiShortCircuit);
            this.GetMaxMinpropertyvalue<NetLvNetworkFeeder>(x => x.Ik1min, out Ik1minMax, out Ik1minMin);
            Ik1min = this.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.Ik1min);
            this.GetMaxMinpropertyvalue<NetLvNetworkFeeder>(x => x.Ik3max, out Ik3maxMax, out Ik3maxMin);
            Ik3max = this.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.Ik3max);
            this.GetMaxMinpropertyvalue<NetLvNetworkFeeder>(x => x.If, out IfMax, out IfMin);
            // Ik3max is loaded before If, so the 0.86 cap in the If setter already applies to the
            // loaded If value.
            If = this.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.If);
            // Vr is loaded while _vr is still empty, so no rated current is computed before the
            // RatedCurrent bounds are read two lines below.
            Vr = this.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.Vr);
            Sea = this.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.Sea);
            this.GetMaxMinpropertyvalue<NetLvNetworkFeeder>(x => x.RatedCurrent, out RatedCurrentMax, out RatedCurrentMin);
            RatedCurrent = this.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.RatedCurrent);
            IsEquipotentialBonding = this.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.IsEquipotentialBonding);
            this.GetMaxMinpropertyvalue<NetLvNetworkFeeder>(x => x.VoltageDropPercentage, out VoltageDropPercentageMax, out VoltageDropPercentageMin);
            VoltageDropPercentage = this.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.VoltageDropPercentage);
        }

        #region Public Properties
        
        [Category("Property")]
        [DisplayName("Un (V)")]
        [ItemsSource(typeof(LvVoltsItemSource))]
        [PropertyOrder(1)]
        public string Vr
        {
            get
            {
                return _vr;
            }
            set
            {
                if (_vr != value)
                {
                    // The rated current is recalculated only when a voltage that was already set
                    // changes. Loading keeps the stored rated current.
                    if (!string.IsNullOrEmpty(_vr))
                    {
                        // Ir = Pr/(sqrt(3)*Un)
                        string busbarRating = RaiseModelInteractionEvent(ModelInteractionCommand.GetBusbarKva, new string[0]);
                        // Example: with a busbar rating of 630 and a new voltage of 400, 630 *
                        // 1000 / (1.732 * 400) ≈ 909.3, which is stored as "909". The result goes
                        // through the RatedCurrent setter, so an out-of-range result is reported
                        // there and the old rated current stays. The voltage below is stored
                        // either way.
                        RatedCurrent = (Math.Round((Convert.ToDouble(busbarRating) * 1000) / (Math.Sqrt(3) * (Convert.ToDouble(value))))).ToString();
                    }
                }
                // Stored and notified even when the value equals the current one.
                _vr = value;
                OnPropertyChanged("Vr");
            }
        }
        [Category("Property")]
        [DisplayName("Short-circuit p.f. ")]
        [PropertyOrder(2)]
        public string CosPhiShortCircuit
        {
            get
            {
                return _cosPhiShortCircuit;
            }
            set
            {
                if (!ValidatingDouble("CosPhiShortCircuit", value))
                    return;

                // The accepted range is (Min, Max]. A value equal to the minimum is rejected, for
                // example "0" with a minimum of 0, while a value equal to the maximum is accepted.
                if (Convert.ToDouble(value) > CosPhiShortCircuitMin && Convert.ToDouble(value) <= CosPhiShortCircuitMax)
                {
                    _cosPhiShortCircuit = value;
                    OnPropertyChanged("CosPhiShortCircuit");
                }
                else
                {
                    // The message is formatted with the min and max bounds. _cosPhiShortCircuit
                    // keeps its previous value.
                    string message = string.Format(CompositeApplicationResource.resCosPhiShortCircuitmustbegreaterthanCosPhiShortCircuitminorlesserthanCosPhiShortCircuitmax, CosPhiShortCircuitMin, CosPhiShortCircuitMax);
                    OnValidationMessage(message);
                }
            }
        }
        [Category("Property")]
        [DisplayName("IK3Max (kA)")]
        [PropertyOrder(3)]
        public string Ik3max
        {
            get
            {
                return _ik3max;
            }
            set
            {
                if (!ValidatingDouble("Ik3max", value))
                    return;

                // Same half-open range rule as CosPhiShortCircuit: strictly above Ik3maxMin, at
                // most Ik3maxMax.
                if (Convert.ToDouble(value) > Ik3maxMin && Convert.ToDouble(value) <= Ik3maxMax)
                {
                    _ik3max = value;
                    OnPropertyChanged("Ik3max");
                }
                else
                {
                    string message = string.Format(CompositeApplicationResource.resIK3MaxmustbegreaterthanIK3MaxminorlesserthanIK3Maxmax, Ik3maxMin, Ik3maxMax);
                    OnValidationMessage(message);
                }
            }
        }
        [Category("Property")]
        [DisplayName("Ik1min (kA)")]
        [PropertyOrder(4)]
        public string Ik1min
        {
            get
            {
                return _ik1min;
            }
            set
            {
                if (!ValidatingDouble("Ik1min", value))
                    return;

                // Same half-open range rule: strictly above Ik1minMin, at most Ik1minMax.
                if (Convert.ToDouble(value) > Ik1minMin && Convert.ToDouble(value) <= Ik1minMax)
                {
                    _ik1min = value;
                    OnPropertyChanged("Ik1min");
                }
                else
                {
                    string message = string.Format(CompositeApplicationResource.resIK1MinmustbegreaterthanIK1MinminorlesserthanIK1Minmax, Ik1minMin, Ik1minMax);
                    OnValidationMessage(message);
                }
            }
        }
        [Category("Property")]
        [DisplayName("Ief (kA)")]
        [PropertyOrder(5)]
        public string If
        {
            get
            {
                return _if;
            }
            set
            {
                if (!ValidatingDouble("If", value))
                    return;

                // The first check is the config range. The second check, below, ties If to the
                // current Ik3max.
                if (Convert.ToDouble(value) > IfMin && Convert.ToDouble(value) <= IfMax)
                {
                    // Cap is Ik3max * 0.86 rounded to two decimals. With Ik3max "10" the cap is
                    // 8.6, so "9" is rejected and "8.6" accepted. An empty Ik3max leaves If
                    // uncapped. Lowering Ik3max later does not recheck an If that is already
                    // stored.
                    double maxValueAdmitted = string.IsNullOrEmpty(Ik3max) ? double.MaxValue : Math.Round((Convert.ToDouble(Ik3max) * 0.86), 2);
                    if (maxValueAdmitted < Convert.ToDouble(value))
                    {
                        string message = "Value outside authroised range. Ief should be less than 0.86 * Ik3Max";
                        OnValidationMessage(message);
                    }
                    else
                    {
                        _if = value;
                        OnPropertyChanged("If");
                    }
                }
                else
                {
                    string message = string.Format(CompositeApplicationResource.resIfmustbegreaterthanIfminorlesserthanIfmax, IfMin, IfMax);
                    OnValidationMessage(message);
                }
            }
        }

        [Category("Property")]
        [DisplayName("Type of system earthing")]
        [ItemsSource(typeof(SystemEarthingItemSource))]
        [PropertyOrder(6)]
        public string Sea
        {
            get
            {
                return _sea;
            }
            set
            {
                // No validation: any string is stored and notified.
                _sea = value;
                OnPropertyChanged("Sea");
            }
        }
        
        /// <summary>
        /// PropertyOrder 9 places it after VoltageDropPercentage (8) in the grid. Besides direct
        /// edits, it is also written by the Vr setter.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(9)]
        public string RatedCurrent
        {
            get
            {
                return _ratedCurrent;
            }
            set
            {
                if (!ValidatingDouble("RatedCurrent", value))
                    return;

                // Same half-open range rule. This applies both to direct edits and to values
                // computed by the Vr setter.
                if (Convert.ToDouble(value) > RatedCurrentMin && Convert.ToDouble(value) <= RatedCurrentMax)
                {
                    _ratedCurrent = value;
                    OnPropertyChanged("RatedCurrent");
                }
                else
                {
                    string message = string.Format(CompositeApplicationResource.resRatedCurrentmustbegreaterthanRatedCurrentMinlesserthanRatedCurrentMax, RatedCurrentMin, RatedCurrentMax);
                    OnValidationMessage(message);
                }
            }
        }

        [Category("Property")]
        [ItemsSource(typeof(EBondingItemSource))]
        [PropertyOrder(7)]
        public string IsEquipotentialBonding
        {
            get
            {
                return _isEquipotentialBonding;
            }
            set
            {
                // No validation; the value is normally one of the EBondingItemSource choices.
                _isEquipotentialBonding = value;
                OnPropertyChanged("IsEquipotentialBonding");
            }
        }
        [Category("Property")]
        [PropertyOrder(8)]
        public string VoltageDropPercentage
        {
            get
            {
                return _voltageDropPercentage;
            }
            set
            {
                if (!ValidatingDouble("VoltageDropPercentage", value))
                    return;

                // Unlike the other ranges, the minimum itself is allowed here: with a minimum of
                // 0, "0" is accepted.
                if (Convert.ToDouble(value) >= VoltageDropPercentageMin && Convert.ToDouble(value) <= VoltageDropPercentageMax)
                {
                    _voltageDropPercentage = value;
                    OnPropertyChanged("VoltageDropPercentage");
                }
                else
                {
                    string message = string.Format(CompositeApplicationResource.resDeltaUmustbegreaterthanDeltaUMinlesserthanDeltaUMax, VoltageDropPercentageMin, VoltageDropPercentageMax);
                    OnValidationMessage(message);
                }
            }
        }  
        #endregion

    }

    /// <summary>
    /// Drop-down source for Sea, attached through the ItemsSource attribute on that property.
    /// </summary>
    public class SystemEarthingItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Property editor for Property window in Edit mode 
        /// </summary>
        /// <returns></returns>
        public override ItemCollection GetValues()
        {
            // Builds the choices from the Sea property of NetLvNetworkFeeder.
            return  GetItemCollection<NetLvNetworkFeeder>(x => x.Sea);
        }

        
    }

    /// <summary>
    /// Drop-down source for the LV voltage Vr.
    /// </summary>
    public class LvVoltsItemSource: ItemsBaseSource
    {
        /// <summary>
        /// Property editor for Property window in Edit mode 
        /// </summary>
        /// <returns></returns>
        public override ItemCollection GetValues()
        {
            // Builds the choices from the Vr property of NetLvNetworkFeeder.
            return GetItemCollection<NetLvNetworkFeeder>(x => x.Vr);
        }

        
    }

    /// <summary>
    /// Drop-down source for IsEquipotentialBonding.
    /// </summary>
    public class EBondingItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Property editor for Property window in Edit mode 
        /// </summary>
        /// <returns></returns>
        public override ItemCollection GetValues()
        {
            // Builds the choices from the IsEquipotentialBonding property of NetLvNetworkFeeder.
            return GetItemCollection<NetLvNetworkFeeder>(x => x.IsEquipotentialBonding);
        }

        
    }
}
