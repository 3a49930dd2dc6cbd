using BelviLix.Plugins;
using DalneNex.Connect.Common.Models;
using RenriRix.Constants;
using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace DalneNex.Connect.Common.ViewModels.ProductContainers
{
    /// <summary>
    /// Chooses the extract and supply systems (and the level) that ventilation ceiling products join:
    /// extract devices join the extract system, supply devices the supply system, others none.
    /// </summary>
    public class VentilationCeilingImportViewModel : VMBase
    {
        public VentilationCeilingImportViewModel(List<VentilationCeilingProduct> products, List<BelviLixProjectSystem> systems)
        {
            Products = products;
            Systems = systems ?? new List<BelviLixProjectSystem>();
            SelectedExtractSystem = Products.FirstOrDefault(p => p.ProductType == CeilingProductType.ExtractDevice)?.System;
            SelectedSupplySystem = Products.FirstOrDefault(p => p.ProductType == CeilingProductType.SupplyDevice)?.System;
        }

        public List<VentilationCeilingProduct> Products { get; }
        public List<BelviLixProjectSystem> Systems { get; }
        public BelviLixProjectSystem SelectedExtractSystem { get; set; }
        public BelviLixProjectSystem SelectedSupplySystem { get; set; }

        /// <summary>Level id the products go on; null keeps each product's own.</summary>
        public string SelectedLevel { get; set; }

        /// <summary>Gives every product the system of its kind and the chosen level.</summary>
        public void Apply()
        {
            foreach (var product in Products)
            {
                if (product.ProductType == CeilingProductType.ExtractDevice)
                    product.System = SelectedExtractSystem;
                else if (product.ProductType == CeilingProductType.SupplyDevice)
                    product.System = SelectedSupplySystem;

                if (SelectedLevel != null)
                    product.SelectedLevel = SelectedLevel;
            }
        }
    }
}
