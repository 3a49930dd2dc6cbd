/*
 * Builds the rows and columns of the space update dialog from a SpaceParameterUpdateModel. The
 * rows are the model's AllSpaces list as given. GetChangedColumns decides which of nine value
 * kinds get a column, and AddColumn adds a column only for a kind flagged as changed, always
 * starting it checked.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The space update dialog: the spaces found with their values, and one checkable column for
    /// each kind of value that differs in some space; the checked columns are updated.
    /// </summary>
    public class SpaceParameterUpdateVM : WindowVM, IRestorableVM
    {
        public SpaceParameterUpdateVM(SpaceParameterUpdateModel model)
        {
            Spaces = model.AllSpaces;
            ColumnDefinitions = new ObservableCollection<SpaceGridColumnVM>();
            // GetChangedColumns is called once, so the columns are fixed after construction and
            // appear in the order of the calls below.
            SpaceChangeColumns changed = model.GetChangedColumns();
            AddColumn(changed.ChangedSupply, "Supply air flow", "supply", SpaceColumnType.Flow);
            AddColumn(changed.ChangedReturn, "Return air flow", "return", SpaceColumnType.Exh);
            AddColumn(changed.ChangedExhaust, "Exhaust air flow", "exhaust", SpaceColumnType.Exhaust);
            AddColumn(changed.ChangedHeat, "Heating load", "heat", SpaceColumnType.Heat);
            AddColumn(changed.ChangedCool, "Cooling load", "cool", SpaceColumnType.Cool);
            AddColumn(changed.ChangedHeatDry, "Heating load, dry", "heatDry", SpaceColumnType.HeatDry);
            AddColumn(changed.ChangedCoolDry, "Cooling load, dry", "coolDry", SpaceColumnType.CoolDry);
            AddColumn(changed.ChangedTotSensible, "Total sensible load", "totSensible", SpaceColumnType.TotSensible);
            AddColumn(changed.ChangedSupplyAirDry, "Supply air, dry", "supplyAirDry", SpaceColumnType.SupplyAirDry);
        }

        public List<SpaceParameterUpdateModel.ModelIfcMapping> Spaces { get; }

        public ObservableCollection<SpaceGridColumnVM> ColumnDefinitions { get; }

        private void AddColumn(bool changed, string header, string source, SpaceColumnType type)
        {
            // A false flag adds nothing, so a kind with no differences never appears, and with no
            // changed kinds the collection stays empty; source is passed twice to
            // SpaceGridColumnVM.
            if (changed)
                ColumnDefinitions.Add(new SpaceGridColumnVM(header, source, source, type) { IsChecked = true });
        }
    }
}
