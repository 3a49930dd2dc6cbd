/*
 * Holds the editable fields of an asynchronous motor component as strings for an Xceed property
 * grid. The constructor seeds each field from the component config, reading the matching
 * NetAsynchronousMotor property through the base class. Each setter stores the value and raises a
 * change notification. Four properties also name an item-source class. That class builds its
 * drop-down list from the same NetAsynchronousMotor property the field was read from.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Puts the "Property" category first in the grid; every property below is tagged with this one
    /// category, so the grid shows a single group.
    /// </summary>
    [CategoryOrder("Property", 0)]
    class AsynchronousMotorViewModel : EditorBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Fields start as empty strings, so the getters return a non-null string at least until
        /// the constructor overwrites them with whatever the base lookup returns.
        /// </summary>
        private string _startupTypeOf = string.Empty;
        private string _pmr = string.Empty;
        private string _iLRDividedByIr = string.Empty;
        private string _iLRSubDividedByILR = string.Empty;
        private string _cosPhiRated = string.Empty;
        private string _pmrForMotorSizing = string.Empty;
        private string _applicationType = string.Empty;
        private string _sr = string.Empty;
        private string _pr = string.Empty;
        private string _ir = string.Empty;
        private string _ku = string.Empty;
        private string _componentCount = string.Empty;
        private string _deltaUMaxDem = string.Empty;
        private string _deltaUMax = string.Empty;
        private string _isHarmonicDistorting = string.Empty;
        private string _thdi3 = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor receives the config together with the model type
        /// NetAsynchronousMotor, and every lookup below is typed against that same model.
        /// </summary>
        public AsynchronousMotorViewModel(NetComponentConfig config)
            : base(config, typeof(NetAsynchronousMotor))
        {
            // Assignments go through the public setters rather than the fields, so each one raises
            // OnPropertyChanged during construction as well as on later edits.
            StartupTypeOf = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.StartupTypeOf);
            Pmr = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.Pmr);
            ILRDividedByIr = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.ILRDividedByIr);
            ILRSubDividedByILR = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.ILRSubDividedByILR);
            CosPhiRated = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.CosPhiRated);
            PmrForMotorSizing = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.PmrForMotorSizing);
            ApplicationType = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.ApplicationType);
            Sr = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.Sr);
            Pr = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.Pr);
            Ir = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.Ir);
            Ku = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.Ku);
            ComponentCount = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.ComponentCount);
            DeltaUMaxDem = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.DeltaUMaxDem);
            DeltaUMax = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.DeltaUMax);
            IsHarmonicDistorting = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.IsHarmonicDistorting);
            Thdi3 = GetPropertyLocalValue<NetAsynchronousMotor>(x => x.Thdi3);
        }

        #endregion

        #region Props

        /// <summary>
        /// PropertyOrder gives the position within the category, and ItemsSource makes the grid ask
        /// StartupTypeOfItemSource for the allowed values instead of offering plain text entry.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(1)]
        [ItemsSource(typeof(StartupTypeOfItemSource))]
        public string StartupTypeOf
        {
            get
            {
                return _startupTypeOf;
            }
            set
            {
                _startupTypeOf = value;
                OnPropertyChanged(nameof(StartupTypeOf));
            }
        }
        /// <summary>
        /// Pmr takes its choices from PmrItemSource, which reads them from the model's Pmr
        /// property.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(2)]
        [ItemsSource(typeof(PmrItemSource))]
        public string Pmr
        {
            get
            {
                return _pmr;
            }
            set
            {
                _pmr = value;
                OnPropertyChanged(nameof(Pmr));
            }
        }

        /// <summary>
        /// ILRDividedByIr has no ItemsSource, so the grid edits it as free text and nothing here
        /// checks the format of the string.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(3)]
        public string ILRDividedByIr
        {
            get
            {
                return _iLRDividedByIr;
            }
            set
            {
                _iLRDividedByIr = value;
                OnPropertyChanged(nameof(ILRDividedByIr));
            }
        }
        /// <summary>
        /// ILRSubDividedByILR is limited to the list that ILRSubDividedByILRItemSource returns.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(4)]
        [ItemsSource(typeof(ILRSubDividedByILRItemSource))]
        public string ILRSubDividedByILR
        {
            get
            {
                return _iLRSubDividedByILR;
            }
            set
            {
                _iLRSubDividedByILR = value;
                OnPropertyChanged(nameof(ILRSubDividedByILR));
            }
        }
        [Category("Property")]
        [PropertyOrder(5)]
        public string CosPhiRated
        {
            get
            {
                return _cosPhiRated;
            }
            set
            {
                _cosPhiRated = value;
                OnPropertyChanged(nameof(CosPhiRated));
            }
        }
        [Category("Property")]
        [PropertyOrder(6)]
        public string PmrForMotorSizing
        {
            get
            {
                return _pmrForMotorSizing;
            }
            set
            {
                _pmrForMotorSizing = value;
                OnPropertyChanged(nameof(PmrForMotorSizing));
            }
        }
        /// <summary>
        /// ApplicationType gets its choices from ApplicationTypeItemSource.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(7)]
        [ItemsSource(typeof(ApplicationTypeItemSource))]
        public string ApplicationType
        {
            get
            {
                return _applicationType;
            }
            set
            {
                _applicationType = value;
                OnPropertyChanged(nameof(ApplicationType));
            }
        }
        /// <summary>
        /// Sr, Pr, Ir and Ku are plain text properties, numbered 8 to 11 in the grid order.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(8)]
        public string Sr
        {
            get
            {
                return _sr;
            }
            set
            {
                _sr = value;
                OnPropertyChanged(nameof(Sr));
            }
        }
        [Category("Property")]
        [PropertyOrder(9)]
        public string Pr
        {
            get
            {
                return _pr;
            }
            set
            {
                _pr = value;
                OnPropertyChanged(nameof(Pr));
            }
        }
        [Category("Property")]
        [PropertyOrder(10)]
        public string Ir
        {
            get
            {
                return _ir;
            }
            set
            {
                _ir = value;
                OnPropertyChanged(nameof(Ir));
            }
        }
        [Category("Property")]
        [PropertyOrder(11)]
        public string Ku
        {
            get
            {
                return _ku;
            }
            set
            {
                _ku = value;
                OnPropertyChanged(nameof(Ku));
            }
        }
        [Category("Property")]
        [PropertyOrder(11)]
        public string ComponentCount
        {
            get
            {
                return _componentCount;
            }
            set
            {
                _componentCount = value;
                OnPropertyChanged(nameof(ComponentCount));
            }
        }
        /// <summary>
        /// DeltaUMaxDem and DeltaUMax are stored as separate strings, and no code here links one
        /// value to the other.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(12)]
        public string DeltaUMaxDem
        {
            get
            {
                return _deltaUMaxDem;
            }
            set
            {
                _deltaUMaxDem = value;
                OnPropertyChanged(nameof(DeltaUMaxDem));
            }
        }
        [Category("Property")]
        [PropertyOrder(13)]
        public string DeltaUMax
        {
            get
            {
                return _deltaUMax;
            }
            set
            {
                _deltaUMax = value;
                OnPropertyChanged(nameof(DeltaUMax));
            }
        }
        /// <summary>
        /// IsHarmonicDistorting is a string, not a bool, so the grid shows a text box for it rather
        /// than a check box.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(14)]
        public string IsHarmonicDistorting
        {
            get
            {
                return _isHarmonicDistorting;
            }
            set
            {
                _isHarmonicDistorting = value;
                OnPropertyChanged(nameof(IsHarmonicDistorting));
            }
        }
        /// <summary>
        /// Thdi3 has the highest order number, 15, so it sorts last in the category.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(15)]
        public string Thdi3
        {
            get
            {
                return _thdi3;
            }
            set
            {
                _thdi3 = value;
                OnPropertyChanged(nameof(Thdi3));
            }
        }
        #endregion
    }

    #region Item Source

    /// <summary>
    /// Each item source below returns the collection that the base GetItemCollection builds for one
    /// NetAsynchronousMotor property, keyed by the same lambda the view model's constructor uses to
    /// read that property's value.
    /// </summary>
    public class StartupTypeOfItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetAsynchronousMotor>(x => x.StartupTypeOf);
        }
    }

    /// <summary>
    /// Supplies the drop-down values for Pmr.
    /// </summary>
    public class PmrItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetAsynchronousMotor>(x => x.Pmr);
        }
    }

    /// <summary>
    /// Supplies the drop-down values for ILRSubDividedByILR.
    /// </summary>
    public class ILRSubDividedByILRItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetAsynchronousMotor>(x => x.ILRSubDividedByILR);
        }
    }

    /// <summary>
    /// Supplies the drop-down values for ApplicationType.
    /// </summary>
    public class ApplicationTypeItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetAsynchronousMotor>(x => x.ApplicationType);
        }
    }
    #endregion
}
