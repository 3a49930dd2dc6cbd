using System.Collections.Generic;
using BelviLix.Plugins;
using DalneNex.Connect.Common.Enums;
using RenriRix.Data;
using Welvidor.WPFAPI.ViewModels;

namespace DalneNex.Connect.Common.Models
{
    /// <summary>
    /// The distribution box being placed: its product, the platform and the project systems it may
    /// join. Status is valid once a system is chosen.
    /// </summary>
    public class DistributionBoxModel : VMBase
    {
        private BelviLixProjectSystem selectedSystem;

        public DistributionBoxModel(ProductData productData, PluginPlatform platform, List<BelviLixProjectSystem> systems)
        {
            ProductData = productData;
            Platform = platform;
            Systems = systems;
        }

        public ProductData ProductData { get; }

        public PluginPlatform Platform { get; }

        public List<BelviLixProjectSystem> Systems { get; }

        public BelviLixProjectSystem SelectedSystem
        {
            get => selectedSystem;
            set
            {
                selectedSystem = value;
                OnPropertyChanged();
            }
        }

        public bool Status => SelectedSystem != null;
    }
}
