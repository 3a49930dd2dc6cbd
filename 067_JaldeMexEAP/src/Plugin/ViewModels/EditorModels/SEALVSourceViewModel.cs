/*
 * Edits a low-voltage network feeder's Ra and Rb values as text. A new value is stored only if it
 * parses as a number above the configured minimum and no greater than the maximum. The constructor
 * reads the bounds from the feeder configuration before it assigns the starting values through the
 * validating setters.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.ComponentModel;
using Resources = JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    class SEALVSourceViewModel:LVSourceViewModel
    {
        private readonly double raMax;
        private readonly double rbMax;
        private readonly double raMin=0.0;
        private readonly double rbMin = 0.0;
        private string _ra = string.Empty;
        private string _rb = string.Empty;
        public SEALVSourceViewModel(NetComponentConfig config) : base(config)
        {
            // The pair of bounds is fetched first because the Rb setter below validates against
            // it. A configured value that is out of range is reported and leaves _rb empty.
            GetMaxMinpropertyvalue<NetLvNetworkFeeder>(x => x.Rb,out rbMax,out rbMin);
            Rb = GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.Rb);
            GetMaxMinpropertyvalue<NetLvNetworkFeeder>(x => x.Ra,out raMax,out raMin);
            Ra = GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.Ra);
        }

        [Category("Property"), DisplayName("Ra (mΩ)")]
        public string Ra
        {
            get => _ra;
            set
            {
                if (!ValidatingDouble(nameof(Ra), value)) return;

                // The lower bound is exclusive and the upper bound inclusive. With raMin 0 and
                // raMax 50, "0" is rejected and "50" is stored.
                if (Convert.ToDouble(value) > raMin && Convert.ToDouble(value) <= raMax)
                {
                    _ra = value;
                    OnPropertyChanged(nameof(Ra));
                }
                else
                {
                    var strMsg = string.Format(Resources.CompositeApplicationResource.resRamustbegreaterthanRaminorlesserthanRamax, raMin, raMax);
                    OnValidationMessage(strMsg);
                }
            }
        }

        [Category("Property"), DisplayName("Rb (mΩ)")]
        public string Rb
        {
            get => _rb;
            set
            {
                if (!ValidatingDouble(nameof(Rb), value)) return;

                // Rb follows the same rule as Ra, so it must be strictly positive when rbMin is 0.
                if (Convert.ToDouble(value) > rbMin && Convert.ToDouble(value) <= rbMax)
                {
                    _rb = value;
                    OnPropertyChanged(nameof(Rb));
                }
                else
                {
                    var strMsg = string.Format(Resources.CompositeApplicationResource.resRbmustbegreaterthanRbminorlesserthanRbmax, rbMin, rbMax);
                    OnValidationMessage(strMsg);
                }
            }
        }
    }
}
