/*
 * Edits a synchronous generator's Ra and Rb values as text in a property grid. A new value is
 * stored only if it parses as a number within bounds read from the generator configuration. The
 * constructor loads each pair of bounds before it assigns the starting value, so that value goes
 * through the same setter checks.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.ComponentModel;
using Resources = JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    class SEAGeneratorViewModel : GeneratorViewModel
    {
        private readonly double raMax;
        private readonly double rbMax;
        /// <summary>
        /// The out arguments in the constructor overwrite these zero initializers.
        /// </summary>
        private readonly double raMin=0.0;
        private readonly double rbMin =0.0;
        private string _ra = string.Empty;
        private string _rb = string.Empty;
        public SEAGeneratorViewModel(NetComponentConfig config) : base(config)
        {
            // The bounds must be read before Rb is assigned, because the setter compares against
            // them. A configured value that is out of range is reported and leaves the text empty.
            GetMaxMinpropertyvalue<NetSynchronousGenerator>(x => x.Rb,out rbMax,out rbMin);
            Rb = GetPropertyLocalValue<NetSynchronousGenerator>(x => x.Rb);
            GetMaxMinpropertyvalue<NetSynchronousGenerator>(x => x.Ra,out raMax,out raMin);
            Ra = GetPropertyLocalValue<NetSynchronousGenerator>(x => x.Ra);
        }

        [Category("Property"), DisplayName("Ra (mΩ)")]
        public string Ra
        {
            get { return _ra; }
            set
            {
                if (!ValidatingDouble(nameof(Ra), value)) return;

                // Both bounds are inclusive. With raMin 0 and raMax 50, "50" is stored, while
                // "50.1" raises the validation message.
                if (Convert.ToDouble(value) >= raMin && Convert.ToDouble(value) <= raMax)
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

                // Rb is compared with rbMin alone, and inclusively, so "0" is stored when rbMin is
                // 0.
                if (Convert.ToDouble(value) >= rbMin)
                {
                    _rb = value;
                    OnPropertyChanged(nameof(Rb));
                }
                else
                {
                    var strMsg = string.Format(Resources.CompositeApplicationResource.resRbmustbegreatethan, rbMin);
                    OnValidationMessage(strMsg);
                }
            }
        }
    }
}
