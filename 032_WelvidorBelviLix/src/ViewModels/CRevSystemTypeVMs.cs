/*
 * Wraps system entries as list items carrying a name, an optional code and a temperature, and
 * exposes a sorted list of them that keeps a selection. CRevSystemItemVM fills the display columns
 * Text1 to Text3 from its constructor arguments and builds a one-line description from them.
 * CRevSystemTypeVM hosts these items in SystemTypeList, selects the first one when a list is
 * assigned and raises CurrentSystemChanged whenever the list's current item moves.
 */
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The constructors chain down to the first one, so every item starts with Text1 and Name set
    /// to the name, empty Text2 and Text3, and Id set to elementId; later overloads only add a code
    /// and/or a temperature.
    /// </summary>
    public class CRevSystemItemVM : SimpleItemVM
    {
        public CRevSystemItemVM(string name, long elementId)
            : base()
        {
            this.Text1 = name;
            this.Text2 = string.Empty;
            this.Text3 = string.Empty;
            this.Name = name;
            Id = elementId;
        }

        public CRevSystemItemVM(string name, float temperature_C, long elementId)
            : this(name, elementId)
        {
            // Text3 becomes the temperature followed by " °C", e.g. 60 gives "60 °C";
            // Convert.ToString formats with the current culture.
            this.Text3 = Convert.ToString(temperature_C) + " °C";
            this.Temperature_C = temperature_C;
        }

        public CRevSystemItemVM(string name, string code, long elementId)
            : this(name, elementId)
        {
            this.Text2 = code;
            this.Code = code;
        }

        public CRevSystemItemVM(string name, string code, float temperature_C, long elementId)
            : this(name, code, elementId)
        {
            this.Text3 = Convert.ToString(temperature_C) + " °C";
            this.Temperature_C = temperature_C;
        }

        public string Classification
        {
            get { return PropertyValue(() => Classification); }
            set { SetPropertyValue(() => Classification, value); }
        }

        public string Name
        {
            get { return PropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value); }
        }

        public string Code
        {
            get { return PropertyValue(() => Code); }
            set { SetPropertyValue(() => Code, value); }
        }

        public float Temperature_C
        {
            get { return PropertyValue(() => Temperature_C); }
            set { SetPropertyValue(() => Temperature_C, value); }
        }

        public float SpecificHeat_kJ_kgK
        {
            get { return PropertyValue(() => SpecificHeat_kJ_kgK); }
            set { SetPropertyValue(() => SpecificHeat_kJ_kgK, value); }
        }

        public float FluidDensity_kg_m3
        {
            get { return PropertyValue(() => FluidDensity_kg_m3); }
            set { SetPropertyValue(() => FluidDensity_kg_m3, value); }
        }

        public override string Description
        {
            get { return ToString(); }
        }

        public long SystemTypeId { get; set; }

        public int SystemTypeQpd { get; set; }

        /// <summary>
        /// Example: Code "W1", Name "Water", Text3 "60 °C" give "W1 - Water / 60 °C"; with no code
        /// the result is "Water / 60 °C", and with all three empty it is an empty string.
        /// </summary>
        public override string ToString()
        {
            string description = string.Empty;
            if (!string.IsNullOrEmpty(Code))
            {
                description += Code;
                description += " - ";
            }
            if (!string.IsNullOrEmpty(Name))
            {
                description += Name;
            }
            if (!string.IsNullOrEmpty(this.Text3))
            {
                description += " / ";
                description += this.Text3;
            }
            return description;
        }
    }

    public class CRevSystemTypeVM : VMBase
    {
        public CRevSystemTypeVM(string header)
        {
            Header = header;
        }

        public event EventHandler CurrentSystemChanged;

        #region Properties

        public string Header
        {
            get { return PropertyValue(() => Header); }
            set { SetPropertyValue(() => Header, value); }
        }

        public bool SystemTypeListVisible
        {
            get { return PropertyValue(() => SystemTypeListVisible); }
            set { SetPropertyValue(() => SystemTypeListVisible, value); }
        }

        /// <summary>
        /// The old view is unhooked before the new one is stored, and the comparer and handler are
        /// attached before MoveCurrentToFirst, so the move to the first item reaches
        /// CurrentSystemChanged. Assigning null stores null and selects nothing.
        /// </summary>
        public ListCollectionView SystemTypeList
        {
            get { return PropertyValue(() => SystemTypeList); }
            set
            {
                if (SystemTypeList != null)
                {
                    SystemTypeList.CurrentChanged -= SystemTypeListCurrentChanged;
                }
                SetPropertyValue(() => SystemTypeList, value);
                if (value != null)
                {
                    value.CustomSort = new CRevSimpleItemByText1Comparer();
                    value.CurrentChanged += SystemTypeListCurrentChanged;
                    // Force selection on the SystemType list so its Current is never undefined.
                    value.MoveCurrentToFirst();
                }
            }
        }

        /// <summary>
        /// Returns null when no list is set, nothing is current, or the current item is not a
        /// CRevSystemItemVM.
        /// </summary>
        public CRevSystemItemVM CurrentSystem
        {
            get
            {
                if (SystemTypeList == null || SystemTypeList.CurrentItem == null)
                {
                    return null;
                }
                return SystemTypeList.CurrentItem as CRevSystemItemVM;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Searches SourceCollection, so the match is made in source order, not sorted order, and
        /// items hidden by a view filter are still found. Returns null when no Id matches.
        /// SystemTypeList must be set, and every source item must be a CRevSystemItemVM for Cast to
        /// succeed.
        /// </summary>
        public CRevSystemItemVM FindSystemType(long id)
        {
            return SystemTypeList.SourceCollection.Cast<CRevSystemItemVM>().
                   FirstOrDefault(si => si.Id == id);
        }

        #endregion

        #region Events

        private void SystemTypeListCurrentChanged(object sender, EventArgs e)
        {
            if (CurrentSystemChanged != null)
            {
                CurrentSystemChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
