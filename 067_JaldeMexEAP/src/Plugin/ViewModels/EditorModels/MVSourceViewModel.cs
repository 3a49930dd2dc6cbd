/*
 * Backs the property-grid editor of a medium-voltage source. It edits the voltage and the maximum
 * and minimum short-circuit powers, and derives read-only short-circuit currents Ik3max and Ik3min
 * from them. Edits are cross-checked: Sk3max must exceed Sk3min, both must be positive, and the
 * derived currents must stay below 55 and 20. Any change to Vr, Sk3max or Sk3min recomputes the
 * related currents. The setters raise the notifications for Ik3max and Ik3min, since those two
 * properties have no setters.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    internal class MVSourceViewModel : EditorBaseViewModel
    {
        #region Private Variable
        string _vr = string.Empty;
        string _sk3max = string.Empty;
        string _sk3min = string.Empty;
        /// <summary>
        /// Cached derived currents, returned by Ik3max and Ik3min and recomputed by the constructor
        /// and the setters.
        /// </summary>
        double _ik3Max = 0;
        double _ik3Min = 0;

        readonly double Sk3maxMax;
        readonly double Sk3maxMin = 0;
        readonly double Sk3minMax;
        readonly double Sk3minMin = 0;
        #endregion

        public MVSourceViewModel(NetComponentConfig config)
            : base(config, typeof(NetSource))
        {
            // Loaded while Sk3min and Sk3max are still empty, so the Vr setter stores the value
            // directly without the current checks and without a notification.
            Vr = this.GetPropertyLocalValue<NetSource>(x => x.Vr);
            // Sk3min is still empty at this point, so the setter stores the value after
            // ValidatingDouble without any cross-check.
            Sk3max = this.GetPropertyLocalValue<NetSource>(x => x.Sk3max);
            // Sk3min is stored as loaded, like Sk3max, without the comparison or the current limit.
            _sk3min = this.GetPropertyLocalValue<NetSource>(x => x.Sk3min);

            // Example: Sk3max "500" and Vr "20" give 500 / (20 * 1.732) ≈ 14.43, which times 1.1
            // is 15.88 and rounds to 15.9.
            _ik3Max = Math.Round(((Convert.ToDouble(Sk3max) / (Convert.ToDouble(Vr) * Math.Sqrt(3)) ) * 1.1), 1); //_ik3Max = Sk3max / (Vr * Sqrt(3))  * 1.1 
            _ik3Min= Math.Round((Convert.ToDouble(Sk3min) / (Convert.ToDouble(Vr) * Math.Sqrt(3))), 1); //_ik3Min = Sk3min / (Vr * Sqrt(3))

        }

        #region Public Properties
        [Category("Property")]
        [DisplayName("Un (V)")]
        [ItemsSource(typeof(MvVoltsItemSource))]
        public string Vr
        {
            get
            {
                return _vr;
            }
            set
            {
                // The currents can only be derived, and the voltage can only be checked, once both
                // short-circuit powers are present. Otherwise the voltage is simply stored.
                if ((!String.IsNullOrEmpty(Sk3min)) && (!String.IsNullOrEmpty(Sk3max)))
                {
                    _ik3Min = Math.Round((Convert.ToDouble(Sk3min) / (Convert.ToDouble(value) * Math.Sqrt(3))), 2);
                    _ik3Max = Math.Round(((Convert.ToDouble(Sk3max) / (Convert.ToDouble(value) * Math.Sqrt(3))) * 1.1), 1);
                    // Example with Sk3min "100" and Sk3max "500": a voltage of "20" gives 15.9 and
                    // 2.89, so it is stored. A voltage of "5" gives Ik3max ≈ 63.5, which is over
                    // 55, so it is reported.
                    if ((_ik3Max < 55) && (_ik3Min < 20))
                    {
                        _vr = value;
                        OnPropertyChanged("Ik3max");
                        OnPropertyChanged("Vr");
                        OnPropertyChanged("Ik3min");                   
                    }
                    else
                    {
                        if ((_ik3Max > 55))
                        {
                            string message = string.Format(CompositeApplicationResource.resTheenteredvalueisgreaterthanthepermissiblelimit55forIk3Max, _ik3Max);
                            OnValidationMessage(message);
                        }
                        else if ((_ik3Min > 20))
                        {
                            string message = string.Format(CompositeApplicationResource.resTheenteredvalueisgreaterthanthepermissiblelimit20forIk3Min, _ik3Min);
                            OnValidationMessage(message);
                        }
                    }
                }
                else
                {
                    // No notification is raised on this path.
                    _vr = value;
                }
            }
        }

        [Category("Property")]
        [DisplayName("SkQmax (MVA)")]
        public string Sk3max
        {
            get
            {
                return _sk3max;
            }
            set
            {
                if (!ValidatingDouble("Sk3max", value))
                    return;

                // When Sk3min is empty, the new value is stored without the positivity, order or
                // current checks and without a notification.
                if (!String.IsNullOrEmpty(Sk3min))
                {
                    if (Convert.ToDouble(value) > 0)
                    {
                        // Sk3max must be strictly greater than Sk3min. With Sk3min "100", the
                        // value "80" is reported as lower than SkQmin.
                        if (Convert.ToDouble(value) > Convert.ToDouble(Sk3min))
                        {
                            // Uses the current Vr. A rejected value leaves _sk3max unchanged.
                            _ik3Max = Math.Round(((Convert.ToDouble(value) / (Convert.ToDouble(Vr) * Math.Sqrt(3))) * 1.1), 1);
                            if (_ik3Max < 55)
                            {
                                _sk3max = value;
                                OnPropertyChanged("Ik3max");
                                OnPropertyChanged("Sk3max");
                            }
                            else
                            {
                                string message = string.Format(CompositeApplicationResource.resTheenteredvalueisgreaterthanthepermissiblelimit55forIk3Max, _ik3Max);
                                OnValidationMessage(message);
                            }
                        }
                        else
                        {
                            string message = string.Format(CompositeApplicationResource.resThevalueofSkQmaxislesserthanSkQmin, value, _sk3min);
                            OnValidationMessage(message);
                        } 

                    }
                    else
                    {
                        string message = string.Format(CompositeApplicationResource.resTheEnteredValueisLesserThanMinimumValueForSKQmax, value);
                        OnValidationMessage(message);
                    }
                }
                else
                {
                    _sk3max = value;
                }

                
            }
        }

        [Category("Property")]
        [DisplayName("SkQmin (MVA)")]
        public string Sk3min
        {
            get
            {
                return _sk3min;
            }
            set
            {
                if (!ValidatingDouble("Sk3min", value))
                    return;

                // Mirror of the Sk3max setter: it needs Sk3max to be set, a positive value, and a
                // value strictly below Sk3max.
                if (!String.IsNullOrEmpty(Sk3max))
                {
                    if (Convert.ToDouble(value) > 0)
                    {
                        if (Convert.ToDouble(value) < Convert.ToDouble(Sk3max))
                        {
                            // Rounded to two decimals. Example with Vr "20": "700" gives 700 /
                            // 34.64 ≈ 20.21, which is not below 20, so it is rejected.
                            _ik3Min = Math.Round((Convert.ToDouble(value) / (Convert.ToDouble(Vr) * Math.Sqrt(3))), 2);
                            if (_ik3Min < 20)
                            {
                                _sk3min = value;
                                OnPropertyChanged("Sk3min");
                                OnPropertyChanged("Ik3min");
                            }
                            else
                            {
                                string message = string.Format(CompositeApplicationResource.resTheenteredvalueisgreaterthanthepermissiblelimit20forIk3Min, _ik3Min);
                                OnValidationMessage(message);
                            }
                        }
                        else
                        {
                            // Reuses the SkQmax-below-SkQmin message, with the current Sk3max and
                            // the rejected value as arguments.
                            string message = string.Format(CompositeApplicationResource.resThevalueofSkQmaxislesserthanSkQmin, _sk3max, value);
                            OnValidationMessage(message);
                        } 

                    }
                    else
                    {
                        string message = string.Format(CompositeApplicationResource.resTheEnteredValueisLesserThanMinimumValueForSKQmin, value);
                        OnValidationMessage(message);
                    }
                }
                else
                {
                    // When Sk3max is empty, the value is stored without checks and without a
                    // notification.
                    _sk3min = value;
                }

                
                
            }
        }
        
        /// <summary>
        /// Read-only in the grid. Its change notifications come from the Vr and Sk3max setters.
        /// </summary>
        [Category("Property")]
        [DisplayName("Ik3Max (kA)")]
        public double Ik3max
        {
            get
            {
                return _ik3Max;
            }
        }

        /// <summary>
        /// Read-only in the grid. Its change notifications come from the Vr and Sk3min setters.
        /// </summary>
        [Category("Property")]
        [DisplayName("Ik3min (kA)")]
        public double Ik3min
        {
            get
            {
                return _ik3Min;
            }
        }
        #endregion

      
    }

    /// <summary>
    /// Drop-down source for the MV voltage Vr.
    /// </summary>
    public class MvVoltsItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Property editor for Property window in Edit mode 
        /// </summary>
        /// <returns></returns>
        public override ItemCollection GetValues()
        {
            // Builds the choices from the Vr property of NetSource.
            return GetItemCollection<NetSource>(x => x.Vr);
        }

        
    }
}
