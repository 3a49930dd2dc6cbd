using DalneNex.Connect.Common.ViewModels.ProductContainers;
using System.Collections.Generic;
using System.Windows;

namespace DalneNex.Connect.Common.Views
{
    /// <summary>
    /// Dialog that chooses the systems and the level of imported ventilation ceiling products; OK
    /// applies them and closes it with true.
    /// </summary>
    public class VentilationCeilingImportView : Window
    {
        public VentilationCeilingImportView(VentilationCeilingImportViewModel viewModel, CommonSettings.CADPlatForm platform, List<KeyValuePair<string, string>> levels)
        {
            var panel = DialogControls.Prepare(this, "Import ventilation ceiling", viewModel);
            DialogControls.AddChoice(panel, "Extract system", viewModel.Systems, nameof(viewModel.SelectedExtractSystem));
            DialogControls.AddChoice(panel, "Supply system", viewModel.Systems, nameof(viewModel.SelectedSupplySystem));
            if (levels != null)
                DialogControls.AddChoice(panel, "Level", levels, nameof(viewModel.SelectedLevel), "Key", "Value");

            var ok = DialogControls.AddButton(panel, "OK");
            ok.IsDefault = true;
            ok.Click += (sender, args) =>
            {
                viewModel.Apply();
                DialogResult = true;
            };
        }
    }
}
