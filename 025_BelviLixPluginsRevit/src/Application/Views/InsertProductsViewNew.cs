using BelviLix.Plugins.Application.ViewModels;

namespace BelviLix.Plugins.Application.Views
{
    /// <summary>The newer insert products dialog, over its view model.</summary>
    public class InsertProductsViewNew : InsertProductsView
    {
        public InsertProductsViewNew(InsertProductsViewModelNew viewModel) : base(viewModel)
        {
            Title = "Insert products to spaces";
        }
    }
}
