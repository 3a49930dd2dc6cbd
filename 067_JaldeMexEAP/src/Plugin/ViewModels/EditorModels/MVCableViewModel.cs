/*
 * Backs the property-grid editor of a medium-voltage cable. It loads the length, phase conductor
 * metal and live conductor type from the config. Only the length is range-checked, against bounds
 * read in the constructor. The two text properties take any value and offer their choices through
 * two item-source classes.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    internal class MVCableViewModel : EditorBaseViewModel
    {
        #region Private Variable

        string _length = string.Empty;
        string _liveConductorType = string.Empty;
        string _phaseConductorCore = string.Empty;

        /// <summary>
        /// Bounds of the (LengthMin, LengthMax] range. Both are overwritten by
        /// GetMaxMinpropertyvalue in the constructor.
        /// </summary>
        readonly double LengthMax;
        readonly double LengthMin = 0;
        #endregion



        public MVCableViewModel(NetComponentConfig config)
            : base(config, typeof(NetMVCable))
        {
            // The bounds must be read before Length is assigned; with the default LengthMax of 0,
            // any positive loaded length would be rejected.
            this.GetMaxMinpropertyvalue<NetMVCable>(x => x.Length, out LengthMax, out LengthMin);
            Length = this.GetPropertyLocalValue<NetMVCable>(x => x.Length);
            PhaseConductorCore = this.GetPropertyLocalValue<NetMVCable>(x => x.PhaseConductorCore);
            LiveConductorType = this.GetPropertyLocalValue<NetMVCable>(x => x.LiveConductorType);
        }

        #region Public Properties

        [Category("Property")]
        [DisplayName("MV cable length (m)")]
        public string Length
        {
            get
            {
                return _length;
            }
            set
            {
                if (!ValidatingDouble("Sk3min", value))
                    return;

                // A length of exactly LengthMin is rejected and one of exactly LengthMax is
                // accepted. On rejection the message is shown and _length keeps its old value.
                if (Convert.ToDouble(value) > LengthMin && Convert.ToDouble(value) <= LengthMax)
                {
                    _length = value;
                    OnPropertyChanged("Length");
                }
                else
                {
                    string message = string.Format(CompositeApplicationResource.resLengthmustbegreaterthanLenminorlesserthanLenmax, LengthMin, LengthMax);
                    OnValidationMessage(message);
                }
            }
        }

        [Category("Property")]
        [DisplayName("Conductor metal of phase(s)")]
        [ItemsSource(typeof(MvCableConductorCoreItemSource))]
        public string PhaseConductorCore
        {
            get
            {
                return _phaseConductorCore;
            }
            set
            {
                // Stored without validation; the choices come from MvCableConductorCoreItemSource.
                _phaseConductorCore = value;
                OnPropertyChanged("PhaseConductorCore");
            }
        }
        [Category("Property")]
        [DisplayName("Live Conductors")]
        [ItemsSource(typeof(MvCableLiveConductorsItemSource))]
        public string LiveConductorType
        {
            get
            {
                return _liveConductorType;
            }
            set
            {
                // Stored without validation; the choices come from
                // MvCableLiveConductorsItemSource.
                _liveConductorType = value;
                OnPropertyChanged("LiveConductorType");
            }
        }
        #endregion
    }

    public class MvCableLiveConductorsItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Property editor for Property window in Edit mode 
        /// </summary>
        /// <returns></returns>
        public override ItemCollection GetValues()
        {
            // Builds the choices from the LiveConductorType property of NetMVCable.
            return  GetItemCollection<NetMVCable>(x => x.LiveConductorType);
        }

        
    }

    public class MvCableConductorCoreItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Property editor for Property window in Edit mode 
        /// </summary>
        /// <returns></returns>
        public override ItemCollection GetValues()
        {
            // Builds the choices from the PhaseConductorCore property of NetMVCable.
            return GetItemCollection<NetMVCable>(x => x.PhaseConductorCore);
        }

        
    }
}
