/*
 * Updates space parameters through a confirmation dialog. The model is filled from the document
 * and shown through a view model in a centred dialog. If the user accepts, the checked columns are
 * copied onto the model before Update runs. Do returns false at the first step that fails:
 * filling, cancelling or updating.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Geometry;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System;

namespace Welvidor.BelviLix.Features.Common
{
    public class SpaceParameterUpdate : GuiFeatureImplementationBase
    {
        public SpaceParameterUpdate(UIApplication uiApp) : base(uiApp) { }

        /// <summary>
        /// Static, so every instance reports the same identifier for the life of the process.
        /// </summary>
        private static string vmId = Guid.NewGuid().ToString();

        public override string MainVMIdentifier => vmId;

        /// <summary>
        /// ShowDialog sets ChangeColumns on acceptance, so the choice of columns is already in
        /// place when Update is called.
        /// </summary>
        public override bool Do()
        {
            SpaceParameterUpdateModel model = new SpaceParameterUpdateModel(Document);
            if (!model.Fill()) return false;
            bool accepted = ShowDialog(model);
            if (!accepted) { return false; }
            if (!model.Update()) { return false; }
            return true;
        }

        private static bool ShowDialog(SpaceParameterUpdateModel model)
        {
            SpaceParameterUpdateWindow view = new SpaceParameterUpdateWindow();
            var vm = new SpaceParameterUpdateVM(model);
            // The view model is passed as IRestorableVM under the "SpaceUpdateDialog" key, and the
            // dialog always opens centred.
            WindowConfiguration cfg = WindowConfiguration.Create((IRestorableVM)vm, "SpaceUpdateDialog", WindowConfigurationFLags.AlwaysCenter);
            bool accepted = WindowManager.Instance.ShowWindow(view, cfg);
            if (accepted)
            {
                // A cancelled dialog leaves the model's ChangeColumns untouched.
                AcceptChanges(vm, model);
            }
            return accepted;
        }

        /// <summary>
        /// Each checked column sets its flag on a fresh SpaceChangeColumns; unchecked columns leave
        /// that flag as the new object has it. Flow maps to ChangedSupply and Exh to ChangedReturn,
        /// while Exhaust has its own ChangedExhaust flag. Column types not listed in the switch are
        /// ignored.
        /// </summary>
        private static void AcceptChanges(SpaceParameterUpdateVM vm, SpaceParameterUpdateModel model)
        {
            SpaceChangeColumns cols = new SpaceChangeColumns();
            foreach (var col in vm.ColumnDefinitions)
            {
                switch (col.ColType)
                {
                    case SpaceColumnType.Flow:
                        if (col.IsChecked) cols.ChangedSupply = true;
                        break;
                    case SpaceColumnType.Exh:
                        if (col.IsChecked) cols.ChangedReturn = true;
                        break;
                    case SpaceColumnType.Heat:
                        if (col.IsChecked) cols.ChangedHeat = true;
                        break;
                    case SpaceColumnType.Cool:
                        if (col.IsChecked) cols.ChangedCool = true;
                        break;
                    case SpaceColumnType.Exhaust:
                        if (col.IsChecked) cols.ChangedExhaust = true;
                        break;
                    case SpaceColumnType.HeatDry:
                        if (col.IsChecked) cols.ChangedHeatDry = true;
                        break;
                    case SpaceColumnType.CoolDry:
                        if (col.IsChecked) cols.ChangedCoolDry = true;
                        break;
                    case SpaceColumnType.TotSensible:
                        if (col.IsChecked) cols.ChangedTotSensible = true;
                        break;
                    case SpaceColumnType.SupplyAirDry:
                        if (col.IsChecked) cols.ChangedSupplyAirDry = true;
                        break;
                }
            }
            // The whole object is replaced, so no column choice from an earlier run carries over.
            model.ChangeColumns = cols;
        }

    }
}
