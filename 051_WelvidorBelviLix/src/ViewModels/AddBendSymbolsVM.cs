/*
 * Holds the settings of a bend-symbol window and exposes them for binding: line weight chosen from
 * 1 to 16, line style name, pin flag, an integer update setting, a diameter table and a checkable
 * grid of views. The constructor copies the caller's values into change-notifying properties and
 * builds four commands. The caller supplies the current-view, define and save callbacks and the
 * save predicate. The update command's own handler does nothing, and whether it is enabled depends
 * on checked views and property validation. GetDiameter turns the diameter rows into a
 * size-to-diameter dictionary.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.ViewModels
{
    public class AddBendSymbolsVM : WindowVM
    {
        public AddBendSymbolsVM(List<ViewDataVM> views, BendSymbolDiameterVM diameterVM, string lineStyleName, int updateSettings, int lineWeight, bool isPinSymbol,
                                Action<object> updateCurentView, Action<object> defineClicked, Action<object> saveClicked, Predicate<object> canSaveClicked)
        {
            string errorMessage = CRevString.localStr(60554, "Invalid format");
            // Produces the list 1, 2, …, 16 for the line weight choices.
            LineWeights = GenerateNumberList(16);
            IsPinSymbol = isPinSymbol;

            UpdateSettings = updateSettings;


            this.SymbolDiameter = diameterVM;

            LineStyleName = lineStyleName;
            LineWeight = lineWeight;

            ViewList = new BendSymbolGridVM(false, views);

            UpdateCommand = new RelayCommand(OkClicked, CanOkClickedExecute);
            UpdateCurrentViewCommand = new RelayCommand(updateCurentView, CanUpdateCurrentViewExecute);

            DefineCommand = new RelayCommand(defineClicked);
            // The caller's predicate is passed through as the save command's can-execute check.
            SaveCommand = new RelayCommand(saveClicked, canSaveClicked.Invoke);
        }

        #region Properties

        public int LineWeight
        {
            get { return this.PropertyValue(() => this.LineWeight); }
            set { this.SetPropertyValue(() => this.LineWeight, value); }
        }

        public List<int> LineWeights
        {
            get { return this.PropertyValue(() => this.LineWeights); }
            set { this.SetPropertyValue(() => this.LineWeights, value); }
        }

        public bool IsPinSymbol
        {
            get { return this.PropertyValue(() => this.IsPinSymbol); }
            set { this.SetPropertyValue(() => this.IsPinSymbol, value); }
        }

        public int UpdateSettings
        {
            get { return this.PropertyValue(() => this.UpdateSettings); }
            set { this.SetPropertyValue(() => this.UpdateSettings, value); }
        }

        public string LineStyleName
        {
            get { return this.PropertyValue(() => this.LineStyleName); }
            set { this.SetPropertyValue(() => this.LineStyleName, value); }
        }


        public BendSymbolDiameterVM SymbolDiameter
        {
            get { return this.PropertyValue(() => this.SymbolDiameter); }
            // A null assignment is replaced by an empty diameter model, so GetDiameter never sees
            // a null SymbolDiameter.
            set { this.SetPropertyValue(() => this.SymbolDiameter, value != null ? value : new BendSymbolDiameterVM(new List<SimpleItemVM>(), new List<SimpleItemVM>())); }
        }

        public BendSymbolGridVM ViewList
        {
            get { return this.PropertyValue(() => this.ViewList); }
            // A null assignment is replaced by an empty, unfiltered grid, so CanOkClickedExecute
            // can always call GetSelectedViews.
            set { this.SetPropertyValue(() => this.ViewList, value != null ? value : new BendSymbolGridVM(false, new List<ViewDataVM>())); }
        }

        public RelayCommand UpdateCommand { get; set; }

        public RelayCommand DefineCommand { get; set; }

        public RelayCommand UpdateCurrentViewCommand { get; set; }

        public RelayCommand SaveCommand { get; set; }

        #endregion

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        }

        #region Public methods
        /// <summary>
        /// The first row is taken as the default and removed from Diameters itself. Every other row
        /// is keyed by the integer after the first colon in Text1, and the value is Text3 parsed as
        /// a double. For example, Text1 "Size:3" with Text3 "12.5" gives 3 → 12.5. Text1 with no
        /// colon is parsed whole, because IndexOf returns -1. The default is stored under key 0, so
        /// a row that parses to 0, or any repeated key, makes ToDictionary or Add throw.
        /// </summary>
        public IDictionary<int, double> GetDiameter()
        {
            var list = SymbolDiameter.Diameters;
            var sizeDefault = list[0];
            list.Remove(sizeDefault);
            var result = list.ToDictionary(s => int.Parse(s.Text1.Substring(s.Text1.IndexOf(":") + 1)), s => double.Parse(s.Text3));
            result.Add(0, double.Parse(sizeDefault.Text3));
            return result;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// When InUse is false the command stays enabled. Otherwise it needs at least one checked
        /// view and a passing ValidateProperties.
        /// </summary>
        protected bool CanOkClickedExecute(object obj)
        {
            if (!this.InUse) return true;

            // Views hidden by the grid's filter still count here, because GetSelectedViews reads
            // the unfiltered list.
            if (ViewList.GetSelectedViews().Count == 0)
            {
                return false;
            }

            return this.ValidateProperties();
        }

        protected void OkClicked(object buttonObj)
        {
        }

        protected bool CanUpdateCurrentViewExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// A count of zero or less returns an empty list.
        /// </summary>
        private List<int> GenerateNumberList(int count)
        {
            List<int> numbers = new List<int>();

            for(int number = 1; number <= count; number++)
            {
                numbers.Add(number);
            }

            return numbers;
        }
        #endregion
    }
}
