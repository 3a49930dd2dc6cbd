/*
 * Exposes a power transformer's Ra and Rb resistances as string properties of a property-grid view
 * model, on top of the shared transformer view model. The constructor first reads each property's
 * bounds from the NetPowerTransformer model, then loads its stored value through the validating
 * setter, so the loaded value is checked against those bounds. A setter stores a numeric string
 * only if it is strictly above the minimum and at most the maximum, then raises change
 * notification; otherwise it keeps the old value and reports a formatted validation message.
 */
using System;
using System.ComponentModel;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using System.Windows;
using Xceed.Wpf.Toolkit;
using System.Linq.Expressions;
using JaldeMex.EAP.Plugin.Resources;
using System.Windows.Controls;


namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    class SEATransformerViewModel : TransformerViewModel
    {
        /// <summary>
        /// Upper bound for Ra, assigned once in the constructor from the model's max/min metadata.
        /// </summary>
        readonly double raMax;

        readonly double rbMax;

        private string _ra = string.Empty;

        private string _rb = string.Empty;

        /// <summary>
        /// The zero initializer is replaced by the out argument in the constructor, so the model's
        /// own minimum applies.
        /// </summary>
        readonly double raMin = 0;

        readonly double rbMin = 0;
        /// <summary>
        /// Property grid view model of transformer.
        /// </summary>
        /// <param name="config">The NetComponentConfig object of the transformer.</param>
        public SEATransformerViewModel(NetComponentConfig config)
            : base(config)
        {
            // Bounds are read before the value is assigned because the Rb setter validates against
            // rbMax and rbMin; a stored value outside them leaves _rb at its empty default.
            GetMaxMinpropertyvalue<NetPowerTransformer>(x => x.Rb, out rbMax, out rbMin);
            Rb = GetPropertyLocalValue<NetPowerTransformer>(x => x.Rb);

            GetMaxMinpropertyvalue<NetPowerTransformer>(x => x.Ra, out raMax, out raMin);
            Ra = GetPropertyLocalValue<NetPowerTransformer>(x => x.Ra);

        }

        #region public property
        /// <summary>
        /// Property grid of Ra(m ohm)
        /// </summary>
        [Category("Property")]
        [DisplayName("Ra (mΩ)")]
        public string Ra
        {
            get
            {
                return _ra;
            }
            set
            {
                if (ValidatingDouble("Ra", value))
                {
                    // The interval is half-open: with raMin 0 and raMax 10, "0" is rejected while
                    // "10" is accepted.
                    if (Convert.ToDouble(value) > raMin && Convert.ToDouble(value) <= raMax)
                    {
                        _ra = value;
                        OnPropertyChanged("Ra");
                    }
                    else
                    {
                        string str = string.Format(CompositeApplicationResource.resRamustbegreaterthanRaminorlesserthanRamax, raMin, raMax);
                        OnValidationMessage(str);
                    }
                }
            }
        }
        /// <summary>
        /// Property grid of Rb(m ohm)
        /// </summary>
        [Category("Property")]
        [DisplayName("RBT (mΩ)")]
        public string Rb
        {
            get
            {
                return _rb;
            }
            set
            {
                if (ValidatingDouble("Rb", value))
                {
                    if (Convert.ToDouble(value) > rbMin && Convert.ToDouble(value) <= rbMax)
                    {
                        _rb = value;
                        OnPropertyChanged("Rb");
                    }
                    else
                    {
                        string str = string.Format(CompositeApplicationResource.resRbmustbegreaterthanRbminorlesserthanRbmax, rbMin, rbMax);
                        OnValidationMessage(str);
                    }
                }
            }
        }
        #endregion
    }
}
