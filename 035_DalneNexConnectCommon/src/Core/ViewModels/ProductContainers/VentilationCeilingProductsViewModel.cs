using BelviLix.Plugins;
using DalneNex.Connect.Common.Models;
using System.Collections.Generic;

namespace DalneNex.Connect.Common.ViewModels.ProductContainers
{
    /// <summary>
    /// Chooses the systems that the products of a ventilation ceiling from the catalogue join.
    /// </summary>
    public class VentilationCeilingProductsViewModel : VentilationCeilingImportViewModel
    {
        public VentilationCeilingProductsViewModel(VentCeilingProductGroup productGroup, List<BelviLixProjectSystem> systems)
            : base(productGroup.Products, systems)
        {
            ProductGroup = productGroup;
        }

        public VentCeilingProductGroup ProductGroup { get; }
    }
}
