using DalneNex.Connect.Common.ViewModels.ProductContainers;
using System.Windows;

namespace DalneNex.Connect.Common.Views
{
    /// <summary>
    /// Dialog that chooses the systems of a ventilation ceiling's products before they are inserted;
    /// OK applies them and closes it with true.
    /// </summary>
    public class VentilationCeilingProductsView : Window
    {
        public VentilationCeilingProductsView(VentilationCeilingProductsViewModel viewModel)
        {
            var panel = DialogControls.Prepare(this, "Ventilation ceiling products", viewModel);
            DialogControls.AddChoice(panel, "Extract system", viewModel.Systems, nameof(viewModel.SelectedExtractSystem));
            DialogControls.AddChoice(panel, "Supply system", viewModel.Systems, nameof(viewModel.SelectedSupplySystem));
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
