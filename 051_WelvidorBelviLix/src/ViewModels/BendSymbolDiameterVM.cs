using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The bend symbol diameter table: the default row first, then one row for each view scale
    /// ("1:N" in Text1, the diameter in Text3). A scale from the list of view scales can be added
    /// and a row removed.
    /// </summary>
    public class BendSymbolDiameterVM : WindowVM
    {
        public BendSymbolDiameterVM(List<SimpleItemVM> diameters, List<SimpleItemVM> viewScales)
        {
            Diameters = diameters;
            ViewScales = viewScales;
            AddCommand = new RelayCommand(param => AddScale(SelectedViewScale), param => SelectedViewScale != null);
            RemoveCommand = new RelayCommand(param => Diameters.Remove(param as SimpleItemVM), param => (param as SimpleItemVM)?.IsEditable == true);
        }

        public List<SimpleItemVM> Diameters { get; }

        public List<SimpleItemVM> ViewScales { get; }

        public SimpleItemVM SelectedViewScale
        {
            get => PropertyValue(() => SelectedViewScale);
            set => SetPropertyValue(() => SelectedViewScale, value);
        }

        public RelayCommand AddCommand { get; }

        public RelayCommand RemoveCommand { get; }

        /// <summary>
        /// Adds a row for the scale with the default diameter; a scale already in the table is
        /// not added again.
        /// </summary>
        private void AddScale(SimpleItemVM scale)
        {
            string name = string.Format("1:{0}", scale.Id);
            if (Diameters.Any(d => d.Text1 == name))
                return;
            string diameter = Diameters.FirstOrDefault()?.Text3 ?? "0";
            Diameters.Add(new SimpleItemVM(name, string.Empty, scale.Id, null) { Text3 = diameter, IsEditable = true });
            OnPropertyChanged(nameof(Diameters));
        }
    }
}
